/*
 * Builds an EWS ExchangeService for a chosen server version, signs it in with an ID and password,
 * and finds its endpoint by autodiscover, either as that user or as an admin acting for another
 * mailbox. Both methods set a process-wide certificate check and a redirect check before any
 * network call. Failures come back as events and a null result rather than as exceptions, so
 * callers subscribe first and then call one method. An autodiscover-local failure is raised as
 * invalid credentials and any other exception as user not found; the impersonation path also
 * raises a login-failure event.
 */
using System;
using Microsoft.Exchange.WebServices.Data;
using System.Net;
using System.Runtime.CompilerServices;

namespace TORTEZA.Office365Reader
{
    class Initiate
    {
        internal delegate void InvalidCredentials(string office365UserID);
        internal event InvalidCredentials InvalidCredentialsEvent;

        internal delegate void UserNotFound(string office365UserId);
        internal event UserNotFound UserNotFoundEvent;

        /// <summary>
        /// Raised only by the impersonation method, always together with one of the two events
        /// above and always with the admin ID.
        /// </summary>
        public delegate void LoginFailure(string userid);
        public event LoginFailure LoginFailureEvent;

        /// <summary>
        /// Signs in with the admin credentials and runs autodiscover twice: first for the admin
        /// address, then, after setting the impersonated SMTP address, for the impersonated
        /// mailbox. The second lookup decides the final Url. Returns null after any exception
        /// handled by the inner catches.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        internal ExchangeService AuthenticateUserImpersonation(string p_impersonatedUser, string p_AdminID, string p_AdminPassword, Office365Engine.ExchangeServerVersion p_serverVersion)
        {
            ExchangeService serviceObject = null;
            HttpWebRequest _httpRequest;

            try
            {
                try
                {
                    // Assigning this static callback replaces any earlier one for the whole
                    // process and stays in force after the method returns.
                    ServicePointManager.ServerCertificateValidationCallback = RemoteCertificateValidationCallback;

                    // Each engine enum value maps to the EWS version of the same name; any other
                    // value leaves serviceObject null, and the method returns null without
                    // contacting a server.
                    switch (p_serverVersion)
                    {
                        case Office365Engine.ExchangeServerVersion.EXCHANGE2007SP1:
                            serviceObject = new ExchangeService(ExchangeVersion.Exchange2007_SP1);
                            break;
                        case Office365Engine.ExchangeServerVersion.EXCHANGE2010:
                            serviceObject = new ExchangeService(ExchangeVersion.Exchange2010);
                            break;
                        case Office365Engine.ExchangeServerVersion.EXCHANGE2010SP1:
                            serviceObject = new ExchangeService(ExchangeVersion.Exchange2010_SP1);
                            break;
                        case Office365Engine.ExchangeServerVersion.Exchange2010_SP2:
                            serviceObject = new ExchangeService(ExchangeVersion.Exchange2010_SP2);
                            break;
                        case Office365Engine.ExchangeServerVersion.Exchange2013:
                            serviceObject = new ExchangeService(ExchangeVersion.Exchange2013);
                            break;
                    }

                    if (serviceObject != null)
                    {
                        // The service already exists at this point, so an empty ID or password
                        // skips sign-in and the caller gets back a service with no credentials and
                        // no Url, not null.
                        if (string.IsNullOrEmpty(p_AdminID) == false)
                        {
                            if (string.IsNullOrEmpty(p_AdminPassword) == false)
                            {
                                serviceObject.TraceEnabled = false;
                                // With SCP lookup off, autodiscover skips the Active Directory
                                // step and goes straight to its DNS and HTTP lookups.
                                serviceObject.EnableScpLookup = false;
                                serviceObject.Credentials = new WebCredentials(p_AdminID, p_AdminPassword);
                                // These progress markers go out at error level, so they appear
                                // whenever error logging is on.
                                ExceptionLogger.logError("::::::::Before Authenticating ::::::::" + p_impersonatedUser, null);
                                // Autodiscover may follow a redirect only when
                                // RedirectionUrlValidationCallback approves the target.
                                serviceObject.AutodiscoverUrl(p_AdminID, RedirectionUrlValidationCallback);

                                // Setting the impersonation header here means every later EWS call
                                // on this service acts on that mailbox.
                                if (string.IsNullOrEmpty(p_impersonatedUser) == false)
                                    serviceObject.ImpersonatedUserId = new ImpersonatedUserId(ConnectingIdType.SmtpAddress, p_impersonatedUser);

                                // This lookup overwrites the Url found for the admin, so requests
                                // go to the server that hosts the impersonated mailbox.
                                serviceObject.AutodiscoverUrl(p_impersonatedUser, RedirectionUrlValidationCallback);
                                ExceptionLogger.logError("::::::::After Authenticating ::::::::" + p_impersonatedUser, null);
                                // Only a service whose autodiscover produced a Url gets its
                                // timeout raised, to Int32.MaxValue milliseconds (about 24.8
                                // days), so long requests are not cut off.
                                if (serviceObject != null && serviceObject.Url != null)
                                {
                                    _httpRequest = (HttpWebRequest)WebRequest.Create(serviceObject.Url);

                                    if (_httpRequest != null)
                                    {
                                        _httpRequest.KeepAlive = false;
                                        _httpRequest.SendChunked = true;
                                        _httpRequest.ReadWriteTimeout = Int32.MaxValue;
                                        _httpRequest.Timeout = Int32.MaxValue;

                                        serviceObject.Timeout = Int32.MaxValue;
                                        serviceObject.TraceEnabled = false;

                                    }
                                }
                            }
                        }
                    }
                }
                catch (AutodiscoverLocalException adEx)
                {
                    // An AutodiscoverLocalException counts as bad credentials; both events get the
                    // admin ID, not the impersonated address.
                    if (InvalidCredentialsEvent != null)
                        InvalidCredentialsEvent(p_AdminID);

                    if (LoginFailureEvent != null)
                        LoginFailureEvent(p_AdminID);

                    ExceptionLogger.logError("Office365Writer Initiate Class AuthenticateUserImpersonation() :", adEx);
                    return null;
                }
                catch (Exception ex)
                {
                    // Any other failure, including one from the second lookup for the impersonated
                    // mailbox, is reported as user not found, still with the admin ID.
                    if (UserNotFoundEvent != null)
                        UserNotFoundEvent(p_AdminID);

                    if (LoginFailureEvent != null)
                        LoginFailureEvent(p_AdminID);

                    ExceptionLogger.logError("Office365Writer Initiate Class AuthenticateUserImpersonation() :", ex);
                    return null;
                }
            }
            catch (Exception ex)
            {
                // Reached only when a handler or a log call inside an inner catch throws; the
                // method then falls through and returns serviceObject as it stood, which can be
                // non-null.
                ExceptionLogger.logError("Office365Writer Initiate Class AuthenticateUserImpersonation() :", ex);
            }

            return serviceObject;
        }

