using System;

namespace TORTEZA.SysMessagingItems
{
    // The kinds of file metadata that TORTEZA.MessagingHelper.MetaDataReader fills, one per kind of file;
    // only the members MetaDataReader sets.

    /// <summary>Summary properties of an Office document (read through DSOFile).</summary>
    [Serializable]
    public class OfficeMetaData : MetaDataProperties
    {
        public string Title { get; set; }
        public string Author { get; set; }
        public string Subject { get; set; }
        public string Company { get; set; }
        public string Comments { get; set; }
        public string Application { get; set; }
        public string VersionNumber { get; set; }
        public string Categories { get; set; }
        public string Keywords { get; set; }
        public string Manager { get; set; }
        public string LastAuthor { get; set; }
        /// <summary>
        /// Counts that are never filled read as 0, so a zero here cannot be told apart from a value
        /// that was never read.
        /// </summary>
        public int WordCount { get; set; }
        public int Pages { get; set; }
        public int ParagraphCount { get; set; }
        public int LineCount { get; set; }
        public int CharacterCount { get; set; }
        public int CharacterCountwithSpaces { get; set; }
        public int ByteCount { get; set; }
        /// <summary>
        /// Keep the spelling as it stands. This class is [Serializable], and serialized data is
        /// matched to members by name, so a rename stops saved objects from being read back.
        /// </summary>
        public string PresnetaionFormat { get; set; }
        public int SlideCount { get; set; }
        public int NoteCount { get; set; }
        public int HiddenSlideCount { get; set; }
        public int MultimediaClipCount { get; set; }
        public int TotalEditingTime { get; set; }
        public string RevisionNumber { get; set; }
        public bool IsShared { get; set; }
    }

    /// <summary>Information dictionary of a PDF (the strings are fields: MetaDataReader passes them as out arguments).</summary>
    [Serializable]
    public class PDFProperties : MetaDataProperties
    {
        /// <summary>
        /// These must stay fields. A property cannot be passed as an out argument, so turning them
        /// into properties stops the MetaDataReader calls from compiling.
        /// </summary>
        public string author;
        public string application;
        public string keywords;
        public string pdfProducer;
        public string subject;
        public string title;
        public int PDFPages { get; set; }
        public string PdfVersion { get; set; }
    }

    /// <summary>Size and resolution of an image.</summary>
    [Serializable]
    public class ImageProperties : MetaDataProperties
    {
        public int BitDepth { get; set; }
        public int Height { get; set; }
        public int Width { get; set; }
        public float HorizontalResolution { get; set; }
        public float VerticalResolution { get; set; }
        public float Resolution { get; set; }
    }

    /// <summary>EXIF data of a JPEG: each property is named after the EXIF field it is copied from.</summary>
    [Serializable]
    public class JpegImageProperties : MetaDataProperties
    {
        public string Make { get; set; }
        public string Model { get; set; }
        /// <summary>
        /// EXIF values are kept as text, so an absent field stays null rather than reading as 0.
        /// </summary>
        public string DateTimeDigitized { get; set; }
        public string ExposureTime { get; set; }
        public string FNumber { get; set; }
        public string ExposureBiasValue { get; set; }
        public string FocalLength { get; set; }
        public string ISOSpeedRatings { get; set; }
        public string ExposureMode { get; set; }
        public string MeteringMode { get; set; }
        public string Flash { get; set; }
        public string WhiteBalance { get; set; }
        public string PixelXDimension { get; set; }
        public string PixelYDimension { get; set; }
        public string XResolution { get; set; }
        public string YResolution { get; set; }
    }
}
