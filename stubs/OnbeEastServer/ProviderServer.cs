// A small working replacement of the card provider's API, for running and testing the plug-in here: OpenID
// discovery and client-credentials tokens, and the create account, add funds and account inquiry calls,
// with the accounts kept in memory. Requests are read by their JSON keys.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Web.Script.Serialization;

namespace OnbeEastServer
{
    /// <summary>
    /// The provider's API on an HttpListener, one request at a time.
    /// </summary>
    public class ProviderServer
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly JavaScriptSerializer serializer = new JavaScriptSerializer();
        private readonly RandomNumberGenerator random = RandomNumberGenerator.Create();
        private readonly HashSet<string> issuedTokens = new HashSet<string>();
        private readonly Dictionary<string, Account> accounts = new Dictionary<string, Account>();
        private readonly Dictionary<string, Dictionary<string, object>> repliesByTransaction = new Dictionary<string, Dictionary<string, object>>();
        private readonly object sync = new object();
        private readonly string basePath;
        private long nextAccountNumber = 4100000001;

        public ProviderServer(string url)
        {
            BaseUrl = url.EndsWith("/") ? url : url + "/";
            basePath = new Uri(BaseUrl).AbsolutePath;
            listener.Prefixes.Add(BaseUrl);
            ClientId = "onbe-east-plugin";
            ClientSecret = "east-secret-2c72b734462ffc90fc57d42d";
        }

        #region Settings and state
        public string BaseUrl { get; private set; }

        /// <summary>
        /// The client that the token endpoint accepts.
        /// </summary>
        public string ClientId { get; set; }
        public string ClientSecret { get; set; }

        /// <summary>
        /// The subCode of the next reply's _meta; when unset, the reply says SUCCESS. Only a test sets it.
        /// </summary>
        public string NextSubCode { get; set; }

        /// <summary>
        /// The JSON body of the last create account or add funds call, as it was received.
        /// </summary>
        public Dictionary<string, object> LastRequest { get; private set; }

        public Account FindAccount(string partnerUserId)
        {
            lock (sync)
            {
                accounts.TryGetValue(partnerUserId, out Account account);
                return account;
            }
        }
        #endregion

        #region Listener
        public void Start()
        {
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            listener.Close();
        }

