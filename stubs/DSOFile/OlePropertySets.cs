// Stand-in for DSOFile (see OleDocumentProperties.cs) - not the vendor's code. Reads the property sets of a binary
// (OLE2 compound) Office document: the "\x05SummaryInformation" and "\x05DocumentSummaryInformation" streams
// (opened with OpenMcdf) as laid out in the OLE property set format: summary, document summary and user-defined
// properties.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using OpenMcdf;

namespace DSOFile
{
    internal static class OlePropertySets
    {
        private static readonly Guid m_guidSummary = new Guid("F29F85E0-4FF9-1068-AB91-08002B27B3D9");
        private static readonly Guid m_guidDocSummary = new Guid("D5CDD502-2E9C-101B-9397-08002B2CF9AE");
        private static readonly Guid m_guidUserDefined = new Guid("D5CDD505-2E9C-101B-9397-08002B2CF9AE");

        internal static bool IsCompoundFile(string p_strPath)
        {
            byte[] l_bytHead = new byte[8];
            using (FileStream l_objStream = File.OpenRead(p_strPath))
            {
                if (l_objStream.Read(l_bytHead, 0, l_bytHead.Length) < 8) return false;
            }
            return l_bytHead[0] == 0xD0 && l_bytHead[1] == 0xCF && l_bytHead[2] == 0x11 && l_bytHead[3] == 0xE0
                && l_bytHead[4] == 0xA1 && l_bytHead[5] == 0xB1 && l_bytHead[6] == 0x1A && l_bytHead[7] == 0xE1;
        }

        /// <summary>
        /// Property sets are only read here; DSOFile can also write changed properties back into
        /// these streams when it saves.
        /// </summary>
        internal static void Read(string p_strPath, SummaryProperties p_objSummary, CustomProperties p_objCustom)
        {
            using (RootStorage l_objRoot = RootStorage.OpenRead(p_strPath))
            {
                foreach (KeyValuePair<Guid, Dictionary<uint, object>> l_objSet in ReadStream(l_objRoot, "\u0005SummaryInformation"))
                {
                    if (l_objSet.Key == m_guidSummary) ApplySummary(l_objSet.Value, p_objSummary);
                }
                foreach (KeyValuePair<Guid, Dictionary<uint, object>> l_objSet in ReadStream(l_objRoot, "\u0005DocumentSummaryInformation"))
                {
                    if (l_objSet.Key == m_guidDocSummary) ApplyDocSummary(l_objSet.Value, p_objSummary);
                    else if (l_objSet.Key == m_guidUserDefined) ApplyUserDefined(l_objSet.Value, p_objCustom);
                }
            }
        }

        #region Known properties
        private static void ApplySummary(Dictionary<uint, object> p_dicValues, SummaryProperties p_objSummary)
        {
            p_objSummary.Title = Text(p_dicValues, 2);
            p_objSummary.Subject = Text(p_dicValues, 3);
            p_objSummary.Author = Text(p_dicValues, 4);
            p_objSummary.Keywords = Text(p_dicValues, 5);
            p_objSummary.Comments = Text(p_dicValues, 6);
            p_objSummary.LastSavedBy = Text(p_dicValues, 8);
            p_objSummary.RevisionNumber = Text(p_dicValues, 9);
            object l_objEditTime;
            if (p_dicValues.TryGetValue(10, out l_objEditTime) && l_objEditTime is long)
                p_objSummary.TotalEditTime = (int)((long)l_objEditTime / TimeSpan.TicksPerMinute);
            p_objSummary.PageCount = Number(p_dicValues, 14);
            p_objSummary.WordCount = Number(p_dicValues, 15);
            p_objSummary.CharacterCount = Number(p_dicValues, 16);
            p_objSummary.ApplicationName = Text(p_dicValues, 18);
        }

