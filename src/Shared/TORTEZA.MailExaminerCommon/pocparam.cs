/*
 * Carries everything needed to handle one item in a single serializable object: document and
 * version IDs, service-account credentials, the item's folder and owner, client and customer
 * identifiers, encryption keys, and chunk-upload progress. Both constructors give the string
 * fields String.Empty so they are not null after construction. ItemID is the exception among the
 * strings and stays null, and ServiceAccountP12Key is explicitly null. Numeric fields that neither
 * constructor touches, such as DocStorageType and ChunkSize, keep their default of 0.
 */
using System;
using MailBee.Mime;
using Microsoft.Exchange.WebServices.Data;

namespace TORTEZA.MailExaminerCommon
{
    [Serializable]
    public class POCParam
    {
        public long DocVersionID;
        public long DocID;
        // Item Storage type
        public int DocStorageType;
        public string ItemID;
        // Account Information
        public string ServiceAccountEmail;
        public byte[] ServiceAccountP12Key;
        public string GoogleDeveloperAppName;
        public string ServiceAccountP12Pass;
        public String MessageID;
        // Used to Read Item
        public String ReaderId;

        // Support Location Information
        // Mail  - Standard Folder Name
        public String FolderId;
        public String UserEmailAddress;
        public string UserId;
        // Client Information
        public String DeviceId;
        public string CustId;
        public string BucketName;
        public string VaultName;
        // Encryption Keys
        public string CustSecretKey;
        public string CustKey;
        public string CustEncrypt;
			
		// State held for chunk uploads.
		public long ChunkSize;
        /// <summary>
        /// Both constructors set SeqNo to 0 and IsChunkUploadFailRead to false; ChunkSize is
        /// assigned by neither and so also starts at 0.
        /// </summary>
        public long SeqNo;
        public bool IsChunkUploadFailRead;
        public string EncryptionKey;
        public string ErrorMd5;
        public bool isCloudBackup;
        public string O365Admin;
        public string O365Pass;
        /// <summary>
        /// DocID, DocVersionID, DocStorageType, ItemID and ChunkSize are left at 0 or null here and
        /// must be set after construction when needed.
        /// </summary>
        public POCParam()
        {
            ServiceAccountEmail = String.Empty;
            ServiceAccountP12Key = null;
            GoogleDeveloperAppName = string.Empty;
            ServiceAccountP12Pass = String.Empty;
            MessageID = String.Empty;
            ReaderId = String.Empty;
            FolderId = String.Empty;
            UserEmailAddress = String.Empty;
            UserId = String.Empty;
            DeviceId = String.Empty;
            CustId = String.Empty;
            BucketName = String.Empty;
            VaultName = string.Empty;
            CustSecretKey = String.Empty;
            CustKey = String.Empty;
            CustEncrypt = String.Empty;
            SeqNo = 0;
            IsChunkUploadFailRead = false;
            EncryptionKey = "";
            ErrorMd5 = "";
            isCloudBackup = false;
            O365Admin = String.Empty;
            O365Pass = String.Empty;
        }

        /// <summary>
        /// Repeats the parameterless constructor's defaults line for line and then records the two
        /// IDs, so a default added to one constructor has to be added to the other to keep them
        /// alike.
        /// </summary>
        public POCParam(long p_DocID, long p_DocVersionID)
        {
            ServiceAccountEmail = String.Empty;
            ServiceAccountP12Key = null;
            GoogleDeveloperAppName = string.Empty;
            ServiceAccountP12Pass = String.Empty;
            MessageID = String.Empty;
            ReaderId = String.Empty;
            FolderId = String.Empty;
            UserEmailAddress = String.Empty;
            UserId = String.Empty;
            DeviceId = String.Empty;
            CustId = String.Empty;
            BucketName = String.Empty;
            VaultName = string.Empty;
            CustSecretKey = String.Empty;
            CustKey = String.Empty;
            CustEncrypt = String.Empty;
            SeqNo = 0;
            IsChunkUploadFailRead = false;
            EncryptionKey = "";
            ErrorMd5 = "";
            isCloudBackup = false;
            O365Admin = String.Empty;
            O365Pass = String.Empty;
            DocID = p_DocID;
            DocVersionID = p_DocVersionID;
        }
    }
}
