/*
 * Checks MetaDataReader.ReadAttachmentMetaData against files written just before by
 * MetaDataSamples. Each test makes one file, reads it, asserts the exact properties subtype
 * returned, then checks values carried over from the file. The last two cases cover the fallbacks:
 * an extension with no dedicated reader, and a PDF the reader cannot parse.
 */
using System.IO;
using TORTEZA.MessagingHelper;
using TORTEZA.SysMessagingItems;
using Xunit;

namespace Office365Export.Tests.MetaData
{
    // MetaDataReader.ReadAttachmentMetaData on files made here: the file's kind picks the reader
    // (iTextSharp for PDF, the DSOFile stand-in for Office, System.Drawing for images, the LevDan.Exif stand-in for JPEG).
    public class MetaDataReaderTests
    {
        /// <summary>
        /// xUnit builds a new class instance for each test, so each test gets its own reader.
        /// </summary>
        private readonly MetaDataReader m_objReader = new MetaDataReader();

        [Fact]
        public void PdfGivesTitleAuthorAndPages()
        {
            string path = MetaDataSamples.Pdf("Quarterly Report", "Jane Writer");

            PDFProperties props = Assert.IsType<PDFProperties>(m_objReader.ReadAttachmentMetaData(path));

            Assert.Equal(FileType.PDF, props.AttchmentType);
            Assert.Equal("Quarterly Report", props.title);
            Assert.Equal("Jane Writer", props.author);
            // The sample holds one short paragraph, so it fits on one page.
            Assert.Equal(1, props.PDFPages);
            Assert.Equal(new FileInfo(path).Length, props.Size);
        }

        [Fact]
        public void OfficeDocumentGivesTitleAndAuthor()
        {
            string path = MetaDataSamples.Docx("Project Plan", "John Author");

            OfficeMetaData props = Assert.IsType<OfficeMetaData>(m_objReader.ReadAttachmentMetaData(path));

            Assert.Equal(FileType.MsOffice, props.AttchmentType);
            Assert.Equal("Project Plan", props.Title);
            Assert.Equal("John Author", props.Author);
            // Only the file name is kept, not the folder the sample was written to.
            Assert.Equal("sample.docx", props.FileName);
        }

        [Fact]
        public void PngGivesItsSize()
        {
            ImageProperties props = Assert.IsType<ImageProperties>(m_objReader.ReadAttachmentMetaData(MetaDataSamples.Png(7, 5)));

            Assert.Equal(FileType.Image, props.AttchmentType);
            Assert.Equal(7, props.Width);
            Assert.Equal(5, props.Height);
        }

        [Fact]
        public void JpegGivesTheDateTakenFromExif()
        {
            JpegImageProperties props = Assert.IsType<JpegImageProperties>(m_objReader.ReadAttachmentMetaData(MetaDataSamples.Jpeg()));

            Assert.Equal(FileType.Jpeg, props.AttchmentType);
            // The file stores the date as EXIF text, yet the test expects the property to equal
            // Taken formatted by DateTime.ToString in the current culture.
            Assert.Equal(MetaDataSamples.Taken.ToString(), props.DateTimeDigitized);
        }

        [Fact]
        public void UnknownKindGivesOnlyBasicProperties()
        {
            // File.WriteAllText writes UTF-8 without a byte order mark, so the twelve ASCII
            // characters give a Size of 12; the upper-case name checks that Extension keeps its
            // case.
            string path = MetaDataSamples.Text("notes.TXT", "twelve bytes");

            MetaDataProperties props = m_objReader.ReadAttachmentMetaData(path);

            // An exact type match, so a derived properties type would fail here.
            Assert.Equal(typeof(MetaDataProperties), props.GetType());
            Assert.Equal(FileType.Other, props.AttchmentType);
            Assert.Equal(".TXT", props.Extension);
            Assert.Equal(12, props.Size);
        }

        [Fact]
        public void DamagedPdfStillGivesBasicProperties()
        {
            // The text starts like a PDF header but is not a valid PDF; the test expects the
            // upper-case extension still to select the PDF result, with FileName set and no title.
            string path = MetaDataSamples.Text("broken.PDF", "%PDF-1.4 not really");

            PDFProperties props = Assert.IsType<PDFProperties>(m_objReader.ReadAttachmentMetaData(path));

            Assert.Equal("broken.PDF", props.FileName);
            Assert.Null(props.title);
        }
    }
}
