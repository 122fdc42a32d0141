// Stand-in for the EWS Managed API (Microsoft.Exchange.WebServices) over the local mailbox store: ExchangeService
// and its login. It serves the store named by the environment variable O365_STUB_STORE instead of Office 365:
// AutodiscoverUrl checks the account and password in the store's accounts file and asks the redirection
// callback as the Office 365 autodiscover service does; an administrator's credential may impersonate any
// mailbox of the store, a user's only its own.
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Exchange.WebServices.Autodiscover;

namespace Microsoft.Exchange.WebServices.Data
{
    public enum ExchangeVersion
    {
        Exchange2007_SP1,
        Exchange2010,
        Exchange2010_SP1,
        Exchange2010_SP2,
        Exchange2013,
        Exchange2013_SP1,
    }

    public enum ConnectingIdType
    {
        PrincipalName,
        SID,
        SmtpAddress,
    }

    public delegate bool AutodiscoverRedirectionUrlValidationCallback(string redirectionUrl);

    public abstract partial class ExchangeCredentials
    {
    }

    public partial class WebCredentials : ExchangeCredentials
    {
        private readonly string m_strUser;
        private readonly string m_strPassword;
        private readonly string m_strDomain;

        public WebCredentials()
        {
        }

        public WebCredentials(string username, string password)
            : this(username, password, "")
        {
        }

        public WebCredentials(string username, string password, string domain)
        {
            m_strUser = username;
            m_strPassword = password;
            m_strDomain = domain;
        }

        internal string User { get { return m_strUser; } }
        internal string Password { get { return m_strPassword; } }
    }

    public partial class ImpersonatedUserId
    {
        public ImpersonatedUserId()
        {
        }

        public ImpersonatedUserId(ConnectingIdType idType, string id)
        {
            IdType = idType;
            Id = id;
        }

        public ConnectingIdType IdType { get; set; }
        public string Id { get; set; }
    }

    public abstract partial class ExchangeServiceBase
    {
        private int m_iTimeout = 100000;

        public ExchangeCredentials Credentials { get; set; }
        public bool TraceEnabled { get; set; }
        public bool KeepAlive { get; set; } = true;
        public ExchangeVersion RequestedServerVersion { get; protected set; }
        public TimeZoneInfo TimeZone { get; protected set; } = TimeZoneInfo.Local;

        public int Timeout
        {
            get { return m_iTimeout; }
            set
            {
                if (value < 1)
                    throw new ArgumentException("Timeout must be greater than zero.");
                m_iTimeout = value;
            }
        }
    }

    public partial class ExchangeService : ExchangeServiceBase
    {
        #region Fields

        internal const string EWS_URL = "https://outlook.office365.com/EWS/Exchange.asmx";

        #endregion

        #region Constructors

        public ExchangeService()
            : this(ExchangeVersion.Exchange2013_SP1)
        {
        }

        public ExchangeService(ExchangeVersion requestedServerVersion)
        {
            RequestedServerVersion = requestedServerVersion;
        }

        public ExchangeService(ExchangeVersion requestedServerVersion, TimeZoneInfo timeZone)
            : this(requestedServerVersion)
        {
            TimeZone = timeZone;
        }

        #endregion

        #region Properties

        public Uri Url { get; set; }
        public bool EnableScpLookup { get; set; } = true;
        public ImpersonatedUserId ImpersonatedUserId { get; set; }

        #endregion

        #region Autodiscover

        public void AutodiscoverUrl(string emailAddress)
        {
            AutodiscoverUrl(emailAddress, null);
        }

        /// <summary>
        /// Finds the EWS address of a mailbox: the autodiscover service of Office 365 answers through a redirection
        /// to https://autodiscover-s.outlook.com/autodiscover/autodiscover.xml, which the callback must accept; the
        /// credentials must be an account of the store and the address a mailbox of the store.
        /// </summary>
        public void AutodiscoverUrl(string emailAddress, AutodiscoverRedirectionUrlValidationCallback validateRedirectionUrlCallback)
        {
            Url = new AutodiscoverService(RequestedServerVersion) { Credentials = Credentials }
                .DiscoverEwsUrl(emailAddress, validateRedirectionUrlCallback);
        }

        #endregion

        #region Finding

        public FindFoldersResults FindFolders(FolderId parentFolderId, FolderView view)
        {
            return Folder.Bind(this, parentFolderId).FindFolders(view);
        }

        public FindFoldersResults FindFolders(WellKnownFolderName parentFolderName, FolderView view)
        {
            return Folder.Bind(this, parentFolderName).FindFolders(view);
        }

        public FindItemsResults<Item> FindItems(FolderId parentFolderId, ItemView view)
        {
            return Folder.Bind(this, parentFolderId).FindItems(view);
        }

        public FindItemsResults<Item> FindItems(FolderId parentFolderId, SearchFilter searchFilter, ItemView view)
        {
            return Folder.Bind(this, parentFolderId).FindItems(searchFilter, view);
        }

        public FindItemsResults<Item> FindItems(WellKnownFolderName parentFolderName, ItemView view)
        {
            return Folder.Bind(this, parentFolderName).FindItems(view);
        }

        public FindItemsResults<Item> FindItems(WellKnownFolderName parentFolderName, SearchFilter searchFilter, ItemView view)
        {
            return Folder.Bind(this, parentFolderName).FindItems(searchFilter, view);
        }

