/*
 * Gives an icon for a path: a folder icon for a directory, the system's associated icon for a
 * file, and a small drawn icon when there is none. The two drawn icons are kept in static fields,
 * so all instances share them and each is drawn at most once.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;

namespace SysFramework.Widgets
{
    /// <summary>
    /// Gives the icon of a file (the one the system associates with it) or of a folder.
    /// </summary>
    public class SysIconExtractor
    {
        /// <summary>
        /// These are created on first use and then reused, so callers must not dispose the icons
        /// they receive.
        /// </summary>
        private static Icon m_objFolderIcon;
        private static Icon m_objFileIcon;

        public Icon Extract(string p_strPath)
        {
            try
            {
                // A directory always gets the drawn folder icon, not an icon from the system.
                if (Directory.Exists(p_strPath))
                    return FolderIcon();
                if (File.Exists(p_strPath))
                {
                    Icon l_objIcon = null;
                    try
                    {
                        // A failure to get the file's associated icon is ignored, and the drawn
                        // file icon is used in its place.
                        l_objIcon = Icon.ExtractAssociatedIcon(p_strPath);
                    }
                    catch (Exception)
                    {
                    }
                    return l_objIcon ?? FileIcon();
                }
            }
            catch (Exception)
            {
            }
            // A path that does not exist, and any exception in the checks above, also give the
            // drawn file icon.
            return FileIcon();
        }

        #region Drawn icons (where the system gives none)

        private static Icon FolderIcon()
        {
            if (m_objFolderIcon == null)
                m_objFolderIcon = Draw(true);
            return m_objFolderIcon;
        }

        private static Icon FileIcon()
        {
            if (m_objFileIcon == null)
                m_objFileIcon = Draw(false);
            return m_objFileIcon;
        }

        private static Icon Draw(bool p_blFolder)
        {
            // The icon is 16 by 16, the size of small list icons.
            using (Bitmap l_objBmp = new Bitmap(16, 16))
            {
                using (Graphics g = Graphics.FromImage(l_objBmp))
                {
                    g.SmoothingMode = SmoothingMode.None;
                    g.Clear(Color.Transparent);
                    if (p_blFolder)
                    {
                        g.FillRectangle(Brushes.Goldenrod, 1, 2, 6, 3);
                        g.FillRectangle(Brushes.Gold, 1, 4, 14, 10);
                        // DrawRectangle covers width + 1 pixels, so 13 by 9 outlines the fill of
                        // 14 by 10 at x 1 to 14 and y 4 to 13; the file outline below does the
                        // same for its 10 by 14 page.
                        g.DrawRectangle(Pens.DarkGoldenrod, 1, 4, 13, 9);
                    }
                    else
                    {
                        g.FillRectangle(Brushes.White, 3, 1, 10, 14);
                        g.DrawRectangle(Pens.Gray, 3, 1, 9, 13);
                        g.DrawLine(Pens.SteelBlue, 5, 5, 10, 5);
                        g.DrawLine(Pens.SteelBlue, 5, 8, 10, 8);
                        g.DrawLine(Pens.SteelBlue, 5, 11, 10, 11);
                    }
                }
                // GetHicon makes a separate icon handle, so the bitmap can be disposed once the
                // icon has been created from that handle.
                return Icon.FromHandle(l_objBmp.GetHicon());
            }
        }

        #endregion
    }
}
