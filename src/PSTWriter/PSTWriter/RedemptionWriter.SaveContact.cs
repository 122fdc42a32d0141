/*
 * Saves one contact message into a PST folder through Redemption. The folder is found or created,
 * a new RDO contact item is added to it and filled either by importing the item's vCard file or by
 * copying properties through SetContactProperties. Saves retry on disk-full errors while
 * DiskFullContinue is true, and the COM folder and item are released in the finally block whatever
 * the outcome.
 */
namespace PSTWriter
{
    using System;
    using System.Windows.Forms;
    using System.Runtime.InteropServices;
    using System.Runtime.CompilerServices;
    using TORTEZA.SysMessagingItems;
    using Logger;
    using Redemption;



    ///<summary>
    ///Writer class for PST writing using Redemption API
    ///</summary>
    public partial class RedemptionWriter : PSTWriter
    {
        #region Methods

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void constructweekdaysstring()
        {
        }

        /// <summary>
        /// Returns the result of the last save attempt: true after a successful Save, and false on
        /// any logged error or if DiskFullContinue is false before a save is tried.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool SaveContactToPST(GenericMessageItem p_messageItem, string FolderPath)
        {
            const string functionName = "SaveContactToPST";            
            RDOFolder rdoFolder = null;
            ContactItem contactItem = null;
            RDOContactItem rdoContactItem = null;
            bool boolStatus = false;

            try
            {
                rdoFolder=CreateFolderIfNotPresent(FolderPath);                
                // If the item is not a ContactItem, this cast throws, the outer catch logs it, and
                // the method returns false.
                contactItem = (ContactItem)p_messageItem;
                rdoContactItem = (RDOContactItem)rdoFolder.Items.Add(rdoItemType.olContactItem);

                try
                {
                    // The vCard is imported only when a path is given and Size is below 52428800.
                    // In every other case the fields are copied one by one.
                    if (!string.IsNullOrEmpty(contactItem.VCardPath) && contactItem.Size < 52428800)
                    {
                        rdoContactItem.Import((object)contactItem.VCardPath, rdoSaveAsType.olVCard);
                        // A disk-full error raises RaiseOnExportDriveFull and loops to try again,
                        // so the loop ends only on success, on another error, or once
                        // DiskFullContinue turns false.
                        while (DiskFullContinue)
                        {
                            try
                            {
                                rdoContactItem.Save();
                                boolStatus = true;
                                break;
                            }
                            catch (Exception saveEx)
                            {
                                if (saveEx.Message.Contains("MAPI_E_NOT_ENOUGH_DISK"))
                                {
                                    RaiseOnExportDriveFull();
                                }
                                else
                                {
                                    m_objLogFile.LogError("RedemptionWriter", functionName, saveEx);
                                    boolStatus = false;
                                    break;
                                }
                                boolStatus = false;
                            }
                        }
                    }
                    else
                    {
                        SetContactProperties(contactItem, ref rdoContactItem);
                    }
                }
                catch (Exception ex)
                {
                    // If the import or its save fails, the error is logged and the same item is
                    // filled from properties instead.
                    m_objLogFile.LogError("RedemptionWriter", functionName, " Exception :" + ex);
                    SetContactProperties(contactItem, ref rdoContactItem);
                }

                // This save runs on every path that reaches it, including after the vCard branch,
                // so its outcome overwrites boolStatus.
                while (DiskFullContinue)
                {
                    try
                    {
                        rdoContactItem.Save();
                        boolStatus = true;
                        break;
                    }
                    catch (Exception saveEx)
                    {
                        if (saveEx.Message.Contains("MAPI_E_NOT_ENOUGH_DISK"))
                        {
                            RaiseOnExportDriveFull();
                        }
                        else
                        {
                            m_objLogFile.LogError("RedemptionWriter", functionName, saveEx);
                            boolStatus = false;
                            break;
                        }
                        boolStatus = false;
                    }
                }
            }
            catch (Exception ex)
            {
                // A disk-full error from folder creation, item creation or the cast raises the
                // drive-full event but is not retried here.
                if (ex.Message.Contains("MAPI_E_NOT_ENOUGH_DISK"))
                {
                    RaiseOnExportDriveFull();
                }
                m_objLogFile.LogError("RedemptionWriter", functionName, " Exception :" + ex);
                boolStatus = false;
            }
            finally
            {
                // Both COM references are released whether the method succeeds or fails, so the
                // Redemption objects are not kept alive after the call.
                if (rdoFolder != null)
                {
                    Marshal.ReleaseComObject(rdoFolder);
                    rdoFolder = null;
                }

                if (rdoContactItem != null)
                {
                    Marshal.ReleaseComObject(rdoContactItem);
                    rdoContactItem = null;
                }

                contactItem = null;
                p_messageItem = null;
            }

            return boolStatus;
        }

        #endregion
    }
}
