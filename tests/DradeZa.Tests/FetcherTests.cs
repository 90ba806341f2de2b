/*
 * These tests run the v1, v2 and v3 DataFetcher classes against the local HTTP server from
 * Stub.Fresh. They check the parsed data, the result info each fetcher keeps, the requests the
 * server logged and the order of processing events. The server matches the method ignoring case
 * and the path with its query exactly. An unmatched request gets 404 with the body "No route for
 * METHOD PATH". Port 1 is used to get a refused connection.
 */
using System;
using System.Collections.Generic;
using Xunit;

namespace DradeZa.Tests
{
    public class FetcherTests
    {
        [Fact]
        public void V1_GetPostDeleteWithBasicAuthFillResultInfo()
        {
            // The envelope values map to enums as the asserts show: taskStatus 3 becomes
            // sts_InWork and operationResult 1 becomes Warning.
            var server = Stub.Fresh()
                .Add("GET", "/a?page=1", 200, Stub.Envelope(new[] { 1, 2 }, taskStatus: 3, message: "гаразд"))
                .Add("POST", "/b", 200, Stub.Envelope(true, operationResult: 1))
                .Add("DELETE", "/c/5", 200, Stub.Envelope(5));
            // The space in the password reaches the Basic header percent-encoded as "se%20cret".
            Settings.Password = "se cret";
            var fetcher = new v1.DataFetcher();
            var responses = new List<v1.ResultInfo>();
            var processing = new List<bool>();
            fetcher.OnResponse += responses.Add;
            fetcher.OnProcessing += processing.Add;

            v1.ResultInfo info;
            Assert.Equal(new[] { 1, 2 }, fetcher.Get<int[]>("/a?page=1", out info));
            Assert.Equal("гаразд", info.Message);
            Assert.Equal(v1.TaskStatus.sts_InWork, info.TaskStatus);
            Assert.True(fetcher.Post<bool>("/b", "{\"x\":1}", out info));
            Assert.Equal(v1.OperationResult.Warning, info.OperationResult);
            Assert.Equal(5, fetcher.Delete<int>("/c/5"));

            Assert.Equal(new[] { "GET /a?page=1", "POST /b", "DELETE /c/5" }, server.Calls());
            Assert.Equal(Stub.Basic("operator", "se%20cret"), server.Received[0].Authorization);
            Assert.Equal("{\"x\":1}", server.Received[1].Body);
            Assert.Equal(3, responses.Count);
            // Each call raises OnProcessing with true and then false, so three calls give six
            // entries.
            Assert.Equal(new[] { true, false, true, false, true, false }, processing);
        }

        [Fact]
        public void V1_RefusedConnectionAndMissingRouteGiveAnError()
        {
            Stub.Fresh();
            var fetcher = new v1.DataFetcher { BaseUri = new Uri("http://127.0.0.1:1") };
            v1.ResultInfo info;
            // A refused connection returns null and fills info with Error and a non-empty message.
            Assert.Null(fetcher.Get<List<int>>("/a", out info));
            Assert.Equal(v1.OperationResult.Error, info.OperationResult);
            Assert.NotEmpty(info.Message);

            fetcher = new v1.DataFetcher();
            // The default BaseUri reaches the server, but /nowhere has no route. The 404 is
            // reported as Error, and Processing is false afterwards.
            fetcher.Post("/nowhere", "", out info);
            Assert.Equal(v1.OperationResult.Error, info.OperationResult);
            Assert.False(fetcher.Processing);
        }

        [Fact]
        public void V2_GetPostDeleteAndGetNew()
        {
            var server = Stub.Fresh()
                .Add("GET", "/a", 200, Stub.Envelope(new[] { "x" }, message: "ok"))
                .Add("POST", "/b?n=1", 200, Stub.Envelope(7, success: false, message: "ні"))
                .Add("DELETE", "/c", 200, Stub.Envelope(true))
                .Add("GET", "/d", 200, Stub.Json(new { Success = true, Message = "new", TaskStatus = 6, Data = new { ID = "s1", Code = "B-1" } }));
            var fetcher = new v2.DataFetcher();
            var responses = new List<string>();
            var processing = new List<bool>();
            fetcher.OnResponse += r => responses.Add(r.Message);
            fetcher.OnProcessing += processing.Add;

            Assert.Equal(new[] { "x" }, fetcher.Get<string[]>("/a"));
            Assert.True(fetcher.ResultInfo.Success);
            // UrlBuilder appends n=1 to give /b?n=1, which is the exact route path. The envelope
            // says success false, yet Data 7 is still returned.
            Assert.Equal(7, fetcher.Post<int>(new UrlBuilder("/b").Append("n", 1), new { Code = "42" }));
            Assert.False(fetcher.ResultInfo.Success);
            Assert.Equal("ні", fetcher.ResultInfo.Message);
            Assert.True(fetcher.Delete<bool>("/c"));
            // The flat reply's TaskStatus of 6 is expected to read as sts_Done.
            var slot = fetcher.Get_new<v2.Models.BaseSlot>("/d", 1000);
            Assert.Equal("B-1", slot.Code);
            Assert.Equal(v2.Models.TaskStatus.sts_Done, fetcher.ResultInfo.TaskStatus);
            Assert.Equal("new", fetcher.ResultInfo.Message);

            Assert.Equal(new[] { "GET /a", "POST /b?n=1", "DELETE /c", "GET /d" }, server.Calls());
            Assert.Equal("{\"Code\":\"42\"}", server.Received[1].Body);
            Assert.Equal(Stub.Basic("operator", "secret"), server.Received[3].Authorization);
            // The DELETE envelope carries no message, so its response reports "".
            Assert.Equal(new[] { "ok", "ні", "", "new" }, responses);
            // Four calls give eight entries, alternating true and false.
            Assert.Equal(new[] { true, false, true, false, true, false, true, false }, processing);
        }

