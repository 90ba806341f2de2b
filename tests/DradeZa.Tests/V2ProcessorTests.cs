/*
 * Runs each v2-era processor (accounting, cashflow, delivery, preparing, returning, shipment,
 * storing) against the stub server with canned envelope replies, checking return values,
 * callbacks, raised events, request counts and request bodies. Within a test the calls are ordered
 * so that each uses state left by the previous one, such as the current task, bucket or offering
 * whose IDs appear in later paths. Refusal cases expect an error and no request. Returning's paths
 * sit under /api/v1 while the others use /api/v2.
 */
using System;
using System.Collections.Generic;
using DradeZa.v2.Models;
using DradeZa.v2.Models.Accounting;
using DradeZa.v2.Models.Cashflow;
using DradeZa.v2.Models.Delivery;
using DradeZa.v2.Models.Preparing;
using DradeZa.v2.Models.Returning;
using DradeZa.v2.Models.Shipment;
using DradeZa.v2.Models.Storing;
using Newtonsoft.Json.Linq;
using Xunit;

namespace DradeZa.Tests
{
    public class V2ProcessorTests
    {
        /// <summary>
        /// Path segment expected for the first queue-offering and customer-slot requests, sent
        /// before any previous offering or slot exists.
        /// </summary>
        static readonly string Empty = Guid.Empty.ToString();

        [Fact]
        public void Accounting()
        {
            // One accounting payload serves the ID, barcode and queue lookups; its Slots array
            // also answers the slots route.
            var data = new { Offering = new { ID = "o1", Name = "Цвях" }, Slots = new[] { new { ID = "s1", Code = "S-1", Quantity = 4 } } };
            var server = Stub.Fresh()
                .Add("GET", "/api/v2/accounting?page=1&size=10&search=AC", 200, Stub.Envelope(new[] { new { ID = "a1" } }))
                .Add("GET", "/api/v2/accounting/find?number=AC-1", 200, Stub.Envelope(new { ID = "a1", Number = "AC-1" }))
                .Add("GET", "/api/v2/accounting/a1/offering/o1", 200, Stub.Envelope(data))
                .Add("GET", "/api/v2/accounting/a1/offering/find?offeringBarcode=482", 200, Stub.Envelope(data))
                .Add("GET", "/api/v2/accounting/a1/offering/queue", 200, Stub.Envelope(data))
                .Add("GET", "/api/v2/accounting/a1/offering/o1/slots", 200, Stub.Envelope(data.Slots))
                .Add("POST", "/api/v2/accounting/a1/offering/o1/complete", 200, Stub.Envelope(true))
                .Add("POST", "/api/v2/accounting/offering/o1/slot/S-2?quantity=3", 200, Stub.Envelope(new { ID = "o1", Quantity = 3 }))
                .Add("POST", "/api/v2/accounting/offering/o1/slot/S-1/operation/Append?quantity=2", 200, Stub.Envelope(true))
                .Add("DELETE", "/api/v2/accounting/offering/o1/slot/S-1", 200, Stub.Envelope(true));
            var processor = new AccountingProcessor();
            var results = new List<object>();
            // This handler and the callbacks below push into results, whose values and types are
            // compared together at the end.
            processor.OnStoreTaskListChanged += (tasks, r) => results.Add(tasks.Count);

            // Page 1 with search AC; size=10 appears in the expected path without being passed.
            processor.GetTasksList(1, "AC");
            processor.GetTaskByCode("AC-1");
            Assert.Equal("Цвях", processor.GetAccountingDataByOfferingID("o1").Offering.Name);
            Assert.Equal("S-1", processor.GetAccountingDataByOfferingCode("482").Slots[0].Code);
            // The queue result's offering is assigned by hand, giving SetOfferingCompleted an
            // offering to post.
            processor.Offering = processor.GetAccountingDataByQueue().Offering;
            processor.GetSlotsList("o1", slots => results.Add(slots[0].Quantity));
            processor.SetOfferingCompleted(done => results.Add(done));
            processor.AddOfferingToSlot("o1", "S-2", 3, offering => results.Add(offering.Quantity));
            // The enum value's name, Append, becomes a path segment, with the quantity as a query
            // value.
            processor.UpdateOfferingQuantityOnSlot("o1", "S-1", 2, AccountingOperation.Append, ok => results.Add(ok));
            processor.DeleteOfferingFromSlot("o1", "S-1", ok => results.Add(ok));

            Assert.Null(processor.Offering);
            // Quantities come back as doubles (4.0, 3.0) while the task count is an int; the boxed
            // values must match in type as well as value.
            Assert.Equal(new object[] { 1, 4.0, true, 3.0, true, true }, results);
            // Ten requests, one per route; the slot add, update and delete paths carry no task ID.
            Assert.Equal(10, server.Received.Count);
        }

