/*
 * These tests drive a MovingProcessor against a stub server that returns bare JSON bodies rather
 * than envelopes. Events take a single argument, and each scenario checks return values, event or
 * error order and request counts. One test walks a task from list to label printing. One feeds
 * refused input and failing responses. One moves offerings from a source slot into a bucket and
 * from the bucket into a destination slot.
 */
using System;
using System.Collections.Generic;
using DradeZa.v3.Models;
using DradeZa.v3.Models.BarcodeEditor;
using DradeZa.v3.Models.Moving;
using Xunit;

namespace DradeZa.Tests
{
    public class V3WorkflowTests
    {
        /// <summary>
        /// Lookups by number or code use this all-zero GUID string in the path segment where an ID
        /// would go, and pass the real value in the query.
        /// </summary>
        static readonly string Empty = Guid.Empty.ToString();

        [Fact]
        public void TaskWorkflow()
        {
            // The same JSON text serves as the list item, the lookup by number and the lookup by
            // ID.
            var task = Stub.Json(new { ID = "m1", Number = "MV-1", Status = 1 });
            var server = Stub.Fresh()
                .Add("GET", "/api/v3/moving?page=1&size=10", 200, "[" + task + "]")
                .Add("GET", "/api/v3/moving/" + Empty + "?number=MV-1", 200, task)
                .Add("GET", "/api/v3/moving/m1", 200, task)
                .Add("POST", "/api/v3/moving/m1/bucket/assign?code=B-1", 200, Stub.Json(new { Slot = new { ID = "b1", Code = "B-1" }, Status = 3 }))
                .Add("POST", "/api/v3/moving/m1/bucket/find?code=B-1", 200, Stub.Json(new { ID = "b1", Code = "B-1" }))
                .Add("GET", "/api/v3/moving/m1/offering?page=1&size=10", 200, Stub.Json(new[] { new { ID = "o1" }, new { ID = "o2" } }))
                .Add("GET", "/api/v3/moving/m1/offering/o1", 200, Stub.Json(new { ID = "o1", Name = "Цвях" }))
                .Add("POST", "/api/v3/moving/m1/bucket/b1/offering", 200, "true")
                .Add("POST", "/api/v3/moving/m1/bucket/b1/offering/find?offeringBarcode=482", 200, Stub.Json(new[] { new { ID = "o2" } }))
                .Add("POST", "/api/v3/offering/o1/barcode/bulkedit?printer=Argox", 200, Stub.Json(new[] { new { ID = "c1", Code = "482" } }))
                .Add("GET", "/api/v3/printer", 200, "[\"Zebra\",\"Argox\"]")
                .Add("POST", "/api/v3/printer/print/offering/o1/barcode/c1/print?count=1", 200, "true");
            // Both printers are set. Bulkedit matches printer=Argox, the selected one, and the
            // print route has no printer parameter.
            Settings.DefaultPrinter = "Zebra";
            Settings.SelectedPrinter = "Argox";
            var processor = new MovingProcessor();
            var events = new List<string>();
            processor.OnTasksList += list => events.Add("tasks " + list.Count);
            processor.OnStoreTaskChanged += t => events.Add("task " + (t == null ? "-" : t.Number));
            processor.OnBucketSlotChanged += s => events.Add("bucket " + s.Code);
            processor.OnOfferingsList += list => events.Add("offerings " + list.Count);
            processor.OnOfferingChanged += o => events.Add("offering " + o.Name);
            processor.OnError += m => events.Add("error " + m);

            processor.GetTasksList();
            processor.GetTaskByNumber("MV-1");
            // A task is already set, so this call returns null and raises an error without sending
            // a request; twelve calls therefore make only twelve requests.
            Assert.Null(processor.GetTaskByID("m1"));
            // Setting StoreTask to null raises a task event, which is written as "task -" in the
            // trail.
            processor.StoreTask = null;
            processor.GetTaskByID("m1");
            // The assign response wraps the slot and a status. The bucket event fires first, then
            // the callback receives sts_InWork.
            processor.AssignBucketSlot("B-1", status => events.Add("status " + status));
#pragma warning disable 618
            // Warning 618 is the obsolete-member warning. This call still sends a find request and
            // raises a second bucket event.
            processor.GetBucketSlot("B-1");
#pragma warning restore 618
            processor.GetOfferingsList(1, 0, null);
            processor.GetOfferingByID("o1", null);
            Assert.True(processor.AddOfferingToBucketSlot());
            // The returned list gives o2, and the call adds nothing to the trail, which ends at
            // "offering Цвях".
            Assert.Equal("o2", processor.GetOfferingWithAddToBucketSlot("482")[0].ID);
            var codes = processor.SaveOfferingBarcodes("o1", new List<BarcodeDto> { new BarcodeDto("c1", "482", 1, 2) });
            var printers = processor.GetPrinters();
            Assert.True(processor.PrintLabel("o1", "c1"));

            Assert.Equal("c1", codes[0].ID);
            Assert.Equal(new List<string> { "Zebra", "Argox" }, printers);
            Assert.Equal(new[] { "tasks 1", "task MV-1", "error Завдання уже визначено", "task -", "task MV-1",
                "bucket B-1", "status sts_InWork", "bucket B-1", "offerings 2", "offering Цвях" }, events);
            // Index 7 is the add-to-bucket POST, and index 9 is bulkedit. The fourth BarcodeDto
            // argument, 2, is serialized as Copies.
            Assert.Contains("\"ID\":\"o1\"", server.Received[7].Body);
            Assert.Contains("\"Copies\":2", server.Received[9].Body);
            Assert.Equal(12, server.Received.Count);
        }

