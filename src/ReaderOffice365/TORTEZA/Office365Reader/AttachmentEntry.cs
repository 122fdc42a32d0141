/*
 * Serializable record pairing an attachment with a path string; a new entry has an empty path and
 * no attachment.
 */
using System;
using TORTEZA.SysMessagingItems;

namespace TORTEZA.Office365Reader
{
    [Serializable]
    public class AttachmentEntry
    {
        public String Attachment_Path;
        public Attachment attachment;
        public AttachmentEntry()
        {
            Attachment_Path = string.Empty;
            attachment = null;
        }
    }
}