        private static void ApplyDocSummary(Dictionary<uint, object> p_dicValues, SummaryProperties p_objSummary)
        {
            p_objSummary.Category = Text(p_dicValues, 2);
            p_objSummary.PresentationFormat = Text(p_dicValues, 3);
            p_objSummary.ByteCount = Number(p_dicValues, 4);
            p_objSummary.LineCount = Number(p_dicValues, 5);
            p_objSummary.ParagraphCount = Number(p_dicValues, 6);
            p_objSummary.SlideCount = Number(p_dicValues, 7);
            p_objSummary.NoteCount = Number(p_dicValues, 8);
            p_objSummary.HiddenSlideCount = Number(p_dicValues, 9);
            p_objSummary.MultimediaClipCount = Number(p_dicValues, 10);
            p_objSummary.Manager = Text(p_dicValues, 14);
            p_objSummary.Company = Text(p_dicValues, 15);
            p_objSummary.CharacterCountWithSpaces = Number(p_dicValues, 17);
            object l_objShared;
            p_objSummary.SharedDocument = p_dicValues.TryGetValue(19, out l_objShared) && l_objShared is bool && (bool)l_objShared;
            object l_objVersion;
            if (p_dicValues.TryGetValue(23, out l_objVersion) && l_objVersion is int)
                p_objSummary.Version = ((int)l_objVersion >> 16) + "." + ((int)l_objVersion & 0xFFFF).ToString("0000");
        }

        private static void ApplyUserDefined(Dictionary<uint, object> p_dicValues, CustomProperties p_objCustom)
        {
            object l_objNames;
            if (!p_dicValues.TryGetValue(0, out l_objNames) || !(l_objNames is Dictionary<uint, string>)) return;
            foreach (KeyValuePair<uint, string> l_objName in (Dictionary<uint, string>)l_objNames)
            {
                object l_objValue;
                p_dicValues.TryGetValue(l_objName.Key, out l_objValue);
                if (l_objValue is long) l_objValue = DateTime.FromFileTimeUtc((long)l_objValue);
                dsoFilePropertyType l_enmType = dsoFilePropertyType.dsoPropTypeUnknown;
                if (l_objValue is string) l_enmType = dsoFilePropertyType.dsoPropTypeString;
                else if (l_objValue is int) l_enmType = dsoFilePropertyType.dsoPropTypeLong;
                else if (l_objValue is double) l_enmType = dsoFilePropertyType.dsoPropTypeDouble;
                else if (l_objValue is bool) l_enmType = dsoFilePropertyType.dsoPropTypeBool;
                else if (l_objValue is DateTime) l_enmType = dsoFilePropertyType.dsoPropTypeDate;
                p_objCustom.m_lstProperties.Add(new CustomProperty { Name = l_objName.Value, Type = l_enmType, Value = l_objValue });
            }
        }

        private static string Text(Dictionary<uint, object> p_dicValues, uint p_uintId)
        {
            object l_objValue;
            return p_dicValues.TryGetValue(p_uintId, out l_objValue) ? l_objValue as string : null;
        }

        private static int Number(Dictionary<uint, object> p_dicValues, uint p_uintId)
        {
            object l_objValue;
            return p_dicValues.TryGetValue(p_uintId, out l_objValue) && l_objValue is int ? (int)l_objValue : 0;
        }
        #endregion

        #region Property set stream
        private static List<KeyValuePair<Guid, Dictionary<uint, object>>> ReadStream(Storage p_objRoot, string p_strName)
        {
            List<KeyValuePair<Guid, Dictionary<uint, object>>> l_lstSets = new List<KeyValuePair<Guid, Dictionary<uint, object>>>();
            CfbStream l_objStream;
            if (!p_objRoot.TryOpenStream(p_strName, out l_objStream)) return l_lstSets;
            byte[] l_bytData;
            using (l_objStream)
            using (MemoryStream l_objCopy = new MemoryStream())
            {
                l_objStream.CopyTo(l_objCopy);
                l_bytData = l_objCopy.ToArray();
            }
            // header: byte order, version, system id, class id, number of sets, then (FMTID, offset) for each set
            int l_intSets = BitConverter.ToInt32(l_bytData, 24);
            for (int l_intIndex = 0; l_intIndex < l_intSets && l_intIndex < 2; l_intIndex++)
            {
                int l_intEntry = 28 + l_intIndex * 20;
                byte[] l_bytGuid = new byte[16];
                Array.Copy(l_bytData, l_intEntry, l_bytGuid, 0, 16);
                int l_intOffset = BitConverter.ToInt32(l_bytData, l_intEntry + 16);
                l_lstSets.Add(new KeyValuePair<Guid, Dictionary<uint, object>>(new Guid(l_bytGuid), ReadSet(l_bytData, l_intOffset)));
            }
            return l_lstSets;
        }

