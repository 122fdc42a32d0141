// Stand-in for LevDan.Exif (a JPEG EXIF tag reader; served by no registry) - not the vendor's code. It holds the
// members MetaDataReader calls: new ExifTagCollection(path), enumerated as ExifTag with FieldName and Value.
// The file is read by MetadataExtractor; each tag of the IFD0, EXIF and GPS directories is given its EXIF field
// name (as in the EXIF standard, e.g. "DateTimeOriginal") and its value as text (dates stay "yyyy:MM:dd HH:mm:ss").
using System;
using System.Collections;
using System.Collections.Generic;
using MetadataExtractor;
using MetadataExtractor.Formats.Exif;

namespace LevDan.Exif
{
    /// <summary>The EXIF tags of one image file.</summary>
    public class ExifTagCollection : IEnumerable
    {
        #region EXIF field names by tag id
        private static readonly Dictionary<int, string> m_dicFieldNames = new Dictionary<int, string>
        {
            { 0x010E, "ImageDescription" }, { 0x010F, "Make" }, { 0x0110, "Model" }, { 0x0112, "Orientation" },
            { 0x011A, "XResolution" }, { 0x011B, "YResolution" }, { 0x0128, "ResolutionUnit" }, { 0x0131, "Software" },
            { 0x0132, "DateTime" }, { 0x013B, "Artist" }, { 0x8298, "Copyright" }, { 0x829A, "ExposureTime" },
            { 0x829D, "FNumber" }, { 0x8822, "ExposureProgram" }, { 0x8827, "ISOSpeedRatings" }, { 0x9000, "ExifVersion" },
            { 0x9003, "DateTimeOriginal" }, { 0x9004, "DateTimeDigitized" }, { 0x9201, "ShutterSpeedValue" },
            { 0x9202, "ApertureValue" }, { 0x9203, "BrightnessValue" }, { 0x9204, "ExposureBiasValue" },
            { 0x9205, "MaxApertureValue" }, { 0x9206, "SubjectDistance" }, { 0x9207, "MeteringMode" },
            { 0x9208, "LightSource" }, { 0x9209, "Flash" }, { 0x920A, "FocalLength" }, { 0x927C, "MakerNote" },
            { 0x9286, "UserComment" }, { 0xA001, "ColorSpace" }, { 0xA002, "PixelXDimension" }, { 0xA003, "PixelYDimension" },
            { 0xA402, "ExposureMode" }, { 0xA403, "WhiteBalance" }, { 0xA404, "DigitalZoomRatio" },
            { 0xA405, "FocalLengthIn35mmFilm" }, { 0xA406, "SceneCaptureType" }, { 0xA420, "ImageUniqueID" }
        };
        #endregion

        private readonly List<ExifTag> m_lstTags = new List<ExifTag>();

        /// <summary>Reads the EXIF tags of the file.</summary>
        public ExifTagCollection(string fileName)
        {
            foreach (Directory l_objDirectory in ImageMetadataReader.ReadMetadata(fileName))
            {
                if (!(l_objDirectory is ExifIfd0Directory) && !(l_objDirectory is ExifSubIfdDirectory) && !(l_objDirectory is GpsDirectory))
                    continue;
                bool l_blnGps = l_objDirectory is GpsDirectory;
                foreach (Tag l_objTag in l_objDirectory.Tags)
                {
                    string l_strName;
                    if (l_blnGps || !m_dicFieldNames.TryGetValue(l_objTag.Type, out l_strName))
                        l_strName = (l_blnGps ? "Gps" : "") + MakeFieldName(l_objTag.Name);
                    object l_objRaw = l_objDirectory.GetObject(l_objTag.Type);
                    string l_strValue = l_objRaw is string ? ((string)l_objRaw).TrimEnd('\0', ' ') : l_objTag.Description;
                    m_lstTags.Add(new ExifTag(l_objTag.Type, l_strName, l_strValue));
                }
            }
        }

        public IEnumerator GetEnumerator()
        {
            return m_lstTags.GetEnumerator();
        }

        private static string MakeFieldName(string p_strName)
        {
            System.Text.StringBuilder l_sbName = new System.Text.StringBuilder();
            bool l_blnUpper = true;
            foreach (char l_chr in p_strName ?? "")
            {
                if (char.IsLetterOrDigit(l_chr))
                {
                    l_sbName.Append(l_blnUpper ? char.ToUpperInvariant(l_chr) : l_chr);
                    l_blnUpper = false;
                }
                else
                    l_blnUpper = true;
            }
            return l_sbName.ToString();
        }
    }

    /// <summary>One EXIF tag: its id, field name and value as text.</summary>
    public class ExifTag
    {
        private int Id { get; set; }
        public string FieldName { get; private set; }
        public string Value { get; private set; }

        internal ExifTag(int p_intId, string p_strFieldName, string p_strValue)
        {
            Id = p_intId;
            FieldName = p_strFieldName;
            Value = p_strValue;
        }

        public override string ToString()
        {
            return FieldName + " (0x" + Id.ToString("X4") + ") = " + Value;
        }
    }
}
