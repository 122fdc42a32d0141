// Stand-in for DSOFile (the OLE document properties COM library; Windows only, served by no registry) - not the
// vendor's code. It holds the members MetaDataReader calls: OleDocumentPropertiesClass.Open/Close,
// SummaryProperties and CustomProperties. Open XML documents (docx, xlsx, pptx, ...) are handed to
// DocumentFormat.OpenXml, which reads their core, extended (app) and custom properties; binary (OLE2) documents
// (doc, xls, ppt, vsd, ...) are opened with OpenMcdf and their property set streams read in OlePropertySets.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;

namespace DSOFile
{
    #region Enums
    /// <summary>Options for Open.</summary>
    [Flags]
    public enum dsoFileOpenOptions
    {
        /// <summary>
        /// Only one flag is declared here, while DSOFile's enum has more, such as the default
        /// option and the one that falls back to read-only when there is no write access.
        /// </summary>
        dsoOptionUseMBCStringsForNewSets = 2
    }

    /// <summary>Kind of value a custom property holds.</summary>
    public enum dsoFilePropertyType
    {
        dsoPropTypeUnknown = 0,
        dsoPropTypeString = 1,
        dsoPropTypeLong = 2,
        dsoPropTypeDouble = 3,
        dsoPropTypeBool = 4,
        dsoPropTypeDate = 5
    }
    #endregion

    #region OleDocumentPropertiesClass
    /// <summary>Opens a document and exposes its summary and custom properties.</summary>
    public class OleDocumentPropertiesClass
    {
        private SummaryProperties m_objSummary;
        private CustomProperties m_objCustom;

        /// <summary>Reads the properties of the document. The document is only read, whatever ReadOnly says.</summary>
        public void Open(string sFileName, bool ReadOnly, dsoFileOpenOptions Options)
        {
            // Options is never read in this stub, whereas DSOFile acts on the flags passed in it.
            if (string.IsNullOrEmpty(sFileName)) throw new ArgumentNullException("sFileName");
            if (!File.Exists(sFileName)) throw new FileNotFoundException("Document not found", sFileName);
            Close(false);

            if (OlePropertySets.IsCompoundFile(sFileName))
            {
                SummaryProperties l_objOleSummary = new SummaryProperties();
                CustomProperties l_objOleCustom = new CustomProperties();
                OlePropertySets.Read(sFileName, l_objOleSummary, l_objOleCustom);
                m_objCustom = l_objOleCustom;
                m_objSummary = l_objOleSummary;
                return;
            }
            using (OpenXmlPackage l_objPackage = OpenPackage(sFileName))
            {
                SummaryProperties l_objSummary = new SummaryProperties();
                l_objSummary.ReadFrom(l_objPackage);
                m_objCustom = CustomProperties.ReadFrom(l_objPackage);
                m_objSummary = l_objSummary;
            }
        }

        /// <summary>Closes the document. Saving is not supported by this stand-in.</summary>
        public void Close(bool SaveBeforeClose)
        {
            if (SaveBeforeClose) throw new NotSupportedException("DSOFile stand-in: saving properties is not supported");
            m_objSummary = null;
            m_objCustom = null;
        }

        public SummaryProperties SummaryProperties
        {
            get
            {
                if (m_objSummary == null) throw new InvalidOperationException("No document is open");
                return m_objSummary;
            }
        }

        public CustomProperties CustomProperties
        {
            get
            {
                if (m_objCustom == null) throw new InvalidOperationException("No document is open");
                return m_objCustom;
            }
        }

        private static OpenXmlPackage OpenPackage(string p_strPath)
        {
            switch (Path.GetExtension(p_strPath).ToLowerInvariant())
            {
                case ".docx":
                case ".docm":
                case ".dotx":
                case ".dotm":
                    return WordprocessingDocument.Open(p_strPath, false);
                case ".xlsx":
                case ".xlsm":
                case ".xltx":
                case ".xltm":
                case ".xlam":
                    return SpreadsheetDocument.Open(p_strPath, false);
                case ".pptx":
                case ".pptm":
                case ".potx":
                case ".potm":
                case ".ppsx":
                case ".ppsm":
                    return PresentationDocument.Open(p_strPath, false);
            }
            throw new NotSupportedException("DSOFile stand-in: not an Open XML Office document: " + p_strPath);
        }
    }
    #endregion