        [Fact]
        public void AccountingRefusesBadInput()
        {
            var server = Stub.Fresh();
            var processor = new AccountingProcessor { Offering = new AccountingOffering { ID = "o1" } };
            var errors = new List<string>();
            processor.OnError += errors.Add;

            // With Offering already set, the queue lookup is refused.
            Assert.Null(processor.GetAccountingDataByQueue());
            Assert.Null(processor.GetAccountingDataByOfferingID(""));
            // Quantity 0 and an empty slot code are rejected before any request, so a null
            // callback causes no trouble here.
            processor.AddOfferingToSlot("o1", "S-1", 0, null);
            processor.AddOfferingToSlot("o1", "", 1, null);
            processor.DeleteOfferingFromSlot("", "S-1", null);
            // Fails for lack of a task; once StoreTask is set, the next call fails because
            // Offering is null by then, as asserted below.
            processor.SetOfferingCompleted(null);
            processor.StoreTask = new AccountingTask { ID = "a1" };
            processor.SetOfferingCompleted(null);

            Assert.Empty(server.Received);
            Assert.Null(processor.Offering);
            Assert.Equal(new[] { "Продукт уже визначено", "Недопустиме значення quantity: 0", "Не вказано значення slotCode",
                "Empty parameters DeleteOfferingFromSlot", "Завдання не визначено", "Продукт не визначено" }, errors);
        }

        [Fact]
        public void CashflowAndDelivery()
        {
            // Amount is a double (150.5) and PaidAmount an int in the JSON.
            var payment = new { Amount = 150.5, PaidAmount = 50, InvoiceID = "i1", InvoiceNumber = "INV-7" };
            var server = Stub.Fresh()
                .Add("GET", "/api/v2/cashflow/find?storeTaskNumber=CF-1", 200, Stub.Envelope(payment))
                .Add("GET", "/api/v2/cashflow/find?invoiceNumber=INV-7", 200, Stub.Envelope(payment))
                .Add("POST", "/api/v2/cashflow?invoiceID=i1&amount=100", 200, Stub.Envelope(true))
                .Add("GET", "/api/v2/delivery/find?storeTaskNumber=D-1", 200, Stub.Envelope(new { ID = "t9", Driver = "Петро" }))
                .Add("POST", "/api/v2/delivery/assignDriver?storeTaskID=t9", 200, Stub.Envelope(true));
            var cashflow = new CashflowProcessor();
            var delivery = new DeliveryProcessor();
            var errors = new List<string>();
            cashflow.OnError += errors.Add;
            delivery.OnError += errors.Add;
            bool? success = null;

            // The callback receives the reply's result; its Success is checked at the end.
            Assert.Equal(150.5, cashflow.GetCashflowInfoByTaskNumber("CF-1", r => success = r.Success).Amount);
            Assert.Equal("i1", cashflow.GetCashflowInfoByInvoiceNumber("INV-7").InvoiceID);
            Assert.True(cashflow.CreateCashflowByInvoiceID("i1", 100));
            // The delivery reply comes back untyped, so the test casts it to JObject and reads
            // Driver.
            Assert.Equal("Петро", (string)((JObject)delivery.GetDeliveryByTaskNumber("D-1"))["Driver"]);
            Assert.True(delivery.AssignDriverByStoreTaskID("t9"));

            // Four refused calls: empty number, zero amount, null number, empty ID; none sends a
            // request, keeping the total at the five routes.
            Assert.Null(cashflow.GetCashflowInfoByTaskNumber(""));
            Assert.False(cashflow.CreateCashflowByInvoiceID("i1", 0));
            Assert.Null(delivery.GetDeliveryByTaskNumber(null));
            Assert.False(delivery.AssignDriverByStoreTaskID(""));

            Assert.True(success);
            Assert.Equal(5, server.Received.Count);
            Assert.Equal(new[] { "Не указан номер задания", "Ошибка данных для счета", "Не указан номер задания", "Ошибка данных" }, errors);
        }