        [Fact]
        public void RefusedInputAndServerErrors()
        {
            // Only three routes exist. The test expects three requests, so every other call is
            // refused before it reaches the server.
            var server = Stub.Fresh()
                .Add("POST", "/api/v3/moving/m1/bucket/assign", 200, "null")
                .Add("GET", "/api/v3/moving/m1/offering/o1", 500, "")
                .Add("GET", "/api/v3/moving/m1/collect/sourceSlot?code=S-0", 200, "null");
            var processor = new MovingProcessor();
            var errors = new List<string>();
            // The method group collects each error message in raised order.
            processor.OnError += errors.Add;

            Assert.Null(processor.GetTaskByID(""));
            Assert.Null(processor.AssignBucketSlot());
            processor.StoreTask = new MovingTask { ID = "m1" };
            processor.BucketSlot = new BucketSlot { ID = "b1" };
            // The assign response body is JSON null. The call returns null, BucketSlot is cleared,
            // and the callback is never called, since "callback" is absent from the errors.
            Assert.Null(processor.AssignBucketSlot(s => errors.Add("callback")));
            Assert.Null(processor.BucketSlot);
            // A 500 response yields null and an error carrying the text "Internal server error".
            Assert.Null(processor.GetOfferingByID("o1", null));
            Assert.Null(processor.GetOfferingWithAddToBucketSlot("482"));
            Assert.False(processor.AddOfferingToBucketSlot());
            Assert.Null(processor.GetSourceSlot(""));
            Assert.Null(processor.GetSourceSlotOfferingsList());
            // The server answers JSON null for S-0, which yields null and a not-found error.
            Assert.Null(processor.GetSourceSlot("S-0"));
            Assert.False(processor.MoveAllOfferingsToBucketSlot());
            processor.BucketSlot = new BucketSlot { ID = "b1" };
            processor.Offering = new MovingOffering { ID = "o1" };
            // Bucket and offering are now set, but no source slot exists, so both moves are
            // refused.
            Assert.False(processor.MoveAllOfferingsToBucketSlot());
            Assert.False(processor.MoveOfferingToBucketSlot(1));

            Assert.Equal(new[] { "Не вказано ID завдання", "Завдання не визначено", "Internal server error",
                "Object reference not set to an instance of an object", "Корзину не визначено", "Корзина не указана",
                "Не вказано значення code", "Слот-джерело не визначено", "Слот не знайдено", "Корзину не визначено",
                "Слот-джерело не визначено", "Слот-джерело не визначено" }, errors);
            Assert.Equal(3, server.Received.Count);
        }

