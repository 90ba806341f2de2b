/*
 * These tests drive an IncomeProcessor against a stub server that answers fixed method and path
 * pairs with canned envelopes. Each scenario checks return values, the ordered trail of raised
 * events and how many requests reached the server. The Processor helper subscribes to every event
 * and writes a short line per event into one shared list, so a whole workflow's events are
 * compared as a single sequence. Calls within a test must run in order, because later routes embed
 * the task, bucket and offering IDs that earlier responses set.
 */
using System.Collections.Generic;
using DradeZa.v2.Models;
using DradeZa.v2.Models.BarcodeEditor;
using DradeZa.v2.Models.Income;
using Xunit;

namespace DradeZa.Tests
{
    public class V2WorkflowTests
    {
        /// <summary>
        /// Anonymous objects that the stub serializes into response bodies; Offering2 has no
        /// Quantity, so its JSON lacks that field.
        /// </summary>
        static readonly object Task1 = new { ID = "t1", Number = "IN-1", Status = 1 };
        static readonly object Offering1 = new { ID = "o1", Name = "Цвях", Quantity = 3 };
        static readonly object Offering2 = new { ID = "o2", Name = "Шуруп" };

        /// <summary>
        /// Every handler ignores its second argument, and a null task, slot or offering is written
        /// as "-". This lets a trail show when a value was cleared rather than set.
        /// </summary>
        static IncomeProcessor Processor(List<string> events)
        {
            var processor = new IncomeProcessor();
            processor.OnStoreTaskListChanged += (tasks, r) => events.Add("tasks " + tasks.Count);
            processor.OnStoreTaskChanged += (task, r) => events.Add("task " + (task == null ? "-" : task.Number));
            processor.OnBucketSlotChanged += (slot, r) => events.Add("bucket " + (slot == null ? "-" : slot.Code));
            processor.OnTaskStatusChanged += (status, r) => events.Add("status " + status);
            processor.OnOfferingsListChanged += (offerings, r) => events.Add("offerings " + offerings.Count);
            processor.OnOfferingChanged += (offering, r) => events.Add("offering " + (offering == null ? "-" : offering.ID));
            processor.OnError += m => events.Add("error " + m);
            return processor;
        }

