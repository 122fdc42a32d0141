/*
 * Computes fingerprint strings for mail, appointment, document-metadata, contact, journal, task
 * and note items, and MD5 or SHA-1 digests of files. Hashed item keys come from two sources. One
 * is a caller-supplied list of property names read by reflection, with attachment names,
 * attachment count and body handled directly. The other is a fixed set of fields joined by commas,
 * with dates normalised by createDateTime; either way the text goes through createMD5Hash or
 * CreateSHA1Hash, which return uppercase hex. Files are streamed in 10,240,000-byte chunks through
 * incremental hash transforms, while contact, calendar, journal, task and note keys are returned
 * as plain text. Every method catches its own exceptions, mostly logging them through the shared
 * static logger, and returns an empty, null or partial result instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using System.IO;
using System.Reflection;

using TORTEZA.SysMessagingItems;
using TORTEZA.MailExaminerCommon;
using Logger;

namespace TORTEZA.MessagingHelper
{
    /// <summary>
    /// Besides ChunkSize, each method builds its result only from local variables, so one instance
    /// can be used for any number of items in sequence.
    /// </summary>
    class HashCodeCalculator
    {
        /// <summary>
        /// Static, so one logger built with an empty string argument is shared by every instance of
        /// this class and every thread that uses it.
        /// </summary>
        public static ExceptionLogger m_objLogFile = new ExceptionLogger(string.Empty);
        /// <summary>
        /// Buffer size for the file-hash loops: 1024 * 10000 = 10,240,000 bytes. Each loop
        /// iteration allocates a fresh buffer while the previous one is still held for hashing, so
        /// about twice this much is live during a read.
        /// </summary>
        private int ChunkSize = 1024 * 10000;

        /// <summary>
        /// Concatenates the string forms of the named public properties of pObj, in list order and
        /// with no separator, then hashes that text with MD5 or SHA-1 according to pHash. For
        /// example, names Subject and Size with values "Report" and 42 hash the text "Report42".
        /// Names missing from the runtime type, or values that convert to empty text, contribute
        /// nothing.
        /// </summary>
        internal string getHash(object pObj, List<string> pHashPropertiesList, enum_hash pHash)
        {
            // Starts empty, so if no property contributes text the hash helpers receive "" and
            // return "", and that empty string becomes the result.
            string strMD5String = string.Empty;
            try
            {
                // A null list makes Count throw; the outer catch logs it and the method returns
                // the empty string.
                for (int i = 0; i < pHashPropertiesList.Count; i++)
                {
                    try
                    {
                        // Type.GetProperty(string) matches public properties by exact,
                        // case-sensitive name. A null pObj throws here, and that is logged once
                        // for each name in the list.
                        Type type = pObj.GetType();
                        if (type.GetProperty(pHashPropertiesList[i]) != null)
                        {
                            // Convert.ToString maps a null value to the empty string and formats
                            // numbers and dates with the current culture, so the same value can
                            // give different text under different culture settings.
                            string statusData = Convert.ToString(type.GetProperty(pHashPropertiesList[i]).GetValue(pObj, null));
                            if (!(string.IsNullOrEmpty(statusData)))
                            {
                                strMD5String += statusData;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        m_objLogFile.LogError("HashCodeCalculator", "getMailHashCode: While reading property in default case : property is :" + pHashPropertiesList[i], ex);
                    }
                }

                // Any pHash value other than the MD5 and SHA members leaves the raw concatenated
                // text, unhashed, as the return value.
                switch (pHash)
                {
                    case enum_hash.enum_hash_MD5:
                        strMD5String = createMD5Hash(strMD5String);
                        break;
                    case enum_hash.enum_hash_SHA:
                        strMD5String = CreateSHA1Hash(strMD5String);
                        break;
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError("HashCodeCalculator", " == getMD5Hash ", ex);
            }

            return strMD5String;
        }

        /// <summary>
        /// Hashes the file's bytes via ComputeHashForFile and returns the digest as uppercase hex
        /// without dashes: 32 characters for MD5, 40 for SHA-1. A missing file is logged and yields
        /// the empty string.
        /// </summary>
        internal string getHash(string pFilePath, enum_hash pHash)
        {
            string strMD5String = string.Empty;
            try
            {
                if (System.IO.File.Exists(pFilePath))
                {
                    // Both cases run the same code, because ComputeHashForFile picks the algorithm
                    // itself. Any other pHash value matches neither case and the method returns
                    // "".
                    switch (pHash)
                    {
                        case enum_hash.enum_hash_MD5:
                            try
                            {
                                // BitConverter.ToString writes bytes as uppercase hex pairs joined
                                // by dashes, e.g. "9E-10-7D", which becomes "9E107D" here. If
                                // ComputeHashForFile returned null after a failure, ToString
                                // throws ArgumentNullException; the catch below logs it and the
                                // result stays empty.
                                strMD5String = BitConverter.ToString(ComputeHashForFile(pFilePath, pHash)).Replace("-", "");
                            }
                            catch (Exception ex)
                            {
                                m_objLogFile.LogError("HashCodeCalculator", " ==> getHash ", ex);
                            }
                            break;
                        case enum_hash.enum_hash_SHA:
                            try
                            {
                                strMD5String = BitConverter.ToString(ComputeHashForFile(pFilePath, pHash)).Replace("-", "");
                            }
                            catch (Exception ex)
                            {
                                m_objLogFile.LogError("HashCodeCalculator", " ==> getHash ", ex);
                            }
                            break;
                    }
                }
                else
                {
                    m_objLogFile.LogError("HashCodeCalculator", " == getMD5Hash : File hash :- Hash is empty since file not present.", "");
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError("HashCodeCalculator", " == getMD5Hash : File hash :- ", ex);
            }
            return strMD5String;
        }

        /// <summary>
        /// Streams the file in ChunkSize pieces into an incremental MD5 or SHA-1 transform and
        /// returns the raw digest bytes. It reads one chunk ahead so it knows which chunk is the
        /// last and can pass that one to TransformFinalBlock. Any exception, including a file that
        /// cannot be opened, makes it return null without logging.
        /// </summary>
        public byte[] ComputeHashForFile(string pPath, enum_hash pHash)
        {
            int bytesRead = 0;
            int TotalBytesRead = 0;
            int outOffset = 0;
            MD5 md5Hasher = default(MD5);
            SHA1 shaHasher = default(SHA1);
            byte[] hash = null;
            byte[] outBuffer = null;
            byte[] inBuffer = null;

            try
            {
                // Only the hasher for the chosen algorithm is created. With any other pHash both
                // stay null, the first Transform call throws, and the method returns null.
                switch (pHash)
                {
                    case enum_hash.enum_hash_MD5:
                        md5Hasher = MD5.Create();
                        break;
                    case enum_hash.enum_hash_SHA:
                        shaHasher = SHA1.Create();
                        break;
                }

                inBuffer = new byte[ChunkSize];
                // FileShare.Read lets other readers keep the file open at the same time. The open
                // fails, and null is returned, if another handle already has the file open for
                // writing.
                using (Stream inStream = new FileStream(pPath, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    // Priming read: inside the loop, outBuffer always holds the chunk from the
                    // previous read while inBuffer receives the next one.
                    bytesRead = inStream.Read(inBuffer, 0, inBuffer.Length);
                    TotalBytesRead += bytesRead;
                    // For an empty file the priming read returns 0 and the body runs once.
                    // TransformFinalBlock then gets zero bytes, so the result is the digest of
                    // empty input, not null.
                    do
                    {
                        // outOffset records how many bytes of the held chunk are valid.
                        // Stream.Read may return fewer than ChunkSize bytes, and hashing the whole
                        // buffer would add trailing zero bytes to the input.
                        outOffset = bytesRead;
                        outBuffer = inBuffer;
                        // A new array is needed because outBuffer still points at the old one;
                        // reading into that array again would overwrite the chunk before it is
                        // hashed.
                        inBuffer = new byte[ChunkSize];
                        bytesRead = inStream.Read(inBuffer, 0, inBuffer.Length);
                        TotalBytesRead += bytesRead;

                        // A zero-byte read means the held chunk was the last, so it finalizes the
                        // hash; otherwise the chunk goes in as an intermediate block. For example,
                        // a 25,000,000-byte file read in full chunks yields 10,240,000, 10,240,000
                        // and 4,520,000 bytes. The first two go through TransformBlock and the
                        // third through TransformFinalBlock.
                        if (bytesRead == 0)
                        {
                            switch (pHash)
                            {
                                case enum_hash.enum_hash_MD5:
                                    md5Hasher.TransformFinalBlock(outBuffer, 0, outOffset);
                                    break;
                                case enum_hash.enum_hash_SHA:
                                    shaHasher.TransformFinalBlock(outBuffer, 0, outOffset);
                                    break;
                            }
                        }
                        else
                        {
                            switch (pHash)
                            {
                                case enum_hash.enum_hash_MD5:
                                    // Output is the same array and offset as the input, so the
                                    // copy TransformBlock makes to the output leaves the chunk's
                                    // bytes as they were.
                                    md5Hasher.TransformBlock(outBuffer, 0, outOffset, outBuffer, 0);
                                    break;
                                case enum_hash.enum_hash_SHA:
                                    shaHasher.TransformBlock(outBuffer, 0, outOffset, outBuffer, 0);
                                    break;
                            }
                        }
                    } while (bytesRead != 0);
                }
                // Hash is only available after TransformFinalBlock. The loop always reaches that
                // call before ending, because it stops only on a zero-byte read.
                hash = pHash == enum_hash.enum_hash_SHA ? shaHasher.Hash : md5Hasher.Hash;
            }
            catch (Exception)
            {
                // hash is still null here, so callers receive null for any failure during opening
                // or reading.
                return hash;
            }
            return hash;
        }

        /// <summary>
        /// Reads the file once and feeds every chunk to both an MD5 and a SHA-1 transform,
        /// returning their hex digests keyed by algorithm. The reading loop works like
        /// ComputeHashForFile, and the hex format matches getHash(string, enum_hash).
        /// </summary>
        public Dictionary<enum_hash, string> ComputeAllHashForFile(string pPath)
        {
            int bytesRead = 0;
            int TotalBytesRead = 0;
            int outOffset = 0;
            MD5 md5Hasher = default(MD5);
            SHA1 shaHasher = default(SHA1);
            byte[] outBuffer = null;
            byte[] inBuffer = null;
            Dictionary<enum_hash, string> dicOfHash = new Dictionary<enum_hash, string>();

            try
            {
                md5Hasher = MD5.Create();
                shaHasher = SHA1.Create();

                inBuffer = new byte[ChunkSize];
                using (Stream inStream = new FileStream(pPath, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    bytesRead = inStream.Read(inBuffer, 0, inBuffer.Length);
                    TotalBytesRead += bytesRead;
                    do
                    {
                        outOffset = bytesRead;
                        outBuffer = inBuffer;
                        inBuffer = new byte[ChunkSize];
                        bytesRead = inStream.Read(inBuffer, 0, inBuffer.Length);
                        TotalBytesRead += bytesRead;

                        if (bytesRead == 0)
                        {
                            // Both transforms get the same bytes in the same order, so each digest
                            // equals what ComputeHashForFile gives for that algorithm alone.
                            md5Hasher.TransformFinalBlock(outBuffer, 0, outOffset);
                            shaHasher.TransformFinalBlock(outBuffer, 0, outOffset);
                        }
                        else
                        {
                            md5Hasher.TransformBlock(outBuffer, 0, outOffset, outBuffer, 0);
                            shaHasher.TransformBlock(outBuffer, 0, outOffset, outBuffer, 0);
                        }
                    } while (bytesRead != 0);
                }

                // Each entry is added in its own try, so a failure formatting one digest still
                // leaves the other in the dictionary.
                try
                {
                    dicOfHash.Add(enum_hash.enum_hash_MD5, BitConverter.ToString(md5Hasher.Hash).Replace("-", ""));
                }
                catch (Exception ex)
                {
                    m_objLogFile.LogError("HashCodeCalculator", " ==> ComputeAllHashForFile ", ex);
                }
                try
                {
                    dicOfHash.Add(enum_hash.enum_hash_SHA, BitConverter.ToString(shaHasher.Hash).Replace("-", ""));
                }
                catch (Exception ex)
                {
                    m_objLogFile.LogError("HashCodeCalculator", " ==> ComputeAllHashForFile ", ex);
                }
            }
            catch (Exception)
            {
                // A failure while opening or reading is not logged; the dictionary comes back
                // empty because no entry is added before the loop completes.
                return dicOfHash;
            }
            return dicOfHash;
        }

        /// <summary>
        /// Builds an MD5 key for a mail from the property names in MD5PropertyList, in list order
        /// and with no separators. Three names, matched case-insensitively, are handled directly:
        /// attachment file names, attachment count and body. Any other name is read by reflection
        /// and must match the property's case exactly. The text is hashed once, after the loop.
        /// </summary>
        internal string getMailHashCode(Mail p_objMail, List<string> MD5PropertyList)
        {
            // Starts as null; string concatenation treats null as empty, so appending works. If
            // nothing is appended, createMD5Hash(null) returns "".
            string strMD5String = null; ;
            string strTMPAttachmentsFileName = string.Empty;
            string strMailBodyForHashing = string.Empty;
            string strPropertyFromMD5List = string.Empty;
            string statusData = string.Empty;

            try
            {
                // A null list is only logged here. The foreach below then throws, the outer catch
                // logs again, and the method returns null because the hash step is skipped.
                if (MD5PropertyList == null)
                {
                    m_objLogFile.LogError("HashCodeCalculator", "getMailHashCode: MD5PropertyList is null", "");
                }

                foreach (string strPropertyFromMD5 in MD5PropertyList)
                {
                    try
                    {
                        // A null entry makes ToLower throw; the per-item catch logs it and the
                        // loop goes on with the next name.
                        switch (strPropertyFromMD5.ToLower())
                        {
                            // Appends every attachment's FileName with no separator, e.g. "a.pdf"
                            // and "b.txt" add "a.pdfb.txt". Each element must cast to Attachment,
                            // or the whole entry is dropped through the catch.
                            case "attachmentsfilename":
                                if (p_objMail.Attachments != null)
                                {
                                    for (int i = 0; i < p_objMail.Attachments.Count; i++)
                                    {
                                        strTMPAttachmentsFileName += ((Attachment)p_objMail.Attachments[i]).FileName;
                                    }

                                    if (!string.IsNullOrEmpty(strTMPAttachmentsFileName))
                                        strMD5String += strTMPAttachmentsFileName;
                                }
                                // Resetting the accumulator means a repeated attachmentsfilename
                                // entry appends one more copy of the names, not the text already
                                // gathered.
                                strTMPAttachmentsFileName = null;
                                break;
                            // Appends the count as decimal text only when it is positive, so zero
                            // attachments and a null collection both add nothing.
                            case "attachmentcount":
                                if (p_objMail.Attachments != null)
                                {
                                    if (p_objMail.Attachments.Count > 0)
                                        strMD5String += p_objMail.Attachments.Count;
                                }
                                break;
                            // Takes the first non-empty body form in this order: HTMLBody,
                            // ByteArrHtmlBody, RTFBody, Body, BodyPrefix. Only that one form
                            // enters the key, so a change confined to a lower-priority form does
                            // not change it.
                            case "body":
                                if (!string.IsNullOrEmpty(p_objMail.HTMLBody))
                                {
                                    strMD5String += p_objMail.HTMLBody;
                                }
                                else if (p_objMail.ByteArrHtmlBody != null && p_objMail.ByteArrHtmlBody.Length > 0)
                                {
                                    // ASCII decoding turns each byte above 127 into '?', so
                                    // distinct non-ASCII bytes give the same text at those
                                    // positions.
                                    strMD5String += System.Text.ASCIIEncoding.ASCII.GetString(p_objMail.ByteArrHtmlBody);
                                }
                                else if (!string.IsNullOrEmpty(p_objMail.RTFBody))
                                {
                                    strMD5String += p_objMail.RTFBody;
                                }
                                else if (!string.IsNullOrEmpty(p_objMail.Body))
                                {
                                    strMD5String += p_objMail.Body;
                                }
                                else if (!string.IsNullOrEmpty(p_objMail.BodyPrefix))
                                {
                                    strMD5String += p_objMail.BodyPrefix;
                                }
                                break;
                            // Values that convert to empty text add nothing, and a failed lookup
                            // or getter is logged under this property name without stopping the
                            // loop.
                            default:
                                try
                                {
                                    Type type = p_objMail.GetType();
                                    if (type.GetProperty(strPropertyFromMD5) != null)
                                    {
                                        statusData = Convert.ToString(type.GetProperty(strPropertyFromMD5).GetValue(p_objMail, null));
                                        if (!(string.IsNullOrEmpty(statusData)))
                                        {
                                            strMD5String += statusData;
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    m_objLogFile.LogError("HashCodeCalculator", "getMailHashCode: While reading property in default case : property is :" + strPropertyFromMD5, ex);
                                }
                                break;
                        }
                    }
                    catch (Exception ex)
                    {
                        m_objLogFile.LogError("HashCodeCalculator", "getMailHashCode in For each ", ex);
                    }
                }

                // Hashing after the loop means a failure on one property only drops that
                // property's text from the key.
                strMD5String = createMD5Hash(strMD5String);
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError("HashCodeCalculator", "getMailHashCode in main", ex);
            }

            strPropertyFromMD5List = null;
            return strMD5String;
        }

        /// <summary>
        /// Appointment version of the list-based MD5 key. It behaves like getMailHashCode(Mail,
        /// List) except that body uses the first non-empty of HTMLBody, RTFBody and Body, with no
        /// byte-array or prefix fallback.
        /// </summary>
        internal string GetCalendarHashCode(AppointmentItem p_objAppointmentItem, List<string> MD5PropertyList)
        {
            string strMD5String = null; ;
            string strTMPAttachmentsFileName = string.Empty;
            string strMailBodyForHashing = string.Empty;
            string strPropertyFromMD5List = string.Empty;
            string statusData = string.Empty;

            try
            {
                if (MD5PropertyList == null)
                {
                    m_objLogFile.LogError("HashCodeCalculator", "GetCalendarHashCode: MD5PropertyList is null", "");
                }

                foreach (string strPropertyFromMD5 in MD5PropertyList)
                {
                    try
                    {
                        // The name is lowercased before matching, so entries such as "Body" or
                        // "BODY" reach the body case. There is no null check, so a null entry is
                        // logged and skipped through the catch.
                        switch (strPropertyFromMD5.ToLower())
                        {
                            case "attachmentsfilename":
                                if (p_objAppointmentItem.Attachments != null)
                                {
                                    for (int i = 0; i < p_objAppointmentItem.Attachments.Count; i++)
                                    {
                                        strTMPAttachmentsFileName += ((Attachment)p_objAppointmentItem.Attachments[i]).FileName;
                                    }

                                    if (!string.IsNullOrEmpty(strTMPAttachmentsFileName))
                                        strMD5String += strTMPAttachmentsFileName;
                                }
                                strTMPAttachmentsFileName = null;
                                break;
                            case "attachmentcount":
                                if (p_objAppointmentItem.Attachments != null)
                                {
                                    if (p_objAppointmentItem.Attachments.Count > 0)
                                        strMD5String += p_objAppointmentItem.Attachments.Count;
                                }
                                break;
                            case "body":
                                if (!string.IsNullOrEmpty(p_objAppointmentItem.HTMLBody))
                                {
                                    strMD5String += p_objAppointmentItem.HTMLBody;
                                }
                                else if (!string.IsNullOrEmpty(p_objAppointmentItem.RTFBody))
                                {
                                    strMD5String += p_objAppointmentItem.RTFBody;
                                }
                                else if (!string.IsNullOrEmpty(p_objAppointmentItem.Body))
                                {
                                    strMD5String += p_objAppointmentItem.Body;
                                }
                                break;
                            default:
                                try
                                {
                                    Type type = p_objAppointmentItem.GetType();
                                    if (type.GetProperty(strPropertyFromMD5) != null)
                                    {
                                        statusData = Convert.ToString(type.GetProperty(strPropertyFromMD5).GetValue(p_objAppointmentItem, null));
                                        if (!(string.IsNullOrEmpty(statusData)))
                                        {
                                            strMD5String += statusData;
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    m_objLogFile.LogError("HashCodeCalculator", "getCalendarHashCode: While reading property in default case : property is :" + strPropertyFromMD5, ex);
                                }
                                break;
                        }
                    }
                    catch (Exception ex)
                    {
                        m_objLogFile.LogError("HashCodeCalculator", "getCalendarHashCode in For each ", ex);
                    }
                }

                strMD5String = createMD5Hash(strMD5String);
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError("HashCodeCalculator", "getCalendarHashCode in main", ex);
            }

            strPropertyFromMD5List = null;
            return strMD5String;
        }

        /// <summary>
        /// Same key assembly as GetCalendarHashCode, but the concatenation is hashed by
        /// CreateSHA1Hash, so the result is 40 hex characters instead of 32. A null list returns
        /// null after logging, as in the MD5 version.
        /// </summary>
        internal string GetCalendarSHA1HashCode(AppointmentItem p_objAppointmentItem, List<string> MD5PropertyList)
        {
            string strSHA1String = null; ;
            string strTMPAttachmentsFileName = string.Empty;
            string strMailBodyForHashing = string.Empty;
            string strPropertyFromSHA1List = string.Empty;
            string statusData = string.Empty;

            try
            {
                if (MD5PropertyList == null)
                {
                    m_objLogFile.LogError("HashCodeCalculator", "GetCalendarHashCode: MD5PropertyList is null", "");
                }

                foreach (string strPropertyFromSHA1 in MD5PropertyList)
                {
                    try
                    {
                        switch (strPropertyFromSHA1.ToLower())
                        {
                            case "attachmentsfilename":
                                if (p_objAppointmentItem.Attachments != null)
                                {
                                    for (int i = 0; i < p_objAppointmentItem.Attachments.Count; i++)
                                    {
                                        strTMPAttachmentsFileName += ((Attachment)p_objAppointmentItem.Attachments[i]).FileName;
                                    }

                                    if (!string.IsNullOrEmpty(strTMPAttachmentsFileName))
                                        strSHA1String += strTMPAttachmentsFileName;
                                }
                                strTMPAttachmentsFileName = null;
                                break;
                            case "attachmentcount":
                                if (p_objAppointmentItem.Attachments != null)
                                {
                                    if (p_objAppointmentItem.Attachments.Count > 0)
                                        strSHA1String += p_objAppointmentItem.Attachments.Count;
                                }
                                break;
                            case "body":
                                if (!string.IsNullOrEmpty(p_objAppointmentItem.HTMLBody))
                                {
                                    strSHA1String += p_objAppointmentItem.HTMLBody;
                                }
                                else if (!string.IsNullOrEmpty(p_objAppointmentItem.RTFBody))
                                {
                                    strSHA1String += p_objAppointmentItem.RTFBody;
                                }
                                else if (!string.IsNullOrEmpty(p_objAppointmentItem.Body))
                                {
                                    strSHA1String += p_objAppointmentItem.Body;
                                }
                                break;
                            default:
                                try
                                {
                                    Type type = p_objAppointmentItem.GetType();
                                    if (type.GetProperty(strPropertyFromSHA1) != null)
                                    {
                                        statusData = Convert.ToString(type.GetProperty(strPropertyFromSHA1).GetValue(p_objAppointmentItem, null));
                                        if (!(string.IsNullOrEmpty(statusData)))
                                        {
                                            strSHA1String += statusData;
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    m_objLogFile.LogError("HashCodeCalculator", "getCalendarHashCode: While reading property in default case : property is :" + strPropertyFromSHA1, ex);
                                }
                                break;
                        }
                    }
                    catch (Exception ex)
                    {
                        m_objLogFile.LogError("HashCodeCalculator", "getCalendarHashCode in For each ", ex);
                    }
                }

                // This call is the only difference from GetCalendarHashCode; given the same list
                // and item, both methods hash the same text.
                strSHA1String = CreateSHA1Hash(strSHA1String);
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError("HashCodeCalculator", "getCalendarHashCode in main", ex);
            }

            strPropertyFromSHA1List = null;
            return strSHA1String;
        }

        /// <summary>
        /// Document-metadata version: each name in the list is read by reflection from
        /// MetaDataProperties, with no special cases. The values are joined with no separators and
        /// hashed with MD5. A null list returns null after two log entries.
        /// </summary>
        internal string GetDocumentHashCode(MetaDataProperties p_objMetaDataProperties, List<string> MD5PropertyList)
        {
            string strMD5String = null;
            try
            {
                if (MD5PropertyList == null)
                {
                    m_objLogFile.LogError("HashCodeCalculator", "getDocumentHashCode: MD5PropertyList is null", "");
                }

                foreach (string strPropertyFromMD5 in MD5PropertyList)
                {
                    try
                    {
                        try
                        {
                            // If p_objMetaDataProperties is null, every name throws here and is
                            // logged, and the result is createMD5Hash(null), which is "".
                            Type type = p_objMetaDataProperties.GetType();
                            if (type.GetProperty(strPropertyFromMD5) != null)
                            {
                                string statusData = Convert.ToString(type.GetProperty(strPropertyFromMD5).GetValue(p_objMetaDataProperties, null));
                                if (!(string.IsNullOrEmpty(statusData)))
                                {
                                    strMD5String += statusData;
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            m_objLogFile.LogError("HashCodeCalculator", "getDocumentHashCode : While reading property in default case : property is :" + strPropertyFromMD5, ex);
                        }
                    }
                    catch (Exception ex)
                    {
                        m_objLogFile.LogError("HashCodeCalculator", "getDocumentHashCode  in For each ", ex);
                    }
                }

                strMD5String = createMD5Hash(strMD5String);
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError("HashCodeCalculator", "getDocumentHashCode in main", ex);
            }
            return strMD5String;
        }

        /// <summary>
        /// Builds a fixed-format MD5 key for a mail from sender address, subject, received time,
        /// attachment count and dash-joined attachment names, joined by commas. The MD5 of the
        /// trimmed body is appended and the whole string is hashed again with MD5. Before the outer
        /// hash the text looks like "sender,Subject,yyyy-MM-dd HH:mm:ss,2,a.pdf-b.doc" followed by
        /// 32 hex characters.
        /// </summary>
        internal string getMailHashCode(Mail p_objMail)
        {
            string pSubject = string.Empty;
            string pSenderAddress = string.Empty;
            string pReceivedDate = null;
            string pAttachmentNames = string.Empty;
            string pBody = string.Empty;
            string resVal = string.Empty;

            try
            {
                try
                {
                    if (string.IsNullOrEmpty(p_objMail.Subject))
                    {
                        pSubject = "";
                    }
                    else
                    {
                        pSubject = p_objMail.Subject;
                        pSubject = pSubject.Trim();
                        // Single quotes are doubled, so "it's" becomes "it''s"; the key depends on
                        // this escaped form, not the raw subject.
                        pSubject = pSubject.Replace("'", "''");
                    }

                    if (string.IsNullOrEmpty(p_objMail.SenderEmailAddress))
                    {
                        pSenderAddress = "";
                    }
                    else
                    {
                        // The sender address is not trimmed here; the concatenation below trims
                        // it.
                        pSenderAddress = p_objMail.SenderEmailAddress;
                        pSenderAddress = pSenderAddress.Replace("'", "''");
                    }


                    DateTime x = p_objMail.ReceivedDateTime;
                    if (p_objMail.ReceivedDateTime != null)
                    {
                        pReceivedDate = p_objMail.ReceivedDateTime.ToString();
                        // createDateTime writes "yyyy-MM-dd HH:mm:ss" and moves a zero-seconds
                        // time back one minute, so the key uses that normalised form.
                        pReceivedDate = createDateTime(p_objMail.ReceivedDateTime.Day, p_objMail.ReceivedDateTime.Month, p_objMail.ReceivedDateTime.Second, p_objMail.ReceivedDateTime.Minute, p_objMail.ReceivedDateTime.Hour, p_objMail.ReceivedDateTime.Year);
                    }

                    if (p_objMail.Attachments != null)
                    {
                        for (int i = 0; i < p_objMail.Attachments.Count; i++)
                        {
                            // Each name is followed by "-" and the trailing dash is then trimmed,
                            // e.g. "a.pdf" and "b.doc" give "a.pdf-b.doc". With a null collection
                            // this stays empty.
                            pAttachmentNames = pAttachmentNames + ((Attachment)p_objMail.Attachments[i]).FileName + "-";
                        }
                        pAttachmentNames = pAttachmentNames.TrimEnd('-');
                    }

                    // The count written is AttachmentCount, a separate property from the
                    // Attachments collection read above.
                    resVal = pSenderAddress.Trim() + "," + pSubject.Trim() + "," + pReceivedDate.Trim() + "," + p_objMail.AttachmentCount + "," + pAttachmentNames.Trim();

                    // The body is chosen by a null test, not an empty test. An empty HTMLBody
                    // still wins, and because createMD5Hash("") returns "", nothing is appended
                    // and the other bodies are never read. The order here is HTMLBody, Body,
                    // RTFBody, BodyPrefix, which differs from the list-based variant.
                    if (p_objMail.HTMLBody != null)
                    {
                        pBody = p_objMail.HTMLBody.Trim();
                        resVal += createMD5Hash(pBody);
                        pBody = null;
                    }
                    else if (p_objMail.Body != null)
                    {
                        pBody = p_objMail.Body.Trim();
                        resVal += createMD5Hash(pBody);
                        pBody = null;
                    }
                    else if (p_objMail.RTFBody != null)
                    {
                        pBody = p_objMail.RTFBody.Trim();
                        resVal += createMD5Hash(pBody);
                        pBody = null;
                    }
                    else if (p_objMail.BodyPrefix != null)
                    {
                        pBody = p_objMail.BodyPrefix.Trim();
                        resVal += createMD5Hash(pBody);
                        pBody = null;
                    }
                    // With the body digest embedded, the outer MD5 input is the comma-joined
                    // fields plus at most 32 characters, whatever the body's size.
                    resVal = createMD5Hash(resVal);
                }
                catch (Exception ex)
                {
                    // A failure is logged, and resVal stays "" if it happened before the key
                    // string was assembled.
                    m_objLogFile.LogError("HashCodeCalculator", "getMailHashCode", ex);
                }
            }

            finally
            {
                // Clearing these locals in finally does not affect resVal, which is returned
                // unchanged.
                pSubject = null;
                pSenderAddress = null;
                pReceivedDate = null;
                pAttachmentNames = null;
                pBody = null;
            }
            return resVal;
        }

        /// <summary>
        /// Fixed-format MD5 key for an appointment. A leading comma is followed by subject,
        /// location, start, end, attachment count and dash-joined attachment names, separated by
        /// commas; the MD5 of the trimmed body is appended and everything is hashed again with MD5.
        /// Body precedence is HTMLBody, Body, RTFBody by null test, with no BodyPrefix fallback.
        /// </summary>
        internal string GetAppointmentHashCode(AppointmentItem p_objAppintmentItem)
        {
            string pSubject = string.Empty;
            string pLocation = string.Empty;
            string pReceivedStartDate = null;
            string pReceivedEndDate = null;
            string pAttachmentNames = string.Empty;
            string pBody = string.Empty;
            string resVal = string.Empty;

            try
            {
                if (string.IsNullOrEmpty(p_objAppintmentItem.Subject))
                {
                    pSubject = "";
                }
                else
                {
                    pSubject = p_objAppintmentItem.Subject;
                    pSubject = pSubject.Trim();
                    pSubject = pSubject.Replace("'", "''");
                }

                if (string.IsNullOrEmpty(p_objAppintmentItem.Location))
                {
                    pLocation = "";
                }
                else
                {
                    pLocation = p_objAppintmentItem.Location;
                    pLocation = pLocation.Trim();
                    pLocation = pLocation.Replace("'", "''");
                }

                DateTime x = p_objAppintmentItem.Start;
                if (p_objAppintmentItem.Start != null)
                {
                    pReceivedStartDate = p_objAppintmentItem.Start.ToString();
                    // Start and End both go through createDateTime, so zero-second times move back
                    // a minute, as for mail.
                    pReceivedStartDate = createDateTime(p_objAppintmentItem.Start.Day, p_objAppintmentItem.Start.Month, p_objAppintmentItem.Start.Second, p_objAppintmentItem.Start.Minute, p_objAppintmentItem.Start.Hour, p_objAppintmentItem.Start.Year);
                }

                x = p_objAppintmentItem.End;
                if (p_objAppintmentItem.Start != null)
                {
                    pReceivedEndDate = p_objAppintmentItem.End.ToString();
                    pReceivedEndDate = createDateTime(p_objAppintmentItem.End.Day, p_objAppintmentItem.End.Month, p_objAppintmentItem.End.Second, p_objAppintmentItem.End.Minute, p_objAppintmentItem.End.Hour, p_objAppintmentItem.End.Year);
                }

                if (p_objAppintmentItem.Attachments != null)
                {
                    for (int i = 0; i < p_objAppintmentItem.Attachments.Count; i++)
                    {
                        pAttachmentNames = pAttachmentNames + ((Attachment)p_objAppintmentItem.Attachments[i]).FileName + "-";
                    }
                    pAttachmentNames = pAttachmentNames.TrimEnd('-');
                }

                // The leading comma is part of the hashed text; removing it would change every
                // appointment key.
                resVal = "," + pSubject.Trim() + "," + pLocation.Trim() + "," + pReceivedStartDate.Trim() + "," + pReceivedEndDate.Trim() + "," + p_objAppintmentItem.AttachmentCount + "," + pAttachmentNames.Trim();

                if (p_objAppintmentItem.HTMLBody != null)
                {
                    pBody = p_objAppintmentItem.HTMLBody.Trim();
                    resVal += createMD5Hash(pBody);
                    pBody = null;
                }
                else if (p_objAppintmentItem.Body != null)
                {
                    pBody = p_objAppintmentItem.Body.Trim();
                    resVal += createMD5Hash(pBody);
                    pBody = null;
                }
                else if (p_objAppintmentItem.RTFBody != null)
                {
                    pBody = p_objAppintmentItem.RTFBody.Trim();
                    resVal += createMD5Hash(pBody);
                    pBody = null;
                }
                // resVal is first assigned only after all fields are read, so a failure such as a
                // null item is logged and the method returns "".
                resVal = createMD5Hash(resVal);
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError("HashCodeCalculator", "GetAppointmentHashCode", ex);
            }
            return resVal;
        }

        /// <summary>
        /// MD5 of the comma-joined metadata text from GetBasicProperty. If that method fails it
        /// returns "", and createMD5Hash then returns "" as well.
        /// </summary>
        internal string GetDocumentHashCode(MetaDataProperties p_objMetaDataProperties)
        {

            string resVal = string.Empty;
            try
            {
                resVal = GetBasicProperty(p_objMetaDataProperties);
                resVal = createMD5Hash(resVal);
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError("HashCodeCalculator", "GetDocumentHashCode", ex);
            }
            return resVal;
        }

        /// <summary>
        /// Builds "name,size,created,modified,accessed" from a MetaDataProperties object. The file
        /// name has single quotes doubled and is trimmed, and all three dates go through
        /// createDateTime. The last-access text is appended without Trim. On an exception, such as
        /// a null argument, it logs and returns "".
        /// </summary>
        private string GetBasicProperty(MetaDataProperties p_objMetaDataProperties)
        {
            string pName = string.Empty;
            string pSize = string.Empty;
            string pCreationdate = null;
            string pModifieddate = null;
            string pLastAccTimedate = null;
            string resVal = "";


            try
            {
                if (string.IsNullOrEmpty(p_objMetaDataProperties.FileName))
                {
                    pName = "";
                }
                else
                {
                    pName = p_objMetaDataProperties.FileName;
                    pName = pName.Trim();
                    pName = pName.Replace("'", "''");
                }

                if (string.IsNullOrEmpty(p_objMetaDataProperties.Size + ""))
                {
                    pSize = "";
                }
                else
                {
                    pSize = p_objMetaDataProperties.Size + "";
                    pSize = pSize.Trim();
                    pSize = pSize.Replace("'", "''");
                }

                DateTime x = p_objMetaDataProperties.CreationDate;
                if (p_objMetaDataProperties.CreationDate != null)
                {
                    pCreationdate = p_objMetaDataProperties.CreationDate.ToString();
                    pCreationdate = createDateTime(p_objMetaDataProperties.CreationDate.Day, p_objMetaDataProperties.CreationDate.Month, p_objMetaDataProperties.CreationDate.Second, p_objMetaDataProperties.CreationDate.Minute, p_objMetaDataProperties.CreationDate.Hour, p_objMetaDataProperties.CreationDate.Year);
                }

                x = p_objMetaDataProperties.LastModifiedDate;
                if (p_objMetaDataProperties.LastModifiedDate != null)
                {
                    pModifieddate = p_objMetaDataProperties.LastModifiedDate.ToString();
                    pModifieddate = createDateTime(p_objMetaDataProperties.LastModifiedDate.Day, p_objMetaDataProperties.LastModifiedDate.Month, p_objMetaDataProperties.LastModifiedDate.Second, p_objMetaDataProperties.LastModifiedDate.Minute, p_objMetaDataProperties.LastModifiedDate.Hour, p_objMetaDataProperties.LastModifiedDate.Year);
                }

                x = p_objMetaDataProperties.LastAccessTimeDate;
                if (p_objMetaDataProperties.LastAccessTimeDate != null)
                {
                    pLastAccTimedate = p_objMetaDataProperties.LastAccessTimeDate.ToString();
                    pLastAccTimedate = createDateTime(p_objMetaDataProperties.LastAccessTimeDate.Day, p_objMetaDataProperties.LastAccessTimeDate.Month, p_objMetaDataProperties.LastAccessTimeDate.Second, p_objMetaDataProperties.LastAccessTimeDate.Minute, p_objMetaDataProperties.LastAccessTimeDate.Hour, p_objMetaDataProperties.LastAccessTimeDate.Year);
                }

                // Example result: "report.docx,2048," followed by three dates in the "yyyy-MM-dd
                // HH:mm:ss" form, separated by commas.
                resVal = pName.Trim() + "," + pSize.Trim() + "," + pCreationdate.Trim() + "," + pModifieddate.Trim() + "," + pLastAccTimedate;
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError("HashCodeCalculator", "GetBasicProperty", ex);
            }
            return resVal;
        }

        /// <summary>
        /// SHA-1 counterpart of GetAppointmentHashCode, with the same fields, leading comma and
        /// body precedence. Both the body digest and the outer digest use CreateSHA1Hash, so 40 hex
        /// characters are embedded and 40 are returned.
        /// </summary>
        internal string GetAppointmentSHA1HashCode(AppointmentItem p_objAppintmentItem)
        {
            string pSubject = string.Empty;
            string pLocation = string.Empty;
            string pReceivedStartDate = null;
            string pReceivedEndDate = null;
            string pAttachmentNames = string.Empty;
            string pBody = string.Empty;
            string resVal = string.Empty;

            try
            {
                if (string.IsNullOrEmpty(p_objAppintmentItem.Subject))
                {
                    pSubject = "";
                }
                else
                {
                    pSubject = p_objAppintmentItem.Subject;
                    pSubject = pSubject.Trim();
                    pSubject = pSubject.Replace("'", "''");
                }

                if (string.IsNullOrEmpty(p_objAppintmentItem.Location))
                {
                    pLocation = "";
                }
                else
                {
                    pLocation = p_objAppintmentItem.Location;
                    pLocation = pLocation.Trim();
                    pLocation = pLocation.Replace("'", "''");
                }

                DateTime x = p_objAppintmentItem.Start;
                if (p_objAppintmentItem.Start != null)
                {
                    pReceivedStartDate = p_objAppintmentItem.Start.ToString();
                    pReceivedStartDate = createDateTime(p_objAppintmentItem.Start.Day, p_objAppintmentItem.Start.Month, p_objAppintmentItem.Start.Second, p_objAppintmentItem.Start.Minute, p_objAppintmentItem.Start.Hour, p_objAppintmentItem.Start.Year);
                }

                x = p_objAppintmentItem.End;
                if (p_objAppintmentItem.Start != null)
                {
                    pReceivedEndDate = p_objAppintmentItem.End.ToString();
                    pReceivedEndDate = createDateTime(p_objAppintmentItem.End.Day, p_objAppintmentItem.End.Month, p_objAppintmentItem.End.Second, p_objAppintmentItem.End.Minute, p_objAppintmentItem.End.Hour, p_objAppintmentItem.End.Year);
                }

                if (p_objAppintmentItem.Attachments != null)
                {
                    for (int i = 0; i < p_objAppintmentItem.Attachments.Count; i++)
                    {
                        pAttachmentNames = pAttachmentNames + ((Attachment)p_objAppintmentItem.Attachments[i]).FileName + "-";
                    }
                    pAttachmentNames = pAttachmentNames.TrimEnd('-');
                }

                // Same layout as the MD5 appointment key, so the two methods hash identical field
                // text before the body digest.
                resVal = "," + pSubject.Trim() + "," + pLocation.Trim() + "," + pReceivedStartDate.Trim() + "," + pReceivedEndDate.Trim() + "," + p_objAppintmentItem.AttachmentCount + "," + pAttachmentNames.Trim();

                if (p_objAppintmentItem.HTMLBody != null)
                {
                    pBody = p_objAppintmentItem.HTMLBody.Trim();
                    resVal += CreateSHA1Hash(pBody);
                    pBody = null;
                }
                else if (p_objAppintmentItem.Body != null)
                {
                    pBody = p_objAppintmentItem.Body.Trim();
                    resVal += CreateSHA1Hash(pBody);
                    pBody = null;
                }
                else if (p_objAppintmentItem.RTFBody != null)
                {
                    pBody = p_objAppintmentItem.RTFBody.Trim();
                    resVal += CreateSHA1Hash(pBody);
                    pBody = null;
                }
                resVal = CreateSHA1Hash(resVal);
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError("HashCodeCalculator", "GetAppointmentSHA1HashCode", ex);
            }
            return resVal;
        }

        /// <summary>
        /// SHA-1 version of the list-based mail key, with the same special names and body
        /// precedence as getMailHashCode(Mail, List). Null entries are skipped without logging, and
        /// a null mail is logged before the loop.
        /// </summary>
        internal string getMailSHA1HashCode(Mail p_objMail, List<string> MD5PropertyList)
        {
            string strSHA1String = null;
            string strTMPAttachmentsFileName = string.Empty;
            string strMailBodyForHashing = string.Empty;
            string strPropertyFromSHA1List = string.Empty;
            string statusData = string.Empty;

            try
            {
                if (MD5PropertyList == null)
                {
                    m_objLogFile.LogError("HashCodeCalculator", "getMailHashCode: MD5PropertyList is null", "");
                }

                // A null mail is only logged here. Each special-case entry then throws and is
                // logged by the per-item catch, each reflection entry is logged by the inner
                // catch, and the result is CreateSHA1Hash(null), which is "".
                if (p_objMail == null)
                {
                    m_objLogFile.LogError("HashCodeCalculator", "getMailHashCode: p_objMail is null", "");
                }

                foreach (string strPropertyFromSHA1 in MD5PropertyList)
                {
                    try
                    {
                        // Null entries are skipped silently here, whereas the MD5 mail variant
                        // logs them as exceptions.
                        if (strPropertyFromSHA1 == null)
                        {
                            continue;
                        }
                        switch (strPropertyFromSHA1.ToLower())
                        {
                            case "attachmentsfilename":
                                if (p_objMail.Attachments != null)
                                {
                                    for (int i = 0; i < p_objMail.Attachments.Count; i++)
                                    {
                                        strTMPAttachmentsFileName += ((Attachment)p_objMail.Attachments[i]).FileName;
                                    }

                                    if (!string.IsNullOrEmpty(strTMPAttachmentsFileName))
                                        strSHA1String += strTMPAttachmentsFileName;
                                }
                                strTMPAttachmentsFileName = null;
                                break;
                            case "attachmentcount":
                                if (p_objMail.Attachments != null)
                                {
                                    if (p_objMail.Attachments.Count > 0)
                                        strSHA1String += p_objMail.Attachments.Count;
                                }
                                break;
                            case "body":
                                if (!string.IsNullOrEmpty(p_objMail.HTMLBody))
                                {
                                    strSHA1String += p_objMail.HTMLBody;
                                }
                                else if (p_objMail.ByteArrHtmlBody != null && p_objMail.ByteArrHtmlBody.Length > 0)
                                {
                                    strSHA1String += System.Text.ASCIIEncoding.ASCII.GetString(p_objMail.ByteArrHtmlBody);
                                }
                                else if (!string.IsNullOrEmpty(p_objMail.RTFBody))
                                {
                                    strSHA1String += p_objMail.RTFBody;
                                }
                                else if (!string.IsNullOrEmpty(p_objMail.Body))
                                {
                                    strSHA1String += p_objMail.Body;
                                }
                                else if (!string.IsNullOrEmpty(p_objMail.BodyPrefix))
                                {
                                    strSHA1String += p_objMail.BodyPrefix;
                                }
                                break;
                            default:
                                try
                                {
                                    Type type = p_objMail.GetType();
                                    if (type.GetProperty(strPropertyFromSHA1) != null)
                                    {
                                        statusData = Convert.ToString(type.GetProperty(strPropertyFromSHA1).GetValue(p_objMail, null));
                                        if (!(string.IsNullOrEmpty(statusData)))
                                        {
                                            strSHA1String += statusData;
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    m_objLogFile.LogError("HashCodeCalculator", "getMailHashCode: While reading property in default case : property is :" + strPropertyFromSHA1, ex);
                                }
                                break;
                        }
                    }
                    catch (Exception ex)
                    {
                        m_objLogFile.LogError("HashCodeCalculator", "getMailHashCode in For each ", ex);
                    }
                }

                strSHA1String = CreateSHA1Hash(strSHA1String);
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError("HashCodeCalculator", "getMailHashCode in main", ex);
            }

            strPropertyFromSHA1List = null;
            return strSHA1String;
        }

        internal string GetDocumentSHA1HashCode(MetaDataProperties p_objMetaDataProperties, List<string> MD5PropertyList)
        {
            string strSHA1String = null;
            try
            {
                // A null list is logged; the foreach then throws, and the outer catch returns
                // null.
                if (MD5PropertyList == null)
                {
                    m_objLogFile.LogError("HashCodeCalculator", "GetDocumentSHA1HashCode  : MD5PropertyList is null", "");
                }
                foreach (string strPropertyFromSHA1 in MD5PropertyList)
                {
                    try
                    {
                        try
                        {
                            Type type = p_objMetaDataProperties.GetType();
                            if (type.GetProperty(strPropertyFromSHA1) != null)
                            {
                                string statusData = Convert.ToString(type.GetProperty(strPropertyFromSHA1).GetValue(p_objMetaDataProperties, null));
                                if (!(string.IsNullOrEmpty(statusData)))
                                {
                                    strSHA1String += statusData;
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            m_objLogFile.LogError("HashCodeCalculator", "GetDocumentSHA1HashCode : While reading property in default case : property is :" + strPropertyFromSHA1, ex);
                        }
                    }
                    catch (Exception ex)
                    {

                        m_objLogFile.LogError("HashCodeCalculator", "GetDocumentSHA1HashCode in For each ", ex);
                    }
                }

                strSHA1String = CreateSHA1Hash(strSHA1String);
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError("HashCodeCalculator", "GetDocumentSHA1HashCode in main", ex);
            }
            return strSHA1String;
        }

        /// <summary>
        /// Builds the same key text as getMailHashCode(Mail), including an MD5 digest of the body,
        /// but hashes the whole with SHA-1 to give 40 hex characters. Changing the inner digest to
        /// SHA-1 would change every result this method produces.
        /// </summary>
        internal string getMailSHA1HashCode(Mail p_objMail)
        {
            string pSubject = string.Empty;
            string pSenderAddress = string.Empty;
            string pReceivedDate = null;
            string pAttachmentNames = string.Empty;
            string pBody = string.Empty;
            string resVal = string.Empty;

            try
            {
                try
                {
                    if (string.IsNullOrEmpty(p_objMail.Subject))
                    {
                        pSubject = "";
                    }
                    else
                    {
                        pSubject = p_objMail.Subject;
                        pSubject = pSubject.Trim();
                        pSubject = pSubject.Replace("'", "''");
                    }

                    if (string.IsNullOrEmpty(p_objMail.SenderEmailAddress))
                    {
                        pSenderAddress = "";
                    }
                    else
                    {
                        pSenderAddress = p_objMail.SenderEmailAddress;
                        pSenderAddress = pSenderAddress.Replace("'", "''");
                    }


                    DateTime x = p_objMail.ReceivedDateTime;
                    if (p_objMail.ReceivedDateTime != null)
                    {
                        pReceivedDate = p_objMail.ReceivedDateTime.ToString();
                        pReceivedDate = createDateTime(p_objMail.ReceivedDateTime.Day, p_objMail.ReceivedDateTime.Month, p_objMail.ReceivedDateTime.Second, p_objMail.ReceivedDateTime.Minute, p_objMail.ReceivedDateTime.Hour, p_objMail.ReceivedDateTime.Year);
                    }

                    if (p_objMail.Attachments != null)
                    {
                        for (int i = 0; i < p_objMail.Attachments.Count; i++)
                        {
                            pAttachmentNames = pAttachmentNames + ((Attachment)p_objMail.Attachments[i]).FileName + "-";
                        }
                        pAttachmentNames = pAttachmentNames.TrimEnd('-');
                    }

                    resVal = pSenderAddress.Trim() + "," + pSubject.Trim() + "," + pReceivedDate.Trim() + "," + p_objMail.AttachmentCount + "," + pAttachmentNames.Trim();

                    if (p_objMail.HTMLBody != null)
                    {
                        pBody = p_objMail.HTMLBody.Trim();
                        resVal += createMD5Hash(pBody);
                        pBody = null;
                    }
                    else if (p_objMail.Body != null)
                    {
                        pBody = p_objMail.Body.Trim();
                        resVal += createMD5Hash(pBody);
                        pBody = null;
                    }
                    else if (p_objMail.RTFBody != null)
                    {
                        pBody = p_objMail.RTFBody.Trim();
                        resVal += createMD5Hash(pBody);
                        pBody = null;
                    }
                    else if (p_objMail.BodyPrefix != null)
                    {
                        pBody = p_objMail.BodyPrefix.Trim();
                        resVal += createMD5Hash(pBody);
                        pBody = null;
                    }
                    // Only this outer digest is SHA-1; the body digests appended above are still
                    // MD5.
                    resVal = CreateSHA1Hash(resVal);
                }
                catch (Exception ex)
                {
                    m_objLogFile.LogError("HashCodeCalculator", "getMailHashCode", ex);
                }
            }

            finally
            {
                pSubject = null;
                pSenderAddress = null;
                pReceivedDate = null;
                pAttachmentNames = null;
                pBody = null;
            }
            return resVal;
        }

        /// <summary>
        /// SHA-1 counterpart of GetDocumentHashCode(MetaDataProperties), over the same
        /// GetBasicProperty text; a failure there gives "".
        /// </summary>
        internal string GetDocumentSHA1HashCode(MetaDataProperties p_objMetaDataProperties)
        {

            string resVal = string.Empty;
            try
            {
                resVal = GetBasicProperty(p_objMetaDataProperties);
                resVal = CreateSHA1Hash(resVal);
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError("HashCodeCalculator", "GetDocumentSHA1HashCode", ex);
            }
            return resVal;
        }

        /// <summary>
        /// Returns the unhashed key "FullName,Email1Address,FileAs". Each part has single quotes
        /// doubled and is trimmed, so "x'y" becomes "x''y". Empty parts leave empty slots between
        /// the commas, and a null contact is logged and yields "".
        /// </summary>
        internal string getContactHashCode(ContactItem p_objContact)
        {
            string pName = "";
            string pEmail = "";
            string pFileAs = "";
            string resVal = "";

            try
            {

                if (string.IsNullOrEmpty(p_objContact.FullName))
                {
                    pName = "";
                }
                else
                {
                    pName = p_objContact.FullName;
                    pName = pName.Replace("'", "''");
                }

                if (string.IsNullOrEmpty(p_objContact.Email1Address))
                {
                    pEmail = "";
                }
                else
                {
                    pEmail = p_objContact.Email1Address;
                    pEmail = pEmail.Replace("'", "''");
                }

                if (string.IsNullOrEmpty(p_objContact.FileAs))
                {
                    pFileAs = "";
                }
                else
                {
                    pFileAs = p_objContact.FileAs;
                    pFileAs = pFileAs.Replace("'", "''");
                }

                resVal = pName.Trim() + "," + pEmail.Trim() + "," + pFileAs.Trim();
            }
            catch (Exception ex)
            {

                m_objLogFile.LogError("HashCodeCalculator", "getContactHashCode", ex);
            }

            return resVal;
        }

        /// <summary>
        /// Returns the unhashed key "location,start,subject". Location has quotes doubled but is
        /// not trimmed, and subject is trimmed. Start goes through ANSIDateFormat, which, unlike
        /// createDateTime, keeps the seconds unchanged.
        /// </summary>
        internal string getCalenderHashCode(AppointmentItem p_objCalender)
        {
            string pSubject = null;
            string pLocation = null;
            string pReceivedDate = "";
            string resVal = "";

            try
            {

                if (string.IsNullOrEmpty(p_objCalender.Subject))
                {
                    pSubject = "";
                }
                else
                {
                    pSubject = p_objCalender.Subject;
                    pSubject = pSubject.Trim();
                    pSubject = pSubject.Replace("'", "''");
                }

                if (string.IsNullOrEmpty(p_objCalender.Location))
                {
                    pLocation = "";
                }
                else
                {
                    pLocation = p_objCalender.Location;
                    pLocation = pLocation.Replace("'", "''");
                }

                // Arguments run year, month, day, hour, minute, second, matching ANSIDateFormat,
                // not the day-first order of createDateTime.
                pReceivedDate = this.ANSIDateFormat(p_objCalender.Start.Year, p_objCalender.Start.Month, p_objCalender.Start.Day, p_objCalender.Start.Hour, p_objCalender.Start.Minute, p_objCalender.Start.Second, false);
                resVal = pLocation + "," + pReceivedDate + "," + pSubject.Trim();
            }
            catch (Exception ex)
            {

                m_objLogFile.LogError("HashCodeCalculator", "getCalenderHashCode", ex);
            }

            return resVal;
        }

        /// <summary>
        /// Returns the unhashed key "subject,type,start" for a journal item. Only the subject has
        /// quotes doubled; Type is used as is and only trimmed when joined.
        /// </summary>
        internal string getJournalHashCode(JournalItem p_objJournal)
        {
            string pSubject = "";
            string pType = "";
            string pDate = "";
            string resVal = "";

            try
            {

                if (string.IsNullOrEmpty(p_objJournal.Subject))
                {
                    pSubject = "";
                }
                else
                {
                    pSubject = p_objJournal.Subject;
                    pSubject = pSubject.Replace("'", "''");
                }

                if (string.IsNullOrEmpty(p_objJournal.Type))
                {
                    pType = "";
                }
                else
                {
                    pType = p_objJournal.Type;
                }

                DateTime date1 = p_objJournal.Start;
                date1.AddSeconds(0);
                // With false, ANSIDateFormat writes both the date and the time, with every part
                // except the year padded to two digits.
                pDate = this.ANSIDateFormat(date1.Year, date1.Month, date1.Day, date1.Hour, date1.Minute, date1.Second, false);
                resVal = pSubject.Trim() + "," + pType.Trim() + "," + pDate;
            }
            catch (Exception ex)
            {

                m_objLogFile.LogError("HashCodeCalculator", "getJournalHashCode", ex);
            }

            return resVal;
        }

        /// <summary>
        /// Returns the unhashed key "subject,categories,owner,start" for a task. Only the subject
        /// has quotes doubled, and the start is StartDate written by ANSIDateFormat.
        /// </summary>
        internal string getTaskHashCode(TaskItem p_objTask)
        {
            string pSubject = "";
            string pCategories = "";
            string pOwner = "";
            string pDate = "";
            string resVal = "";

            try
            {

                if (string.IsNullOrEmpty(p_objTask.Subject))
                {
                    pSubject = "";
                }
                else
                {
                    pSubject = p_objTask.Subject;
                    pSubject = pSubject.Replace("'", "''");
                }

                if (string.IsNullOrEmpty(p_objTask.Categories))
                {
                    pCategories = "";
                }
                else
                {
                    pCategories = p_objTask.Categories;
                }

                if (string.IsNullOrEmpty(p_objTask.Owner))
                {
                    pOwner = "";
                }
                else
                {
                    pOwner = p_objTask.Owner;
                }

                // StartDate supplies every date part, so the task key changes whenever any part of
                // the start, down to the second, changes.
                DateTime date1 = p_objTask.StartDate;
                date1.AddSeconds(0);
                pDate = this.ANSIDateFormat(date1.Year, date1.Month, date1.Day, date1.Hour, date1.Minute, date1.Second, false);
                resVal = pSubject.Trim() + "," + pCategories.Trim() + "," + pOwner.Trim() + "," + pDate;
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError("HashCodeCalculator", "getTaskHashCode", ex);
            }

            return resVal;

        }

        /// <summary>
        /// Returns the unhashed note key "yyyy-MM-dd HH:mm:ss,subject", where the time is
        /// ReceivedTime with the second advanced by one. For example, a note received at 08:15:42
        /// gets 08:15:43 in its key.
        /// </summary>
        internal string getNoteHashCode(NoteItem p_objNote)
        {

            int day = 0;
            int month = 0;
            int min = 0;
            int sec = 0;
            int sec1 = 0;
            int sec2 = 0;
            int hr = 0;

            string pSubject = "";
            string pHR = "";
            string pMin = "";
            string pSec1 = "";
            string pSec2 = "";
            string pDay = "";
            string pMonth = "";
            string resVal = "";


            try
            {
                if (string.IsNullOrEmpty(p_objNote.Subject))
                {
                    pSubject = "";
                }
                else
                {
                    pSubject = p_objNote.Subject;
                    pSubject = pSubject.Replace("'", "''");
                }


                DateTime dt = p_objNote.ReceivedTime;
                day = dt.Day;
                month = p_objNote.ReceivedTime.Month;
                min = p_objNote.ReceivedTime.Minute;
                sec = p_objNote.ReceivedTime.Second;
                hr = p_objNote.ReceivedTime.Hour;

                // Hour, minute, day and month are padded to two digits by hand, so 7 becomes "07"
                // and 12 stays "12".
                if (hr < 10)
                {
                    pHR = "0" + hr.ToString();
                }
                else
                {
                    pHR = hr.ToString();
                }

                if (min < 10)
                {
                    pMin = "0" + min.ToString();
                }
                else
                {
                    pMin = min.ToString();
                }

                if (sec > 0)
                {
                    sec1 = sec - 1;
                    if (sec1 < 10)
                    {
                        pSec1 = "0" + sec1.ToString();
                    }
                    else
                    {
                        pSec1 = sec1.ToString();
                    }
                }
                else
                {
                    sec1 = sec;
                    pSec1 = "0" + sec1;
                }

                // For seconds below 59 the written second is sec + 1, padded: 5 gives "06" and 9
                // gives "10".
                if (sec < 59)
                {
                    sec2 = sec + 1;
                    if (sec2 < 10)
                    {
                        pSec2 = "0" + sec2.ToString();
                    }
                    else
                    {
                        pSec2 = sec2.ToString();
                    }
                }
                else
                {
                    sec1 = sec;
                    pSec2 = "0" + sec2;
                }

                if (day < 10)
                {
                    pDay = "0" + day.ToString();
                }
                else
                {
                    pDay = day.ToString();
                }

                if (month < 10)
                {
                    pMonth = "0" + month.ToString();
                }
                else
                {
                    pMonth = month.ToString();
                }

                StringBuilder Builder = new StringBuilder(100);
                StringBuilder Builder1 = new StringBuilder(100);

                Builder.AppendFormat("{0}-{1}-{2} {3}:{4}:{5}", p_objNote.ReceivedTime.Year, pMonth, pDay, pHR, pMin, pSec1);
                Builder1.AppendFormat("{0}-{1}-{2} {3}:{4}:{5}", p_objNote.ReceivedTime.Year, pMonth, pDay, pHR, pMin, pSec2);
                Builder.ToString();
                Builder1.ToString();
                // Concatenating a StringBuilder with a string calls its ToString, so the result is
                // the formatted time, a comma and the trimmed subject.
                resVal = Builder1 + "," + pSubject.Trim();
            }

            catch (Exception ex)
            {
                m_objLogFile.LogError("HashCodeCalculator", "getNoteHashCode", ex);
            }

            return resVal;


        }

        /// <summary>
        /// Formats date parts as "yyyy-MM-dd HH:mm:ss", padding month, day, hour, minute and second
        /// to two digits. Parameters come day, month, second, minute, hour, year, and every caller
        /// in this class passes them in that order. When the seconds are zero the minute is lowered
        /// by one unless it is already zero; the hour is never changed.
        /// </summary>
        private string createDateTime(int p_iDay, int p_iMonth, int p_iSec, int p_iMin, int p_iHr, int p_iYear)
        {

            int day = 0;
            int month = 0;
            int min = 0;
            int sec = 0;
            int sec1 = 0;
            int sec2 = 0;
            int hr = 0;
            string pHR = "";
            string pMin = "";
            string pSec1 = "";
            string pSec2 = "";
            string pDay = "";
            string pMonth = "";
            string pYear = "";
            string resVal = "";

            try
            {

                day = p_iDay;
                month = p_iMonth;
                sec1 = p_iSec;
                min = p_iMin;
                hr = p_iHr;
                pYear = p_iYear.ToString();

                // Positive seconds are kept: 7 becomes "07" and 42 stays "42".
                if (sec1 > 0)
                {
                    sec2 = sec1;
                    if (sec2 < 10)
                    {
                        pSec1 = "0" + sec2.ToString();
                    }
                    else
                    {
                        pSec1 = sec2.ToString();
                    }
                }
                else
                {
                    // Zero seconds: 14:05:00 is written as 14:04:00, while 14:00:00 stays 14:00:00
                    // because the minute never goes below zero.
                    sec2 = sec1;
                    if (min > 0)
                    {
                        min--;
                    }
                    pSec1 = "0" + sec2.ToString();
                }

                if (min < 10)
                {
                    pMin = "0" + min.ToString();
                }
                else
                {
                    pMin = min.ToString();
                }

                if (hr < 10)
                {
                    pHR = "0" + hr.ToString();
                }
                else
                {
                    pHR = hr.ToString();
                }

                if (day < 10)
                {
                    pDay = "0" + day.ToString();
                }
                else
                {
                    pDay = day.ToString();
                }

                if (month < 10)
                {
                    pMonth = "0" + month.ToString();
                }
                else
                {
                    pMonth = month.ToString();
                }

                // The year is written with however many digits it has, without padding.
                StringBuilder Builder = new StringBuilder(100);
                Builder.AppendFormat("{0}-{1}-{2} {3}:{4}:{5}", pYear, pMonth, pDay, pHR, pMin, pSec1);
                resVal = Builder.ToString();
            }
            catch (Exception ex)
            {

                m_objLogFile.LogError("HashCodeCalculator", "createDateTime", ex);
            }
            return resVal;
        }

        /// <summary>
        /// Returns the MD5 of the UTF-8 bytes of input as 32 uppercase hex characters. Null or
        /// empty input returns "", not the digest of empty data, so an empty key text always gives
        /// "".
        /// </summary>
        public string createMD5Hash(string input)
        {
            StringBuilder sb = new StringBuilder();
            try
            {
                if (!string.IsNullOrEmpty(input))
                {
                    MD5 md5Hasher = MD5.Create();
                    byte[] data = System.Text.Encoding.UTF8.GetBytes(input);
                    byte[] hash = md5Hasher.ComputeHash(data);
                    for (int i = 0; i < hash.Length; i++)
                    {
                        // "X2" writes two uppercase hex digits per byte, e.g. byte 10 becomes
                        // "0A". That matches BitConverter output with the dashes removed, so
                        // string and file digests have the same format.
                        sb.Append(hash[i].ToString("X2"));
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError("HashCodeCalculator", "createMD5Hash", ex);
            }

            return sb.ToString();
        }
        /// <summary>
        /// SHA-1 counterpart of createMD5Hash: 40 uppercase hex characters of the UTF-8 bytes, and
        /// "" for null or empty input.
        /// </summary>
        public string CreateSHA1Hash(string input)
        {
            StringBuilder sb = null;
            SHA1 sha1Hasher = null;
            byte[] data = null;
            byte[] hash = null;
            sb = new StringBuilder();
            try
            {
                if (!string.IsNullOrEmpty(input))
                {
                    sha1Hasher = SHA1.Create();
                    data = System.Text.Encoding.UTF8.GetBytes(input);
                    hash = sha1Hasher.ComputeHash(data);
                    for (int i = 0; i < hash.Length; i++)
                    {
                        sb.Append(hash[i].ToString("X2"));
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError("HashCodeCalculator", "CreateSHA1Hash", ex);
            }

            return sb.ToString();
        }

        /// <summary>
        /// Formats date parts as "yyyy-MM-dd HH:mm:ss", or "yyyy-MM-dd" when OnlyDate is true.
        /// Every part except the year is padded to two digits, and no value is adjusted. Each call
        /// in this class passes false.
        /// </summary>
        private string ANSIDateFormat(int p_iYear, int p_iMonth, int p_iDay, int p_iHr, int p_iMin, int p_iSec, bool OnlyDate)
        {
            int day = 0;
            int month = 0;
            int min = 0;
            int sec = 0;
            int hr = 0;
            string fsec = "";
            string fDay = "";
            string fMonth = "";
            string fYear = "";
            string fMin = "";
            string fHr = "";
            string resVal = "";

            try
            {

                month = p_iMonth;
                day = p_iDay;
                hr = p_iHr;
                min = p_iMin;
                sec = p_iSec;
                fYear = p_iYear.ToString();

                if (month < 10)
                {
                    fMonth = "0" + month.ToString();
                }
                else
                {
                    fMonth = month.ToString();
                }

                if (day < 10)
                {
                    fDay = "0" + day.ToString();
                }
                else
                {
                    fDay = day.ToString();
                }

                if (hr < 10)
                {
                    fHr = "0" + hr.ToString();
                }
                else
                {
                    fHr = hr.ToString();
                }

                if (min < 10)
                {
                    fMin = "0" + min.ToString();
                }
                else
                {
                    fMin = min.ToString();
                }

                // Unlike in createDateTime, the seconds are always kept as given, so 0 is written
                // "00" and the minute is untouched.
                if (sec < 10)
                {
                    fsec = "0" + sec.ToString();
                }
                else
                {
                    fsec = sec.ToString();
                }

                StringBuilder Builder = new StringBuilder(100);
                if (OnlyDate == true)
                {
                    Builder.AppendFormat("{0}-{1}-{2}", fYear, fMonth, fDay);
                }
                else
                {
                    Builder.AppendFormat("{0}-{1}-{2} {3}:{4}:{5}", fYear, fMonth, fDay, fHr, fMin, fsec);
                }
                resVal = Builder.ToString();
            }
            catch (Exception ex)
            {

                m_objLogFile.LogError("HashCodeCalculator", "ANSIDateFormat", ex);
            }

            return resVal;
        }
    }
}
