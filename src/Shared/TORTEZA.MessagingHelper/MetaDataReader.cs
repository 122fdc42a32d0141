using System;
using System.Collections;
using System.Reflection;
using log4net;
using TORTEZA.SysMessagingItems;
using System.IO;
using System.Drawing;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using iTextSharp.text.pdf;

namespace TORTEZA.MessagingHelper
{
    
    /// <summary>
    /// delegate to receive Attchment found attchment event in non blocking mode 
    /// it sends the attchment metadata propeties 
    /// </summary>
    /// <param name="p_obj">custom event args wrapper</param>
    public delegate void AttachmentFound1(Object p_obj);
   
    /// <summary>
    /// Native shell32 calls used to read file information.
    /// </summary>
    internal static class NativeMethods
    {

        /// <summary>
        /// No CharSet is given, so the Ansi default applies. String arguments and the ByValTStr
        /// fields in SHFILEINFO are marshalled as single-byte characters, and the struct size
        /// depends on this.
        /// </summary>
        [DllImport("shell32.dll")]
        public static extern IntPtr SHGetFileInfo(string
            pszPath, uint dwFileAttributes, ref SHFILEINFO psfi, uint cbSizeFileInfo,
            uint uFlags);

        /// <summary>
        /// File information returned by SHGetFileInfo.
        /// </summary>
        public struct SHFILEINFO
        {
            /// <summary>
            /// Only szTypeName is requested by the flags used in ReadBasicFileMetaData, so these
            /// fields are not read.
            /// </summary>
            public IntPtr hIcon;   // out: icon   
            public int iIcon;      // out: icon index   
            public uint dwAttributes;      // out: attributes   
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
            public string szDisplayName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
            public string szTypeName;
        };
        
        
    }
    /// <summary>
    /// A class that extracts metadata from differenct filetypes using different libraries.
    /// </summary>
    public class MetaDataReader
    {
        #region "DataMemebers"

        /// <summary>
        /// LogFile object use to log errors 
        /// </summary>
        public log4net.ILog m_objLogFile;
       
        
        #endregion

        /// <summary>
        /// Create the reader and its logger.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public MetaDataReader()
        {
            // log4net configuration must use the logger name "MetaDataReader" to route or filter
            // these messages.
            m_objLogFile = log4net.LogManager.GetLogger("MetaDataReader");
        }

