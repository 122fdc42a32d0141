/*
 * Writes sample files, each with the library suited to its format, into MetaDataSamples under the
 * run's base directory. NewPath creates that folder and removes any earlier file of the same name,
 * so each call replaces the last sample. The JPEG is built by hand: System.Drawing encodes a blank
 * bitmap, then a little-endian TIFF block holding Taken in three tags is wrapped as an EXIF APP1
 * segment and written right after the start-of-image marker.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using DocumentFormat.OpenXml.Packaging;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace Office365Export.Tests.MetaData
{
    // Makes the sample files the MetaDataReader tests (and the README's example commands) read:
    // bin/tests/MetaDataSamples/sample.pdf, sample.docx, sample.png, sample.jpg.
    internal static class MetaDataSamples
    {
        public static readonly DateTime Taken = new DateTime(2021, 7, 14, 9, 30, 15);
        public static string Folder { get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "MetaDataSamples"); } }

        public static string Pdf(string title, string author)
        {
            string path = NewPath("sample.pdf");
            using (FileStream fs = new FileStream(path, FileMode.Create))
            {
                iTextSharp.text.Document doc = new iTextSharp.text.Document();
                iTextSharp.text.pdf.PdfWriter.GetInstance(doc, fs);
                // Metadata is added before Open because an opened iTextSharp document accepts only
                // content elements; Close then finishes the PDF before the stream is disposed.
                doc.AddTitle(title);
                doc.AddAuthor(author);
                doc.Open();
                doc.Add(new iTextSharp.text.Paragraph("MetaDataReader sample"));
                doc.Close();
            }
            return path;
        }

        public static string Docx(string title, string author)
        {
            string path = NewPath("sample.docx");
            using (WordprocessingDocument doc = WordprocessingDocument.Create(path, DocumentFormat.OpenXml.WordprocessingDocumentType.Document))
            {
                doc.AddMainDocumentPart().Document = new W.Document(new W.Body(new W.Paragraph(new W.Run(new W.Text("MetaDataReader sample")))));
                doc.PackageProperties.Title = title;
                doc.PackageProperties.Creator = author;
            }
            return path;
        }

        public static string Png(int width, int height)
        {
            string path = NewPath("sample.png");
            using (Bitmap bmp = new Bitmap(width, height))
                bmp.Save(path, ImageFormat.Png);
            return path;
        }

        // A JPEG with an EXIF block (APP1) holding DateTime, DateTimeOriginal and DateTimeDigitized.
        public static string Jpeg()
        {
            string path = NewPath("sample.jpg");
            byte[] jpeg;
            using (Bitmap bmp = new Bitmap(8, 8))
            using (MemoryStream ms = new MemoryStream())
            {
                bmp.Save(ms, ImageFormat.Jpeg);
                jpeg = ms.ToArray();
            }
            // "yyyy:MM:dd HH:mm:ss" is 19 characters plus a NUL, 20 bytes, the count each date
            // entry declares.
            byte[] date = Encoding.ASCII.GetBytes(Taken.ToString("yyyy:MM:dd HH:mm:ss") + "\0");
            MemoryStream tiff = new MemoryStream();
            BinaryWriter w = new BinaryWriter(tiff);
            // "II" marks little-endian, which BinaryWriter writes; 42 is the TIFF magic number and
            // 8 is the offset of IFD0.
            w.Write(new byte[] { (byte)'I', (byte)'I', 42, 0 }); w.Write(8u);
            // IFD0 at 8: DateTime (string at 38), pointer to the EXIF IFD (at 58)
            w.Write((ushort)2); Entry(w, 0x0132, 2, 20, 38); Entry(w, 0x8769, 4, 1, 58); w.Write(0u);
            // IFD0 takes 2 + 2 × 12 + 4 = 30 bytes from offset 8, so this date lands at 38 and
            // ends at 58, where the EXIF IFD starts.
            w.Write(date);
            // EXIF IFD at 58: DateTimeOriginal (at 88), DateTimeDigitized (at 108)
            w.Write((ushort)2); Entry(w, 0x9003, 2, 20, 88); Entry(w, 0x9004, 2, 20, 108); w.Write(0u);
            // The EXIF IFD also takes 30 bytes, 58 to 88, so the two dates sit at 88 and 108 and
            // the TIFF block is 128 bytes.
            w.Write(date); w.Write(date);
            // Six bytes of EXIF header before the 128-byte TIFF block give 134.
            byte[] app1 = new byte[6 + tiff.Length];
            Encoding.ASCII.GetBytes("Exif\0\0").CopyTo(app1, 0);
            tiff.ToArray().CopyTo(app1, 6);
            using (FileStream fs = new FileStream(path, FileMode.Create))
            {
                fs.Write(jpeg, 0, 2); // SOI
                // The segment length counts its own two length bytes but not the marker: 134 + 2 =
                // 136, written big-endian as 0x00 0x88.
                int len = app1.Length + 2;
                fs.Write(new byte[] { 0xFF, 0xE1, (byte)(len >> 8), (byte)len }, 0, 4);
                fs.Write(app1, 0, app1.Length);
                fs.Write(jpeg, 2, jpeg.Length - 2);
            }
            return path;
        }

        public static string Text(string name, string content)
        {
            string path = NewPath(name);
            File.WriteAllText(path, content);
            return path;
        }

        private static void Entry(BinaryWriter w, ushort tag, ushort type, uint count, uint value)
        {
            // Each IFD entry is 12 bytes; type 2 is ASCII and type 4 a 32-bit integer, and a
            // string longer than 4 bytes stores here its offset from the start of the TIFF block.
            w.Write(tag); w.Write(type); w.Write(count); w.Write(value);
        }

        private static string NewPath(string name)
        {
            Directory.CreateDirectory(Folder);
            string path = Path.Combine(Folder, name);
            // Any earlier file of that name is deleted, so each writer starts with none.
            if (File.Exists(path)) File.Delete(path);
            return path;
        }
    }
}
