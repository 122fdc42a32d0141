/*
 * Holds constant message texts and a class that returns hard-coded settings as strings looked up
 * by name. All values are strings, so callers must parse numeric settings themselves.
 */
using System;

namespace TORTEZA.Office365Reader
{
    public static class Messages
    {
        public const string Request_Failed = "The request failed";
        public const string connection_closed = "The underlying connection was closed";
        public const string ServiceRequestException = "Microsoft.Exchange.WebServices.Data.ServiceRequestException";
    }
    class UserAppConfigDetails
    {
        /// <summary>
        /// Comma-separated, upper-case format names with no leading dots.
        /// </summary>
        string InlineImagesFileFormat = "JPEG,JPG,JPE,JFIF,TIFF,PNG,GIF,BMP,DIB";
        string RetrySleep = "10000";
        string AttachmentLimit = "30.0";
        /// <summary>
        /// Comma-separated, lower-case extensions that each keep their leading dot.
        /// </summary>
        string BlockedExtensions = ".ade,.adp,.app,.asp,.bas,.bat,.cer,.chm,.cmd,.com,.cpl,.crt,.csh,.der,.exe,.fxp,.gadget,.hlp,.hta,.inf,.ins,.isp,.its,.jsp,.jse,.ksh,.lnk,.mad,.maf,.mag,.mam,.maq,.mar,.mas,.mat,.mau,.mav,.maw,.mda,.mdb,.mde,.mdt,.mdw,.mdz,.msc,.msh,.msh1,.msh2,.mshxml,.msh1xml,.msh2xml,.msi,.msp,.mst,.ops,.pcd,.pif,.plg,.prf,.prg,.pst,.reg,.scf,.scr,.sct,.shb,.shs,.ps1,.ps1xml,.ps2,.ps2xml,.psc1,.psc2,.tmp,.url,.vb,.vbe,.vbs,.vsmacros,.vsw,.ws,.wsc,.wsf,.wsh,.xnk";

        /// <summary>
        /// Returns the setting for one of four exact, case-sensitive keys. A null, empty or unknown
        /// key returns null, so callers must handle a missing value.
        /// </summary>
        internal string getValue(string key)
        {
            if (String.IsNullOrEmpty(key) == false)
            {
                switch (key)
                {
                    case "AttachmentLimit":
                        return AttachmentLimit;
                    case "BlockedExtensions":
                        return BlockedExtensions;
                    case "RetrySleep":
                        return RetrySleep;
                    case "InlineImagesFileFormat":
                        return InlineImagesFileFormat;
                }
            }
            return null;
        }
    }
}
