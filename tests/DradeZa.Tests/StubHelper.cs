using System;
using System.IO;
using System.Linq;
using System.Text;
using DradeZa.Stubs;
using Newtonsoft.Json;

namespace DradeZa.Tests
{
    /// <summary>One stand-in server for the whole run; each test starts it afresh with its own routes and settings.</summary>
    static class Stub
    {
        static readonly StubServer server = new StubServer { Log = TextWriter.Null }.Start();

        public static StubServer Fresh()
        {
            Settings.Server = "127.0.0.1";
            Settings.UserId = "operator";
            Settings.Password = "secret";
            Settings.DefaultPrinter = "";
            Settings.SelectedPrinter = "";
            return server.Clear();
        }

        /// <summary>The v1 and v2 reply envelope, Data holding the payload's JSON as a string.</summary>
        public static string Envelope(object data, int taskStatus = 0, int operationResult = 0, bool success = true, string message = "")
        {
            return JsonConvert.SerializeObject(new { OperationResult = operationResult, Success = success, Message = message, Description = "", TaskStatus = taskStatus, Data = JsonConvert.SerializeObject(data) });
        }

        public static string Json(object data) { return JsonConvert.SerializeObject(data); }

        /// <summary>"METHOD path?query" of every request received, in order.</summary>
        public static string[] Calls(this StubServer s) { return s.Received.Select(r => r.Method + " " + r.Path).ToArray(); }

        public static string Basic(string user, string password)
        {
            return "Basic " + Convert.ToBase64String(Encoding.ASCII.GetBytes(user + ":" + password));
        }
    }
}