        #region "Methods"
     
       
        #region "ReadMetaData"
        /// <summary>
        /// Determine the type of the file.
        /// Call appropriate file read function.
        /// read record attchment file path and determine the file type and
        /// call apropriate helper function to read specific file metadata.
        /// </summary>
        /// <param name="FilePath">Path of the attached file.</param>
        /// <returns>Return a MetaDataProperties type object. Populate as much as 
        /// possible using appropriates functions and the file type</returns>
         [MethodImpl(MethodImplOptions.NoInlining)]
        public MetaDataProperties ReadAttachmentMetaData(string FilePath)
        {
           // Store the output in this temprary variable.
            MetaDataProperties l_Result = null;
            // File type to be changed according the metadata type.
            FileType l_FileType = FileType.Other;
            // The helpers catch and log their own errors, so this handler mostly sees a null
            // FilePath failing at ToLower, and the method then returns null. A helper that fails
            // after creating its object still returns that object, partly filled.
            try
            {
                // check if the format is a Pdf file then read Pdf file's metadata.
                if (FilePath.ToLower().EndsWith(".pdf"))
                {
                    // Extensions are compared in lower case, so ".PDF" and ".pdf" both match. Any
                    // other extension, or a path without one, goes to the default branch.
                    l_FileType = FileType.PDF;
                }
                // check if the format is jpeg file then read the image file's metadata.
               else if (FilePath.ToLower().EndsWith(".jpg") || FilePath.ToLower().EndsWith(".jpeg"))
                {
                    // ".jpg" and ".jpeg" go to the EXIF reader. ".jfif" is matched later and goes
                    // to the general image reader instead.
                    l_FileType = FileType.Jpeg;
                }
                 // Check if the file is a supported officefile.
                  // Check the file exetension to determine the file format.
                else if (FilePath.ToLower().EndsWith(".doc") || FilePath.ToLower().EndsWith(".docx") ||
                FilePath.ToLower().EndsWith(".docm") ||FilePath.ToLower().EndsWith(".dot") ||
                FilePath.ToLower().EndsWith(".dotx") || FilePath.ToLower().EndsWith(".xls") ||
                FilePath.ToLower().EndsWith(".xlsx") ||FilePath.ToLower().EndsWith(".xlsm") ||
                FilePath.ToLower().EndsWith(".xlsb") ||FilePath.ToLower().EndsWith(".xla") ||
                FilePath.ToLower().EndsWith(".xlam") || FilePath.ToLower().EndsWith(".ppt") ||
                FilePath.ToLower().EndsWith(".pptx") || FilePath.ToLower().EndsWith(".pptm") ||
                FilePath.ToLower().EndsWith(".vsd"))
                {
                    // found a supported office file type.
                    l_FileType = FileType.MsOffice;
                }
                // Check if the file is an image file  type supported by dotnet.
                else if (FilePath.ToLower().EndsWith(".png") ||
                FilePath.ToLower().EndsWith(".tiff") || FilePath.ToLower().EndsWith(".gif") ||
                FilePath.ToLower().EndsWith(".bmp") || FilePath.ToLower().EndsWith(".jfif")||
                FilePath.ToLower().EndsWith(".ico"))
                {
                    // found a supported image file type.
                    //.net supported image formats
                    l_FileType = FileType.Image;
                }
                // Once filetype has been determined call approporiate file metadata reading function.
                switch (l_FileType)
                {
                    // Call office file metadata reading function
                   
                    case FileType.MsOffice:
                        // Read MsOffice file metadata it return MetaDataProperties object with populated with olny MsOffice specific properties.
                        ReadOfficeFileMataData(FilePath, ref l_Result);
                        break;
                       
                        //Call image file metadata reading function 
                        
                    case FileType.Image:
                         // Read supported image metadata it returns MetaDataProperties object with populated with olny image specific properties.
                        ReadImageFileMataData(FilePath, ref l_Result);
                        break;
                    // Call Pdf file metadata reading function.
                    case FileType.PDF:
                         // Read Pdf file metadata it returns MetaDataProperties object with populated with olny Pdf specific properties.
                        ReadPdfFileMataData(FilePath, ref l_Result);
                        break;
                        // Call image files in jpeg format metadata function.
                    case FileType.Jpeg:
                         // Read Jpeg file metadata it returns MetaDataProperties object with populated with olny
                        // Jpeg specific properties.
                        ReadJpegImageFileMataData(FilePath, ref l_Result);
                        break;
                    // The file type is not supported, just try and read the basic properties of the file.
                    default:
                        // The specific readers create their own subclass and hand it back through
                        // ref. This reader only fills an existing object, so the object must exist
                        // before the call.
                        l_Result = new MetaDataProperties();
                        // Read metadata of different file formats
                        ReadBasicFileMetaData(FilePath, ref  l_Result);
                        break;
                }

            }

            catch (System.Exception Ex)
            {
                // Log any error while reading the file metadata.
                m_objLogFile.Error("MetaDataReaderReadAttachmentMetaData", Ex);

            }
            // Return the MetaDataProperties object to the caller.
            return l_Result;
        }
        /// <summary>
        /// Core class used to read metadata itselft and fill the p_MetaDataProperties.Size
        ///all other classes are extending this class, adding more properties and read metadata
        ///according to its file type
        /// </summary>
        /// <param name="p_Filepath">File path from which to read metadata</param>
        /// <param name="p_MetaDataProperties"> reference of MetaDataProperties object
        /// caller function may send any of the MetaDataProperties subclass is other file formats
        /// function takes care of it</param>
         [MethodImpl(MethodImplOptions.NoInlining)]
        private void ReadBasicFileMetaData(string p_Filepath, ref MetaDataProperties p_MetaDataProperties)
        {
         
            try
            {
                // Read all file system related metadata.
                FileInfo l_FileInfo = new FileInfo(p_Filepath);
                // Its just basic file metadata no additional properties.
                p_MetaDataProperties.AttchmentType = FileType.Other;
                p_MetaDataProperties.FileName = l_FileInfo.Name;
                p_MetaDataProperties.Extension = l_FileInfo.Extension;
                // Length throws for a missing file. By then Name and Extension are already set,
                // and the catch below logs the error while Size keeps whatever it held before.
                p_MetaDataProperties.Size = l_FileInfo.Length;
                p_MetaDataProperties.IsReadOnly = l_FileInfo.IsReadOnly;
                p_MetaDataProperties.Attributes = l_FileInfo.Attributes;
                // Find out if the file is hidden or not.
                p_MetaDataProperties.IsHidden = ((File.GetAttributes(p_Filepath) & FileAttributes.Hidden) == FileAttributes.Hidden);
                NativeMethods.SHFILEINFO shinfo = new NativeMethods.SHFILEINFO();
                const uint SHGFI_TYPENAME = 0x000000400;
                const uint SHGFI_USEFILEATTRIBUTES = 0x000000010;

                // With SHGFI_USEFILEATTRIBUTES the shell uses the attribute value passed in and
                // the path's extension instead of opening the file. SHGFI_TYPENAME asks only for
                // szTypeName, so the type name depends on the extension alone.
                uint flags = SHGFI_TYPENAME | SHGFI_USEFILEATTRIBUTES;
                // The size passed is that of the struct as marshalled, so the SizeConst values in
                // SHFILEINFO must keep it matching the native layout.
                IntPtr res = NativeMethods.SHGetFileInfo(p_Filepath, 0x80, ref shinfo, (uint)Marshal.SizeOf(shinfo), flags);
                // Fetch the type name of the file from the shell.
                p_MetaDataProperties.FileType = shinfo.szTypeName;
            }
            catch (System.Exception Ex)
            {
                // A generic exception might occur when try to read file system properties.
                // log any error that arises while reading generic file system properties.
                m_objLogFile.Error("MetaDataReader =>  ReadBasicFileMetaData", Ex);

            }
        }
        /// <summary>
        /// Function to read metadata of Office file types like doc,excel, ppt,visio 
        /// </summary>
        /// <param name="p_Filepath"> file path</param>
        /// <param name="p_MetaDataProperties">output object types that hold all the necessary metadata</param>
          [MethodImpl(MethodImplOptions.NoInlining)]
        private void ReadOfficeFileMataData(string p_Filepath, ref MetaDataProperties p_MetaDataProperties)
        {
            // The OfficeMetaData object must be assigned before the basic read, so the basic
            // fields land on the same object the office fields are written to. m_ExtraProperty
            // must exist before GetMetaInfo runs, because SetAttributeValue calls ContainsKey and
            // Add on it.
            try
            {
            // Read basic metadata with office type object.
                p_MetaDataProperties = new OfficeMetaData();
            // Hold extraproperties of a file that are user defined inside the file
                p_MetaDataProperties.m_ExtraProperty = new Dictionary<string, string>();
                // Read basic office file metadata.
                ReadBasicFileMetaData(p_Filepath, ref  p_MetaDataProperties);
                // Set after the basic read, which resets the type to Other.
                p_MetaDataProperties.AttchmentType = FileType.MsOffice;
                // Reference of office type object.
                OfficeMetaData l_OfficeFileData = p_MetaDataProperties as OfficeMetaData;
                // Define all the metadata details to be read and set from office type object.
                ArrayList l_MSOfficeArribList = new ArrayList();
                // Each name must match a case label in SetAttributeValue, which lower-cases it
                // before matching. A name with no matching case sets no field.
                l_MSOfficeArribList.Add("title");
                l_MSOfficeArribList.Add("author");
                l_MSOfficeArribList.Add("subject");
                l_MSOfficeArribList.Add("company");
                l_MSOfficeArribList.Add("comments");
                l_MSOfficeArribList.Add("application");
                l_MSOfficeArribList.Add("version");
                l_MSOfficeArribList.Add("category");
                l_MSOfficeArribList.Add("keywords");
                l_MSOfficeArribList.Add("manager");
                l_MSOfficeArribList.Add("last author");
                l_MSOfficeArribList.Add("word count");
                l_MSOfficeArribList.Add("page count");
                l_MSOfficeArribList.Add("paragraph count");
                l_MSOfficeArribList.Add("line count");
                l_MSOfficeArribList.Add("character count");
                l_MSOfficeArribList.Add("character count (w/spaces)");
                l_MSOfficeArribList.Add("byte count");
                l_MSOfficeArribList.Add("presentation format");
                l_MSOfficeArribList.Add("slide count");
                l_MSOfficeArribList.Add("note count");
                l_MSOfficeArribList.Add("hidden slides");
                l_MSOfficeArribList.Add("multimedia clips");
                l_MSOfficeArribList.Add("date created");
                l_MSOfficeArribList.Add("date last printed");
                l_MSOfficeArribList.Add("date last saved");
                l_MSOfficeArribList.Add("editing time (mins)");
                l_MSOfficeArribList.Add("revision");
                l_MSOfficeArribList.Add("isshared");
                // Read the meta data of all the defined bproperties.
                GetMetaInfo(l_MSOfficeArribList, p_Filepath, ref l_OfficeFileData);

                p_MetaDataProperties = l_OfficeFileData;
            }

            catch (System.Exception Ex)
            {
                // Any generic error occured while reading MsOffice Files MetaData log it.
                m_objLogFile.Error("MetaDataReader   ReadOfficeFileMataData", Ex);

            }

        }

