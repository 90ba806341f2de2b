// Stand-in for the warehouse server (the maker's own server, not to be had here). It holds no logic
// of the real server: it answers each request from a list of routes (method, path with query as the
// client sends it, HTTP status, body text), 404 for anything else, on http://127.0.0.1:11015/.
// It prints one line for every request and keeps the requests for a caller to read back.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DradeZa.Stubs
{
    public class Route
    {
        public string Method;
        public string Path;
        public int Status = 200;
        /// <summary>The reply text; in a route file a JSON value that is not a string is sent as its JSON.</summary>
        public JToken Body = "";
    }

    public class ReceivedRequest
    {
        public string Method;
        public string Path;
        public string Authorization;
        public string Body;
    }

    public class StubServer
    {
        public const string Prefix = "http://127.0.0.1:11015/";

        private readonly HttpListener listener = new HttpListener();
        private readonly List<Route> routes = new List<Route>();
        private readonly List<ReceivedRequest> received = new List<ReceivedRequest>();

        public TextWriter Log = Console.Out;

        public List<ReceivedRequest> Received { get { lock (received) return new List<ReceivedRequest>(received); } }

        public StubServer Add(string method, string path, int status, string body)
        {
            lock (routes) routes.Add(new Route { Method = method, Path = path, Status = status, Body = body });
            return this;
        }

        public StubServer Load(string routeFile)
        {
            var loaded = JsonConvert.DeserializeObject<List<Route>>(File.ReadAllText(routeFile));
            lock (routes) routes.AddRange(loaded);
            return this;
        }

        /// <summary>Forgets the routes and the requests received so far.</summary>
        public StubServer Clear()
        {
            lock (routes) routes.Clear();
            lock (received) received.Clear();
            return this;
        }

        public StubServer Start()
        {
            listener.Prefixes.Add(Prefix);
            listener.Start();
            new Thread(Listen) { IsBackground = true }.Start();
            return this;
        }

        private void Listen()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); }
                catch (Exception) { return; }
                try { Answer(context); }
                catch (Exception ex) { Log.WriteLine("error: " + ex.Message); }
            }
        }

        private void Answer(HttpListenerContext context)
        {
            var request = context.Request;
            string body;
            using (var reader = new StreamReader(request.InputStream, Encoding.UTF8)) body = reader.ReadToEnd();
            var got = new ReceivedRequest { Method = request.HttpMethod, Path = request.RawUrl, Authorization = request.Headers["Authorization"], Body = body };
            lock (received) received.Add(got);
            Log.WriteLine("{0} {1} [{2}] {3}", got.Method, got.Path, got.Authorization, got.Body);

            Route route;
            lock (routes) route = routes.Find(r => string.Equals(r.Method, got.Method, StringComparison.OrdinalIgnoreCase) && r.Path == got.Path);
            int status = route == null ? 404 : route.Status;
            string text = route == null ? "No route for " + got.Method + " " + got.Path
                : route.Body.Type == JTokenType.String ? (string)route.Body : route.Body.ToString(Formatting.None);

            var bytes = Encoding.UTF8.GetBytes(text);
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json; charset=utf-8";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        /// <summary>Server.exe ROUTE_FILE: serves the routes of the file until it is stopped.</summary>
        public static void Main(string[] args)
        {
            if (args.Length != 1)
            {
                Console.Error.WriteLine("usage: Server.exe ROUTE_FILE");
                Environment.Exit(2);
            }
            new StubServer().Load(args[0]).Start();
            Console.WriteLine("Stand-in warehouse server on " + Prefix);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
