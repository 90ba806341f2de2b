/*
 * Makes synchronous JSON calls over HTTP to port 11015 of Settings.Server, in GET, POST and DELETE
 * forms that either only report status or also return a typed T. Each request method raises
 * Processing, builds the request through GetHttpWebRequest with a Basic authorization header,
 * reads the whole body and unwraps a ResponseData envelope; for typed calls the envelope's Data is
 * parsed into T. Results are published by assigning ResultInfo, which raises OnResponse, and
 * Processing changes raise OnProcessing. Errors inside a request are caught and turned into an
 * unsuccessful ResultInfo carrying the exception message, and typed calls then return default(T).
 */
using CompactJson;
using DradeZa.v2.Models;
using System;
using System.IO;
using System.Net;
using System.Runtime.CompilerServices;
using System.Text;

namespace DradeZa.v2
{
    public class DataFetcher
    {
		#region EVENTS
		public event OnResponseEventHandler OnResponse;
		public delegate void OnResponseEventHandler(ResultInfo resultInfo);

		public event OnProcessingHandler OnProcessing;
		public delegate void OnProcessingHandler(bool processing);
		#endregion

		#region PROPERTIES
		public Uri BaseUri = new Uri($"http://{Settings.Server}:11015");

		private ResultInfo resultInfo;
		/// <summary>
		/// Every assignment raises OnResponse, even when the same object is set again, so this
		/// setter is where listeners learn that a request has finished.
		/// </summary>
		public ResultInfo ResultInfo { get { return resultInfo; } set { resultInfo = value; OnResponse?.Invoke(this.resultInfo); } }

		private bool processing = false;
		public bool Processing
		{
			get
			{
				return processing;
			}
			set
			{
				processing = value;
				
				// Raised on every set, including repeats of the same value.
				OnProcessing?.Invoke(processing);
			}
		}
		#endregion

		#region DataFetcher[GET]
		public void Get(string localUri)
		{
			// Uses Settings.HttpRequestTimeout, which HttpWebRequest reads as milliseconds.
			Get(localUri, Settings.HttpRequestTimeout);
		}
		public void Get(string localUri, int httpRequestTimeout)
		{   
			try
			{
				Processing = true;

				HttpWebRequest httpWebRequest = this.GetHttpWebGetRequest(localUri, httpRequestTimeout);

                // GetResponse blocks the calling thread until the server answers or the timeout
                // passes. A non-success HTTP status also throws a WebException into the catch
                // below.
                using (HttpWebResponse httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse())
				using (StreamReader streamReader = new StreamReader(httpWebResponse.GetResponseStream()))
				{
					// Only the envelope is parsed; this untyped overload never reads Data.
					var responseData = Converter.Deserialize<ResponseData>(streamReader.ReadToEnd());
					// Published before Processing is cleared, so OnResponse listeners still see
					// Processing as true.
					this.ResultInfo = new ResultInfo(responseData);
					Processing = false;
				}
			}
			catch (Exception ex)
			{
				(ex as WebException)?.Response?.Close();
				// The error response closed just above releases its connection. Here Processing is
				// cleared before ResultInfo is set, so OnProcessing(false) reaches listeners
				// before OnResponse, the reverse of the success path.
				Processing = false;
				this.ResultInfo = new ResultInfo(ex.Message, false);
			}
		}

		public T Get<T>(UrlBuilder urlBuilder)
        {
			// A null urlBuilder throws here, before the try in the string overload can catch it.
			return Get<T>(urlBuilder.ToString());
		}

		public T Get<T>(string localUri)
		{
			return Get<T>(localUri, Settings.HttpRequestTimeout);
		}

		public T Get<T>(UrlBuilder urlBuilder, int httpRequestTimeout)
		{
			return Get<T>(urlBuilder.ToString(), httpRequestTimeout);
		}

