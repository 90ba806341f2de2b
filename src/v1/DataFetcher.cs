/*
 * Sends GET, POST and DELETE requests to one HTTP server and turns each JSON reply into a
 * ResultInfo. Every overload ends in one of six full methods, which share one sequence of steps.
 * Each full method sets Processing to true, builds the request with a Basic Authorization header,
 * reads the reply as a ResponseData envelope and copies its status fields. It then raises
 * OnResponse and sets Processing back to false. The generic forms also deserialize the envelope's
 * Data into T. Failures never escape: they become an Error result, and the generic forms return
 * default(T).
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Runtime.CompilerServices;

using CompactJson;

namespace DradeZa.v1
{
    public class DataFetcher
    {
        /// <summary>
        /// Built once per instance from Settings.Server and port 11015, so changing Settings.Server
        /// later does not affect this instance. The field is public and can be reassigned.
        /// </summary>
        public Uri BaseUri = new Uri(String.Format("http://{0}:{1}", Settings.Server, "11015"));

        public delegate void OnResponseEventHandler(ResultInfo resultInfo);
        private OnResponseEventHandler onResponse;
        /// <summary>
        /// The Synchronized attribute locks the instance while a handler is added or removed.
        /// Raising the event reads the delegate field without that lock.
        /// </summary>
        public event OnResponseEventHandler OnResponse
        {
            [MethodImplAttribute(MethodImplOptions.Synchronized)]
            add { onResponse += value; }
            [MethodImplAttribute(MethodImplOptions.Synchronized)]
            remove { onResponse -= value; }
        }
        public delegate void OnProcessingHandler(bool processing);
        private OnProcessingHandler onProcessing;
        public event OnProcessingHandler OnProcessing
        {
            [MethodImplAttribute(MethodImplOptions.Synchronized)]
            add { onProcessing += value; }
            [MethodImplAttribute(MethodImplOptions.Synchronized)]
            remove { onProcessing -= value; }
        }

        private bool processing;
        /// <summary>
        /// The setter raises OnProcessing on every assignment, even when the value does not change.
        /// Each request assigns true at its start and false at its end, so a subscriber sees true
        /// and then false once per call.
        /// </summary>
        public bool Processing
        {
            get { return processing; }
            set
            {
                processing = value;
                if (onProcessing != null) onProcessing(processing);
            }
        }

        public void Get(string localUri)
        {
            ResultInfo resultInfo;
            Get(localUri, out resultInfo);
        }

        public void Get(string localUri, int httpRequestTimeout)
        {
            ResultInfo resultInfo;
            Get(localUri, out resultInfo, httpRequestTimeout);
        }

        public void Get(string localUri, out ResultInfo resultInfo)
        {
            // Overloads without a timeout use Settings.HttpRequestTimeout, which is read at call
            // time.
            Get(localUri, out resultInfo, Settings.HttpRequestTimeout);
        }

        public void Get(string localUri, out ResultInfo resultInfo, int httpRequestTimeout)
        {
            // The result object is created before the try block, so the out parameter is always
            // assigned, even when building the request throws.
            resultInfo = new ResultInfo();

            try
            {
                Processing = true;

                HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(new Uri(BaseUri, localUri));
                httpWebRequest.Method = "GET";
                // HttpWebRequest.Timeout is in milliseconds. It covers the wait for GetResponse
                // and GetRequestStream, not reading the body afterwards.
                httpWebRequest.Timeout = httpRequestTimeout;
                httpWebRequest.ContentType = "application/json";
                httpWebRequest.Credentials = CredentialCache.DefaultCredentials;
                // The header is rebuilt for every request, so a change to the stored user ID or
                // password takes effect on the next call.
                httpWebRequest.Headers.Add("Authorization", GetAuthHeaderString());

                // GetResponse throws a WebException for non-success status codes and for timeouts.
                // These cases go to the catch block, and any envelope in an error response is not
                // read.
                using (HttpWebResponse httpResponse = (HttpWebResponse)httpWebRequest.GetResponse())
                {

                    using (StreamReader streamReader = new StreamReader(httpResponse.GetResponseStream()))
                    {
                        // The server's own OperationResult is copied as it arrives. A reply that
                        // reports an error does not throw and is passed to subscribers unchanged.
                        ResponseData responseData = Converter.Deserialize<ResponseData>(streamReader.ReadToEnd());

                        resultInfo.Message = responseData.Message;
                        resultInfo.Description = responseData.Description;
                        resultInfo.OperationResult = responseData.OperationResult;
                        resultInfo.TaskStatus = responseData.TaskStatus;

                        // OnResponse is raised before Processing goes false. If a handler throws,
                        // the catch block below runs and reports a second, Error result.
                        if (onResponse != null) onResponse(resultInfo);

                        Processing = false;
                    }
                }
            }
            catch (Exception ex)
            {
                (ex as WebException)?.Response?.Close();
                // Any WebException response is closed just above, before the error result is built
                // from the exception message.
                Processing = false;
              
                resultInfo.Message = ex.Message;
                resultInfo.Description = "";
                resultInfo.OperationResult = OperationResult.Error;
                // sts_Undefined is used because no task status came back from the server.
                resultInfo.TaskStatus = DradeZa.v1.TaskStatus.sts_Undefined;

                // Subscribers get a ResultInfo on failure as well as on success.
                if (onResponse != null) onResponse(resultInfo);
            }
        }

        public T Get<T>(string localUri)
        {
            ResultInfo resultInfo;
            return Get<T>(localUri, out resultInfo);
        }

        public T Get<T>(string localUri, int httpRequestTimeout)
        {
            ResultInfo resultInfo;
            return Get<T>(localUri, out resultInfo, httpRequestTimeout);
        }

        public T Get<T>(string localUri, out ResultInfo resultInfo)
        {
            return Get<T>(localUri, out resultInfo, Settings.HttpRequestTimeout);
        }

        /// <summary>
        /// Same steps as the non-generic Get, plus a second deserialization of the envelope's Data
        /// into T.
        /// </summary>
        public T Get<T>(string localUri, out ResultInfo resultInfo, int httpRequestTimeout)
        {
            resultInfo = new ResultInfo();

            try
            {
                Processing = true;

                HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(new Uri(BaseUri, localUri));
                httpWebRequest.Method = "GET";
                httpWebRequest.Timeout = httpRequestTimeout;
                httpWebRequest.ContentType = "application/json";
                httpWebRequest.Credentials = CredentialCache.DefaultCredentials;
                httpWebRequest.Headers.Add("Authorization", GetAuthHeaderString());

                using (HttpWebResponse httpResponse = (HttpWebResponse)httpWebRequest.GetResponse())
                {
                    using (StreamReader streamReader = new StreamReader(httpResponse.GetResponseStream()))
                    {
                        ResponseData responseData = Converter.Deserialize<ResponseData>(streamReader.ReadToEnd());

                        resultInfo.Message = responseData.Message;
                        resultInfo.Description = responseData.Description;
                        resultInfo.OperationResult = responseData.OperationResult;
                        resultInfo.TaskStatus = responseData.TaskStatus;

                        // If Data does not deserialize into T, the catch block replaces the
                        // server's status already copied into resultInfo with the exception
                        // message and Error.
                        T obj = Converter.Deserialize<T>(responseData.Data);

                        if (onResponse != null) onResponse(resultInfo);

                        Processing = false;

                        return obj;
                    }
                }
            }
            catch (Exception ex)
            {
                (ex as WebException)?.Response?.Close();
                Processing = false;
                
                resultInfo.Message = ex.Message;
                resultInfo.Description = "";
                resultInfo.OperationResult = OperationResult.Error;
                resultInfo.TaskStatus = DradeZa.v1.TaskStatus.sts_Undefined;

                if (onResponse != null) onResponse(resultInfo);

                // default(T) gives 0 for double, false for bool and null for reference types. A
                // caller cannot tell these apart from a real reply of that value without checking
                // resultInfo.
                return default(T);
            }
        }

        public void Post(string localUri)
        {
            // Posting with no payload sends an empty body.
            Post(localUri, "");
        }

        public void Post(string localUri, int httpRequestTimeout)
        {
            Post(localUri, "", httpRequestTimeout);
        }

        public void Post(string localUri, string payload)
        {
            Post(localUri, payload, Settings.HttpRequestTimeout);
        }

        public void Post(string localUri, string payload, int httpRequestTimeout)
        {
            ResultInfo resultInfo;
            Post(localUri, payload, out resultInfo, httpRequestTimeout);
        }

        public void Post(string localUri, out ResultInfo resultInfo)
        {
            Post(localUri, out resultInfo, Settings.HttpRequestTimeout);
        }

        public void Post(string localUri, out ResultInfo resultInfo, int httpRequestTimeout)
        {
            Post(localUri, "", out resultInfo, httpRequestTimeout);
        }

        public void Post(string localUri, string payload, out ResultInfo resultInfo)
        {
            Post(localUri, payload, out resultInfo, Settings.HttpRequestTimeout);
        }

        /// <summary>
        /// Like Get, but the request carries a body written to the request stream before the
        /// response is requested.
        /// </summary>
        public void Post(string localUri, string payload, out ResultInfo resultInfo, int httpRequestTimeout)
        {
            resultInfo = new ResultInfo();

            try
            {
                Processing = true;

                HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(new Uri(BaseUri, localUri));
                httpWebRequest.Method = "POST";
                httpWebRequest.Timeout = httpRequestTimeout;
                httpWebRequest.ContentType = "application/json";
                httpWebRequest.Credentials = CredentialCache.DefaultCredentials;
                httpWebRequest.Headers.Add("Authorization", GetAuthHeaderString());

                // The body is sent with chunked transfer encoding, so no Content-Length has to be
                // set in advance.
                httpWebRequest.SendChunked = true;

                // StreamWriter encodes the text as UTF-8 without a byte order mark. Disposing it
                // closes the request stream, which has to happen before GetResponse is called.
                using (StreamWriter streamWriter = new StreamWriter(httpWebRequest.GetRequestStream()))
                {
                    streamWriter.Write(payload);
                    streamWriter.Flush();

                }

                using (HttpWebResponse httpResponse = (HttpWebResponse)httpWebRequest.GetResponse())
                {
                    using (StreamReader streamReader = new StreamReader(httpResponse.GetResponseStream()))
                    {
                        ResponseData responseData = Converter.Deserialize<ResponseData>(streamReader.ReadToEnd());

                        resultInfo.Message = responseData.Message;
                        resultInfo.Description = responseData.Description;
                        resultInfo.OperationResult = responseData.OperationResult;
                        resultInfo.TaskStatus = responseData.TaskStatus;

                        if (onResponse != null) onResponse(resultInfo);

                        Processing = false;
                    }
                }
            }
            catch (Exception ex)
            {
                (ex as WebException)?.Response?.Close();
                Processing = false;

                resultInfo.Message = ex.Message;
                resultInfo.Description = "";
                resultInfo.OperationResult = OperationResult.Error;
                resultInfo.TaskStatus = DradeZa.v1.TaskStatus.sts_Undefined;

                if (onResponse != null) onResponse(resultInfo);
            }
        }

        public T Post<T>(string localUri)
        {
            return Post<T>(localUri, "");
        }

        public T Post<T>(string localUri, int httpRequestTimeout)
        {
            return Post<T>(localUri, "", httpRequestTimeout);
        }

        public T Post<T>(string localUri, out ResultInfo resultInfo)
        {
            // Chains through the payload overload with an empty string, which then applies the
            // default timeout.
            return Post<T>(localUri, "", out resultInfo);
        }

        public T Post<T>(string localUri, string payload)
        {
            ResultInfo resultInfo;
            return Post<T>(localUri, payload, out resultInfo, Settings.HttpRequestTimeout);
        }

        public T Post<T>(string localUri, string payload, int httpRequestTimeout)
        {
            ResultInfo resultInfo;
            return Post<T>(localUri, payload, out resultInfo, httpRequestTimeout);
        }

        public T Post<T>(string localUri, string payload, out ResultInfo resultInfo)
        {
            return Post<T>(localUri, payload, out resultInfo, Settings.HttpRequestTimeout);
        }

        public T Post<T>(string localUri, string payload, out ResultInfo resultInfo, int httpRequestTimeout)
        {
            resultInfo = new ResultInfo();

            try
            {
                Processing = true;

                HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(new Uri(BaseUri, localUri));
                httpWebRequest.Method = "POST";
                httpWebRequest.Timeout = httpRequestTimeout;
                httpWebRequest.ContentType = "application/json";
                // Only the generic POST sets an Accept header asking for JSON.
                httpWebRequest.Accept = "application/json";
                httpWebRequest.Credentials = CredentialCache.DefaultCredentials;
                httpWebRequest.Headers.Add("Authorization", GetAuthHeaderString());

                httpWebRequest.SendChunked = true;

                using (StreamWriter streamWriter = new StreamWriter(httpWebRequest.GetRequestStream()))
                {
                    streamWriter.Write(payload);
                    streamWriter.Flush();

                }

                using (HttpWebResponse httpResponse = (HttpWebResponse)httpWebRequest.GetResponse())
                {
                    using (StreamReader streamReader = new StreamReader(httpResponse.GetResponseStream()))
                    {
                        ResponseData responseData = Converter.Deserialize<ResponseData>(streamReader.ReadToEnd());

                        resultInfo.Message = responseData.Message;
                        resultInfo.Description = responseData.Description;
                        resultInfo.OperationResult = responseData.OperationResult;
                        resultInfo.TaskStatus = responseData.TaskStatus;

                        T obj = Converter.Deserialize<T>(responseData.Data);

                        if (onResponse != null) onResponse(resultInfo);

                        Processing = false;

                        return obj;
                    }
                }
            }
            catch (Exception ex)
            {
                (ex as WebException)?.Response?.Close();
                Processing = false;

                resultInfo.Message = ex.Message;
                resultInfo.Description = "";
                resultInfo.OperationResult = OperationResult.Error;
                resultInfo.TaskStatus = DradeZa.v1.TaskStatus.sts_Undefined;

                if (onResponse != null) onResponse(resultInfo);

                return default(T);
            }
        }

        public void Delete(string localUri)
        {
            ResultInfo resultInfo;
            Delete(localUri, out resultInfo);
        }

        public void Delete(string localUri, int httpRequestTimeout)
        {
            ResultInfo resultInfo;
            Delete(localUri, out resultInfo, httpRequestTimeout);
        }

        public void Delete(string localUri, out ResultInfo resultInfo)
        {
            Delete(localUri, out resultInfo, Settings.HttpRequestTimeout);
        }

        /// <summary>
        /// A DELETE request with no body. Reply handling is the same as in Get.
        /// </summary>
        public void Delete(string localUri, out ResultInfo resultInfo, int httpRequestTimeout)
        {
            resultInfo = new ResultInfo();

            try
            {
                Processing = true;

                HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(new Uri(BaseUri, localUri));
                httpWebRequest.Method = "DELETE";
                httpWebRequest.Timeout = httpRequestTimeout;
                httpWebRequest.ContentType = "application/json";
                httpWebRequest.Credentials = CredentialCache.DefaultCredentials;
                httpWebRequest.Headers.Add("Authorization", GetAuthHeaderString());

                using (HttpWebResponse httpResponse = (HttpWebResponse)httpWebRequest.GetResponse())
                {
                    using (StreamReader streamReader = new StreamReader(httpResponse.GetResponseStream()))
                    {
                        ResponseData responseData = Converter.Deserialize<ResponseData>(streamReader.ReadToEnd());

                        resultInfo.Message = responseData.Message;
                        resultInfo.Description = responseData.Description;
                        resultInfo.OperationResult = responseData.OperationResult;
                        resultInfo.TaskStatus = responseData.TaskStatus;

                        if (onResponse != null) onResponse(resultInfo);

                        Processing = false;
                    }
                }
            }
            catch (Exception ex)
            {
                (ex as WebException)?.Response?.Close();
                Processing = false;
               
                resultInfo.Message = ex.Message;
                resultInfo.Description = "";
                resultInfo.OperationResult = OperationResult.Error;
                resultInfo.TaskStatus = DradeZa.v1.TaskStatus.sts_Undefined;

                if (onResponse != null) onResponse(resultInfo);
            }
        }

        public T Delete<T>(string localUri)
        {
            ResultInfo resultInfo;
            return Delete<T>(localUri, out resultInfo);
        }

        public T Delete<T>(string localUri, int httpRequestTimeout)
        {
            ResultInfo resultInfo;
            return Delete<T>(localUri, out resultInfo, httpRequestTimeout);
        }

        public T Delete<T>(string localUri, out ResultInfo resultInfo)
        {
            return Delete<T>(localUri, out resultInfo, Settings.HttpRequestTimeout);
        }

        /// <summary>
        /// Generic DELETE that also deserializes Data into T and returns default(T) on any failure.
        /// </summary>
        public T Delete<T>(string localUri, out ResultInfo resultInfo, int httpRequestTimeout)
        {
            resultInfo = new ResultInfo();

            try
            {
                Processing = true;

                HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(new Uri(BaseUri, localUri));
                httpWebRequest.Method = "DELETE";
                httpWebRequest.Timeout = httpRequestTimeout;
                httpWebRequest.ContentType = "application/json";
                httpWebRequest.Credentials = CredentialCache.DefaultCredentials;
                httpWebRequest.Headers.Add("Authorization", GetAuthHeaderString());

                using (HttpWebResponse httpResponse = (HttpWebResponse)httpWebRequest.GetResponse())
                {
                    using (StreamReader streamReader = new StreamReader(httpResponse.GetResponseStream()))
                    {
                        ResponseData responseData = Converter.Deserialize<ResponseData>(streamReader.ReadToEnd());

                        resultInfo.Message = responseData.Message;
                        resultInfo.Description = responseData.Description;
                        resultInfo.OperationResult = responseData.OperationResult;
                        resultInfo.TaskStatus = responseData.TaskStatus;

                        T obj = Converter.Deserialize<T>(responseData.Data);

                        if (onResponse != null) onResponse(resultInfo);

                        Processing = false;

                        return obj;
                    }
                }
            }
            catch (Exception ex)
            {
                (ex as WebException)?.Response?.Close();
                Processing = false;

                resultInfo.Message = ex.Message;
                resultInfo.Description = "";
                resultInfo.OperationResult = OperationResult.Error;
                resultInfo.TaskStatus = DradeZa.v1.TaskStatus.sts_Undefined;

                if (onResponse != null) onResponse(resultInfo);

                return default(T);
            }
        }

        private string GetAuthHeaderString()
        {
            // The user ID and password are percent-escaped first, so characters outside ASCII
            // survive the ASCII encoding below. For example, a space becomes %20.
            return GetAuthHeaderString(Uri.EscapeDataString(Settings.UserId), Uri.EscapeDataString(Settings.Password));
        }

        private string GetAuthHeaderString(string userName, string password)
        {
            // Produces the Basic scheme value. For example, user "ab" with password "cd" encodes
            // "ab:cd" and gives "Basic YWI6Y2Q=".
            return "Basic " + Convert.ToBase64String(Encoding.ASCII.GetBytes(userName + ":" + password));
        }
    }
}
