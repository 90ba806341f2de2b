/*
 * Drives IncomeProcessor against the shared stub server: each test registers canned replies by
 * method and path, subscribes handlers that log events as strings, calls the processor in
 * sequence, then compares the logged sequence, the processor's state and the recorded requests.
 * Later calls depend on state set by earlier ones, such as the current task, bucket slot and
 * offering, whose IDs appear in the later paths.
 */
using System.Collections.Generic;
using DradeZa.v1;
using DradeZa.v1.Models.BarcodeEditor;
using DradeZa.v1.Models.Income;
using Xunit;

namespace DradeZa.Tests
{
    public class V1WorkflowTests
    {
        /// <summary>
        /// Payloads serialized into the envelope's Data; Offering2 carries no Quantity.
        /// </summary>
        static readonly object Task1 = new { ID = "t1", Number = "IN-1", Status = 1 };
        static readonly object Offering1 = new { ID = "o1", Name = "Цвях", Quantity = 3 };
        static readonly object Offering2 = new { ID = "o2", Name = "Шуруп" };

        [Fact]
        public void TaskWorkflowAndIncome()
        {
            // Reply taskStatus values match the expected status events: 3 gives sts_InWork and 5
            // gives sts_PartDone.
            var server = Stub.Fresh()
                .Add("GET", "/api/v2/income?page=1&size=10", 200, Stub.Envelope(new[] { Task1 }))
                .Add("GET", "/api/v2/income/find?number=IN-1", 200, Stub.Envelope(Task1))
                .Add("GET", "/api/v2/income/t1", 200, Stub.Envelope(Task1))
                .Add("POST", "/api/v2/income/t1/bucket/find?code=B-7", 200, Stub.Envelope(new { ID = "b1", Code = "B-7" }, taskStatus: 3))
                .Add("GET", "/api/v2/income/t1/offering?page=1&size=10", 200, Stub.Envelope(new[] { Offering1, Offering2 }))
                .Add("GET", "/api/v2/income/t1/offering/o1", 200, Stub.Envelope(Offering1))
                .Add("POST", "/api/v2/income/t1/bucket/b1/offering", 200, Stub.Envelope(null, taskStatus: 5))
                .Add("POST", "/api/v2/income/t1/bucket/b1/offering/find?offeringBarcode=4006381333931", 200, Stub.Envelope(new[] { Offering2 }))
                .Add("POST", "/api/v2/common/offering/o2/barcode/bulkedit", 200, Stub.Envelope(new[] { new { ID = "c1", Code = "4006381333931" } }))
                .Add("GET", "/api/v2/income/t1/amount", 200, Stub.Envelope(12.5))
                .Add("POST", "/api/v2/income/t1/execute", 200, Stub.Envelope(true));
            var processor = new IncomeProcessor();
            var events = new List<string>();
            processor.OnStoreTaskListChanged += (tasks, r) => events.Add("tasks " + tasks.Count);
            processor.OnStoreTaskChanged += (task, r) => events.Add("task " + (task == null ? "-" : task.Number));
            processor.OnBucketSlotChanged += (slot, r) => events.Add("bucket " + (slot == null ? "-" : slot.Code));
            processor.OnTaskStatusChanged += (status, r) => events.Add("status " + status);
            processor.OnOfferingsListChanged += (offerings, r) => events.Add("offerings " + offerings.Count);
            processor.OnOfferingChanged += (offering, r) => events.Add("offering " + (offering == null ? "-" : offering.ID));
            processor.OnError += m => events.Add("error " + m);

            processor.GetTasksList();
            processor.GetTaskByCode("IN-1");
            processor.GetTaskByID("t1");
            processor.GetBucketSlot("B-7");
            processor.GetOfferingsList();
            processor.GetOfferingByID("o1");
            // Posts the offering held since GetOfferingByID, so request 6's body carries o1; the
            // reply's taskStatus 5 raises the sts_PartDone event.
            Assert.Equal(OperationResult.Ok, processor.AddOfferingToBucketSlot().OperationResult);
            // The find reply holds a single offering, which becomes current ("offering o2"), while
            // this request's body still carries o1.
            processor.GetOfferingWithAddToBucketSlot("4006381333931");
            // The third PayloadBarcode argument is expected in the request body as Quantifier 2.
            var codes = processor.SaveOfferingBarcodes("o2", new List<PayloadBarcode> { new PayloadBarcode("c1", "4006381333931", 2) }, r => events.Add("saved " + r.OperationResult));
            Assert.Equal(12.5, processor.GetOnBucketSlotAmount());
            // ExecuteIncome clears the current offering and bucket slot, raising the two final
            // events, but leaves StoreTaskStatus at sts_PartDone.
            Assert.True(processor.ExecuteIncome());

            Assert.Equal("c1", codes[0].ID);
            Assert.Equal(TaskStatus.sts_PartDone, processor.StoreTaskStatus);
            Assert.Null(processor.Offering);
            Assert.Null(processor.BucketSlot);
            Assert.Equal(new[] { "tasks 1", "task IN-1", "task IN-1", "bucket B-7", "status sts_InWork", "offerings 2", "offering o1",
                "status sts_PartDone", "offering o2", "saved Ok", "offering -", "bucket -" }, events);
            // Eleven requests, one per route in call order, so Received[6] to [8] are the add,
            // find and bulkedit posts.
            Assert.Equal(11, server.Received.Count);
            Assert.Contains("\"ID\":\"o1\"", server.Received[6].Body);
            Assert.Contains("\"ID\":\"o1\"", server.Received[7].Body);
            Assert.Contains("\"Quantifier\":2", server.Received[8].Body);
        }

