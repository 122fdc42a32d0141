// Stand-in for Microsoft.Graph (v4 API) - not the vendor's code. It holds only the members that
// PrinoVex.Cloud.Authenticator calls: GraphServiceClient(baseUrl, provider).Users[upn].MemberOf.Request().GetAsync(),
// DelegateAuthenticationProvider, DirectoryObject/DirectoryRole. It sends the same request over HTTP
// (GET {baseUrl}/users/{upn}/memberOf with the header the provider sets) and reads the JSON answer with Newtonsoft.Json.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace Microsoft.Graph
{
    #region Authentication
    /// <summary>Sets the authentication of a request before it is sent.</summary>
    public interface IAuthenticationProvider
    {
        Task AuthenticateRequestAsync(HttpRequestMessage request);
    }

    /// <summary>The delegate a DelegateAuthenticationProvider runs on each request.</summary>
    public delegate Task AuthenticateRequestAsyncDelegate(HttpRequestMessage request);

    /// <summary>Authentication provider that hands each request to a delegate.</summary>
    public class DelegateAuthenticationProvider : IAuthenticationProvider
    {
        private readonly AuthenticateRequestAsyncDelegate m_objAuthenticate;

        public DelegateAuthenticationProvider(AuthenticateRequestAsyncDelegate authenticateRequestAsyncDelegate)
        {
            m_objAuthenticate = authenticateRequestAsyncDelegate;
        }

        public Task AuthenticateRequestAsync(HttpRequestMessage request)
        {
            if (m_objAuthenticate == null)
                return Task.FromResult(0);
            return m_objAuthenticate(request);
        }
    }
    #endregion

    #region Client and request builders
    /// <summary>Graph client: the base URL and the authentication provider.</summary>
    public class GraphServiceClient
    {
        private static readonly HttpClient m_objHttp = new HttpClient();

        public string BaseUrl { get; private set; }
        public IAuthenticationProvider AuthenticationProvider { get; private set; }

        public GraphServiceClient(string baseUrl, IAuthenticationProvider authenticationProvider)
        {
            // A null or empty base URL throws ArgumentNullException in this stub, while
            // Microsoft.Graph's client throws a ServiceException for a missing base URL.
            if (string.IsNullOrEmpty(baseUrl)) throw new ArgumentNullException("baseUrl");
            BaseUrl = baseUrl.TrimEnd('/');
            AuthenticationProvider = authenticationProvider;
        }

        public GraphServiceUsersCollectionRequestBuilder Users
        {
            get { return new GraphServiceUsersCollectionRequestBuilder(this, BaseUrl + "/users"); }
        }

        internal async Task<JObject> SendGetAsync(string url)
        {
            using (HttpRequestMessage l_objRequest = new HttpRequestMessage(HttpMethod.Get, url))
            {
                if (AuthenticationProvider != null)
                    await AuthenticationProvider.AuthenticateRequestAsync(l_objRequest).ConfigureAwait(false);
                using (HttpResponseMessage l_objResponse = await m_objHttp.SendAsync(l_objRequest).ConfigureAwait(false))
                {
                    string l_strBody = l_objResponse.Content == null ? "" : await l_objResponse.Content.ReadAsStringAsync().ConfigureAwait(false);
                    if (!l_objResponse.IsSuccessStatusCode)
                    {
                        string l_strMessage = l_strBody;
                        try
                        {
                            JObject l_objError = JObject.Parse(l_strBody);
                            l_strMessage = (string)l_objError.SelectToken("error.code") + ": " + (string)l_objError.SelectToken("error.message");
                        }
                        catch (Exception) { }
                        throw new ServiceException(l_objResponse.StatusCode, l_strMessage);
                    }
                    return JObject.Parse(l_strBody);
                }
            }
        }
    }

    public class GraphServiceUsersCollectionRequestBuilder
    {
        private readonly GraphServiceClient m_objClient;
        private readonly string m_strUrl;

        internal GraphServiceUsersCollectionRequestBuilder(GraphServiceClient client, string url)
        {
            m_objClient = client;
            m_strUrl = url;
        }

        public UserRequestBuilder this[string id]
        {
            get { return new UserRequestBuilder(m_objClient, m_strUrl + "/" + Uri.EscapeDataString(id)); }
        }
    }

    public class UserRequestBuilder
    {
        private readonly GraphServiceClient m_objClient;
        private readonly string m_strUrl;

        internal UserRequestBuilder(GraphServiceClient client, string url)
        {
            m_objClient = client;
            m_strUrl = url;
        }

        public UserMemberOfCollectionWithReferencesRequestBuilder MemberOf
        {
            get { return new UserMemberOfCollectionWithReferencesRequestBuilder(m_objClient, m_strUrl + "/memberOf"); }
        }
    }

    public class UserMemberOfCollectionWithReferencesRequestBuilder
    {
        private readonly GraphServiceClient m_objClient;
        private readonly string m_strUrl;

        internal UserMemberOfCollectionWithReferencesRequestBuilder(GraphServiceClient client, string url)
        {
            m_objClient = client;
            m_strUrl = url;
        }

        public UserMemberOfCollectionWithReferencesRequest Request()
        {
            return new UserMemberOfCollectionWithReferencesRequest(m_objClient, m_strUrl);
        }
    }

    /// <summary>GET users/{id}/memberOf: one page of the directory objects the user belongs to.</summary>
    public class UserMemberOfCollectionWithReferencesRequest
    {
        private readonly GraphServiceClient m_objClient;

        public string RequestUrl { get; private set; }

        internal UserMemberOfCollectionWithReferencesRequest(GraphServiceClient client, string url)
        {
            m_objClient = client;
            RequestUrl = url;
        }

        public async Task<UserMemberOfCollectionWithReferencesPage> GetAsync()
        {
            JObject l_objAnswer = await m_objClient.SendGetAsync(RequestUrl).ConfigureAwait(false);
            UserMemberOfCollectionWithReferencesPage l_objPage = new UserMemberOfCollectionWithReferencesPage();
            // Only the value array is read. The @odata.nextLink that Microsoft.Graph turns into
            // the page's NextPageRequest is dropped, so a user in more groups and roles than one
            // page holds gets just the first page here.
            JArray l_objValues = l_objAnswer["value"] as JArray;
            if (l_objValues != null)
            {
                foreach (JToken l_objItem in l_objValues)
                    l_objPage.Add(DirectoryObject.FromJson(l_objItem as JObject));
            }
            return l_objPage;
        }
    }
    #endregion

    #region Model
    /// <summary>One page of a user's memberOf answer.</summary>
    public class UserMemberOfCollectionWithReferencesPage : List<DirectoryObject>
    {
    }

    public class DirectoryObject
    {
        public string Id { get; set; }
        public string ODataType { get; set; }

        internal static DirectoryObject FromJson(JObject p_objJson)
        {
            if (p_objJson == null) return null;
            string l_strType = (string)p_objJson["@odata.type"];
            DirectoryObject l_objResult;
            // Only directory roles get their own class here. Every other @odata.type, groups
            // included, becomes a plain DirectoryObject, while Microsoft.Graph builds the matching
            // subclass such as Group.
            if (string.Equals(l_strType, "#microsoft.graph.directoryRole", StringComparison.OrdinalIgnoreCase))
                l_objResult = new DirectoryRole { DisplayName = (string)p_objJson["displayName"] };
            else
                l_objResult = new DirectoryObject();
            l_objResult.Id = (string)p_objJson["id"];
            l_objResult.ODataType = l_strType;
            return l_objResult;
        }
    }

    public class DirectoryRole : DirectoryObject
    {
        public string DisplayName { get; set; }
    }

    /// <summary>Raised when Graph answers with an error status.</summary>
    public class ServiceException : Exception
    {
        public System.Net.HttpStatusCode StatusCode { get; private set; }

        public ServiceException(System.Net.HttpStatusCode statusCode, string message)
            : base("Graph answered " + (int)statusCode + " " + statusCode + ": " + message)
        {
            StatusCode = statusCode;
        }
    }
    #endregion
}
