/*
 * Holds the four texts the About Us screen shows; the constructor sets each one to empty so that
 * none is null.
 */
namespace SysFramework.Tools
{
    /// <summary>
    /// What the About Us screen shows.
    /// </summary>
    public class AboutUsParams
    {
        public string ProductName;
        public string ProductVersion;
        public string ProductWebSite;
        public string Year;

        public AboutUsParams()
        {
            ProductName = string.Empty;
            ProductVersion = string.Empty;
            ProductWebSite = string.Empty;
            Year = string.Empty;
        }
    }
}