        [Fact]
        public void TaskWorkflowWithPagingSearchAndPrinter()
        {
            // Eleven routes are registered, and the workflow below makes eleven calls that each
            // send exactly one request, which is why the test expects a count of 11.
            var server = Stub.Fresh()
                .Add("GET", "/api/v2/income?page=2&size=10&search=IN", 200, Stub.Envelope(new[] { Task1 }))
                .Add("GET", "/api/v2/income/find?number=IN-1", 200, Stub.Envelope(Task1))
                .Add("GET", "/api/v2/income/t1", 200, Stub.Envelope(Task1))
                .Add("POST", "/api/v2/income/t1/bucket/find?code=B-7", 200, Stub.Envelope(new { ID = "b1", Code = "B-7" }, taskStatus: 3))
                .Add("GET", "/api/v2/income/t1/offering?page=1&size=10", 200, Stub.Envelope(new[] { Offering1, Offering2 }))
                .Add("GET", "/api/v2/income/t1/offering/o1", 200, Stub.Envelope(Offering1))
                .Add("POST", "/api/v2/income/t1/bucket/b1/offering", 200, Stub.Envelope(null, taskStatus: 5))
                .Add("POST", "/api/v2/income/t1/bucket/b1/offering/find?offeringBarcode=4006381333931", 200, Stub.Envelope(new[] { Offering2 }))
                .Add("POST", "/api/v2/common/offering/o2/barcode/bulkedit?printer=Zebra", 200, Stub.Envelope(new[] { new { ID = "c1", Code = "4006381333931" } }))
                .Add("GET", "/api/v2/common/printer", 200, Stub.Envelope(new[] { "Zebra", "Argox" }))
                .Add("POST", "/api/v2/common/offering/o2/barcode/c1/print?count=1&printer=Zebra", 200, Stub.Envelope(true));
            // Settings is static, so this value is shared across tests. The bulkedit and print
            // routes carry printer=Zebra, so those calls match only when this default is set.
            Settings.DefaultPrinter = "Zebra";
            var events = new List<string>();
            var processor = Processor(events);

            // Page 2 and search "IN" map to page=2&size=10&search=IN, with a page size of 10 that
            // the caller does not pass.
            processor.GetTasksList(2, "IN");
            processor.GetTaskByCode("IN-1");
            processor.GetTaskByID("t1");
            processor.GetBucketSlot("B-7");
            // The URL becomes page=1&size=10; the second argument does not appear in the query.
            processor.GetOfferingsList(1, 0);
            processor.GetOfferingByID("o1");
            // The response has no data but carries taskStatus 5, and the trail expects a status
            // event right after the offering event, with no offering event for the add itself.
            Assert.True(processor.AddOfferingToBucketSlot().Success);
            // The find returns a single offering, which raises one offering event for o2 and no
            // list event.
            processor.GetOfferingWithAddToBucketSlot("4006381333931");
            // The callback receives the response and adds "saved True", which is the last entry in
            // the trail. GetPrinters and PrintOfferingLabel add nothing after it.
            var codes = processor.SaveOfferingBarcodes("o2", new List<BarcodeDto> { new BarcodeDto("c1", "4006381333931", 1, 0.5, 2) }, r => events.Add("saved " + r.Success));
            var printers = processor.GetPrinters(null);
            Assert.True(processor.PrintOfferingLabel("o2", "c1"));

            Assert.Equal("c1", codes[0].ID);
            Assert.Equal(new List<string> { "Zebra", "Argox" }, printers);
            Assert.True(processor.TaskAssigned() && processor.BucketAssigned() && processor.OfferingAssigned());
            Assert.Equal(TaskStatus.sts_PartDone, processor.StoreTaskStatus);
            // Both GetTaskByCode and GetTaskByID raise a task event, while GetTasksList raises
            // only the list count. GetBucketSlot raises a bucket event followed by a status event.
            Assert.Equal(new[] { "tasks 1", "task IN-1", "task IN-1", "bucket B-7", "status sts_InWork", "offerings 2", "offering o1",
                "status sts_PartDone", "offering o2", "saved True" }, events);
            Assert.Equal(11, server.Received.Count);
            // Index 6 is the seventh request, the add-to-bucket POST. Its body names the current
            // offering o1.
            Assert.Contains("\"ID\":\"o1\"", server.Received[6].Body);
            // Index 8 is the bulkedit POST. The fourth BarcodeDto argument, 0.5, is serialized as
            // Weight.
            Assert.Contains("\"Weight\":0.5", server.Received[8].Body);
        }

        [Fact]
        public void RefusedInputSendsNothingAndRaisesOnError()
        {
            // No routes are registered, so any request would be recorded; the final assertion
            // shows none was sent.
            var server = Stub.Fresh();
            var events = new List<string>();
            var processor = Processor(events);

            // An empty number, and later the missing task, bucket and offering, are refused
            // locally. The five calls raise seven errors in total, and the last error has an empty
            // message.
            processor.GetTaskByCode("");
            processor.GetBucketSlot("B-7");
            Assert.Null(processor.AddOfferingToBucketSlot());
            Assert.False(processor.OfferingAssigned());
            Assert.Equal(0, processor.GetOnBucketSlotAmount());

            Assert.Empty(server.Received);
            Assert.Equal(new[] { "error Не указан номер задания!", "error Завдання не визначено", "error Не указано задание",
                "error Завдання не визначено", "error Не указано задание", "error Продукт не визначено", "error " }, events);
        }