        [Fact]
        public void Preparing()
        {
            // Both offerings carry a SourceSlot; o3, fetched later, has none.
            var o1 = new { ID = "o1", Name = "Цвях", SourceSlot = new { ID = "s1", Code = "S-1" } };
            var o2 = new { ID = "o2", Name = "Шуруп", SourceSlot = new { ID = "s2", Code = "S-2" } };
            var server = Stub.Fresh()
                .Add("GET", "/api/v2/preparing/p1", 200, Stub.Envelope(new { ID = "p1", Status = 1 }))
                .Add("POST", "/api/v2/preparing/p1/customerSlot/find?code=C-1", 200, Stub.Envelope(new { ID = "c1", Code = "C-1" }))
                .Add("GET", "/api/v2/preparing/p1/queueOffering/" + Empty, 200, Stub.Envelope(o1))
                .Add("GET", "/api/v2/preparing/p1/queueOffering/o1", 200, Stub.Envelope(o2))
                .Add("GET", "/api/v2/preparing/p1/offering/o2/sourceSlot", 200, Stub.Envelope(new[] { new { ID = "s2", Code = "S-2", Quantity = 7 } }))
                .Add("POST", "/api/v2/preparing/p1/bucket/find?code=B-1", 200, Stub.Envelope(new { ID = "b1", Code = "B-1" }))
                .Add("POST", "/api/v2/preparing/p1/sourceSlot/s2/bucketSlot/b1", 200, Stub.Envelope(true, taskStatus: 3))
                .Add("GET", "/api/v2/preparing/p1/offering/o1", 200, Stub.Envelope(o1))
                .Add("GET", "/api/v2/preparing/p1/customerSlot", 200, Stub.Envelope(new[] { "C-1", "C-2" }))
                .Add("POST", "/api/v2/preparing/p1/bucketSlot/b1/customerSlotCode/C-1", 200, Stub.Envelope(null, taskStatus: 6))
                .Add("POST", "/api/v2/preparing/p1/label/print?count=1", 200, Stub.Envelope(true))
                .Add("GET", "/api/v2/preparing/p1/offering/o3", 200, Stub.Envelope(new { ID = "o3" }));
            var processor = new PreparingProcessor();
            var events = new List<string>();
            // Raised in this run each time an offering becomes current, with its source slot or
            // null.
            processor.OnSourceSlotChanged += s => events.Add("source " + (s == null ? "-" : s.Code));
            processor.OnTaskStatusChanged += (s, r) => events.Add("status " + s);
            processor.OnError += m => events.Add("error " + m);

            processor.GetTaskByID("p1");
            processor.GetCustomerSlot("C-1", (slot, r) => events.Add("customer " + slot.Code));
            // The first queue request uses the empty-Guid segment and yields o1, raising "source
            // S-1".
            Assert.Equal("o1", processor.GetOfferingFromQueue().ID);
            // The second queue request carries the current offering o1 in its path and yields o2.
            Assert.Equal("o2", processor.GetOfferingFromQueue(true, null).ID);
            // Uses the current offering o2 in the path.
            processor.GetSourceSlotsByOffering((slots, r) => events.Add("slots " + slots[0].Quantity));
            processor.GetBucketSlot("B-1");
            // Moves from o2's source slot s2 into bucket b1, posting o2 (Received[6]); taskStatus
            // 3 raises sts_InWork.
            processor.MoveOfferingToBucketSlot(null);
            processor.GetOfferingByID("o1");
            // The returned codes are joined with ", ".
            Assert.Equal("C-1, C-2", processor.GetRecentCustomerSlots());
            // The reply's taskStatus 6 raises sts_Done.
            processor.MoveOfferingsToCustomerSlot("C-1");
            Assert.True(processor.PrintLabel());
            // o3 has no SourceSlot, so the event reports null and the next move raises OnError
            // without a request, keeping the count at twelve.
            processor.GetOfferingByID("o3");
            processor.MoveOfferingToBucketSlot(null);

            Assert.Equal(new[] { "customer C-1", "source S-1", "source S-2", "slots 7", "status sts_InWork", "source S-1", "status sts_Done",
                "source -", "error Слот-джерело не визначено" }, events);
            Assert.Contains("\"ID\":\"o2\"", server.Received[6].Body);
            Assert.Equal(12, server.Received.Count);
        }