        private static Dictionary<uint, object> ReadSet(byte[] p_bytData, int p_intStart)
        {
            Dictionary<uint, object> l_dicValues = new Dictionary<uint, object>();
            int l_intCount = BitConverter.ToInt32(p_bytData, p_intStart + 4);
            // the code page (property 1) decides how 8-bit strings are read; find it first
            int l_intCodePage = 1252;
            for (int l_intIndex = 0; l_intIndex < l_intCount; l_intIndex++)
            {
                int l_intEntry = p_intStart + 8 + l_intIndex * 8;
                if (BitConverter.ToUInt32(p_bytData, l_intEntry) == 1)
                    l_intCodePage = BitConverter.ToUInt16(p_bytData, p_intStart + BitConverter.ToInt32(p_bytData, l_intEntry + 4) + 4);
            }
            Encoding l_objEncoding = GetEncoding(l_intCodePage);
            for (int l_intIndex = 0; l_intIndex < l_intCount; l_intIndex++)
            {
                int l_intEntry = p_intStart + 8 + l_intIndex * 8;
                uint l_uintId = BitConverter.ToUInt32(p_bytData, l_intEntry);
                int l_intAt = p_intStart + BitConverter.ToInt32(p_bytData, l_intEntry + 4);
                try
                {
                    object l_objValue = l_uintId == 0 ? ReadDictionary(p_bytData, l_intAt, l_intCodePage, l_objEncoding)
                                                       : ReadValue(p_bytData, l_intAt, l_objEncoding);
                    if (l_objValue != null) l_dicValues[l_uintId] = l_objValue;
                }
                catch (ArgumentException) { }
                catch (IndexOutOfRangeException) { }
            }
            return l_dicValues;
        }

        private static object ReadValue(byte[] p_bytData, int p_intAt, Encoding p_objEncoding)
        {
            int l_intType = BitConverter.ToUInt16(p_bytData, p_intAt);
            int l_intValue = p_intAt + 4;
            switch (l_intType)
            {
                case 2: return (int)BitConverter.ToInt16(p_bytData, l_intValue);               // VT_I2
                case 3: case 22: return BitConverter.ToInt32(p_bytData, l_intValue);        // VT_I4, VT_INT
                case 5: return BitConverter.ToDouble(p_bytData, l_intValue);                // VT_R8
                case 11: return BitConverter.ToUInt16(p_bytData, l_intValue) != 0;          // VT_BOOL
                case 30:                                                                     // VT_LPSTR
                    {
                        int l_intSize = BitConverter.ToInt32(p_bytData, l_intValue);
                        return p_objEncoding.GetString(p_bytData, l_intValue + 4, l_intSize).TrimEnd('\0');
                    }
                case 31:                                                                     // VT_LPWSTR
                    {
                        int l_intChars = BitConverter.ToInt32(p_bytData, l_intValue);
                        return Encoding.Unicode.GetString(p_bytData, l_intValue + 4, l_intChars * 2).TrimEnd('\0');
                    }
                case 64: return BitConverter.ToInt64(p_bytData, l_intValue);                // VT_FILETIME (a date, or the edit time)
            }
            return null;
        }

        private static Dictionary<uint, string> ReadDictionary(byte[] p_bytData, int p_intAt, int p_intCodePage, Encoding p_objEncoding)
        {
            Dictionary<uint, string> l_dicNames = new Dictionary<uint, string>();
            int l_intCount = BitConverter.ToInt32(p_bytData, p_intAt);
            int l_intPos = p_intAt + 4;
            for (int l_intIndex = 0; l_intIndex < l_intCount; l_intIndex++)
            {
                uint l_uintId = BitConverter.ToUInt32(p_bytData, l_intPos);
                int l_intLength = BitConverter.ToInt32(p_bytData, l_intPos + 4);
                l_intPos += 8;
                string l_strName;
                if (p_intCodePage == 1200)
                {
                    l_strName = Encoding.Unicode.GetString(p_bytData, l_intPos, l_intLength * 2);
                    l_intPos += l_intLength * 2;
                    l_intPos += (4 - l_intPos % 4) % 4;
                }
                else
                {
                    l_strName = p_objEncoding.GetString(p_bytData, l_intPos, l_intLength);
                    l_intPos += l_intLength;
                }
                l_dicNames[l_uintId] = l_strName.TrimEnd('\0');
            }
            return l_dicNames;
        }

        private static Encoding GetEncoding(int p_intCodePage)
        {
            if (p_intCodePage == 1200) return Encoding.Unicode;
            if (p_intCodePage == 65001) return Encoding.UTF8;
            try
            {
                return Encoding.GetEncoding(p_intCodePage);
            }
            catch (Exception)
            {
                return Encoding.GetEncoding(28591);
            }
        }
        #endregion
    }
}
