namespace SysFramework.Tools
{
    /// <summary>
    /// What a product needs on the machine before it can run (checked by SysUtil.CheckPrerequisite).
    /// </summary>
    public class Requisite
    {
        /// <summary>The product must be able to write to the file system.</summary>
        public bool AccessToFileSystem;

        /// <summary>The product needs Outlook Redemption (checked by the SysCheckPrerequisite helper).</summary>
        public bool Redemption;

        public string CompanyName;
        public string ProductName;

        /// <summary>Folder of the product's COM libraries.</summary>
        public string COMLibPath;

        public Requisite()
        {
            CompanyName = string.Empty;
            ProductName = string.Empty;
            COMLibPath = string.Empty;
        }
    }
}