		public T Get<T>(string localUri, int httpRequestTimeout)
		{
			try
			{
				Processing = true;

				HttpWebRequest httpWebRequest = this.GetHttpWebGetRequest(localUri, httpRequestTimeout);

                using (HttpWebResponse httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse())
				using (StreamReader streamReader = new StreamReader(httpWebResponse.GetResponseStream()))
				{
					var responseData = Converter.Deserialize<ResponseData>(streamReader.ReadToEnd());
					// Data is parsed a second time, into T. If that parse fails, the envelope's
					// ResultInfo is never set and the catch reports the parse error instead.
					var response = Converter.Deserialize<T>(responseData.Data);
					// If an OnResponse handler throws here, the catch assigns ResultInfo again, so
					// listeners get a second event carrying that exception message.
					this.ResultInfo = new ResultInfo(responseData);
					Processing = false;
					return response;
				}
			}
			catch (Exception ex)
            {
				(ex as WebException)?.Response?.Close();
				Processing = false;
				this.ResultInfo = new ResultInfo(ex.Message, false);
				// default(T) is null for reference types and zero-like for value types. A returned
				// 0 or false therefore looks the same as a failure unless ResultInfo is checked.
				return default(T);
			}
		}

        /// <summary>
        /// Expects the body itself to be a typed Response&lt;T&gt; envelope, so a single parse
        /// yields Data as T. No overload fills in the default timeout for this method.
        /// </summary>
        public T Get_new<T>(string localUri, int httpRequestTimeout)
        {
            try
            {
                Processing = true;

                HttpWebRequest httpWebRequest = this.GetHttpWebGetRequest(localUri, httpRequestTimeout);

                using (HttpWebResponse httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse())
                using (StreamReader streamReader = new StreamReader(httpWebResponse.GetResponseStream()))
                {
                    var responseData = Converter.Deserialize<DradeZa.v2.Models.Response<T>>(streamReader.ReadToEnd());

                    // Filled in completely before the single assignment below, so OnResponse fires
                    // once with all four fields already set.
                    var resultInfo = new ResultInfo();

                    resultInfo.Success = responseData.Success;
                    resultInfo.Message = responseData.Message;
                    resultInfo.TaskStatus = responseData.TaskStatus;
                    resultInfo.OperationResult = responseData.OperationResult;
                    this.ResultInfo = resultInfo;
                    
                    Processing = false;
                    return responseData.Data;
                }
            }
            catch (Exception ex)
            {
                (ex as WebException)?.Response?.Close();
                Processing = false;
                this.ResultInfo = new ResultInfo(ex.Message, false);
                return default(T);
            }
        }
        #endregion

        #region DataFetcher[POST]
        public void Post(string localUri)
		{
			Post(localUri, Settings.HttpRequestTimeout);
		}

		public void Post(string localUri, int httpRequestTimeout)
		{
			// The empty string payload is written as it is, giving a POST with an empty body.
			Post(localUri, "", httpRequestTimeout);
		}

		public void Post(string localUri, object payload)
		{
			Post(localUri, payload, Settings.HttpRequestTimeout);
		}

		public void Post(string localUri, object payload, int httpRequestTimeout)
		{
			try
			{
				Processing = true;

				HttpWebRequest httpWebRequest = this.GetHttpWebPostRequest(localUri, httpRequestTimeout);

				// Disposing the writer closes the request stream, which ends the chunked body
				// before GetResponse is called.
				using (StreamWriter streamWriter = new StreamWriter(httpWebRequest.GetRequestStream()))
				{
					// A string payload is sent verbatim as already-formed JSON, so "abc" goes out
					// as abc, not as the JSON string "abc". Any other object, null included, goes
					// through Converter.Serialize.
					string json = (payload is string) ? (string)payload : Converter.Serialize(payload);

					streamWriter.Write(json);
					streamWriter.Flush();
				}

                using (HttpWebResponse httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse())
				using (StreamReader streamReader = new StreamReader(httpWebResponse.GetResponseStream()))
				{
					var responseData = Converter.Deserialize<ResponseData>(streamReader.ReadToEnd());
					this.ResultInfo = new ResultInfo(responseData);
					Processing = false;
				}
			}
			catch (Exception ex)
			{
				(ex as WebException)?.Response?.Close();
				Processing = false;
				this.ResultInfo = new ResultInfo(ex.Message, false);
			}
		}

		public T Post<T>(string localUri)
        {
			return Post<T>(localUri,Settings.HttpRequestTimeout);
		}

