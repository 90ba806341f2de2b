/*
 * Synchronous JSON-over-HTTP client for a server at Settings.Server on port 11015. Every verb
 * overload funnels into Execute. Execute raises Pending, builds a request with Basic credentials
 * from Settings, writes the optional payload, then reads the reply and deserializes it with
 * CompactJson. Failures do not throw: the message goes to OnError and the call returns default(T).
 * StatusCode and Success describe the most recent call.
 */
namespace DradeZa.v3 {
    public class DataFetcher {
        public event System.Action<string> OnError;
        public event System.Action<bool> OnPending;

        private bool pending;
        public bool Pending {
            get { return pending; }
            // OnPending fires only when the value actually changes; setting the same value again
            // raises nothing.
            private set {
                if(pending == value) {
                    return;
                }
                pending = value;
                OnPending?.Invoke(pending);
            }
        }

        public System.Net.HttpStatusCode StatusCode { get; private set; }
        /// <summary>
        /// Only 200 counts as success; a 201 or 204 reply, or a call that never got a response,
        /// reads as failure.
        /// </summary>
        public bool Success => StatusCode == System.Net.HttpStatusCode.OK;

        /// <summary>
        /// Set when the instance is created, so later changes to Settings.Server do not affect an
        /// existing fetcher.
        /// </summary>
        public System.Uri BaseUri = new System.Uri($"http://{Settings.Server}:11015");

        public void Get(UrlBuilder url) { Get<object>(url.ToString()); }
        public void Get(string url) { Get<object>(url); }
        public T Get<T>(UrlBuilder url) { return Get<T>(url.ToString()); }
        public T Get<T>(string url) { return Execute<T>("GET", url, null); }

        /// <summary>
        /// The POST overloads without a payload send string.Empty, which is not null, so a request
        /// body is still opened and written empty. GET and DELETE pass null and send no body.
        /// </summary>
        public void Post(string url) { Post<object>(url, string.Empty); }
        public void Post(UrlBuilder url) { Post<object>(url.ToString(), string.Empty); }
        public void Post(UrlBuilder url, object payload) { Post<object>(url.ToString(), payload); }
        public void Post(string url, object payload) { Post<object>(url, payload); }
        public T Post<T>(UrlBuilder url) { return Post<T>(url.ToString(), string.Empty); }
        public T Post<T>(string url) { return Post<T>(url, string.Empty); }
        public T Post<T>(UrlBuilder url, object payload) { return Post<T>(url.ToString(), payload); }
        public T Post<T>(string url, object payload) { return Execute<T>("POST", url, payload); }

        public T Update<T>(string url, object payload) { return Execute<T>("PUT", url, payload); }
        public void Delete(string url) { Delete<object>(url); }
        public T Delete<T>(string url) { return Execute<T>("DELETE", url, null); }

        private T Execute<T>(string method, string url, object payload) {
            try {
                Pending = true;
                // Reset first, so a failure before any response leaves StatusCode at 0 and Success
                // false.
                StatusCode = 0;

                var request = GetHttpWebRequest(url, method);

                if(payload != null) {
                    WritePayload(request, payload);
                }

                return GetResponse<T>(request);
            }
            catch(System.Exception exception) {
                // Catches anything that escapes, such as an invalid URL or a deserialization
                // error.
                RaiseError(exception.Message);
                return default(T);
            }
            finally {
                Pending = false;
            }
        }

        private void WritePayload(System.Net.HttpWebRequest request, object payload) {
            // A string is written as-is, so callers can send JSON they built themselves; any other
            // object is serialized first.
            var body = payload is string ? (string)payload : CompactJson.Converter.Serialize(payload);

            // Disposing the writer closes the request stream, which has to happen before
            // GetResponse is called.
            using(var stream = new System.IO.StreamWriter(request.GetRequestStream())) {
                stream.Write(body);
            }
        }

        private T GetResponse<T>(System.Net.HttpWebRequest request) {
            try {
                using(var response = (System.Net.HttpWebResponse)request.GetResponse()) {
                    StatusCode = response.StatusCode;

                    var responseJson = ReadResponse(response);

                    // An empty body or a literal null returns default(T) without calling the
                    // deserializer.
                    return string.IsNullOrEmpty(responseJson) || responseJson.Trim() == "null"
                         ? default(T)
                         : CompactJson.Converter.Deserialize<T>(responseJson);
                }
            }
            catch(System.Net.WebException exception) {
                // HttpWebRequest reports non-success statuses as a WebException, so those replies
                // are handled here.
                return HandleWebException<T>(exception);
            }
        }

        private T HandleWebException<T>(System.Net.WebException exception) {
            // There is no HTTP response, as on a timeout or refused connection: only the exception
            // text is reported and StatusCode stays 0.
            if(!(exception.Response is System.Net.HttpWebResponse response)) {
                RaiseError(exception.Message);
                return default(T);
            }

            using(response) {
                StatusCode = response.StatusCode;
                var responseText = ReadResponse(response);

                // The server's body text is used when present; otherwise a fixed message, so an
                // empty 404 reply gives "HTTP status: 404 NotFound".
                switch(StatusCode) {
                    case System.Net.HttpStatusCode.BadRequest:
                        RaiseError(string.IsNullOrEmpty(responseText) ? "Bad request" : responseText);
                        break;
                    case System.Net.HttpStatusCode.Unauthorized:
                        RaiseError(string.IsNullOrEmpty(responseText) ? "Unauthorized" : responseText);
                        break;
                    case System.Net.HttpStatusCode.InternalServerError:
                        RaiseError(string.IsNullOrEmpty(responseText) ? "Internal server error" : responseText);
                        break;
                    default:
                        RaiseError(string.IsNullOrEmpty(responseText) ? $"HTTP status: {(int)StatusCode} {StatusCode}" : responseText);
                        break;
                }
            }

            return default(T);
        }

        private string ReadResponse(System.Net.HttpWebResponse response) {
            var stream = response.GetResponseStream();

            if(stream == null) {
                return null;
            }

            using(stream)
            using(var reader = new System.IO.StreamReader(stream)) {
                return reader.ReadToEnd();
            }
        }

        private System.Net.HttpWebRequest GetHttpWebRequest(string url, string method) {
            var request = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(new System.Uri(BaseUri, url));

            request.Method = method;
            request.Timeout = Settings.HttpRequestTimeout;
            request.ContentType = "application/json";
            request.Accept = "application/json";
            // Only POST uses chunked transfer encoding; PUT bodies are sent without it.
            if("POST" == method) request.SendChunked = true;
            request.Credentials = System.Net.CredentialCache.DefaultCredentials;
            // Built for each request from the current Settings, so changed credentials apply from
            // the next call.
            request.Headers.Add("Authorization", GetAuthHeaderString());

            return request;
        }

        private string GetAuthHeaderString() {
            return GetAuthHeaderString(Settings.UserId, Settings.Password);
        }

        private string GetAuthHeaderString(string userName, string password) {
            var credentials = $"{userName}:{password}";
            var encodedCredentials = System.Text.Encoding.UTF8.GetBytes(credentials);

            // Base64 of the UTF-8 "user:password" text, so "a:b" becomes "Basic YTpi".
            return "Basic " + System.Convert.ToBase64String(encodedCredentials);
        }

        private void RaiseError(string message) {
            // With no subscribers, the message is dropped.
            OnError?.Invoke(message);
        }
    }
}