        [Fact]
        public void RefusedInputSendsNothingAndRaisesOnError()
        {
            // No routes are registered; each call must be refused before any request is sent.
            var server = Stub.Fresh();
            var processor = new IncomeProcessor();
            var errors = new List<string>();
            processor.OnError += errors.Add;

            // Refused because nothing is subscribed to OnStoreTaskListChanged, not for lack of a
            // task.
            processor.GetTasksList();
            processor.GetTaskByCode("");
            processor.GetTaskByID(null);
            processor.GetBucketSlot("B-7");
            processor.GetOfferingsList();
            processor.GetOfferingByID("o1");
            Assert.Null(processor.AddOfferingToBucketSlot());
            Assert.Null(processor.GetOfferingWithAddToBucketSlot("1"));
            Assert.False(processor.ExecuteIncome());

            Assert.Empty(server.Received);
            // One message per call: the missing handler, the empty and the null number, five calls
            // refused for lack of a task, and ExecuteIncome's own message.
            Assert.Equal(new[] { "OnStoreTaskList is not assigned", "Не указан номер задания!", "Не указан номер задания!",
                "Не указано задание", "Не указано задание", "Не указано задание", "Не указано задание", "Не указано задание", "Задание не выбрано" }, errors);
        }

        [Fact]
        public void UndefinedStatusIsIgnoredAndFindBranches()
        {
            // Each barcode's reply covers one branch of GetOfferingWithAddToBucketSlot: null data
            // with a status, two offerings, an empty list with a status, and a failed
            // OperationResult carrying a message.
            Stub.Fresh()
                .Add("GET", "/api/v2/income/t1", 200, Stub.Envelope(Task1))
                .Add("POST", "/api/v2/income/t1/bucket/find?code=B-7", 200, Stub.Envelope(new { ID = "b1", Code = "B-7" }, taskStatus: 0))
                .Add("POST", "/api/v2/income/t1/bucket/b1/offering/find?offeringBarcode=none", 200, Stub.Envelope(null, taskStatus: 6))
                .Add("POST", "/api/v2/income/t1/bucket/b1/offering/find?offeringBarcode=many", 200, Stub.Envelope(new[] { Offering1, Offering2 }))
                .Add("POST", "/api/v2/income/t1/bucket/b1/offering/find?offeringBarcode=empty", 200, Stub.Envelope(new object[0], taskStatus: 5))
                .Add("POST", "/api/v2/income/t1/bucket/b1/offering/find?offeringBarcode=bad", 200, Stub.Envelope(null, operationResult: 2, message: "Не знайдено"));
            var processor = new IncomeProcessor();
            var events = new List<string>();
            processor.OnTaskStatusChanged += (status, r) => events.Add("status " + status);
            processor.OnOfferingsListChanged += (offerings, r) => events.Add("offerings " + offerings.Count);
            processor.OnError += m => events.Add("error " + m);
            processor.GetTaskByID("t1");
            processor.GetBucketSlot("B-7");
            // The bucket reply's taskStatus 0 raised no status event and left the status at
            // sts_InPlan.
            Assert.Equal(TaskStatus.sts_InPlan, processor.StoreTaskStatus);

            processor.GetOfferingWithAddToBucketSlot("none");
            processor.GetOfferingWithAddToBucketSlot("many");
            processor.GetOfferingWithAddToBucketSlot("empty");
            processor.GetOfferingWithAddToBucketSlot("bad");

            // Null data raises only its status; two offerings raise the list event instead of
            // selecting one; the empty list raises only its status; the failed reply passes the
            // server's message to OnError.
            Assert.Equal(new[] { "status sts_Done", "offerings 2", "status sts_PartDone", "error Не знайдено" }, events);
            // No branch above leaves an offering selected.
            Assert.Null(processor.Offering);
        }
    }
}