        [Fact]
        public void Returning()
        {
            // Returning uses v1 paths with method names as segments and IDs as query values.
            var server = Stub.Fresh()
                .Add("GET", "/api/v1/returning/GetTasksList?page=1", 200, Stub.Envelope(new[] { new { ID = "r1" }, new { ID = "r2" } }))
                .Add("GET", "/api/v1/returning/GetTaskByNumber?storeTaskNumber=R-1", 200, Stub.Envelope(new { ID = "r1", Number = "R-1" }))
                .Add("GET", "/api/v1/returning/GetTaskByID?storeTaskID=r1", 200, Stub.Envelope(new { ID = "r1", Number = "R-1" }))
                .Add("POST", "/api/v1/returning/r1/GetBucketSlot?barcode=B-2", 200, Stub.Envelope(new { ID = "b2", Code = "B-2" }))
                .Add("GET", "/api/v1/returning/r1/GetOfferingsList?page=1", 200, Stub.Envelope(new[] { new { ID = "o1" } }))
                .Add("GET", "/api/v1/returning/r1/getOfferingByID?bucketSlotID=b2&offeringID=o1", 200, Stub.Envelope(new { ID = "o1", Quantity = 2 }))
                .Add("POST", "/api/v1/returning/r1/addOfferingToBucketSlot?bucketSlotID=b2", 200, Stub.Envelope(true));
            var processor = new ReturningProcessor();
            bool? success = null;
            var errors = new List<string>();
            processor.OnError += errors.Add;

            Assert.Equal(2, processor.GetTasksListNew(1).Count);
            Assert.Equal("R-1", processor.GetTaskByCodeNew("R-1").Number);
            Assert.Equal("R-1", processor.GetTaskByID("r1", r => success = r.Success).Number);
            Assert.Equal("B-2", processor.GetBucketSlotNew("B-2").Code);
            Assert.Single(processor.GetOfferingsListNew(1));
            // The query pairs bucket slot b2 from the previous step with the offering ID.
            Assert.Equal(2, processor.GetOfferingByIDNew("o1").Quantity);
            // Posts the held offering o1 to bucket b2 and leaves Offering null.
            processor.AddOfferingToBucketSlotNew();

            Assert.True(success);
            Assert.Empty(errors);
            Assert.Null(processor.Offering);
            Assert.Contains("\"ID\":\"o1\"", server.Received[6].Body);
            Assert.Equal(7, server.Received.Count);
        }