		public T Post<T>(UrlBuilder localUri)
		{
			return Post<T>(localUri.ToString(), Settings.HttpRequestTimeout);
		}

		public T Post<T>(string localUri, int httpRequestTimeout)
		{
			return Post<T>(localUri, "", httpRequestTimeout);
		}

		public T Post<T>(UrlBuilder localUri, int httpRequestTimeout)
		{
			return Post<T>(localUri.ToString(), "", httpRequestTimeout);
		}

		public T Post<T>(string localUri, object payload)
		{
			return Post<T>(localUri, payload, Settings.HttpRequestTimeout);
		}

		public T Post<T>(UrlBuilder localUri, object payload)
		{
			// localUri is still a UrlBuilder here, so this call resolves to the UrlBuilder
			// overload that takes a timeout, and that overload converts it to text.
			return Post<T>(localUri, payload , Settings.HttpRequestTimeout);
		}

		public T Post<T>(UrlBuilder localUri, object payload, int httpRequestTimeout)
		{
			return Post<T>(localUri.ToString(), payload, httpRequestTimeout);
		}

		public T Post<T>(string localUri, object payload, int httpRequestTimeout)
		{
			try
			{
				Processing = true;
				
				HttpWebRequest httpWebRequest = this.GetHttpWebPostRequest(localUri, httpRequestTimeout);

				using (StreamWriter streamWriter = new StreamWriter(httpWebRequest.GetRequestStream()))
				{
					string json = (payload is string) ? (string)payload : Converter.Serialize(payload);

					streamWriter.Write(json);
					streamWriter.Flush();
				}

                using (HttpWebResponse httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse())
				using (StreamReader streamReader = new StreamReader(httpWebResponse.GetResponseStream()))
				{
					var responseData = Converter.Deserialize<ResponseData>(streamReader.ReadToEnd());
					// As in the typed GET, a failure parsing Data into T skips the ResultInfo
					// assignment below and reports the parse error instead.
					var response = Converter.Deserialize<T>(responseData.Data);
					this.ResultInfo = new ResultInfo(responseData);

					Processing = false;
					return response;
				}
			}
			catch (Exception ex)
			{
				(ex as WebException)?.Response?.Close();
				Processing = false;
				this.ResultInfo = new ResultInfo(ex.Message, false);
				return default(T);
			}
		}
		#endregion

		#region DataFetcher[DELETE]
		public void Delete(string localUri)
		{
			Delete(localUri, Settings.HttpRequestTimeout);
		}

		public void Delete(string localUri, int httpRequestTimeout)
		{
			try
			{
				Processing = true;
				
				HttpWebRequest httpWebRequest = this.GetHttpWebDeleteRequest(localUri, httpRequestTimeout);

                using (HttpWebResponse httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse())
				using (StreamReader streamReader = new StreamReader(httpWebResponse.GetResponseStream()))
				{
					var responseData = Converter.Deserialize<ResponseData>(streamReader.ReadToEnd());
					this.ResultInfo = new ResultInfo(responseData);
					Processing = false;
				}
			}
			catch (Exception ex)
			{
				(ex as WebException)?.Response?.Close();
				Processing = false;
				this.ResultInfo = new ResultInfo(ex.Message, false);
			}
		}

		public T Delete<T>(string localUri)
        {
			return Delete<T>(localUri, Settings.HttpRequestTimeout);
		}

		public T Delete<T>(string localUri, int httpRequestTimeout)
		{
			try
			{
				Processing = true;

				HttpWebRequest httpWebRequest = this.GetHttpWebDeleteRequest(localUri, httpRequestTimeout);

                using (HttpWebResponse httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse())
				using (StreamReader streamReader = new StreamReader(httpWebResponse.GetResponseStream()))
				{
					var responseData = Converter.Deserialize<ResponseData>(streamReader.ReadToEnd());
					var response = Converter.Deserialize<T>(responseData.Data);
					// Here Processing is cleared before ResultInfo is set, the opposite order from
					// the typed GET and POST.
					Processing = false;
					this.ResultInfo = new ResultInfo(responseData);

					return response;
				}
			}
			catch (Exception ex)
            {
				(ex as WebException)?.Response?.Close();
				Processing = false;
				this.ResultInfo = new ResultInfo(ex.Message, false);
				return default(T);
			}
		}
		#endregion