        private void Serve()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    // The listener was stopped.
                    return;
                }

                try
                {
                    lock (sync)
                    {
                        Handle(context);
                    }
                }
                catch (Exception ex)
                {
                    Reply(context, 500, Error("Server error", ex.Message, null));
                }
            }
        }

        private void Handle(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            string route = request.HttpMethod + " " + request.Url.AbsolutePath.Substring(basePath.Length).TrimEnd('/');
            string body;
            using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
            {
                body = reader.ReadToEnd();
            }

            switch (route)
            {
                // The discovery document has only four fields. OpenID Connect Discovery also
                // requires authorization_endpoint, response_types_supported,
                // subject_types_supported and id_token_signing_alg_values_supported, so a client
                // that checks for them finds them missing here.
                case "GET .well-known/openid-configuration":
                    Reply(context, 200, new Dictionary<string, object>
                    {
                        { "issuer", BaseUrl.TrimEnd('/') },
                        { "token_endpoint", BaseUrl + "connect/token" },
                        { "jwks_uri", BaseUrl + ".well-known/jwks" },
                        { "grant_types_supported", new[] { "client_credentials" } }
                    });
                    return;
                case "GET .well-known/jwks":
                    // The key set is always empty. The tokens here are random strings looked up in
                    // issuedTokens, not signed JWTs, whereas an OpenID provider lists at jwks_uri
                    // the keys that sign its tokens.
                    Reply(context, 200, new Dictionary<string, object> { { "keys", new object[0] } });
                    return;
                case "POST connect/token":
                    IssueToken(context, body);
                    return;
            }

            string authorization = request.Headers["Authorization"] ?? "";
            if (!authorization.StartsWith("Bearer ") || !issuedTokens.Contains(authorization.Substring(7).Trim()))
            {
                Reply(context, 401, Error("Unauthorized", "A bearer token that this server issued is required.", null));
                return;
            }

            switch (route)
            {
                case "POST accounts":
                    CreateAccount(context, body);
                    return;
                case "POST accounts/funds":
                    AddFunds(context, body);
                    return;
                case "GET accounts/inquiry":
                    AccountInquiry(context);
                    return;
                default:
                    Reply(context, 404, Error("Not found", "No such endpoint: " + route, null));
                    return;
            }
        }
        #endregion

        #region Token
        private void IssueToken(HttpListenerContext context, string body)
        {
            Dictionary<string, string> form = new Dictionary<string, string>();
            foreach (string pair in body.Split('&'))
            {
                string[] parts = pair.Split(new[] { '=' }, 2);
                form[FormDecode(parts[0])] = parts.Length > 1 ? FormDecode(parts[1]) : "";
            }
            form.TryGetValue("client_id", out string clientId);
            form.TryGetValue("client_secret", out string clientSecret);
            string authorization = context.Request.Headers["Authorization"];
            if (authorization != null && authorization.StartsWith("Basic "))
            {
                string[] pair = Encoding.UTF8.GetString(Convert.FromBase64String(authorization.Substring(6))).Split(new[] { ':' }, 2);
                clientId = FormDecode(pair[0]);
                clientSecret = pair.Length > 1 ? FormDecode(pair[1]) : null;
            }

            form.TryGetValue("grant_type", out string grantType);
            form.TryGetValue("scope", out string scope);
            if (grantType != "client_credentials")
            {
                Reply(context, 400, new Dictionary<string, object> { { "error", "unsupported_grant_type" } });
                return;
            }
            if (clientId != ClientId || clientSecret != ClientSecret)
            {
                Reply(context, 401, new Dictionary<string, object> { { "error", "invalid_client" } });
                return;
            }

            byte[] tokenBytes = new byte[32];
            random.GetBytes(tokenBytes);
            string token = Convert.ToBase64String(tokenBytes).TrimEnd('=').Replace('+', '-').Replace('/', '_');
            // Tokens are only ever added to this set, so a token stays accepted for as long as the
            // server runs. In OAuth 2.0 the expires_in value of 3600 sent below is the token's
            // lifetime in seconds, after which it is no longer accepted.
            issuedTokens.Add(token);
            Reply(context, 200, new Dictionary<string, object>
            {
                { "access_token", token },
                { "token_type", "Bearer" },
                { "expires_in", 3600 },
                { "scope", scope }
            });
        }
        #endregion

        #region Card API
        private void CreateAccount(HttpListenerContext context, string body)
        {
            Dictionary<string, object> request = Receive(body);
            if (Replay(context, request))
            {
                return;
            }

            List<Dictionary<string, object>> invalid = RequireIds(request);
            Dictionary<string, object> registration = Section(request, "registration");
            Dictionary<string, object> load = Section(request, "load");
            string partnerUserId = Text(request, "partnerUserId");
            if (Text(registration, "firstName") == null)
            {
                invalid.Add(Invalid("registration.firstName", "is required"));
            }
            if (Text(registration, "lastName") == null)
            {
                invalid.Add(Invalid("registration.lastName", "is required"));
            }
            if (partnerUserId != null && accounts.ContainsKey(partnerUserId))
            {
                invalid.Add(Invalid("partnerUserId", "already has an account"));
            }
            if (invalid.Count > 0)
            {
                Reply(context, 400, Error("Invalid request", "One or more parameters are invalid.", invalid));
                return;
            }

            string cardNumber = "5" + RandomDigits(15);
            Account account = new Account
            {
                AccountNumber = (nextAccountNumber++).ToString(CultureInfo.InvariantCulture),
                Registration = registration,
                Card = Section(request, "card")
            };
            account.VirtualExpressUrl = BaseUrl + "virtual/" + account.AccountNumber;
            account.Journal.Add(JournalEntry(load));
            accounts.Add(partnerUserId, account);

            Dictionary<string, object> reply = new Dictionary<string, object>
            {
                { "accountNumber", account.AccountNumber },
                { "cardExpiryDate", DateTime.UtcNow.AddYears(3).ToString("MM/yy", CultureInfo.InvariantCulture) },
                { "cardNumber", "************" + cardNumber.Substring(12) },
                { "panSeqNumber", "01" },
                { "partnerUserId", partnerUserId },
                { "virtualExpressUrl", account.VirtualExpressUrl },
                { "notificationStatus", NotificationStatus(load) },
                { "_meta", Meta(201, "Account created", "SUCCESS", "SUCCESS", account.Card != null ? "SUCCESS" : "NOT_REQUESTED") }
            };
            repliesByTransaction.Add(Text(request, "transactionId"), reply);
            Reply(context, 201, reply);
        }

        private void AddFunds(HttpListenerContext context, string body)
        {
            Dictionary<string, object> request = Receive(body);
            if (Replay(context, request))
            {
                return;
            }

            string partnerUserId = Text(request, "partnerUserId");
            Account account;
            if (partnerUserId == null || !accounts.TryGetValue(partnerUserId, out account))
            {
                Reply(context, 404, Error("Account not found", "No account exists for partnerUserId " + partnerUserId + ".", new List<Dictionary<string, object>> { Invalid("partnerUserId", "has no account") }));
                return;
            }

            List<Dictionary<string, object>> invalid = RequireIds(request);
            Dictionary<string, object> load = Section(request, "load");
            if (invalid.Count > 0)
            {
                Reply(context, 400, Error("Invalid request", "One or more parameters are invalid.", invalid));
                return;
            }

            account.Journal.Add(JournalEntry(load));
            Dictionary<string, object> reply = new Dictionary<string, object>
            {
                { "partnerUserId", partnerUserId },
                { "virtualExpressUrl", account.VirtualExpressUrl },
                { "notificationStatus", NotificationStatus(load) },
                { "_meta", Meta(200, "Funds added", "NOT_REQUESTED", "SUCCESS", "NOT_REQUESTED") }
            };
            repliesByTransaction.Add(Text(request, "transactionId"), reply);
            Reply(context, 200, reply);
        }

        private void AccountInquiry(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            List<Dictionary<string, object>> invalid = new List<Dictionary<string, object>>();
            foreach (string header in new[] { "applicationId", "partnerUserId" })
            {
                if (string.IsNullOrEmpty(request.Headers[header]))
                {
                    invalid.Add(Invalid(header, "header is required"));
                }
            }
            if (invalid.Count > 0)
            {
                Reply(context, 400, Error("Invalid request", "Required headers are missing.", invalid));
                return;
            }

            Account account;
            if (!accounts.TryGetValue(request.Headers["partnerUserId"], out account))
            {
                Reply(context, 404, Error("Account not found", "No account exists for partnerUserId " + request.Headers["partnerUserId"] + ".", null));
                return;
            }

            Dictionary<string, object> reply = new Dictionary<string, object>();
            if (Flag(request.QueryString["registrationDetail"]))
            {
                reply.Add("registration", account.Registration);
            }
            if (Flag(request.QueryString["balanceDetail"]))
            {
                reply.Add("balance", new Dictionary<string, object>
                {
                    { "balanceAvailable", account.Balance },
                    { "balanceLedger", account.Balance },
                    { "balancePending", 0 },
                    { "balanceDate", DateTime.UtcNow.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) }
                });
            }
            if (Flag(request.QueryString["journalDetail"]))
            {
                reply.Add("transactionDetail", account.Journal);
            }
            reply.Add("_meta", Meta(200, "Account found", "NOT_REQUESTED", "NOT_REQUESTED", "NOT_REQUESTED"));
            Reply(context, 200, reply);
        }
        #endregion

        #region Helpers
        private Dictionary<string, object> Receive(string body)
        {
            LastRequest = serializer.DeserializeObject(body) as Dictionary<string, object> ?? new Dictionary<string, object>();
            return LastRequest;
        }

        /// <summary>
        /// Answers a transactionId that was seen before with its first reply, marked as an existing
        /// transaction.
        /// </summary>
        private bool Replay(HttpListenerContext context, Dictionary<string, object> request)
        {
            string transactionId = Text(request, "transactionId");
            if (transactionId == null || !repliesByTransaction.TryGetValue(transactionId, out Dictionary<string, object> first))
            {
                return false;
            }
            Dictionary<string, object> reply = new Dictionary<string, object>(first);
            Dictionary<string, object> meta = new Dictionary<string, object>((Dictionary<string, object>)first["_meta"]);
            meta["existingTransaction"] = true;
            reply["_meta"] = meta;
            Reply(context, 200, reply);
            return true;
        }

        private static List<Dictionary<string, object>> RequireIds(Dictionary<string, object> request)
        {
            List<Dictionary<string, object>> invalid = new List<Dictionary<string, object>>();
            foreach (string name in new[] { "programId", "promotionId", "transactionId", "partnerUserId" })
            {
                if (Text(request, name) == null)
                {
                    invalid.Add(Invalid(name, "is required"));
                }
            }
            if (Amount(Section(request, "load")) <= 0)
            {
                invalid.Add(Invalid("load.amount", "must be a whole number of cents above 0"));
            }
            return invalid;
        }

        private static Dictionary<string, object> JournalEntry(Dictionary<string, object> load)
        {
            return new Dictionary<string, object>
            {
                { "transactionDate", DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ssZ", CultureInfo.InvariantCulture) },
                { "transactionDetails", Text(load, "comment") ?? "Load" },
                { "transactionType", "LOAD" },
                { "transactionAmount", Amount(load) },
                { "transactionFee", 0L }
            };
        }

        private Dictionary<string, object> Meta(long code, string description, string registerUser, string addFunds, string issueCard)
        {
            string subCode = NextSubCode ?? "SUCCESS";
            NextSubCode = null;
            return new Dictionary<string, object>
            {
                { "code", code },
                { "description", description },
                { "subCode", subCode },
                { "existingTransaction", false },
                { "operationStatus", new Dictionary<string, object> { { "registeruser", registerUser }, { "addfunds", addFunds }, { "issuecard", issueCard } } }
            };
        }

        private static Dictionary<string, object> Error(string title, string reason, List<Dictionary<string, object>> invalidParameters)
        {
            Dictionary<string, object> error = new Dictionary<string, object> { { "title", title }, { "reason", reason } };
            if (invalidParameters != null)
            {
                error.Add("invalidParameters", invalidParameters);
            }
            return error;
        }

        private static Dictionary<string, object> Invalid(string name, string reason)
        {
            return new Dictionary<string, object> { { "name", name }, { "reason", reason } };
        }

        private static string NotificationStatus(Dictionary<string, object> load)
        {
            return Text(load, "notificationIndicator") == "1" ? "QUEUED" : "NOT_REQUESTED";
        }

        private static Dictionary<string, object> Section(Dictionary<string, object> parent, string name)
        {
            return parent != null && parent.TryGetValue(name, out object value) ? value as Dictionary<string, object> : null;
        }

        private static string Text(Dictionary<string, object> parent, string name)
        {
            return parent != null && parent.TryGetValue(name, out object value) && value is string text && text.Length > 0 ? text : null;
        }

        private static long Amount(Dictionary<string, object> load)
        {
            object amount = null;
            if (load == null || !load.TryGetValue("amount", out amount))
            {
                return 0;
            }
            return amount is int ? (int)amount : amount is long ? (long)amount : 0;
        }

        /// <summary>
        /// Decodes a form-encoded value. System.Web's decoder is not used: loading System.Web in the
        /// process swaps Mono's configuration for a web one, and the plug-in beside it loses its settings.
        /// </summary>
        private static string FormDecode(string value)
        {
            return Uri.UnescapeDataString(value.Replace('+', ' '));
        }

        private static bool Flag(string value)
        {
            return (bool.TryParse(value, out bool on) && on) || (long.TryParse(value, out long count) && count > 0);
        }

        private string RandomDigits(int count)
        {
            byte[] bytes = new byte[count];
            random.GetBytes(bytes);
            return new string(bytes.Select(b => (char)('0' + b % 10)).ToArray());
        }

        private void Reply(HttpListenerContext context, int status, object body)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(serializer.Serialize(body));
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }
        #endregion
    }

    /// <summary>
    /// A card account: what it was opened with, and its journal of loads, from which its balance comes.
    /// </summary>
    public class Account
    {
        public string AccountNumber { get; set; }
        public string VirtualExpressUrl { get; set; }
        public Dictionary<string, object> Registration { get; set; }
        public Dictionary<string, object> Card { get; set; }
        public List<Dictionary<string, object>> Journal { get; } = new List<Dictionary<string, object>>();

        public long Balance
        {
            get { return Journal.Sum(entry => (long)entry["transactionAmount"]); }
        }
    }
}