    #region SummaryProperties
    /// <summary>The document's summary properties (core and extended properties of the package).</summary>
    public class SummaryProperties
    {
        /// <summary>
        /// Each summary property has an internal setter, so callers can only read it; in DSOFile
        /// these properties can be set and then saved back to the document.
        /// </summary>
        public string Title { get; internal set; }
        public string Subject { get; internal set; }
        public string Author { get; internal set; }
        public string Keywords { get; internal set; }
        public string Comments { get; internal set; }
        public string LastSavedBy { get; internal set; }
        public string RevisionNumber { get; internal set; }
        public string Category { get; internal set; }
        public string ApplicationName { get; internal set; }
        public string Version { get; internal set; }
        public string Company { get; internal set; }
        public string Manager { get; internal set; }
        public string PresentationFormat { get; internal set; }
        public int TotalEditTime { get; internal set; }
        public int PageCount { get; internal set; }
        public int WordCount { get; internal set; }
        public int CharacterCount { get; internal set; }
        public int CharacterCountWithSpaces { get; internal set; }
        public int LineCount { get; internal set; }
        public int ParagraphCount { get; internal set; }
        public int ByteCount { get; internal set; }
        public int SlideCount { get; internal set; }
        public int NoteCount { get; internal set; }
        public int HiddenSlideCount { get; internal set; }
        public int MultimediaClipCount { get; internal set; }
        public bool SharedDocument { get; internal set; }

        internal void ReadFrom(OpenXmlPackage p_objPackage)
        {
            IPackageProperties l_objCore = p_objPackage.PackageProperties;
            Title = l_objCore.Title;
            Subject = l_objCore.Subject;
            Author = l_objCore.Creator;
            Keywords = l_objCore.Keywords;
            Comments = l_objCore.Description;
            LastSavedBy = l_objCore.LastModifiedBy;
            RevisionNumber = l_objCore.Revision;
            Category = l_objCore.Category;

            ExtendedFilePropertiesPart l_objAppPart = p_objPackage.GetPartsOfType<ExtendedFilePropertiesPart>().FirstOrDefault();
            if (l_objAppPart == null || l_objAppPart.Properties == null) return;
            foreach (OpenXmlElement l_objElement in l_objAppPart.Properties.ChildElements)
            {
                string l_strText = l_objElement.InnerText;
                switch (l_objElement.LocalName)
                {
                    case "Application": ApplicationName = l_strText; break;
                    case "AppVersion": Version = l_strText; break;
                    case "Company": Company = l_strText; break;
                    case "Manager": Manager = l_strText; break;
                    case "PresentationFormat": PresentationFormat = l_strText; break;
                    case "TotalTime": TotalEditTime = ToInt(l_strText); break;
                    case "Pages": PageCount = ToInt(l_strText); break;
                    case "Words": WordCount = ToInt(l_strText); break;
                    case "Characters": CharacterCount = ToInt(l_strText); break;
                    case "CharactersWithSpaces": CharacterCountWithSpaces = ToInt(l_strText); break;
                    case "Lines": LineCount = ToInt(l_strText); break;
                    case "Paragraphs": ParagraphCount = ToInt(l_strText); break;
                    case "Slides": SlideCount = ToInt(l_strText); break;
                    case "Notes": NoteCount = ToInt(l_strText); break;
                    case "HiddenSlides": HiddenSlideCount = ToInt(l_strText); break;
                    case "MMClips": MultimediaClipCount = ToInt(l_strText); break;
                    case "SharedDoc": SharedDocument = l_strText == "1" || string.Equals(l_strText, "true", StringComparison.OrdinalIgnoreCase); break;
                }
            }
        }

