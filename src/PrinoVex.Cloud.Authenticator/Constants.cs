using System;

namespace PrinoVex.Cloud.Authenticator
{
    public class Constants
    {
        /// <summary>
        /// The trailing slash here and the leading slash on the EWS path double up when joined
        /// directly.
        /// </summary>
        public const String ServerEWSResource = "https://outlook.office365.com/";
        public const string ServerEWSResourceVersion = "/EWS/Exchange.asmx";
        /// <summary>
        /// No trailing slash, so a separator is needed before the version.
        /// </summary>
        public const String ServerGraphResource = "https://graph.microsoft.com";
        public const string ServerGraphResourceVersion = "v1.0";
    }
}