        [Fact]
        public void Shipment()
        {
            var server = Stub.Fresh()
                .Add("GET", "/api/v2/shipment/s1", 200, Stub.Envelope(new { ID = "s1", Status = 1 }))
                .Add("GET", "/api/v2/shipment/s1/customerSlot?prevSlotID=" + Empty, 200, Stub.Envelope(new { ID = "cs1", Code = "C-1" }))
                .Add("GET", "/api/v2/shipment/s1/shipmentSlot", 200, Stub.Envelope(new { ID = "ss1", Code = "SH-1" }, taskStatus: 3))
                .Add("GET", "/api/v2/shipment/s1/customerSlot/cs1/offering?page=1&size=10", 200, Stub.Envelope(new[] { new { ID = "o1" } }))
                .Add("GET", "/api/v2/shipment/s1/customerSlot/cs1/offering/o1", 200, Stub.Envelope(new { ID = "o1" }))
                .Add("POST", "/api/v2/shipment/s1/customerSlot/cs1/shipmentSlot/ss1/offering", 200, Stub.Envelope(true))
                .Add("POST", "/api/v2/shipment/s1/customerSlot/cs1/shipmentSlot/ss1/offering/find?offeringCode=482", 200, Stub.Envelope(new[] { new { ID = "o2" } }))
                .Add("POST", "/api/v2/shipment/s1/customerSlot/cs1/shipmentSlot/ss1/offering/find?offeringCode=000", 200, Stub.Envelope(new object[0]))
                .Add("GET", "/api/v2/shipment/s1/amount", 200, Stub.Envelope(4))
                .Add("POST", "/api/v2/shipment/s1/execute?labelsCount=2&printer=Zebra", 200, Stub.Envelope(true));
            // The default printer name that ExecuteShipment is expected to send as the printer
            // query value.
            Settings.DefaultPrinter = "Zebra";
            var processor = new ShipmentProcessor();
            var events = new List<string>();
            processor.OnOfferingsListChanged += (list, r) => events.Add("offerings " + list.Count);
            processor.OnOfferingChanged += (o, r) => events.Add("offering " + (o == null ? "-" : o.ID));
            processor.OnTaskStatusChanged += (s, r) => events.Add("status " + s);

            processor.GetTaskByID("s1");
            processor.GetCustomerSlot((slot, r) => events.Add("customer " + slot.Code));
            // The status event from taskStatus 3 is logged before the callback's entry.
            processor.GetShipmentSlot((slot, r) => events.Add("shipment " + slot.Code));
            processor.GetOfferingsList();
            processor.GetOfferingByID("o1");
            // Posts the held o1; Offering stays o1, since the following find also carries o1 in
            // its body.
            Assert.True(processor.MoveOfferingToShipmentSlot(null).Success);
            processor.GetOfferingWithMoveToShipmentSlot("482");
            // An empty find result clears Offering and raises a null offering event.
            processor.GetOfferingWithMoveToShipmentSlot("000");
            Assert.Null(processor.Offering);
            Assert.Equal(4, processor.GetOnShipmentSlotAmount());
            // labelsCount comes from the argument; afterwards StoreTask and ShipmentSlot are
            // cleared.
            Assert.True(processor.ExecuteShipment(2));

            Assert.Null(processor.StoreTask);
            Assert.Null(processor.ShipmentSlot);
            Assert.Equal(new[] { "customer C-1", "status sts_InWork", "shipment SH-1", "offerings 1", "offering o1", "offering o2", "offering -" }, events);
            Assert.Contains("\"ID\":\"o1\"", server.Received[5].Body);
            Assert.Contains("\"ID\":\"o1\"", server.Received[6].Body);
            Assert.Equal(10, server.Received.Count);
        }