        private static int ToInt(string p_strValue)
        {
            int l_intValue;
            return int.TryParse(p_strValue, out l_intValue) ? l_intValue : 0;
        }
    }
    #endregion

    #region CustomProperties
    /// <summary>The user-defined properties of the document.</summary>
    public class CustomProperties : IEnumerable
    {
        internal readonly List<CustomProperty> m_lstProperties = new List<CustomProperty>();

        /// <summary>
        /// Only enumeration is offered; DSOFile's collection also has a count, an item accessor and
        /// Add for creating new properties.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            return m_lstProperties.GetEnumerator();
        }

        internal static CustomProperties ReadFrom(OpenXmlPackage p_objPackage)
        {
            CustomProperties l_objResult = new CustomProperties();
            CustomFilePropertiesPart l_objPart = p_objPackage.GetPartsOfType<CustomFilePropertiesPart>().FirstOrDefault();
            if (l_objPart == null || l_objPart.Properties == null) return l_objResult;
            foreach (DocumentFormat.OpenXml.CustomProperties.CustomDocumentProperty l_objProperty in
                     l_objPart.Properties.Elements<DocumentFormat.OpenXml.CustomProperties.CustomDocumentProperty>())
            {
                OpenXmlElement l_objValue = l_objProperty.FirstChild;
                string l_strName = l_objProperty.Name == null ? null : l_objProperty.Name.Value;
                if (l_strName == null) continue;
                l_objResult.m_lstProperties.Add(CustomProperty.FromVariant(l_strName, l_objValue));
            }
            return l_objResult;
        }
    }

    /// <summary>One user-defined property: name, kind and value.</summary>
    public class CustomProperty
    {
        public string Name { get; internal set; }
        public dsoFilePropertyType Type { get; internal set; }
        /// <summary>
        /// Name, Type and Value can only be set internally, so callers cannot change them; DSOFile
        /// lets a custom property's value be changed and the property be removed.
        /// </summary>
        public object Value { get; internal set; }

        internal static CustomProperty FromVariant(string p_strName, OpenXmlElement p_objVariant)
        {
            CustomProperty l_objResult = new CustomProperty { Name = p_strName, Type = dsoFilePropertyType.dsoPropTypeUnknown };
            if (p_objVariant == null) return l_objResult;
            string l_strText = p_objVariant.InnerText;
            switch (p_objVariant.LocalName)
            {
                case "lpwstr":
                case "lpstr":
                case "bstr":
                    l_objResult.Type = dsoFilePropertyType.dsoPropTypeString;
                    l_objResult.Value = l_strText;
                    break;
                case "i1": case "i2": case "i4": case "i8": case "int":
                case "ui1": case "ui2": case "ui4": case "ui8": case "uint":
                    long l_lngValue;
                    if (long.TryParse(l_strText, out l_lngValue))
                    {
                        l_objResult.Type = dsoFilePropertyType.dsoPropTypeLong;
                        l_objResult.Value = l_lngValue;
                    }
                    break;
                case "r4": case "r8": case "decimal":
                    double l_dblValue;
                    if (double.TryParse(l_strText, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out l_dblValue))
                    {
                        l_objResult.Type = dsoFilePropertyType.dsoPropTypeDouble;
                        l_objResult.Value = l_dblValue;
                    }
                    break;
                case "bool":
                    l_objResult.Type = dsoFilePropertyType.dsoPropTypeBool;
                    l_objResult.Value = l_strText == "1" || string.Equals(l_strText, "true", StringComparison.OrdinalIgnoreCase);
                    break;
                case "filetime":
                case "date":
                    DateTime l_dtValue;
                    if (DateTime.TryParse(l_strText, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.AdjustToUniversal, out l_dtValue))
                    {
                        l_objResult.Type = dsoFilePropertyType.dsoPropTypeDate;
                        l_objResult.Value = l_dtValue;
                    }
                    break;
            }
            return l_objResult;
        }
    }
    #endregion
}