       /// <summary>
        /// Function to read pdf file's metadata, pdf metadata is supported along with
        /// custom data type 
        /// </summary>
        /// <param name="p_Filepath">file path</param>
        /// <param name="p_MetaDataProperties">out object of pdf metadata</param>
         [MethodImpl(MethodImplOptions.NoInlining)]
        private void ReadPdfFileMataData(string p_Filepath, ref MetaDataProperties p_MetaDataProperties)
        {

            try
            {
                // Create an empy object with object type of pdf.
                p_MetaDataProperties = new PDFProperties();
                // Read all generic file system properties.
                ReadBasicFileMetaData(p_Filepath, ref  p_MetaDataProperties);

                //Read PDF Meta Data
                var objPDFReader = new PdfReader(p_Filepath);
                // Same object as the one created above; the cast gives access to the PDF fields.
                PDFProperties l_PDFMetaDataProperty = p_MetaDataProperties as PDFProperties;
                // set properties of attachment  as pdf type.
                l_PDFMetaDataProperty.AttchmentType = FileType.PDF;

                string l_ModDateStr = null;
                string l_CreationStr = null;

                // TryGetValue writes straight into the fields through out. This only works because
                // author, application and the others are fields rather than properties. A key that
                // is absent sets the field to null.
                objPDFReader.Info.TryGetValue("Author", out l_PDFMetaDataProperty.author);
                objPDFReader.Info.TryGetValue("CreationDate", out l_CreationStr);
                objPDFReader.Info.TryGetValue("Creator", out l_PDFMetaDataProperty.application);
                objPDFReader.Info.TryGetValue("Keywords", out l_PDFMetaDataProperty.keywords);
                objPDFReader.Info.TryGetValue("ModDate", out l_ModDateStr);
                objPDFReader.Info.TryGetValue("Producer", out l_PDFMetaDataProperty.pdfProducer);
                objPDFReader.Info.TryGetValue("Subject", out l_PDFMetaDataProperty.subject);
                objPDFReader.Info.TryGetValue("Title", out l_PDFMetaDataProperty.title);

                l_PDFMetaDataProperty.PDFPages = objPDFReader.NumberOfPages;
                l_PDFMetaDataProperty.PdfVersion = objPDFReader.PdfVersion.ToString();
                
            }
        
            catch (Exception Ex)
            {
                // Log any generic error that arises while reading pdf metadata
                m_objLogFile.Error("MetaDataReader   ReadPdfFileMataData", Ex);

            }

        }