		#region DataFetcher[PRIVATE]
		/// <summary>
		/// These verb shortcuts each pass their method name to the three-argument builder below,
		/// along with either the given timeout or Settings.HttpRequestTimeout.
		/// </summary>
		private HttpWebRequest GetHttpWebPostRequest(string localUri)
		{
			return this.GetHttpWebRequest(localUri, "POST", Settings.HttpRequestTimeout);
		}
		private HttpWebRequest GetHttpWebPostRequest(string localUri, int httpRequestTimeout)
		{
			return this.GetHttpWebRequest(localUri, "POST", httpRequestTimeout);
		}

		private HttpWebRequest GetHttpWebDeleteRequest(string localUri)
		{
			return this.GetHttpWebRequest(localUri, "DELETE", Settings.HttpRequestTimeout);
		}
		private HttpWebRequest GetHttpWebDeleteRequest(string localUri, int httpRequestTimeout)
		{
			return this.GetHttpWebRequest(localUri, "DELETE", httpRequestTimeout);
		}

		private HttpWebRequest GetHttpWebGetRequest(string localUri)
		{
			return this.GetHttpWebRequest(localUri, "GET", Settings.HttpRequestTimeout);
		}
		private HttpWebRequest GetHttpWebGetRequest(string localUri, int httpRequestTimeout)
		{
			return this.GetHttpWebRequest(localUri, "GET", httpRequestTimeout);
		}

		/// <summary>
		/// With no method given, the request defaults to GET.
		/// </summary>
		private HttpWebRequest GetHttpWebRequest(string localUri)
		{
			return this.GetHttpWebRequest(localUri, "GET");
		}

		private HttpWebRequest GetHttpWebRequest(string localUri, string method)
		{
			return this.GetHttpWebRequest(localUri, method, Settings.HttpRequestTimeout);
		}

		//Обёрнуто: GetHttpWebPostRequest, GetHttpWebGetRequest, GetHttpWebDeleteRequest

		private HttpWebRequest GetHttpWebRequest(string localUri, string method, int httpRequestTimeout)
		{
			// Resolves localUri against BaseUri. A malformed path throws UriFormatException, which
			// the caller's catch turns into a failed ResultInfo.
			HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(new Uri(this.BaseUri, localUri));
			httpWebRequest.Method = method;
			// Given in milliseconds; it applies to both GetRequestStream and GetResponse.
			httpWebRequest.Timeout = httpRequestTimeout;
			httpWebRequest.ContentType = "application/json";
			// The default credentials of the running process are attached in case the server
			// issues a challenge. The explicit header below goes out with the first request
			// regardless.
			httpWebRequest.Credentials = CredentialCache.DefaultCredentials;
			httpWebRequest.Headers.Add("Authorization", this.GetAuthHeaderString());
			
			// Only POST carries a body, so only POST asks for JSON back and switches to chunked
			// transfer, which does not need the Content-Length known before writing.
			if ("POST" == method)
			{
				httpWebRequest.Accept = "application/json";
				httpWebRequest.SendChunked = true;
			}

            return httpWebRequest;
		}

		private string GetAuthHeaderString()
        {
			// Both values are percent-escaped first. A colon in the user ID becomes %3A and cannot
			// split the pair, and non-ASCII characters become ASCII escapes that Encoding.ASCII
			// keeps intact; for example, "a b" and "x:y" give "a%20b:x%3Ay".
			return this.GetAuthHeaderString(Uri.EscapeDataString(Settings.UserId), Uri.EscapeDataString(Settings.Password));
		}

		private string GetAuthHeaderString(string userName, string password)
		{
			// Joins the pair with a colon and Base64-encodes the result, so "user" and "pass" give
			// "Basic dXNlcjpwYXNz".
			return $"Basic {Convert.ToBase64String(Encoding.ASCII.GetBytes(userName + ":" + password))}";
		}
		#endregion

	}
}
