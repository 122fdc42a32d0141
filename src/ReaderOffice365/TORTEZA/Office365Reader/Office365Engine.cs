/*
 * Public entry point for signing in to Exchange. Authenticate checks the admin credentials,
 * creates a fresh Initiate, attaches this object's relays to its events, picks the impersonation
 * or the direct path, and returns the ExchangeService or null. Initiate's invalid-credentials and
 * user-not-found events are re-raised as this class's own events, while its login-failure event
 * only records the ID in m_failedUsername. A separate relay passes upload-rate strings on to
 * GetUploadRateEvent subscribers. Each relay catches and logs exceptions thrown by subscribers, so
 * a throwing handler never reaches Initiate's catch blocks.
 */
using System;
using Microsoft.Exchange.WebServices.Data;
using System.Runtime.CompilerServices;

namespace TORTEZA.Office365Reader
{
    public class Office365Engine
    {
        /// <summary>
        /// Initiate maps each of these five values to the EWS ExchangeVersion of the same name.
        /// </summary>
        public enum ExchangeServerVersion
        {
            EXCHANGE2007SP1,
            EXCHANGE2010,
            EXCHANGE2010SP1,
            Exchange2010_SP2,
            Exchange2013
        }
        
        #region Initiate
        public delegate void GetUploadRateDelegate(String uploadRate);
        public event GetUploadRateDelegate GetUploadRateEvent;

        public delegate void InvalidCredentials(string office365UserId);
        public event InvalidCredentials InvalidCredentialsEvent;

        public delegate void UserNotFound(string office365UserId);
        public event UserNotFound UserNotFoundEvent;

        /// <summary>
        /// Holds the ID from the latest login failure. It is null until a failure happens, and
        /// Authenticate never clears it, so an earlier ID remains after a later success.
        /// </summary>
        public string m_failedUsername;

        #region Public Methods

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public ExchangeService Authenticate(string p_impersonatedUser, string p_AdminUserID, string p_AdminPSW, ExchangeServerVersion serverVersion, bool p_ImpersonatedUser)
        {
            ExchangeService exchangeService = null;

            try
            {
                // An empty admin ID or password returns null without creating an Initiate or
                // raising any event.
                if (string.IsNullOrEmpty(p_AdminUserID) == false)
                {
                    if (string.IsNullOrEmpty(p_AdminPSW) == false)
                    {
                        Initiate initiate = new Initiate();
                        // Removing handlers before adding them keeps each one attached only once;
                        // on a new Initiate the removals find nothing to remove.
                        initiate.InvalidCredentialsEvent -= new Initiate.InvalidCredentials(objInitiate_InvalidCredentialsEvent);
                        initiate.UserNotFoundEvent -= new Initiate.UserNotFound(objInitiate_UserNotFoundEvent);
                        initiate.LoginFailureEvent -= new Initiate.LoginFailure(objInitiate_O365LoginFail);

                        initiate.InvalidCredentialsEvent += new Initiate.InvalidCredentials(objInitiate_InvalidCredentialsEvent);
                        initiate.UserNotFoundEvent += new Initiate.UserNotFound(objInitiate_UserNotFoundEvent);
                        initiate.LoginFailureEvent += new Initiate.LoginFailure(objInitiate_O365LoginFail);

                        // On the direct path p_impersonatedUser is ignored, and the admin ID signs
                        // in as itself.
                        if(p_ImpersonatedUser)
                        exchangeService = initiate.AuthenticateUserImpersonation(p_impersonatedUser, p_AdminUserID, p_AdminPSW, serverVersion);
                        else
                         exchangeService = initiate.Authenticate(p_AdminUserID, p_AdminPSW, serverVersion);
                        initiate.InvalidCredentialsEvent -= new Initiate.InvalidCredentials(objInitiate_InvalidCredentialsEvent);
                        initiate.UserNotFoundEvent -= new Initiate.UserNotFound(objInitiate_UserNotFoundEvent);
                        initiate = null;
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionLogger.logError("Office365Writer Office365Engine Class Authenticate() :", ex);

            }
            return exchangeService;
        }

        private void objInitiate_O365LoginFail(string userid)
        {
            m_failedUsername = userid;
        }
        #endregion

        #region Internal Methods
        internal void objEmail_GetUploadRateEvent(string uploadRate)
        {
            try
            {

                if (GetUploadRateEvent != null)
                    GetUploadRateEvent(uploadRate);
            }
            catch (Exception ex)
            {
                ExceptionLogger.logError("Office365Writer Office365Engine Class objEmail_GetUploadRateEvent() :", ex);
            }
        }

        /// <summary>
        /// Because the relay catches subscriber exceptions, Initiate's catch block still runs
        /// through to its null return.
        /// </summary>
        internal void objInitiate_InvalidCredentialsEvent(string office365UserId)
        {
            try
            {
                if (InvalidCredentialsEvent != null)
                    InvalidCredentialsEvent(office365UserId);
            }
            catch (Exception ex)
            {
                ExceptionLogger.logError("Office365Writer Office365Engine Class objInitiate_InvalidCredentialsEvent() :", ex);
            }
        }

        internal void objInitiate_UserNotFoundEvent(string office365UserId)
        {
            try
            {
                if (UserNotFoundEvent != null)
                    UserNotFoundEvent(office365UserId);
            }
            catch (Exception ex)
            {
                ExceptionLogger.logError("Office365Writer Office365Engine Class objInitiate_UserNotFoundEvent() :", ex);
            }
        }
        #endregion

        public Office365Engine()
        {
            m_failedUsername = null;
        }

        #endregion
    }
}
