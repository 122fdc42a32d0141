/*
 * Validates Office 365 credentials by pointing an Exchange Web Services client, stored on the
 * login form, at the address that Exchange autodiscover returns for the user ID, and for an admin
 * login fills the caller's user list through Classes.Common. ValidateOffice365Credentials drives
 * the flow: it installs the certificate callback for the whole process, configures the form's
 * ExchangeService, hands the redirect callback to autodiscover, and only then calls
 * GetOffice365Users. Exceptions are logged and turned into a false result, an empty list or null
 * rather than thrown. A private PowerShell route that runs Connect-MsolService and then
 * Get-MsolUser in one runspace is also present.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using System.Security;
using Microsoft.Exchange.WebServices.Autodiscover;
using Microsoft.Exchange.WebServices.Data;
using System.Net.Security;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Net.Mail;
using global::Office365Export.View;
using global::Office365Export.Classes;

namespace Office365Export.Presenter
{
    /// <summary>
    /// -----------------------------------------------------------------------------
    ///   Project    : MailExaminer FS
    ///   Class      : Office365LoginPresenter
    /// -----------------------------------------------------------------------------
    /// <summary>
    ///   This class validates the office 365 credentials and gets the user list
    /// </summary>
    /// -----------------------------------------------------------------------------
    internal class Office365LoginPresenter
    {
        #region Data Members

        /// <summary>
        /// Represents the log file
        /// </summary>
        public static ILog m_objLogFile = LogManager.GetLogger("Office365Login");

        /// <summary>
        /// string to hold the class name
        /// </summary>
        private string CLASS_NAME = "Office365LoginPresenter";

        /// <summary>
        /// object of the form Office365Login
        /// </summary>
        private Office365Login m_objSourceView = null;

        #endregion Data Members

        #region Constructor

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="p_objSourceView"></param>
        public Office365LoginPresenter(Office365Login p_objSourceView)
        {
            try
            {
                // A null view is stored as is, and ValidateOffice365Credentials then fails at its
                // first write to the view, logs the error and returns false.
                m_objSourceView = p_objSourceView;
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->Constructor" + ": " + ex.Message);
                m_objLogFile.Error("StackTrace: " + ex.StackTrace);
            }
        }
        #endregion Constructor

        #region Methods
        /// -----------------------------------------------------------------------------
        /// <summary>
        /// method to validate the office 365 credentials
        /// </summary>
        /// <param name="p_strUserID"></param>
        /// <param name="p_strPassword"></param>
        /// <param name="p_IsAdmin"></param>
        /// <param name="p_UserList"></param>
        /// <returns></returns>
        /// -----------------------------------------------------------------------------
        public bool ValidateOffice365Credentials(string p_strUserID, string p_strPassword,bool p_IsAdmin,ref List<string> p_UserList)
        {
            // Becomes true only once autodiscover has produced a URL and an HttpWebRequest could
            // be created for it; an exception thrown before that point leaves it false.
            bool blnValidated = false;

            try
            {
                // A new service is built on every call and written onto the form before any check,
                // replacing the earlier one, so the form holds this service even when validation
                // fails.
                m_objSourceView.m_objExchangeService = new ExchangeService(ExchangeVersion.Exchange2013);

                // add a certificate callback
                System.Net.ServicePointManager.ServerCertificateValidationCallback = remoteCertificateValidationCallback;

                // A null or empty user ID or password skips all network work, returns false and
                // leaves p_UserList untouched. The ServicePointManager callback set just above is
                // process-wide, so it also governs every other HTTPS connection made in the
                // process.
                if (m_objSourceView.m_objExchangeService != null && !String.IsNullOrEmpty(p_strUserID) && !String.IsNullOrEmpty(p_strPassword))
                {
                    //get the credentials
                    m_objSourceView.m_objExchangeService.TraceEnabled = false;
                    // SCP lookup queries Active Directory; with it off, autodiscover relies on
                    // lookups based on the e-mail address alone.
                    m_objSourceView.m_objExchangeService.EnableScpLookup = false;
                    m_objSourceView.m_objExchangeService.Credentials =new WebCredentials(p_strUserID, p_strPassword);

                    // The user ID serves as the e-mail address, and Url is set on success; when no
                    // endpoint is found the call throws, which lands in the catch below and
                    // returns false. Redirects are followed only when
                    // RedirectionUrlValidationCallback approves them.
                    m_objSourceView.m_objExchangeService.AutodiscoverUrl(p_strUserID, RedirectionUrlValidationCallback);

                    if (m_objSourceView.m_objExchangeService != null && m_objSourceView.m_objExchangeService.Url != null)
                    {
                        // WebRequest.Create yields an HttpWebRequest for http and https URLs, so
                        // this null check fails only for another scheme.
                        HttpWebRequest request = WebRequest.Create(m_objSourceView.m_objExchangeService.Url) as HttpWebRequest;
                        if (request != null)
                        {
                            // set http web request
                            request.KeepAlive = false;
                            request.SendChunked = true;
                            request.ReadWriteTimeout = Int32.MaxValue;
                            request.Timeout = Int32.MaxValue;

                            // Int32.MaxValue milliseconds is about 24.8 days, so later EWS calls
                            // made through this shared service do not time out in practice.
                            m_objSourceView.m_objExchangeService.Timeout = Int32.MaxValue;

                            m_objSourceView.m_objExchangeService.TraceEnabled = false;

                            //set the office 365 validation flag to true
                            blnValidated = true;
                            SecureString pwd = new SecureString();
                            foreach (char c in p_strPassword)
                            {
                                pwd.AppendChar(c);
                            }
                            // Only an admin login fetches the user list; otherwise p_UserList
                            // keeps whatever the caller passed in.
                            if (p_IsAdmin)
                            {
                                // GetOffice365Users catches its own errors, so a failed lookup
                                // gives the caller an empty list while this method still returns
                                // true.
                                p_UserList = GetOffice365Users(p_strUserID, p_strPassword);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->ValidateOffice365Credentials: " + ex.Message);
                m_objLogFile.Error("StackTrace: " + ex.StackTrace);
            }
            return blnValidated;
        }
        /// -----------------------------------------------------------------------------
        /// <summary>
        /// callback method for redirection url validation
        /// </summary>
        /// <param name="redirectionUrl"></param>
        /// <returns></returns>
        /// -----------------------------------------------------------------------------
        private bool RedirectionUrlValidationCallback(string redirectionUrl)
        {
            // The default for the callback is to fail the redirection.
            // true to allow the autodiscover call to proceed; otherwise, false.
            return redirectionUrl == "https://autodiscover-s.outlook.com/autodiscover/autodiscover.xml";
        }

        /// -----------------------------------------------------------------------------
        /// <summary>
        /// remote server certificate validations callback
        /// accepts the certificate only when it has no policy errors.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="certificate"></param>
        /// <param name="chain"></param>
        /// <param name="sslPolicyErrors"></param>
        /// <returns></returns>
        /// -----------------------------------------------------------------------------
        private bool remoteCertificateValidationCallback(
                    object sender,
                     System.Security.Cryptography.X509Certificates.X509Certificate certificate,
                     System.Security.Cryptography.X509Certificates.X509Chain chain,
                     System.Net.Security.SslPolicyErrors sslPolicyErrors)
        {
            // SslPolicyErrors is a flag set, so any name mismatch, missing certificate or chain
            // error returns false and the TLS handshake is refused.
            return sslPolicyErrors == System.Net.Security.SslPolicyErrors.None;
        }
        
        /// -----------------------------------------------------------------------------
        /// <summary>
        /// method to get the office 365 users using azure (no powershell)
        /// </summary>
        /// <param name="p_UserName"></param>
        /// <param name="p_Password"></param>
        /// -----------------------------------------------------------------------------
        public List<string> GetOffice365Users(string p_UserName, string p_Password)
        {
            // Starts empty so that an exception inside Common yields an empty list; whatever
            // Common returns, including null, replaces it.
            List<string> objUserList = new List<string>();

            try
            {
                objUserList = Classes.Common.GetOffice365UserList(p_UserName, p_Password);
            }
            catch (Exception Ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->f_bgWorker_DoWork: " + Ex.Message);
                m_objLogFile.Error("StackTrace: " + Ex.StackTrace);
            }
            return objUserList;
        }
        /// -----------------------------------------------------------------------------
        /// <summary>
        /// method to get the office 365 users using powershell
        /// </summary>
        /// <param name="p_UserName"></param>
        /// <param name="p_Password"></param>
        /// <returns></returns>
        /// -----------------------------------------------------------------------------
        private Collection<PSObject> ExcutePowershellCommands(string p_UserName, SecureString p_Password)
        {
            // -!------ NOT IN USE-------!-
            Collection<PSObject> objPSOutPutCollection = null;

            try
            {
                // Default session state plus the MSOnline module. A missing module surfaces as a
                // pipeline error or an exception, and either one ends in a null result.
                InitialSessionState l_objRunSpaceConfiguration = InitialSessionState.CreateDefault();

                l_objRunSpaceConfiguration.ImportPSModule(new[] { "MSOnline" });

                // The credential pairs the login name with the SecureString password for
                // Connect-MsolService.
                PSCredential l_objPSCredential = new PSCredential(p_UserName, p_Password); 

                Command l_objMsolServiceCommand = new Command("Connect-MsolService");

                l_objMsolServiceCommand.Parameters.Add(new CommandParameter("Credential", l_objPSCredential));

                Command l_objGetMsolUserCommand = new Command("Get-MsolUser");

                using (Runspace l_objRunSpace = RunspaceFactory.CreateRunspace(l_objRunSpaceConfiguration))
                {
                    l_objRunSpace.Open();

                    // Connect-MsolService must run before Get-MsolUser. Each command runs in its
                    // own pipeline on the same runspace, so the connection made by the first is
                    // still there for the second.
                    foreach (Command l_objCommand in new Command[] { l_objMsolServiceCommand, l_objGetMsolUserCommand })
                    {
                        Pipeline l_objRunSpacePipeline = l_objRunSpace.CreatePipeline();

                        l_objRunSpacePipeline.Commands.Add(l_objCommand);

                        Collection<PSObject> l_objOutPutCollection = l_objRunSpacePipeline.Invoke();

                        // check the errors if any 
                        Collection<object> l_objErrorCollection = l_objRunSpacePipeline.Error.ReadToEnd();

                        // An error from either command returns null at once, and the using block
                        // still disposes the runspace. A non-null result therefore means both
                        // commands ran without errors, and the output kept is that of the last
                        // command, Get-MsolUser.
                        if ((l_objErrorCollection.Count > 0) && (l_objCommand == l_objMsolServiceCommand))
                        {
                            return null;
                        }

                        if ((l_objErrorCollection.Count > 0) && (l_objCommand == l_objGetMsolUserCommand))
                        {
                            return null;
                        }

                        objPSOutPutCollection = l_objOutPutCollection;
                    }

                    l_objRunSpace.Close();
                }
            }
            catch (Exception Ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->ExcutePowershellCommands: " + Ex.Message);
                m_objLogFile.Error("StackTrace: " + Ex.StackTrace);
            }
            // Null after any error or exception; otherwise the objects Get-MsolUser wrote.
            return objPSOutPutCollection;
        }
        #endregion
    }
}