        /// <summary>
        /// Same steps as the impersonation method, but with one autodiscover for the signing-in
        /// user and no impersonation header. Failures raise only InvalidCredentialsEvent or
        /// UserNotFoundEvent, never LoginFailureEvent, and return null.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        internal ExchangeService Authenticate(string p_office365UserId, string p_office365UserPassword, Office365Engine.ExchangeServerVersion p_serverVersion)
        {
            ExchangeService serviceObject = null;
            HttpWebRequest _httpRequest;
            try
            {
                try
                {
                    ServicePointManager.ServerCertificateValidationCallback = RemoteCertificateValidationCallback;

                    switch (p_serverVersion)
                    {
                        case Office365Engine.ExchangeServerVersion.EXCHANGE2007SP1:
                            serviceObject = new ExchangeService(ExchangeVersion.Exchange2007_SP1);
                            break;
                        case Office365Engine.ExchangeServerVersion.EXCHANGE2010:
                            serviceObject = new ExchangeService(ExchangeVersion.Exchange2010);
                            break;
                        case Office365Engine.ExchangeServerVersion.EXCHANGE2010SP1:
                            serviceObject = new ExchangeService(ExchangeVersion.Exchange2010_SP1);
                            break;
                        case Office365Engine.ExchangeServerVersion.Exchange2010_SP2:
                            serviceObject = new ExchangeService(ExchangeVersion.Exchange2010_SP2);
                            break;
                        case Office365Engine.ExchangeServerVersion.Exchange2013:
                            serviceObject = new ExchangeService(ExchangeVersion.Exchange2013);
                            break;
                    }

                    if (serviceObject != null)
                    {
                        if (string.IsNullOrEmpty(p_office365UserId) == false)
                        {
                            if (string.IsNullOrEmpty(p_office365UserPassword) == false)
                            {
                                serviceObject.TraceEnabled = false;
                                serviceObject.EnableScpLookup = false;
                                serviceObject.Credentials = new WebCredentials(p_office365UserId, p_office365UserPassword);
                                ExceptionLogger.logError("::::::::Before Authenticating ::::::::" + p_office365UserId, null);
                                serviceObject.AutodiscoverUrl(p_office365UserId, RedirectionUrlValidationCallback);
                                ExceptionLogger.logError("::::::::After Authenticating ::::::::" + p_office365UserId, null);
                                if (serviceObject != null && serviceObject.Url != null)
                                {
                                    _httpRequest = (HttpWebRequest)WebRequest.Create(serviceObject.Url);

                                    if (_httpRequest != null)
                                    {
                                        _httpRequest.KeepAlive = false;
                                        _httpRequest.SendChunked = true;
                                        _httpRequest.ReadWriteTimeout = Int32.MaxValue;
                                        _httpRequest.Timeout = Int32.MaxValue;

                                        serviceObject.Timeout = Int32.MaxValue;
                                        serviceObject.TraceEnabled = false;
                                    }
                                }
                            }
                        }
                    }
                }
                catch (AutodiscoverLocalException adEx)
                {
                    if (InvalidCredentialsEvent != null)
                        InvalidCredentialsEvent(p_office365UserId);

                    ExceptionLogger.logError("Office365Writer Initiate Class Authenticate() :", adEx);
                    return null;
                }
                catch (Exception ex)
                {
                    if (UserNotFoundEvent != null)
                        UserNotFoundEvent(p_office365UserId);

                    ExceptionLogger.logError("Office365Writer Initiate Class Authenticate() :", ex);
                    return null;
                }
            }
            catch (Exception ex)
            {
                // As in the impersonation method, an exception from a handler in an inner catch
                // lands here, and the current serviceObject is returned.
                ExceptionLogger.logError("Office365Writer Initiate Class Authenticate() :", ex);
            }

            return serviceObject;
        }

        /// <summary>
        /// The string == comparison is ordinal and case-sensitive, so only an exact match with the
        /// one fixed address is allowed; any variant is rejected.
        /// </summary>
        private bool RedirectionUrlValidationCallback(string redirectionUrl)
        {
            return redirectionUrl == "https://autodiscover-s.outlook.com/autodiscover/autodiscover.xml";
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private static bool RemoteCertificateValidationCallback(object sender, System.Security.Cryptography.X509Certificates.X509Certificate certificate, System.Security.Cryptography.X509Certificates.X509Chain chain, System.Net.Security.SslPolicyErrors sslPolicyErrors)
        {
            // Accepts a server certificate only when validation reported no policy errors, so a
            // name mismatch or an untrusted chain makes the connection fail.
            return sslPolicyErrors == System.Net.Security.SslPolicyErrors.None;
        }
    }
}
