// Stand-in for Itenso.Rtf (Itenso.Rtf.Parser/Interpreter/Converter.Html; not served by any registry here).
// Only the members the product calls: an RTF text is interpreted and converted to HTML by RtfPipe.
using System;

namespace Itenso.Rtf
{
    /// <summary>An interpreted RTF document.</summary>
    public interface IRtfDocument
    {
        string Rtf { get; }
    }
}

namespace Itenso.Rtf.Support
{
    using Itenso.Rtf;

    public static class RtfInterpreterTool
    {
        private class RtfDocument : IRtfDocument
        {
            public string Rtf { get; set; }
        }

        /// <summary>Checks that the text is RTF and builds the document from it.</summary>
        public static IRtfDocument BuildDoc(string rtfText)
        {
            if (rtfText == null)
                throw new ArgumentNullException("rtfText");
            string strTrimmed = rtfText.TrimStart();
            if (!strTrimmed.StartsWith("{\\rtf", StringComparison.Ordinal))
                throw new FormatException("invalid RTF: the text does not start with {\\rtf");
            return new RtfDocument { Rtf = strTrimmed };
        }
    }
}

namespace Itenso.Rtf.Converter.Html
{
    using Itenso.Rtf;

    [Flags]
    public enum RtfHtmlConvertScope
    {
        None = 0x00000000,
        Document = 0x00000001,
        Html = 0x00000010,
        Head = 0x00000100,
        Body = 0x00001000,
        Content = 0x00010000,
        All = Document | Html | Head | Body | Content,
    }

    public class RtfHtmlConvertSettings
    {
        public RtfHtmlConvertSettings()
        {
            ConvertScope = RtfHtmlConvertScope.All;
        }

        public RtfHtmlConvertScope ConvertScope { get; set; }
    }

    public class RtfHtmlConverter
    {
        private readonly IRtfDocument m_objDocument;
        private readonly RtfHtmlConvertSettings m_objSettings;

        public RtfHtmlConverter(IRtfDocument rtfDocument, RtfHtmlConvertSettings settings)
        {
            if (rtfDocument == null)
                throw new ArgumentNullException("rtfDocument");
            m_objDocument = rtfDocument;
            m_objSettings = settings ?? new RtfHtmlConvertSettings();
        }

        /// <summary>The document as HTML; with the Html scope it is a whole page, else the content only.</summary>
        public string Convert()
        {
            string strContent = RtfPipe.Rtf.ToHtml(m_objDocument.Rtf);
            if ((m_objSettings.ConvertScope & RtfHtmlConvertScope.Html) == 0)
                return strContent;
            return "<html><head></head><body>" + strContent + "</body></html>";
        }
    }
}
