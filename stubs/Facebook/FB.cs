// Stand-in for the Facebook SDK (Facebook.Unity), a sign-in service: Init answers initialised; a login logs in only the user
// that a test gave through FacebookStandIn, else it answers cancelled; Graph API calls answer from what the stand-in was given.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod { GET, POST, DELETE }

    public interface IResult
    {
        string Error { get; }
        IDictionary<string, object> ResultDictionary { get; }
        string RawResult { get; }
        bool Cancelled { get; }
    }

    public interface IGraphResult : IResult { }

    public interface ILoginResult : IResult
    {
        AccessToken AccessToken { get; }
    }

    public interface IAppRequestResult : IResult
    {
        string RequestID { get; }
        IEnumerable<string> To { get; }
    }

    class FacebookResult : IGraphResult, ILoginResult, IAppRequestResult
    {
        public string Error { get; set; }
        public IDictionary<string, object> ResultDictionary { get; private set; } = new Dictionary<string, object>();
        public bool Cancelled { get; set; }
        public AccessToken AccessToken { get; set; }
        public string RequestID { get; set; }
        public IEnumerable<string> To { get; set; }
        string raw;

        public string RawResult
        {
            get { return raw; }
            set
            {
                raw = value;
                ResultDictionary = new Dictionary<string, object>();
                var json = value == null ? null : JToken.Parse(value) as JObject;
                if (json != null)
                {
                    foreach (var p in json.Properties())
                    {
                        // Top-level JSON values are unwrapped, but nested objects and arrays stay
                        // Json.NET tokens, where the SDK's result dictionary holds its own
                        // dictionaries and lists; the "/me/permissions" data is a JArray here.
                        ResultDictionary[p.Name] = p.Value is JValue ? ((JValue)p.Value).Value : p.Value;
                    }
                }
            }
        }
    }

    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get; internal set; }

        public string TokenString { get; private set; }
        public string UserId { get; private set; }
        public IEnumerable<string> Permissions { get; private set; }
        public DateTime ExpirationTime { get; private set; }

        public AccessToken(string tokenString, string userId, DateTime expirationTime, IEnumerable<string> permissions)
        {
            TokenString = tokenString;
            UserId = userId;
            ExpirationTime = expirationTime;
            Permissions = permissions.ToList();
        }
    }

    // What the stand-in answers with: a test's own calls set it; nothing is set by default.
    public static class FacebookStandIn
    {
        // The user the next login logs in; null: the login dialog is closed (cancelled).
        public static AccessToken UserToLogIn;
        // Graph API answers (raw JSON) by query, e.g. "/me/friends".
        public static readonly Dictionary<string, string> GraphAnswers = new Dictionary<string, string>();
        public static readonly List<string> AppRequestsSent = new List<string>();

        // Logs a user in on the next login, and answers "/me" and "/me/permissions" for that user.
        public static void SetUser(string userId, string name, params string[] permissions)
        {
            UserToLogIn = new AccessToken("token-" + userId, userId, DateTime.UtcNow.AddDays(60), permissions);
            GraphAnswers["/me"] = new JObject { ["name"] = name, ["id"] = userId }.ToString();
            GraphAnswers["/me/permissions"] = new JObject { ["data"] = new JArray(permissions.Select(p => new JObject { ["permission"] = p, ["status"] = "granted" })) }.ToString();
        }

        public static void Reset()
        {
            UserToLogIn = null;
            GraphAnswers.Clear();
            AppRequestsSent.Clear();
            AccessToken.CurrentAccessToken = null;
            FB.IsInitialized = false;
        }
    }

    public static class FB
    {
        public static bool IsInitialized { get; internal set; }
        public static bool IsLoggedIn { get { return AccessToken.CurrentAccessToken != null; } }

        /// <summary>
        /// Every argument but onInitComplete is ignored and that callback runs at once, while the
        /// SDK's Init loads the SDK and calls back later.
        /// </summary>
        public static void Init(string appId, string clientToken = null, bool cookie = true, bool logging = true, bool status = true, bool xfbml = false, bool frictionlessRequests = true, string authResponse = null, string javascriptSDKLocale = "en_US", HideUnityDelegate onHideUnity = null, InitDelegate onInitComplete = null)
        {
            IsInitialized = true;
            if (onInitComplete != null)
            {
                onInitComplete();
            }
        }

        /// <summary>
        /// Empty here; the SDK's ActivateApp logs an app activation event.
        /// </summary>
        public static void ActivateApp() { }

        /// <summary>
        /// No IsInitialized check, which the SDK requires, and the requested permissions are
        /// ignored: the token is whatever FacebookStandIn set.
        /// </summary>
        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            var user = FacebookStandIn.UserToLogIn;
            if (user != null)
            {
                AccessToken.CurrentAccessToken = user;
            }
            var result = new FacebookResult { Cancelled = user == null, AccessToken = user };
            result.RawResult = user == null ? "{\"cancelled\":true}" : new JObject { ["user_id"] = user.UserId, ["access_token"] = user.TokenString }.ToString();
            if (callback != null)
            {
                callback(result);
            }
        }

        public static void LogOut()
        {
            AccessToken.CurrentAccessToken = null;
        }

        /// <summary>
        /// method and formData only reach the error text; query must equal a GraphAnswers key
        /// exactly, where the SDK sends a real Graph request.
        /// </summary>
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
        {
            string answer;
            var result = new FacebookResult();
            if (!IsLoggedIn)
            {
                result.Error = "No user is logged in";
            }
            else if (FacebookStandIn.GraphAnswers.TryGetValue(query, out answer))
            {
                result.RawResult = answer;
            }
            else
            {
                result.Error = "No answer for " + method + " " + query;
            }
            if (callback != null)
            {
                callback(result);
            }
        }

        // The request goes to the given recipients; with none given the friend picker is closed (cancelled).
        public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null, IEnumerable<string> excludeIds = null, int? maxRecipients = null, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null)
        {
            // filters, excludeIds, maxRecipients, data and title are ignored, and the request id
            // is just the count of sent requests plus one, not a server id.
            var recipients = (to ?? Enumerable.Empty<string>()).ToList();
            var result = new FacebookResult();
            if (!IsLoggedIn)
            {
                result.Error = "No user is logged in";
            }
            else if (recipients.Count == 0)
            {
                result.Cancelled = true;
            }
            else
            {
                result.RequestID = (FacebookStandIn.AppRequestsSent.Count + 1).ToString();
                result.To = recipients;
                FacebookStandIn.AppRequestsSent.Add(message);
                result.RawResult = new JObject { ["request"] = result.RequestID, ["to"] = string.Join(",", recipients) }.ToString();
            }
            if (callback != null)
            {
                callback(result);
            }
        }
    }
}