        /// <summary>
        /// Convert string based custom pdf data type in date and time after parsing
        /// string value
        /// </summary>
        /// <param name="strFormatDate"> string foramt of date</param>
        /// <returns>date type object</returns>
         [MethodImpl(MethodImplOptions.NoInlining)]
        private DateTime ConvertStringToDateTimeFormat(string strFormatDate)
        {
            // Null, empty or unparseable input returns the current time, so a caller cannot tell a
            // failed parse from a real date.
            DateTime ret = DateTime.Now;
            try
            {

                if (!string.IsNullOrEmpty(strFormatDate))
                {
                    // The offsets skip the first two characters, as in a PDF date such as
                    // "D:20190315142530", which gives 2019-03-15 14:25:30. Anything after position
                    // 16, such as a time zone, is ignored, and the result has Unspecified kind. A
                    // string shorter than 16 characters throws and is handled by the catch below.
                    int year = Convert.ToInt32(strFormatDate.Substring(2, 4));
                    int month = Convert.ToInt32(strFormatDate.Substring(6, 2));
                    int day = Convert.ToInt32(strFormatDate.Substring(8, 2));
                    int hour = Convert.ToInt32(strFormatDate.Substring(10, 2));
                    int minutes = Convert.ToInt32(strFormatDate.Substring(12, 2));
                    int seconds = Convert.ToInt32(strFormatDate.Substring(14, 2));
                    ret = new DateTime(year, month, day, hour, minutes, seconds);
                }
            }
            catch (System.Exception Ex)
            {

                // Out-of-range parts, such as month 13, also end up here, because the DateTime
                // constructor throws.
                m_objLogFile.Error("MetaDataReader   ConvertStringToDateTimeFormat", Ex);

            }
            return ret;
        }
       