        [Fact]
        public void V2_RefusedConnectionGivesAFailedResult()
        {
            Stub.Fresh();
            var fetcher = new v2.DataFetcher { BaseUri = new Uri("http://127.0.0.1:1") };
            fetcher.Post("/a", new { });
            Assert.False(fetcher.ResultInfo.Success);
            Assert.NotEmpty(fetcher.ResultInfo.Message);
            // After a refused connection, Get<int> returns the default 0 and Success stays false.
            Assert.Equal(0, fetcher.Get<int>("/a"));
            Assert.False(fetcher.ResultInfo.Success);
        }

        [Fact]
        public void V3_PlainJsonForEveryMethod()
        {
            // The v3 routes answer with bare JSON and no envelope.
            var server = Stub.Fresh()
                .Add("GET", "/a", 200, "[1,2,3]")
                .Add("POST", "/b", 200, "true")
                .Add("PUT", "/c", 200, "{\"ID\":\"s\",\"Code\":\"K\"}")
                .Add("DELETE", "/d", 200, "null");
            var fetcher = new v3.DataFetcher();
            var pending = new List<bool>();
            var errors = new List<string>();
            fetcher.OnPending += pending.Add;
            fetcher.OnError += errors.Add;

            Assert.Equal(new[] { 1, 2, 3 }, fetcher.Get<List<int>>(new UrlBuilder("/a")));
            Assert.True(fetcher.Success);
            Assert.True(fetcher.Post<bool>("/b", new { Q = 2 }));
            // Update is sent as PUT with the given string body passed through unchanged.
            Assert.Equal("K", fetcher.Update<v3.Models.BaseSlot>("/c", "{\"Code\":\"K\"}").Code);
            // A body of "null" deserializes to null.
            Assert.Null(fetcher.Delete<v3.Models.BaseSlot>("/d"));

            Assert.Equal(new[] { "GET /a", "POST /b", "PUT /c", "DELETE /d" }, server.Calls());
            Assert.Equal("{\"Q\":2}", server.Received[1].Body);
            Assert.Equal("{\"Code\":\"K\"}", server.Received[2].Body);
            Assert.Equal(Stub.Basic("operator", "secret"), server.Received[0].Authorization);
            Assert.Equal(new[] { true, false, true, false, true, false, true, false }, pending);
            Assert.False(fetcher.Pending);
            Assert.Empty(errors);
        }

        [Fact]
        public void V3_ErrorStatusesReachOnErrorWithTextOrDefault()
        {
            // An error body with text passes that text through. An empty body falls back per
            // status to "Bad request", "Unauthorized" or "Internal server error". 409 falls back
            // to "HTTP status: 409 Conflict", and /none gets the server's own 404 text.
            Stub.Fresh()
                .Add("GET", "/400", 400, "Поганий запит").Add("GET", "/400e", 400, "")
                .Add("GET", "/401", 401, "").Add("GET", "/500", 500, "").Add("GET", "/500t", 500, "збій")
                .Add("GET", "/409", 409, "");
            var fetcher = new v3.DataFetcher();
            var errors = new List<string>();
            fetcher.OnError += errors.Add;

            foreach (var path in new[] { "/400", "/400e", "/401", "/500", "/500t", "/409", "/none" })
                Assert.Null(fetcher.Get<List<int>>(path));
            // StatusCode holds the status of the last call, which is the 404 from /none.
            Assert.Equal(System.Net.HttpStatusCode.NotFound, fetcher.StatusCode);
            Assert.False(fetcher.Success);
            fetcher.BaseUri = new Uri("http://127.0.0.1:1");
            // The refused connection adds an eighth error, whose text is not checked.
            fetcher.Get("/a");

            Assert.Equal(new[] { "Поганий запит", "Bad request", "Unauthorized", "Internal server error", "збій", "HTTP status: 409 Conflict", "No route for GET /none" }, errors.GetRange(0, 7));
            Assert.Equal(8, errors.Count);
        }
    }
}