        #endregion

        #region Mailbox access

        /// <summary>Refuses what the requested server version does not know, as the real API does.</summary>
        internal void CheckVersion(ExchangeVersion p_objMinimum, string p_strWhat)
        {
            if (RequestedServerVersion < p_objMinimum)
                throw new ServiceVersionException(p_strWhat + " is only valid for Exchange " + p_objMinimum + " or later versions.");
        }

        internal void CheckVersion(PropertySet p_objPropertySet)
        {
            if (p_objPropertySet == null)
                return;
            foreach (PropertyDefinitionBase l_objProperty in p_objPropertySet)
                if (l_objProperty == ItemSchema.TextBody || l_objProperty == ItemSchema.NormalizedBody)
                    CheckVersion(ExchangeVersion.Exchange2013, "The property " + l_objProperty.GetPrintableName());
        }

        /// <summary>
        /// The mailbox this service works on: the impersonated user's, else the credential's. Checks the credential
        /// again (as every EWS request does) and whether it may open that mailbox.
        /// </summary>
        internal string ResolveMailbox(out string p_strMailboxPath)
        {
            WebCredentials l_objCredentials = Credentials as WebCredentials;
            if (Url == null)
                throw new ServiceLocalException("The Url property on the ExchangeService object must be set.");
            if (l_objCredentials == null || string.IsNullOrEmpty(l_objCredentials.User))
                throw new ServiceRequestException("The request failed. The remote server returned an error: (401) Unauthorized.");

            StoreAccount l_objAccount = MailboxStore.FindAccount(l_objCredentials.User);
            if (l_objAccount == null || l_objAccount.Password != l_objCredentials.Password)
                throw new ServiceRequestException("The request failed. The remote server returned an error: (401) Unauthorized.");

            string l_strTarget = l_objAccount.Address;
            if (ImpersonatedUserId != null && !string.IsNullOrEmpty(ImpersonatedUserId.Id))
            {
                StoreAccount l_objTarget = MailboxStore.FindAccount(ImpersonatedUserId.Id);
                if (l_objTarget == null)
                    throw new ServiceResponseException(ServiceError.ErrorNonExistentMailbox, "The SMTP address has no mailbox associated with it.");
                if (!l_objAccount.IsAdmin && !l_objTarget.Address.Equals(l_objAccount.Address, StringComparison.OrdinalIgnoreCase))
                    throw new ServiceResponseException(ServiceError.ErrorImpersonateUserDenied, "The account does not have permission to impersonate the requested user.");
                l_strTarget = l_objTarget.Address;
            }

            p_strMailboxPath = MailboxStore.MailboxPath(l_strTarget);
            if (p_strMailboxPath == null || !Directory.Exists(p_strMailboxPath))
                throw new ServiceResponseException(ServiceError.ErrorNonExistentMailbox, "The SMTP address has no mailbox associated with it.");
            return l_strTarget;
        }

        #endregion
    }
}

namespace Microsoft.Exchange.WebServices.Autodiscover
{
    using Microsoft.Exchange.WebServices.Data;

    /// <summary>
    /// Stand-in for the autodiscover service of Office 365 over the local mailbox store: it answers every address
    /// of the store through the redirection Office 365 uses, and only for a valid credential.
    /// </summary>
    public partial class AutodiscoverService : ExchangeServiceBase
    {
        internal const string O365_REDIRECTION_URL = "https://autodiscover-s.outlook.com/autodiscover/autodiscover.xml";

        public AutodiscoverService()
            : this(ExchangeVersion.Exchange2013)
        {
        }

        public AutodiscoverService(ExchangeVersion requestedServerVersion)
        {
            RequestedServerVersion = requestedServerVersion;
        }

        public AutodiscoverRedirectionUrlValidationCallback RedirectionUrlValidationCallback { get; set; }

        internal Uri DiscoverEwsUrl(string p_strAddress, AutodiscoverRedirectionUrlValidationCallback p_objCallback)
        {
            if (string.IsNullOrEmpty(p_strAddress) || p_strAddress.IndexOf('@') <= 0)
                throw new ArgumentException("The e-mail address is not valid.", "emailAddress");

            // The tenant's own domain has no autodiscover server; its http autodiscover answers with a redirection to
            // the Office 365 autodiscover service, which the caller has to accept.
            AutodiscoverRedirectionUrlValidationCallback l_objCallback = p_objCallback ?? RedirectionUrlValidationCallback;
            if (l_objCallback == null || !l_objCallback(O365_REDIRECTION_URL))
                throw new AutodiscoverLocalException("The Autodiscover service couldn't be located.");

            WebCredentials l_objCredentials = Credentials as WebCredentials;
            StoreAccount l_objAccount = l_objCredentials == null ? null : MailboxStore.FindAccount(l_objCredentials.User);
            if (l_objAccount == null || l_objAccount.Password != l_objCredentials.Password)
                throw new AutodiscoverLocalException("The Autodiscover service couldn't be located.");

            if (MailboxStore.MailboxPath(p_strAddress) == null)
                throw new AutodiscoverLocalException("The Autodiscover service couldn't be located.");

            return new Uri(ExchangeService.EWS_URL);
        }
    }
}
