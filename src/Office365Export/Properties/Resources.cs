namespace Office365Export.Properties
{
    using System;
    using System.Drawing;
    using System.IO;
    using System.Reflection;

    /// <summary>
    /// The program's images, embedded in the exe (Resources/*.png).
    /// </summary>
    internal static class Resources
    {
        private static Image m_objHeader;

        /// <summary>Header image of the wizard screens.</summary>
        internal static Image header_office365_export_big
        {
            get
            {
                if (m_objHeader == null)
                    m_objHeader = LoadImage("Office365Export.Resources.header_office365_export_big.png");
                return m_objHeader;
            }
        }

        private static Image LoadImage(string p_strName)
        {
            using (Stream objStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(p_strName))
            {
                if (objStream == null)
                    return null;
                // the bitmap is copied so that it does not keep the stream
                using (Image objImage = Image.FromStream(objStream))
                    return new Bitmap(objImage);
            }
        }
    }
}
