// Stand-in for the game's social backend server (StartupConfig.socialServerUrl): an HTTP listener on 127.0.0.1 that keeps what it
// is sent (users at login, their level and outfit, invites, messages and their counts) and answers from that, never canned data.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace SocialBackend
{
    public class SocialBackendServer : IDisposable
    {
        class User
        {
            public string uid, token, socialNetworkUserId;
            public int lastLogin, xpLevel;
            public JToken dressUpItems;
        }

        class Message
        {
            public string from, to, category, type, key;
            public int sentCount, acceptedCount;
        }

        readonly HttpListener listener = new HttpListener();
        readonly List<User> users = new List<User>();
        readonly List<Message> messages = new List<Message>();
        public readonly List<string> Invited = new List<string>();
        public string Url { get; private set; }

        // Port 0 takes a free port. Any other path (a receipt to validate, say) is refused with 404.
        public SocialBackendServer(int port = 0)
        {
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            Url = "http://127.0.0.1:" + port;
            listener.Prefixes.Add(Url + "/");
            listener.Start();
            Task.Run(Serve);
        }

        async Task Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = await listener.GetContextAsync(); }
                catch (Exception) { return; }
                string form = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
                string field = form.Split('&').Select(f => f.Split(new[] { '=' }, 2)).Where(f => f[0] == "requestData" && f.Length == 2)
                    .Select(f => Uri.UnescapeDataString(f[1].Replace('+', ' '))).FirstOrDefault();
                JObject answer;
                lock (users)
                {
                    string path = context.Request.Url.AbsolutePath;
                    answer = field == null || !path.Contains("/v1.0/") ? null : Answer(path.Substring(path.IndexOf("/v1.0/")), JObject.Parse(field));
                }
                context.Response.StatusCode = answer == null ? 404 : 200;
                byte[] bytes = Encoding.UTF8.GetBytes(answer == null ? "" : answer.ToString());
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        static JObject Reply(JObject data)
        {
            return new JObject { ["response"] = new JObject { ["status"] = true, ["data"] = data ?? new JObject() } };
        }

        static JObject Error(uint code, string error)
        {
            return new JObject { ["response"] = new JObject { ["status"] = false, ["errorCode"] = code, ["error"] = error } };
        }

        JObject Answer(string gateway, JObject request)
        {
            var body = request["request"] as JObject ?? new JObject();
            if (gateway == "/v1.0/auth/login")
            {
                string token = (string)body.SelectToken("loginData.accessToken");
                if (string.IsNullOrEmpty(token)) return Error(4000, "No access token");
                // The backend asks the social network whose token this is.
                var current = Facebook.Unity.AccessToken.CurrentAccessToken;
                string networkId = current != null && current.TokenString == token ? current.UserId : null;
                if (networkId == null) return Error(1007, "Invalid social network session");
                var user = users.FirstOrDefault(u => u.socialNetworkUserId == networkId);
                bool isNew = user == null;
                if (isNew) users.Add(user = new User { uid = (users.Count + 1).ToString(), socialNetworkUserId = networkId });
                user.token = Guid.NewGuid().ToString("N");
                user.lastLogin = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
                return Reply(new JObject { ["authPass"] = true, ["isNewUser"] = isNew, ["uid"] = user.uid, ["accessToken"] = user.token });
            }
            var auth = request["auth"] as JObject;
            var me = auth == null ? null : users.FirstOrDefault(u => u.uid == (string)auth["uid"] && u.token == (string)auth["authToken"]);
            if (me == null) return Error(1100, "Not logged in");
            switch (gateway)
            {
                case "/v1.0/friends":
                    return Reply(new JObject { ["friends"] = new JArray(users.Where(u => u != me).Select(u => new JObject
                    {
                        ["userId"] = u.uid, ["socialNetwork"] = "facebook", ["socialNetworkUserId"] = u.socialNetworkUserId,
                        ["lastLogin"] = u.lastLogin, ["XPLevel"] = u.xpLevel, ["dressUpItems"] = u.dressUpItems
                    })) });
                case "/v1.0/friends/invite":
                    Invited.AddRange(((JArray)body["uids"] ?? new JArray()).Select(t => (string)t));
                    return Reply(null);
                case "/v1.0/me/update":
                    me.xpLevel = (int)body["xpLevel"];
                    return Reply(null);
                case "/v1.0/me/updateDressUpItems":
                    me.dressUpItems = body;
                    return Reply(null);
                case "/v1.0/message/getIncoming":
                    return Reply(Requests(messages.Where(m => m.to == me.uid), m => m.from));
                case "/v1.0/message/getSent":
                    return Reply(Requests(messages.Where(m => m.from == me.uid), m => m.to));
                case "/v1.0/message/send":
                {
                    string to = (string)body["uid"];
                    if (users.All(u => u.uid != to)) return Error(4000, "Unknown user " + to);
                    var message = Find(me.uid, to, body);
                    if (message == null) messages.Add(message = new Message { from = me.uid, to = to, category = (string)body["category"], type = (string)body["type"], key = (string)body["key"] });
                    message.sentCount++;
                    return Reply(null);
                }
                case "/v1.0/message/accept":
                case "/v1.0/message/reject":
                {
                    var message = Find((string)body["uid"], me.uid, body);
                    int amount = (int?)body["amount"] ?? 1;
                    if (message == null || amount < 1 || message.acceptedCount + amount > message.sentCount) return Error(6001, "Cannot accept more messages than were received");
                    message.acceptedCount += amount;
                    return Reply(null);
                }
            }
            return null;
        }

        Message Find(string from, string to, JObject body)
        {
            return messages.FirstOrDefault(m => m.from == from && m.to == to && m.category == (string)body["category"] && m.type == (string)body["type"] && m.key == (string)body["key"]);
        }

        static JObject Requests(IEnumerable<Message> list, Func<Message, string> other)
        {
            return new JObject { ["requests"] = new JArray(list.Select(m => new JObject
            {
                ["uid"] = other(m), ["category"] = m.category, ["type"] = m.type, ["key"] = m.key, ["sentCount"] = m.sentCount, ["acceptedCount"] = m.acceptedCount
            })) };
        }

        public void Dispose()
        {
            listener.Close();
        }
    }
}
