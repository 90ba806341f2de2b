/*
 * Accounting client built on the shared TaskProcessor. It keeps the current task and offering in
 * base state and turns each request into a URL under BaseUrl, usually beginning with the task ID.
 * It loads tasks, offering data with its slots, and the offering queue, then adds, changes or
 * removes an offering's quantity on a slot. Most calls report bad input through HandleError and
 * return without invoking their callback. Results pass back either as return values or through
 * callbacks that also receive ResultInfo.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DradeZa.v2.Models.Accounting
{
    public class AccountingProcessor : TaskProcessor<AccountingTask, AccountingOffering>
    {
        /// <summary>
        /// Stored and exposed only; nothing in this class reads it.
        /// </summary>
        private bool _toSlot = false;

        public bool ToSlot { get => _toSlot; set => _toSlot = value; }

        public AccountingProcessor() : base()
        {
            BaseUrl = Properties.Resources.APIv2Accounting;
        }

        public AccountingProcessor(string baseUrl) : base()
        {
            BaseUrl = baseUrl;
        }

        /// <summary>
        /// With an empty id the error is reported and the callback is not called; otherwise the
        /// fetched task replaces StoreTask before the callback runs.
        /// </summary>
        public override void GetTaskByID(string id, StoreTaskChangedEventHandler onStoreTaskCallback)
        {
            if (string.IsNullOrEmpty(id))
            {
                HandleError("Не указан номер задания!");
                return;
            }
            UrlBuilder url = new UrlBuilder(BaseUrl, id);
            StoreTask = DataFetcher.Get<AccountingTask>(url.ToString());
            onStoreTaskCallback?.Invoke(StoreTask, ResultInfo);
        }
        public override void GetTaskByCode(string number, StoreTaskChangedEventHandler onStoreTaskCallback)
        {
            if (string.IsNullOrEmpty(number))
            {
                HandleError("Не указан номер задания!");
                return;
            }
            // Looks the task up by number through the find endpoint, sending the number as a query
            // parameter instead of a path segment.
            UrlBuilder url = new UrlBuilder(BaseUrl, "find");
            url.Append(nameof(number), number);
            StoreTask = DataFetcher.Get<AccountingTask>(url.ToString());
            onStoreTaskCallback?.Invoke(StoreTask, ResultInfo);
        }
        /// <summary>
        /// The list event fires before the callback, and both receive the same list; the search
        /// parameter is left out when it is empty.
        /// </summary>
        public override void GetTasksList(int page, int size, string search, StoreTaskListChangedEventHandler onStoreTasksCallback)
        {
            UrlBuilder url = new UrlBuilder(BaseUrl);
            url.Append(nameof(page), page);
            url.Append(nameof(size), size);
            if (!string.IsNullOrEmpty(search))
                url.Append(nameof(search), search);
            List<AccountingTask> storeTasks = DataFetcher.Get<List<AccountingTask>>(url.ToString());
            EmitStoreTaskListChanged(storeTasks, ResultInfo);
            onStoreTasksCallback?.Invoke(storeTasks, ResultInfo);
        }

        private List<AccountingSlot> GetSlotsList(string offeringID)
        {
            // Returns null without making a request when no offering is selected.
            if (OfferingIsNotAssigned())
                return null;

            UrlBuilder url = new UrlBuilder(BaseUrl, StoreTaskID, "offering", Offering.ID, "slots");
            return DataFetcher.Get<List<AccountingSlot>>(url.ToString());
        }

        public AccountingData GetAccountingDataByOfferingID(string id)
        {
            // An empty id returns null with no request and no error report.
            if (string.IsNullOrEmpty(id))
                return null;

            UrlBuilder url = new UrlBuilder(BaseUrl, StoreTaskID, "offering", id);
            return DataFetcher.Get<AccountingData>(url.ToString());
        }

        public AccountingData GetAccountingDataByOfferingCode(string barcode)
        {
            if (string.IsNullOrEmpty(barcode))
                return null;

            UrlBuilder url = new UrlBuilder(BaseUrl, StoreTaskID, "offering", "find");
            url.Append("offeringBarcode", barcode);
            return DataFetcher.Get<AccountingData>(url.ToString());
        }

        /// <summary>
        /// The queue is pulled only when no offering is held; otherwise OfferingIsDefined is
        /// reported and null is returned. The result is not stored in Offering, so the caller must
        /// assign it.
        /// </summary>
        public AccountingData GetAccountingDataByQueue()
        {
            if (Offering != null)
            {
                HandleError(Properties.Resources.OfferingIsDefined);
                return null;
            }

            var url = new UrlBuilder(BaseUrl, StoreTaskID, "offering/queue");
            return DataFetcher.Get<AccountingData>(url.ToString());
        }

        public void GetSlotsList(string offeringID, Action<List<AccountingSlot>> onAccountingSlotCallback)
        {
            // Unlike the private overload, this one needs only a task. It uses the offeringID
            // argument, so no offering has to be selected.
            if (TaskIsNotAssigned()) return;

            UrlBuilder url = new UrlBuilder(BaseUrl, StoreTaskID, "offering", offeringID, "slots");
            List<AccountingSlot> slots = DataFetcher.Get<List<AccountingSlot>>(url.ToString());
            onAccountingSlotCallback?.Invoke(slots);
        }

        private OfferingCode GetOfferingBarcode(string barcode)
        {
            if (OfferingIsNotAssigned()) return null;

            UrlBuilder url = new UrlBuilder(BaseUrl, "GetOfferingBarcode");
            url.Append("offeringID", Offering.ID);
            url.Append("offeringBarcode", barcode);
            OfferingCode offeringCode = DataFetcher.Get<OfferingCode>(url.ToString());
            // Offering.Barcode is updated only when the server returns a code; a null result
            // leaves it unchanged.
            if (offeringCode != null)
                Offering.Barcode = offeringCode;
            return offeringCode;
        }

        /// <summary>
        /// With no task assigned the offering is dropped and the callback is not invoked; with no
        /// offering the error is reported and the callback is not invoked either.
        /// </summary>
        public void SetOfferingCompleted(Action<bool> onOfferingCompletedCallback)
        {
            if (TaskIsNotAssigned())
            {
                Offering = null;
                return;
            }
            if (OfferingIsNotAssigned()) return;

            UrlBuilder url = new UrlBuilder(BaseUrl, StoreTaskID, "offering", Offering.ID, "complete");
            bool res = DataFetcher.Post<bool>(url.ToString());
            // Offering is cleared only on a true result, so after a failed completion it stays
            // selected for a retry; the callback gets the result either way.
            if (res) Offering = null;

            onOfferingCompletedCallback?.Invoke(res);
        }

        public void AddOfferingToSlot(string offeringID, string slotCode, double quantity, Action<BaseOffering> onSuccessCallback)
        {
            if (string.IsNullOrEmpty(offeringID))
            {
                HandleError($"Не вказано значення offeringID");
                return;
            }
            if (string.IsNullOrEmpty(slotCode))
            {
                HandleError($"Не вказано значення slotCode");
                return;
            }
            // Zero and negative quantities, such as 0 or -1.5, are rejected before any request is
            // made.
            if (quantity <= 0)
            {
                HandleError($"Недопустиме значення quantity: {quantity}");
                return;
            }

            // Slot operations address the offering directly, with no task segment in the path.
            UrlBuilder url = new UrlBuilder(BaseUrl, "offering", offeringID, "slot", slotCode);

            url.Append(nameof(quantity), quantity);
            // The UrlBuilder itself is passed here rather than its string form.
            var offering = DataFetcher.Post<BaseOffering>(url);
            onSuccessCallback?.Invoke(offering);
        }

        public void UpdateOfferingQuantityOnSlot(string offeringID, string slotCode, double quantity, AccountingOperation operation, Action<bool> onSuccessCallback)
        {
            if (string.IsNullOrEmpty(offeringID) || string.IsNullOrEmpty(slotCode))
            {
                HandleError("Empty parameters UpdateOfferingQuantityOnSlot");
                return;
            }

            // The enum name of the operation becomes a path segment. Quantity is not range-checked
            // here, unlike in AddOfferingToSlot.
            UrlBuilder url = new UrlBuilder(BaseUrl, "offering", offeringID, "slot", slotCode, "operation", operation.ToString());
            url.Append(nameof(quantity), quantity);
            var res = DataFetcher.Post<bool>(url);
            onSuccessCallback?.Invoke(res);
        }

        public void DeleteOfferingFromSlot(string offeringID, string slotCode, Action<bool> onSuccessCallback)
        {
            if (string.IsNullOrEmpty(offeringID) || string.IsNullOrEmpty(slotCode))
            {
                HandleError("Empty parameters DeleteOfferingFromSlot");
                return;
            }

            UrlBuilder url = new UrlBuilder(BaseUrl, "offering", offeringID, "slot", slotCode);

            var res = DataFetcher.Delete<bool>(url.ToString());
            onSuccessCallback?.Invoke(res);
        }
    }

    /// <summary>
    /// Response shape for offering lookups: the offering together with its slots.
    /// </summary>
    public class AccountingData
    {
        public AccountingOffering Offering;
        public List<AccountingSlot> Slots;
    }
}