        /// <summary>
        /// function to read image metadata using .net framework
        /// .net supported image formats include (PNG, TIFF,GIF,BMP,JPG)
        /// </summary>
        /// <param name="p_Filepath"> file path</param>
        /// <param name="p_MetaDataProperties">out object type of metadata</param>
         [MethodImpl(MethodImplOptions.NoInlining)]
        private void ReadImageFileMataData(string p_Filepath, ref MetaDataProperties p_MetaDataProperties)
        {
            try
            {
                // Created before the basic read, so the basic and image fields share one object.
                // The caller receives it even when the image cannot be opened.
                p_MetaDataProperties = new ImageProperties();
                ReadBasicFileMetaData(p_Filepath, ref  p_MetaDataProperties);
                // Only files with a positive Size are opened as images. An empty file is skipped,
                // so its AttchmentType stays Other and only the basic fields are filled.
                if (p_MetaDataProperties.Size > 0)
                {
                    // Image.FromFile keeps the file open until the image is disposed, and the
                    // using block releases it before returning.
                    using (Image l_Image = System.Drawing.Image.FromFile(p_Filepath))
                    {
                    p_MetaDataProperties.AttchmentType = FileType.Image;
                    ImageProperties l_ImageProperty = p_MetaDataProperties as ImageProperties;
                    // GetPixelFormatSize gives bits per pixel, for example 24 for Format24bppRgb
                    // and 32 for Format32bppArgb.
                    l_ImageProperty.BitDepth = Image.GetPixelFormatSize(l_Image.PixelFormat);
                    l_ImageProperty.Height = l_Image.Height;
                    l_ImageProperty.Width = l_Image.Width;
                    l_ImageProperty.BitDepth = Image.GetPixelFormatSize(l_Image.PixelFormat);
                    // The Resolution set below is the product of the two values, so 96 by 96 dpi
                    // gives 9216.
                    l_ImageProperty.HorizontalResolution = l_Image.HorizontalResolution;
                    //verticle resolution
                    l_ImageProperty.VerticalResolution = l_Image.VerticalResolution;
                    //total resolution
                    l_ImageProperty.Resolution = l_Image.VerticalResolution * l_Image.HorizontalResolution;
                    p_MetaDataProperties = l_ImageProperty;
                    }
                }
            }
            catch (System.Exception Ex)
            {
                // Log any generic exception while reading the image metadata.
                m_objLogFile.Error("MetaDataReader  => ReadImageFileMataData", Ex);

            }

        }
       /*
       EXIF field name	Meaning
Camera Model
Flash Used? 	Identifies Yes/No if flash was used to take the image.
Exposure Time	The amount of light falling onto the CCD exposed in 1/x seconds. E.g. 125 = 1/125th second. What this means in practical terms is that a higher number is good for freezing action in the image and that a lower number will show the effects of action as blurring.
F-Stop	Defines the amount of light allowed to fall onto your CCD, or the size of the iris hole. Smaller number = more light hitting the CCD which in turn allows for a higher shutter speed because there is enough light hitting the CCD to make a proper image, as in the night photography.
Exposure Bias	Represents the amount of increased or decreased exposure the camera implemented due to dark or bright lighting conditions.
Focal Length:	Represents the distance between the point of convergence of light on the lens and the CCD. Longer focal length = more magnification of our subject.
ISO Speed	Defines the sensitivity of the CCD to light, similar to film speed. Higher the ISO the more sensitive to light your CCD is.
Exposure Mode:	Represents what mode the "shooting" of the photo was done in. Confirms whether it was automatic or manual.
Metering Mode:	Specifies the method used by the camera to determine how much light was available in the scene.
Macro Mode:	Tells us whether the mode was turned on or off.
Image Width	Pixel Width width of the original image.
Image Height	Pixel Height height of the original image.
Bit Depth	The amount of bits used to express the color pixels.
Horizontal Resolution	Amount of pixels per resolution unit in the horizontal.
Vertical Resolution	Amount of pixels per resolution unit in the vertical.
White Balance	Represents what mode the White Balance was taken in. Confirms whether it was automatic or manual.
Maker Note	Some cameras implement their own extended MetaData for their own purposes. For example, Canon EOS cameras add Maker Note fields such as White Balance and Quality.
*/
         [MethodImpl(MethodImplOptions.NoInlining)]
        private void ReadJpegImageFileMataData(string p_Filepath, ref MetaDataProperties p_MetaDataProperties)
        {
            try
            {
                // Created before the basic read. The property lookup below uses the runtime type
                // of this object, so only members of JpegImageProperties can receive EXIF values.
                p_MetaDataProperties = new JpegImageProperties();
                ReadBasicFileMetaData(p_Filepath, ref  p_MetaDataProperties);
                // Set after the basic read, which resets the type to Other.
                p_MetaDataProperties.AttchmentType = FileType.Jpeg;
                // Custom Exif library to read exif properties
                // Get collection of exif tags of all the metadata from jpegs file.
                LevDan.Exif.ExifTagCollection l_tags = new LevDan.Exif.ExifTagCollection(p_Filepath);
                // Get type of object of all the metadata.
                Type l_JpegPropertiesType = p_MetaDataProperties.GetType();
                // Property info contains the properties of the class target object.
                PropertyInfo l_PropertyInfo = null;
                // Iterate through all the metadata defined inside the collection.
                foreach (LevDan.Exif.ExifTag l_tag in l_tags)
                {
                    // Each tag is handled in its own try, so a bad tag is logged with its name and
                    // the loop continues.
                    try
                    {
                        // Get property info with the same name current exif tag object.
                        l_PropertyInfo = l_JpegPropertiesType.GetProperty(l_tag.FieldName);

                        // Only tags whose FieldName exactly matches a public property name are
                        // copied. GetProperty matches case-sensitively, and other tags are
                        // skipped.
                        if (l_PropertyInfo != null)
                        {
                            // These two tags are skipped even when a matching property exists.
                            if (l_PropertyInfo.Name != "DateTime" && l_PropertyInfo.Name != "DateTimeOriginal")
                            {
                                if (l_PropertyInfo.GetType().Equals(typeof(System.DateTime)))
                                {
                                    l_PropertyInfo.SetValue(p_MetaDataProperties, Convert.ToDateTime(l_tag.Value), null);
                                }
                                else
                                {
                                    // if the property is of type datetimedigitized parse it and store it as a string.
                                    if (l_PropertyInfo.Name == "DateTimeDigitized")
                                    {
                                        // The EXIF form "yyyy:MM:dd HH:mm:ss" turns "2019:03:15
                                        // 14:25:30" into 15 March 2019 14:25:30. On failure the
                                        // value stays DateTime.MinValue and that value is stored.
                                        // ToString uses the current culture, so the stored text
                                        // varies with machine settings.
                                        DateTime l_ConvertedDate = default(DateTime);
                                        DateTime.TryParseExact(l_tag.Value, "yyyy:MM:dd HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out l_ConvertedDate);
                                        // This call and the plain copy below pass a string, so the
                                        // target property must be string-typed. Otherwise SetValue
                                        // throws and the per-tag catch logs it.
                                        l_PropertyInfo.SetValue(p_MetaDataProperties, l_ConvertedDate.ToString(), null);
                                    }
                                    else
                                        // Simple string based properties that are defined in jpeg.
                                        l_PropertyInfo.SetValue(p_MetaDataProperties, l_tag.Value, null);
                                }
                            }
                        }

                    }
                    catch (System.Exception ex)
                    {
                        // Log any error that arises while reading the jpeg file metadata.
                        m_objLogFile.Error("MetaDataReader  => ReadJpegImageFileMataData => foreach " + l_tag, ex);
                    }
                }

            }

            catch (System.Exception Ex)
            {
                // Log any exception that might arise while reading the Jpeg file metadata
                m_objLogFile.Error("MetaDataReader   ReadJpegImageFileMataData", Ex);

            }
        }
       /// <summary>
        /// converting string custom formation into a date time object
        /// </summary>
        /// <param name="p_RawString"> string based date time input</param>
        /// <returns>equivalent DateTime  object</returns>
         [MethodImpl(MethodImplOptions.NoInlining)]
        private DateTime ConvertStringRawToDateTime(string p_RawString)
        {
            // Process the stirng and extract date from the string.
            string strDate = p_RawString;

            // EXIF-style input such as "2019:03:15 14:25:30" splits into six parts: 2019, 03, 15,
            // 14, 25, 30. Fewer than six parts throws IndexOutOfRangeException, and non-numeric
            // parts throw FormatException. Neither is caught here.
            string[] dateParts = strDate.Split(new[]  { ':', ' ' });
            // Fetch all the information from the string about day month ,year, hours,mins, seconds etc.
            int year = Convert.ToInt32(dateParts[0]);
            int month = Convert.ToInt32(dateParts[1]);
            int day = Convert.ToInt32(dateParts[2]);
            int hour = Convert.ToInt32(dateParts[3]);
            int minutes = Convert.ToInt32(dateParts[4]);
            int seconds = Convert.ToInt32(dateParts[5]);
            return new
             DateTime(year, month, day, hour, minutes, seconds);
        }
        /// <summary>
        /// Extract metadata from office documents using 
        /// dsofile dll version 3.0.0.0
        /// </summary>
        /// <param name="p_MSOfficeArribList">list of metadata properties to be extracted</param>
        /// <param name="p_FilePath">file path of the ms office document</param>
        /// <param name="p_OfficeMetaData">out object of MsOffice</param>
         [MethodImpl(MethodImplOptions.NoInlining)]
        private void GetMetaInfo(ArrayList p_MSOfficeArribList, String p_FilePath, ref OfficeMetaData p_OfficeMetaData)
        {
            // dsofile object
            DSOFile.OleDocumentPropertiesClass l_objDso = null;
            // Summery properties of whole document.
            DSOFile.SummaryProperties l_objSummProps = null;

            try
            {
                // Create new instance of dsofile.
                l_objDso = new DSOFile.OleDocumentPropertiesClass();
                // Open the input file.
                l_objDso.Open(p_FilePath, false, DSOFile.dsoFileOpenOptions.dsoOptionUseMBCStringsForNewSets);
                // Store the summar property instance.
                l_objSummProps = l_objDso.SummaryProperties;
                // Each attribute is read in its own try, so one failing property does not stop the
                // rest. These failures are dropped without logging.
                foreach (string l_AttributeName in p_MSOfficeArribList)
                {
                    try
                    {
                        // SetAttributeValue also walks every custom property on each call. With
                        // the 29 names listed above, the custom properties are visited 29 times.
                        // The ContainsKey check there keeps the later passes from adding the same
                        // key again, which would make Dictionary.Add throw.
                        SetAttributeValue(l_objSummProps, l_objDso, l_AttributeName, ref p_OfficeMetaData);
                    }
                    catch (System.Exception)
                    {
                    }
                }
                // Reached only when every step above succeeded. On an error, Close is skipped, but
                // the finally block still releases the COM objects.
                l_objDso.Close(false);

            }
            catch (System.Exception Ex)
            {
                // Log  any generic exception that arises while reading the attribute Values
                m_objLogFile.Error("MetaDataReader =>   GetMetaInfo", Ex);

            }
            finally
            {
                // Final Block to avoid memory leak.
                // clearr all the com objects before exiting to avoid memory leaks.
                if (l_objDso != null)
                {
                    // Runs on success and failure alike. Both references are checked for null
                    // because an exception can occur before either is assigned.
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(l_objDso);
                }

                if (l_objSummProps != null)
                {
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(l_objSummProps);
                }
            }
        }
        /// <summary>
        /// Set atribut values for office base property object
        /// </summary>
        /// <param name="oSummProps">summery propetry office</param>
        /// <param name="m_oDocument">office file to extract properties from</param>
        /// <param name="Attrib">name of the attribute to read</param>
        /// <param name="p_OfficeFileData">out object data type</param>
         [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetAttributeValue(DSOFile.SummaryProperties oSummProps, DSOFile.OleDocumentPropertiesClass m_oDocument, string Attrib, ref OfficeMetaData p_OfficeFileData)
        {
            // Value to be set 
            string l_strValue;
            // Switch the input to current atrribute to figure out which proeprt to read from the metadata.
            switch (Attrib.ToLower())
            {
                // Read and set the Title type property 
                case "title":
                    p_OfficeFileData.Title = oSummProps.Title;
                    break;
                // Read and set author attibute
                case "author":
                    p_OfficeFileData.Author = oSummProps.Author;
                    break;
                // Read and set subject of the document
                case "subject":
                    p_OfficeFileData.Subject = oSummProps.Subject;
                    break;
                    // Read and set Company 
                case "company":
                    p_OfficeFileData.Company = oSummProps.Company;
                    break;
                // Read and set comments
                case "comments":
                    p_OfficeFileData.Comments = oSummProps.Comments;
                    break;
                // read and set application related properties
                case "application":
                    p_OfficeFileData.Application = oSummProps.ApplicationName;
                    break;
                // Read set version
                case "version":
                    p_OfficeFileData.VersionNumber = oSummProps.Version;
                    break;
                // Read and set Category
                case "category":
                    p_OfficeFileData.Categories = oSummProps.Category;
                    break;
                // Read and set Keywords
                case "keywords":
                    p_OfficeFileData.Keywords = oSummProps.Keywords;
                    break;
                // Read and set Manager
                case "manager":
                    p_OfficeFileData.Manager = oSummProps.Manager;
                    break;
                // Read and set last author
                case "last author":
                    p_OfficeFileData.LastAuthor = oSummProps.LastSavedBy;
                    break;
                // Read and set word count
                case "word count":
                    p_OfficeFileData.WordCount = oSummProps.WordCount;
                    break;
                // Read and set Page count
                case "page count":
                    p_OfficeFileData.Pages = oSummProps.PageCount;
                    break;
                // Read and set paragraph count
                case "paragraph count":
                    p_OfficeFileData.ParagraphCount = oSummProps.ParagraphCount;
                    break;
                // Read and set line count
                case "line count":
                    p_OfficeFileData.LineCount = oSummProps.LineCount;
                    break;
                // Read and set character count
                case "character count":
                    p_OfficeFileData.CharacterCount = oSummProps.CharacterCount;
                    break;
                // Read and set character count with spaces as delimeter
                case "character count (w/spaces)":
                    p_OfficeFileData.CharacterCountwithSpaces = oSummProps.CharacterCountWithSpaces;
                    break;
                case "byte count":
                    // Read and set bytes count 
                    p_OfficeFileData.ByteCount = oSummProps.ByteCount;
                    break;
                case "presentation format":
                    // Read and set presentation format if any.
                    p_OfficeFileData.PresnetaionFormat = oSummProps.PresentationFormat;
                    break;
                case "slide count":
                    // Read and set slide count if any.
                    p_OfficeFileData.SlideCount = oSummProps.SlideCount;
                    break;
                // Read and set note count  property if any.
                case "note count":
                    p_OfficeFileData.NoteCount = oSummProps.NoteCount;
                    break;
                // Read and set hidden slide count property.
                case "hidden slides":
                    p_OfficeFileData.HiddenSlideCount = oSummProps.HiddenSlideCount;
                    break;
                // Read and set multimedia count if any.
                case "multimedia clips":
                    p_OfficeFileData.MultimediaClipCount = oSummProps.MultimediaClipCount;
                    break;
                // Read and set total editing time
                case "editing time (mins)":
                    p_OfficeFileData.TotalEditingTime = oSummProps.TotalEditTime;
                    break;
                // Read and set current revision number
                case "revision":
                    p_OfficeFileData.RevisionNumber = oSummProps.RevisionNumber;
                    break;
                //Read and set isshared propery
                case "isshared":
                    p_OfficeFileData.IsShared = oSummProps.SharedDocument;
                    break;
            }
            // Document metadata contains custom type of properties, user added properties 
            // Read and set custom properties as well if any.
            foreach (DSOFile.CustomProperty documentProperty in m_oDocument.CustomProperties)
            {
                l_strValue = "";

                // Custom properties of unknown type are skipped.
                if (documentProperty.Type != DSOFile.dsoFilePropertyType.dsoPropTypeUnknown)
                {
                    // The first custom property with a given name wins and later ones are ignored.
                    // This check also lets the caller run this loop once per attribute name
                    // without Add throwing on the second pass.
                    if (!p_OfficeFileData.m_ExtraProperty.ContainsKey(documentProperty.Name))
                    {
                        // A null value becomes an empty string, because Convert.ToString returns
                        // String.Empty for null.
                        l_strValue = Convert.ToString(documentProperty.Value);
                        p_OfficeFileData.m_ExtraProperty.Add(documentProperty.Name, l_strValue);

                    }
                }
            }
        }
       #endregion
        #endregion

    }
}
