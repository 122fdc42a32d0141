using System;
using Microsoft.Exchange.WebServices.Data;
using TORTEZA.SysMessagingItems;
using System.IO;
using TORTEZA.Reader.Reader2.ICloudReader;
using TORTEZA.MessagingHelper;
using TORTEZA.Reader.Reader2;

namespace TORTEZA.Office365Reader
{
    partial class Office365MailReader : ICloudReader
    {
        #region events
        /// <summary>
        /// Implements the ICloudReader Interface. Event handler
        /// to set the reader's last Error-Code. Is of Type <see cref="SetLastErrorCode"/>
        /// </summary>
        /// <see cref="TORTEZA.Reader.Reader2.ICloudReader.SetLastErrorCode"/>
        public event SetLastErrorCode eveSetLastErrorCode
        {
            add { lastErrorCodeHandler += value; }
            remove { lastErrorCodeHandler -= value; }
        }
        #endregion

        #region TheradData Classes
        /// <summary>
        /// Sometimes multithreading needs the flexibility of an explicit
        /// class to pass values. The members should be clear.
        /// </summary>
        internal class TheradData : IDisposable
        {
            /// <summary>
            /// an Item like an email, a contact, apointment, task
            /// </summary>
            private Microsoft.Exchange.WebServices.Data.Item OfficeItem;
            public Microsoft.Exchange.WebServices.Data.Item p_obj_Item
            {
                get { return OfficeItem; }
                set { OfficeItem = value; }
            }

            /// <summary>
            /// a object of our type FolderID containing the name, store id and entry id of a folder
            /// </summary>
            private FolderID _folderId;
            public FolderID folderId
            {
                get { return _folderId; }
                set { _folderId = value; }
            }

            /// <summary>
            /// a string representation of the Path throw the folder hierarchy
            /// </summary>
            private string _FolderPath;
            public string p_FolderPath
            {
                get { return _FolderPath; }
                set { _FolderPath = value; }
            }

            private string _MailId;
            public string MailId
            {
                get { return _MailId; }
                set { _MailId = value; }
            }

            private string _UserID;
            public string UserID
            {
                get { return _UserID; }
                set { _UserID = value; }
            }
            /// <summary>
            /// Cleans up the ressources.
            /// </summary>
            public void Dispose()
            {
                try
                {
                    if (this != null)
                    {
                        p_obj_Item = null;
                        folderId = null;
                        p_FolderPath = null;
                        MailId = null;
                        UserID = null;
                    }

                }
                catch (Exception)
                {
                }
            }
        }

        internal class TheradAttachmentData
        {
            public string attachmentName;
            public string tmppath;
            public Microsoft.Exchange.WebServices.Data.Attachment objFileAttach;
            public TORTEZA.SysMessagingItems.Attachment attachment;
            public string username;
            public AttachmentID objAttachID;
        }
        #endregion
    }
}
