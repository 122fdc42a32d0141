/*
 * Builds nested Redemption folder chains under the shared destination root m_RDOFolderDest from
 * backslash-separated paths, adding one child per path segment through RDOFolders.Add. When Add
 * throws, the walk looks for an existing child of the same name (compared case-insensitively, with
 * %2F, %5C and %25 turned back into '/', '\' and '%') and descends into it instead.
 * CreateRDOFolder picks a default-folder type from the item's FolderType, while
 * CreateFolderIfNotPresent first asks the destination session for the whole path and only walks
 * segments when that lookup yields nothing. Each Folders collection wrapper is released right
 * after its segment is handled. Two string helpers follow: one swaps invalid file-name characters
 * for '_', the other pulls the charset value out of an HTML body.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using TORTEZA;
using TORTEZA.SysMessagingItems;
using Redemption;
using Guid = System.Guid;

namespace PSTWriter
{
    public partial class RedemptionWriter : PSTWriter
    {
        /*This code will create folder structure of type RDOFolder for the passed TORTEZA.SysMessagingItems.Folder */

        [MethodImpl(MethodImplOptions.NoInlining)]
        private RDOFolder CreateRDOFolder(TORTEZA.SysMessagingItems.Folder p_Folder)
        {
            // Used as the function label in this method's log entries.
            const string functionName = "CreateRDOFolder";
            RDOFolder oRetVal = null;
            RDOFolder oTempRDOFolder = null;
            string[] aryFolders = null;
            string strFolderName = null;
            string strItem = null;
            RDOFolders arrFolder = null;
            try
            {
                // Only a non-empty path is split, and the walk then starts at the destination root
                // shared with the rest of the writer.
                if (!string.IsNullOrEmpty(p_Folder.m_folderPath))
                {
                    // Empty entries are dropped, so "\Inbox\Projects\Alpha" gives ["Inbox",
                    // "Projects", "Alpha"]. Splitting happens before decoding, so an encoded %5C
                    // stays inside its segment.
                    aryFolders = p_Folder.m_folderPath.Split(new String[] { "\\" }, StringSplitOptions.RemoveEmptyEntries);
                    oTempRDOFolder = m_RDOFolderDest;
                }

                for (uint i = 0; i < aryFolders.Length; i++)
                {
                    try
                    {
                        if (string.IsNullOrEmpty(aryFolders[i]) || aryFolders[i].Length == 0)
                            continue;
                        // strItem is reset for every segment. The catch sets it, and the check
                        // after the try uses it to tell a successful Add from a fallback lookup.
                        strItem = null;
                        strFolderName = aryFolders[i];
                        //Adding Support for filenames with '/' , '\' and '%' to be compliant with Redemption.
                        strFolderName = strFolderName.Replace("%2F", "/").Replace("%5C", "\\").Replace("%25", "%");
                        // The current parent's child collection. The finally below releases it
                        // after each segment, whether Add succeeded or failed.
                        arrFolder = oTempRDOFolder.Folders;
                        // Only the last segment gets a typed default folder; intermediate segments
                        // are added with null. Address_Book maps to the contacts type, and
                        // Conversation_History and Custom map to the inbox type. A FolderType
                        // missing from this switch adds nothing for the segment, and oRetVal keeps
                        // its earlier value.
                        switch (p_Folder.m_FolderType)
                        {
                            case FolderType.Calendar:
                                // With three segments, i runs 0, 1, 2, and only i == 2 receives
                                // the typed folder.
                                if (i == aryFolders.Length - 1)
                                {
                                    oRetVal = arrFolder.Add(strFolderName, rdoDefaultFolders.olFolderCalendar);
                                }
                                else
                                {
                                    oRetVal = arrFolder.Add(strFolderName, null);
                                }
                                break;

                            case FolderType.Contacts:
                                if (i == aryFolders.Length - 1)
                                {
                                    oRetVal = arrFolder.Add(strFolderName, rdoDefaultFolders.olFolderContacts);
                                }
                                else
                                {
                                    oRetVal = arrFolder.Add(strFolderName, null);
                                }
                                break;

                            case FolderType.Address_Book:
                                if (i == aryFolders.Length - 1)
                                {
                                    oRetVal = arrFolder.Add(strFolderName, rdoDefaultFolders.olFolderContacts);
                                }
                                else
                                {
                                    oRetVal = arrFolder.Add(strFolderName, null);
                                }
                                break;

                            case FolderType.Conversation_History:
                                if (i == aryFolders.Length - 1)
                                {
                                    oRetVal = arrFolder.Add(strFolderName, rdoDefaultFolders.olFolderInbox);
                                }
                                else
                                {
                                    oRetVal = arrFolder.Add(strFolderName, null);
                                }
                                break;

                            case FolderType.Inbox:
                                if (i == aryFolders.Length - 1)
                                {
                                    oRetVal = arrFolder.Add(strFolderName, rdoDefaultFolders.olFolderInbox);
                                }
                                else
                                {
                                    oRetVal = arrFolder.Add(strFolderName, null);
                                }
                                break;

                            case FolderType.Journal:
                                if (i == aryFolders.Length - 1)
                                {
                                    oRetVal = arrFolder.Add(strFolderName, rdoDefaultFolders.olFolderJournal);
                                }
                                else
                                {
                                    oRetVal = arrFolder.Add(strFolderName, null);
                                }
                                break;

                            case FolderType.Notes:
                                if (i == aryFolders.Length - 1)
                                {
                                    oRetVal = arrFolder.Add(strFolderName, rdoDefaultFolders.olFolderNotes);
                                }
                                else
                                {
                                    oRetVal = arrFolder.Add(strFolderName, null);
                                }
                                break;

                            case FolderType.Tasks:
                                if (i == aryFolders.Length - 1)
                                {
                                    oRetVal = arrFolder.Add(strFolderName, rdoDefaultFolders.olFolderTasks);
                                }
                                else
                                {
                                    oRetVal = arrFolder.Add(strFolderName, null);
                                }
                                break;

                            case FolderType.Custom:
                                if (i == aryFolders.Length - 1)
                                {
                                    oRetVal = arrFolder.Add(strFolderName, rdoDefaultFolders.olFolderInbox);
                                }
                                else
                                {
                                    oRetVal = arrFolder.Add(strFolderName, null);
                                }
                                break;
                        }
                    }
                    catch (Exception err)
                    {
                        // When Add fails, the decoded segment is matched against the parent's
                        // existing children. A match becomes both the new parent and the result.
                        // With no match, the parent stays the same, so the next segment is added
                        // one level higher than the path says, and oRetVal keeps its previous
                        // value.
                        strItem = aryFolders[i];
                        strItem = strItem.Replace("%2F", "/").Replace("%5C", "\\").Replace("%25", "%");
                        foreach (RDOFolder oOutlookFolderName in oTempRDOFolder.Folders)
                        {
                            try
                            {
                                if (oOutlookFolderName.Name.ToLower() == strItem.ToLower())
                                {
                                    oTempRDOFolder = oOutlookFolderName;
                                    oRetVal = oTempRDOFolder;
                                    break;
                                }
                            }
                            catch (Exception)
                            {
                                // The message carries err, the failure from Add, not the exception
                                // raised while reading the child's name.
                                m_objLogFile.LogError("RedemptionWriter", functionName,
                                    " Iterating folder array :" + err);
                            }
                        }
                    }
                    finally
                    {
                        // Releasing the collection wrapper on every pass keeps COM references from
                        // piling up over the loop.
                        if (arrFolder != null)
                        {
                            Marshal.ReleaseComObject(arrFolder);
                            arrFolder = null;
                        }
                    }

                    // Descend into the new folder only after a successful Add. The match branch
                    // has already moved oTempRDOFolder itself.
                    if (strItem == null)
                    {
                        oTempRDOFolder = oRetVal;
                    }
                }
            }
            catch (Exception e)
            {
                m_objLogFile.LogError("RedemptionWriter", functionName, " Exception :" + e);
            }
            finally
            {
                strFolderName = null;
                strItem = null;
                aryFolders = null;
                // The working folder is released only when it is neither the folder handed back to
                // the caller nor the shared root, both of which stay in use after this method
                // returns.
                if (oTempRDOFolder != null && oTempRDOFolder != oRetVal && oTempRDOFolder != m_RDOFolderDest)
                {
                    Marshal.ReleaseComObject(oTempRDOFolder);
                }
                oTempRDOFolder = null;
            }
            // Returns the last folder created or matched, or null if none was reached or an
            // exception escaped to the outer catch.
            return oRetVal;
        }


        /*This code will check if given RDOFolder name is same as folder name in string.
         * It first tries to compare the names as they are, if it fails, then it converts 'the folder which exist' 
         * from Redeption format to TORTEZA format and then compares names*/

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool CheckIfFolderMatches(RDOFolder OutlookFolderName, string FolderToCheck)
        {
            string OutlookFolderNameString = null;
            bool blnRetVal = false;
            try
            {
                // Comparison is case-insensitive through ToLower. The raw stored name is tried
                // first, then its decoded form, so a stored "A%2FB" matches "A/B".
                OutlookFolderNameString = OutlookFolderName.Name;
                if (OutlookFolderNameString.ToLower() == FolderToCheck.ToLower())
                {
                    blnRetVal = true;
                }
                else
                {
                    OutlookFolderNameString = OutlookFolderNameString.Replace("%2F", "/").Replace("%5C", "\\")
                        .Replace("%25", "%");
                    if (OutlookFolderNameString.ToLower() == FolderToCheck.ToLower())
                    {
                        blnRetVal = true;
                    }
                }
            }
            catch (Exception e)
            {
                // Any failure, for example while reading Name, is logged and reported as no match.
                m_objLogFile.LogError("RedemptionWriter", "CheckIfFolderMatches", e);
            }
            return blnRetVal;
        }

        /// <summary>
        /// Resolves a backslash path to a folder under the destination store, creating missing
        /// segments as it goes. It returns the found or created folder, or null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private RDOFolder CreateFolderIfNotPresent(string p_strSourceFolderPath)
        {
            RDOFolder oRetFolder = null;
            RDOFolder rdoTempFolder = null;
            RDOFolders arrFolder = null;
            string[] aryFolders = null;
            string strFolderToAdd = null;
            string strItem = null;

            try
            {
                if (!string.IsNullOrEmpty(p_strSourceFolderPath))
                {
                    // Split keeps empty entries, so a leading backslash gives an empty first
                    // entry, which the loop skips.
                    aryFolders = p_strSourceFolderPath.Split('\\');
                    rdoTempFolder = m_RDOFolderDest;
                }

                if (!string.IsNullOrEmpty(p_strSourceFolderPath) && rdoTempFolder != null)
                {
                    // The whole path is decoded and stripped of leading backslashes for the direct
                    // lookup. The segment array was split earlier from the undecoded path.
                    p_strSourceFolderPath = p_strSourceFolderPath.Replace("%2F", "/").Replace("%5C", "\\")
                        .Replace("%25", "%");
                    try
                    {
                        p_strSourceFolderPath = p_strSourceFolderPath.TrimStart(new char[] { '\\' });
                        // A failed lookup is only logged; a null result sends control into the
                        // segment-by-segment walk below.
                        oRetFolder = m_RDOSessionForDest.GetFolderFromPath(p_strSourceFolderPath);
                    }
                    catch (Exception err)
                    {
                        m_objLogFile.LogError("RedemptionWriter", "CreateFolderIfNotPresent",
                            "GetFolderFromPath : " + err);
                    }

                    // This happens for Custom folders mostly
                    if (oRetFolder == null)
                    {
                        // Segments are created from the root downward, in the same pattern as
                        // CreateRDOFolder.
                        for (uint i = 0; i < aryFolders.Length; i++)
                        {
                            try
                            {
                                if (aryFolders[i].Length == 0)
                                    continue;
                                strItem = null;
                                strFolderToAdd = aryFolders[i];
                                // Segments are added in their undecoded form, and every segment,
                                // intermediate or last, gets the inbox folder type.
                                arrFolder = rdoTempFolder.Folders;
                                //The folder type cannot be taken from the PST, so it is hardcoded to the one used for custom folders.
                                oRetFolder = arrFolder.Add(strFolderToAdd, (int)rdoDefaultFolders.olFolderInbox);
                            }
                            catch (Exception err)
                            {
                                // Add failed, so the decoded segment is matched against the
                                // existing children using both the raw and decoded forms of their
                                // names. A match becomes the new parent and the current result.
                                strItem = aryFolders[i];
                                strItem = strItem.Replace("%2F", "/").Replace("%5C", "\\").Replace("%25", "%");

                                foreach (RDOFolder oOutlookFolderName in rdoTempFolder.Folders)
                                {
                                    try
                                    {
                                        bool blnFolderMatches = CheckIfFolderMatches(oOutlookFolderName, strItem);

                                        if (blnFolderMatches)
                                        {
                                            rdoTempFolder = oOutlookFolderName;
                                            oRetFolder = rdoTempFolder;
                                            break;
                                        }
                                    }
                                    catch (Exception)
                                    {
                                        m_objLogFile.LogError("RedemptionWriter", "CreateFolderIfNotPresent",
                                            " iteratung folders:" + err);
                                    }
                                }
                            }
                            finally
                            {
                                // Releases the collection wrapper after each segment, as in
                                // CreateRDOFolder.
                                if (arrFolder != null)
                                {
                                    Marshal.ReleaseComObject(arrFolder);
                                    arrFolder = null;
                                }
                            }

                            // Only a successful Add moves the walk down into the new folder. An
                            // unmatched failure leaves the parent unchanged.
                            if (strItem == null)
                            {
                                rdoTempFolder = oRetFolder;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                m_objLogFile.LogError("RedemptionWriter", "CreateFolderIfNotPresent", e);
            }
            // Holds the folder found by path, the last one created or matched during the walk, or
            // null.
            return oRetFolder;
        }

        /// <summary>
        /// Replaces every character from Path.GetInvalidFileNameChars with '_'. On Windows, "a:b?c"
        /// becomes "a_b_c". Null or empty input, or any exception, returns null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private String removeInvalidChar(String fileName)
        {
            try
            {
                char[] InValidFileNameChars = System.IO.Path.GetInvalidFileNameChars();
                if (String.IsNullOrEmpty(fileName))
                {
                    return null;
                }
                foreach (char c in InValidFileNameChars)
                {
                    fileName = fileName.Replace(c, '_');
                }
                return fileName;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Finds the first "charset=" in the body, matched case-insensitively, and returns the
        /// value after it. The result defaults to "utf-8" when no value is found.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected string getCharSet(string p_strHtmlBody)
        {
            string strCharset = "";
            string strCharsetHeader = "charset=";
            try
            {
                if (p_strHtmlBody != null)
                {
                    int iCharsetStartIndex = p_strHtmlBody.IndexOf(strCharsetHeader, StringComparison.OrdinalIgnoreCase);
                    int iCharsetEndIndex = -1;
                    int iCharsetLength = 0;
                    if (iCharsetStartIndex != -1)
                    {
                        // Move past "charset=" and, if present, an opening double quote, so the
                        // value starts at its first character.
                        iCharsetStartIndex += strCharsetHeader.Length;
                        if (iCharsetStartIndex < p_strHtmlBody.Length && p_strHtmlBody[iCharsetStartIndex] == '"')
                            iCharsetStartIndex++;
                        // The value ends at the next double quote; if there is none, at the next
                        // ';'; if none, at the next space. Searching starts one character past the
                        // value start. For content="text/html; charset=iso-8859-1", the end is the
                        // closing quote, giving iso-8859-1.
                        iCharsetEndIndex = p_strHtmlBody.IndexOf("\"", iCharsetStartIndex + 1);
                        if (iCharsetEndIndex == -1)
                            iCharsetEndIndex = p_strHtmlBody.IndexOf(";", iCharsetStartIndex + 1);
                        if (iCharsetEndIndex == -1)
                            iCharsetEndIndex = p_strHtmlBody.IndexOf(" ", iCharsetStartIndex + 1);
                        // A length is set only when an end mark was found after the start.
                        // Otherwise strCharset stays empty and becomes "utf-8" below.
                        if (iCharsetEndIndex != -1 && iCharsetEndIndex > iCharsetStartIndex)
                        {
                            iCharsetLength = iCharsetEndIndex - iCharsetStartIndex;
                        }

                        if (iCharsetLength > 0)
                        {
                            strCharset = p_strHtmlBody.Substring(iCharsetStartIndex, iCharsetLength);
                        }
                    }
                }

                // The Contains checks are case-sensitive. Any value containing "utf-8" or
                // "unicode", or one that is blank, becomes "utf-8"; other values are returned as
                // found, minus any "\">" that was captured.
                if (strCharset.Contains("utf-8") || strCharset.Contains("unicode") ||
                    strCharset.Trim() == "")
                {
                    strCharset = "utf-8";
                }
                else if (strCharset.IndexOf("\">") != -1)
                {
                    strCharset = strCharset.Replace("\">", "").Trim();
                }
            }
            catch (Exception ex)
            {
                // Errors are logged at information level, and whatever value had been built so far
                // is returned.
                m_objLogFile.LogInformation(ex.Message);
                m_objLogFile.LogInformation(ex.StackTrace);
            }

            return strCharset;
        }
    }
}
