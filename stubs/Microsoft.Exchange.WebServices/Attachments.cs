// Stand-in for the EWS Managed API (Microsoft.Exchange.WebServices) over the local mailbox store: attachments. A
// mail's attachments are the attached MIME parts of its .eml file (an attached message becomes an ItemAttachment);
// a text item's are the files its "Attachment:" lines name in the folder's ".attachments" directory.
using System;
using System.IO;

namespace Microsoft.Exchange.WebServices.Data
{
    public abstract partial class Attachment : ComplexProperty
    {
        internal Attachment() { }

        public string Id { get; internal set; }
        public string Name { get; set; }
        public string ContentType { get; set; }
        public string ContentId { get; set; }
        public string ContentLocation { get; set; }
        public int Size { get; internal set; }
        public DateTime LastModifiedTime { get; internal set; }
        public bool IsInline { get; set; }

        /// <summary>Brings the attachment's content from the store.</summary>
        public void Load()
        {
            InternalLoad();
        }

        internal abstract void InternalLoad();
    }

    public sealed partial class FileAttachment : Attachment
    {
        internal byte[] m_arrStoreContent;
        private byte[] m_arrContent;

        internal FileAttachment(string p_strName, string p_strContentType, byte[] p_arrContent)
        {
            Name = p_strName;
            ContentType = p_strContentType;
            m_arrStoreContent = p_arrContent ?? new byte[0];
            Size = m_arrStoreContent.Length;
        }

        public string FileName { get; private set; }

        /// <summary>The content; set once the attachment has been loaded.</summary>
        public byte[] Content { get { return m_arrContent; } }

        internal override void InternalLoad()
        {
            // The bytes given at construction are cloned here, whereas the real
            // FileAttachment.Load fetches the content from the server.
            m_arrContent = (byte[])m_arrStoreContent.Clone();
        }

        /// <summary>Loads the content and writes it to the given file.</summary>
        public void Load(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
                throw new ArgumentException("The file name is empty.", "fileName");
            InternalLoad();
            File.WriteAllBytes(fileName, m_arrContent);
            FileName = fileName;
        }

        /// <summary>Loads the content and writes it to the given stream.</summary>
        public void Load(Stream stream)
        {
            if (stream == null)
                throw new ArgumentNullException("stream");
            InternalLoad();
            stream.Write(m_arrContent, 0, m_arrContent.Length);
        }
    }

    public sealed partial class ItemAttachment : Attachment
    {
        private readonly Item m_objStoreItem;
        private Item m_objItem;

        internal ItemAttachment(string p_strName, Item p_objItem, int p_iSize)
        {
            Name = p_strName;
            ContentType = "message/rfc822";
            m_objStoreItem = p_objItem;
            Size = p_iSize;
        }

        /// <summary>The attached item; set once the attachment has been loaded.</summary>
        public Item Item { get { return m_objItem; } }

        internal override void InternalLoad()
        {
            m_objStoreItem.MarkLoaded(PropertySet.FirstClassProperties);
            m_objItem = m_objStoreItem;
        }

        public void Load(params PropertyDefinitionBase[] additionalProperties)
        {
            m_objStoreItem.MarkLoaded(new PropertySet(BasePropertySet.FirstClassProperties, additionalProperties));
            m_objItem = m_objStoreItem;
        }
    }

    public sealed partial class AttachmentCollection : ComplexPropertyCollection<Attachment>
    {
    }
}