        [Fact]
        public void Storing()
        {
            var server = Stub.Fresh()
                .Add("GET", "/api/v2/storing/find?taskType=stt_Storing&number=ST-1", 200, Stub.Envelope(new { ID = "st1", Type = 1, Status = 1 }))
                .Add("POST", "/api/v2/storing/st1/bucket/find?code=B-3", 200, Stub.Envelope(new { ID = "b3", Code = "B-3" }))
                .Add("GET", "/api/v2/storing/st1/bucket/b3/offering?page=1&size=10", 200, Stub.Envelope(new[] { new { ID = "o1" }, new { ID = "o2" } }))
                .Add("GET", "/api/v2/storing/st1/bucket/b3/offering/next", 200, Stub.Envelope(new { ID = "o1" }))
                .Add("POST", "/api/v2/storing/st1/bucket/b3/offering/find?offeringBarcode=482", 200, Stub.Envelope(new { ID = "o2" }))
                .Add("GET", "/api/v2/storing/st1/bucket/b3/offering/find?offeringBarcode=483", 200, Stub.Envelope(new { ID = "o3" }))
                .Add("GET", "/api/v2/storing/st1/bucket/b3/offering/o1", 200, Stub.Envelope(new { ID = "o1" }))
                .Add("GET", "/api/v2/storing/st1/customerSlot", 200, Stub.Envelope("C-1, C-2"))
                .Add("POST", "/api/v2/storing/st1/bucket/b3/moveOfferings/R-5", 200, Stub.Envelope(true, taskStatus: 6))
                .Add("POST", "/api/v2/storing/st1/label/print?count=1", 200, Stub.Envelope(true));
            var processor = new StoringProcessor();
            var events = new List<string>();
            processor.OnOfferingsListChanged += (list, r) => events.Add("offerings " + list.Count);
            processor.OnOfferingChanged += (o, r) => events.Add("offering " + (o == null ? "-" : o.ID));
            processor.OnTaskStatusChanged += (s, r) => events.Add("status " + s);

            // The task type's enum name and the number become query values.
            processor.GetTask(TaskType.stt_Storing, "ST-1", null);
            processor.GetBucketSlot("B-3");
            processor.GetOfferingsList(1, null);
            processor.GetOfferingNext(true, null);
            // A POST to the find path carrying the held o1 in its body (Received[4]); o2 becomes
            // current.
            processor.GetOfferingWithAddToBucketSlot("482", null);
            // Assigning Offering raises OnOfferingChanged, hence the "offering -" event.
            processor.Offering = null;
            // Unlike the add variant, this is a GET on the same find path; o3 becomes current.
            processor.GetOfferingByCode("483");
            processor.GetOfferingByID("o1", null);
            // The envelope's string payload is returned unchanged.
            Assert.Equal("C-1, C-2", processor.GetCustomerSlotsByStoreTaskID());
            // The callback's entry comes before the sts_Done event from taskStatus 6.
            processor.MoveOfferingsToRegularSlot("R-5", ok => events.Add("moved " + ok));
            processor.PrintStoringLabel();

            Assert.Equal(new[] { "offerings 2", "offering o1", "offering o2", "offering -", "offering o3", "offering o1", "moved True", "status sts_Done" }, events);
            Assert.Contains("\"ID\":\"o1\"", server.Received[4].Body);
            Assert.Equal(10, server.Received.Count);
        }

        [Fact]
        public void StoringTaskTypeAndHeldOfferingSendNothing()
        {
            var server = Stub.Fresh()
                .Add("GET", "/api/v2/storing/find?taskType=stt_Storing", 200, Stub.Envelope(new { ID = "st1", Type = 4 }))
                .Add("POST", "/api/v2/storing/st1/bucket/find?code=B-3", 200, Stub.Envelope(new { ID = "b3", Code = "B-3" }));
            var processor = new StoringProcessor();
            processor.GetTask();
            processor.GetBucketSlot("B-3");
            processor.Offering = new StoringOffering { ID = "o9" };

            // With this task the customer-slot lookup returns an empty string and sends nothing.
            Assert.Equal("", processor.GetCustomerSlotsByStoreTaskID());
            // With an offering already held, the lookup by code sends nothing and keeps o9.
            processor.GetOfferingByCode("483");

            Assert.Equal("o9", processor.Offering.ID);
            // Only the find and bucket requests reach the server.
            Assert.Equal(2, server.Received.Count);
        }
    }
}