        [Fact]
        public void DefaultStatusIsIgnoredAndFindBranches()
        {
            // The stub is not kept, because this test checks only events and status, not request
            // counts.
            Stub.Fresh()
                .Add("GET", "/api/v2/income/t1", 200, Stub.Envelope(Task1))
                .Add("POST", "/api/v2/income/t1/bucket/find?code=B-7", 200, Stub.Envelope(new { ID = "b1", Code = "B-7" }))
                .Add("POST", "/api/v2/income/t1/bucket/b1/offering/find?offeringBarcode=none", 200, Stub.Envelope(null, taskStatus: 6))
                .Add("POST", "/api/v2/income/t1/bucket/b1/offering/find?offeringBarcode=one", 200, Stub.Envelope(new[] { Offering1 }))
                .Add("POST", "/api/v2/income/t1/bucket/b1/offering/find?offeringBarcode=many", 200, Stub.Envelope(new[] { Offering1, Offering2 }))
                .Add("POST", "/api/v2/income/t1/bucket/b1/offering/find?offeringBarcode=empty", 200, Stub.Envelope(new object[0]))
                .Add("POST", "/api/v2/income/t1/bucket/b1/offering/find?offeringBarcode=bad", 200, Stub.Envelope(null, operationResult: 2, message: "Не знайдено"));
            var events = new List<string>();
            var processor = Processor(events);
            processor.GetTaskByID("t1");
            processor.GetBucketSlot("B-7");
            // Events from setup are cleared so the assertion covers only the five find calls.
            events.Clear();
            // The bucket envelope here carries no taskStatus, and the status stays sts_InPlan.
            Assert.Equal(TaskStatus.sts_InPlan, processor.StoreTaskStatus);

            // Each barcode picks one branch. A null result with taskStatus 6 raises only a status
            // event, and one offering raises an offering event. Two offerings raise a list event,
            // an empty array raises an offering event with null, and operationResult 2 raises
            // OnError with the server's message.
            processor.GetOfferingWithAddToBucketSlot("none");
            processor.GetOfferingWithAddToBucketSlot("one");
            processor.GetOfferingWithAddToBucketSlot("many");
            processor.GetOfferingWithAddToBucketSlot("empty");
            processor.GetOfferingWithAddToBucketSlot("bad");

            Assert.Equal(new[] { "status sts_Done", "offering o1", "offerings 2", "offering -", "error Не знайдено" }, events);
        }

        [Fact]
        public void IncomeAmountExecuteNextAndDriver()
        {
            // Six routes match the six calls below, and the test checks that exactly six requests
            // were received.
            var server = Stub.Fresh()
                .Add("GET", "/api/v2/income/t1", 200, Stub.Envelope(Task1))
                .Add("POST", "/api/v2/income/t1/bucket/find?code=B-7", 200, Stub.Envelope(new { ID = "b1", Code = "B-7" }))
                .Add("GET", "/api/v2/income/t1/amount", 200, Stub.Envelope(12.5))
                .Add("POST", "/api/v2/income/t1/execute", 200, Stub.Envelope(true))
                .Add("POST", "/api/v2/income/t1/execute-next", 200, Stub.Envelope("t2"))
                .Add("POST", "/api/v2/income/t1/assigndriver?offeringMovementId=m5&driverCode=D-9", 200, Stub.Envelope(true));
            var events = new List<string>();
            var processor = Processor(events);
            processor.GetTaskByID("t1");
            processor.GetBucketSlot("B-7");

            // The amount comes straight from the envelope's data, 12.5.
            Assert.Equal(12.5, processor.GetOnBucketSlotAmount());
            Assert.True(processor.ExecuteIncome());
            // A successful ExecuteIncome leaves BucketSlot null.
            Assert.Null(processor.BucketSlot);
            // The returned value is the data string from the execute-next response.
            Assert.Equal("t2", processor.ExecuteIncomeNext());
            // The movement ID and driver code go into the query as
            // offeringMovementId=m5&driverCode=D-9.
            Assert.True(processor.AssignDeliveryDriver("m5", "D-9"));

            Assert.Equal("/api/v2/income", processor.BaseUrl);
            Assert.Equal(6, server.Received.Count);
        }
    }
}