        [Fact]
        public void Moving()
        {
            // Collect routes are built under source slot s1, and distribute routes under bucket
            // slot b1.
            var collect = "/api/v3/moving/m1/collect/sourceSlot/s1";
            var distribute = "/api/v3/moving/m1/distribute/bucketSlot/b1";
            var server = Stub.Fresh()
                .Add("GET", "/api/v3/moving/m1/collect/sourceSlot?code=S-1", 200, Stub.Json(new { ID = "s1", Code = "S-1" }))
                .Add("GET", collect + "/offering?page=1&size=10", 200, Stub.Json(new[] { new { ID = "o1" } }))
                .Add("GET", collect + "/offering/o1", 200, Stub.Json(new { ID = "o1", OnSourceSlot = 5 }))
                .Add("GET", collect + "/offering/" + Empty + "?code=482", 200, Stub.Json(new { ID = "o2" }))
                .Add("POST", collect + "/bucketSlot/b1/all", 200, "true")
                .Add("POST", collect + "/bucketSlot/b1/offering/o2/move?quantity=2", 200, "true")
                .Add("GET", distribute + "/offering?page=1&size=10", 200, Stub.Json(new[] { new { ID = "o1" }, new { ID = "o2" } }))
                .Add("GET", distribute + "/offering/o1", 200, Stub.Json(new { ID = "o1" }))
                .Add("GET", distribute + "/offering/" + Empty + "?code=483", 200, Stub.Json(new { ID = "o3" }))
                .Add("POST", distribute + "/destinationSlot/D-1/all", 200, "true")
                .Add("POST", distribute + "/destinationSlot/D-1/offering/o3/move?quantity=1", 200, "false");
            // The task is set through the initializer, which starts this workflow without any
            // request.
            var processor = new MovingProcessor { StoreTask = new MovingTask { ID = "m1" } };
            var sources = new List<string>();
            // OnSourceSlotChanged fires only once, for the GetSourceSlot call.
            processor.OnSourceSlotChanged += s => sources.Add(s.Code);

            // The slot ID s1 returned here is the one the later collect URLs use.
            Assert.Equal("S-1", processor.GetSourceSlot("S-1").Code);
            Assert.Single(processor.GetSourceSlotOfferingsList());
            Assert.Equal(5, processor.GetOfferingFromSourceSlotByID("o1").OnSourceSlot);
            // The lookup by code goes through the all-zero segment with ?code=482, and o2 becomes
            // the offering that the next single move uses.
            Assert.Equal("o2", processor.GetOfferingFromSourceSlotByCode("482").ID);
            processor.BucketSlot = new BucketSlot { ID = "b1" };
            Assert.True(processor.MoveAllOfferingsToBucketSlot());
            // The URL names o2 with quantity=2.
            Assert.True(processor.MoveOfferingToBucketSlot(2));
            Assert.Equal(2, processor.GetBucketSlotOfferingsList().Count);
            Assert.Equal("o1", processor.GetOfferingFromBucketSlotByID("o1").ID);
            // This lookup makes o3 the offering that the distribute move uses.
            Assert.Equal("o3", processor.GetOfferingFromBucketSlotByCode("483").ID);
            Assert.True(processor.MoveAllOfferingsToDestinationSlot("D-1"));
            // The server answers "false", which comes back as a false return.
            Assert.False(processor.MoveOfferingToDestinationSlot("D-1", 1));

            Assert.Equal(new[] { "S-1" }, sources);
            // The eleven calls each send one request.
            Assert.Equal(11, server.Received.Count);
        }
    }
}
