/*
 * Preparing client built on the shared TaskProcessor. Fetching an offering, from the queue or by
 * ID, also sets SourceSlot from that offering. Moving stock then needs a task, a bucket slot and
 * an offering, and moves the offering from its source slot into the bucket. The bucket contents
 * then go to a customer slot, and labels are printed for the task. Successful moves raise the task
 * status event after the caller's callback; other failures are reported through HandleError.
 */
using System;
using System.Collections.Generic;

namespace DradeZa.v2.Models.Preparing
{
    public class PreparingProcessor : TaskProcessor<PreparingTask, PreparingOffering>
    {
        public delegate void SourceSlotsByOfferingEventHandler(List<Slot> slots, ResultInfo resultInfo);

        public PreparingProcessor() : base()
        {
            BaseUrl = Properties.Resources.APIv2Preparing;
        }

        public PreparingProcessor(string baseUrl) : base()
        {
            BaseUrl = baseUrl;
        }

        /// <summary>
        /// Uses a POST to look up the customer slot by code. CustomerSlot is overwritten with
        /// whatever comes back before the callback runs.
        /// </summary>
        public void GetCustomerSlot(string code, BaseSlotChangedEventHandler onSlotCallback)
        {
            if (TaskIsNotAssigned()) return;

            UrlBuilder url = new UrlBuilder(BaseUrl, StoreTaskID, "customerSlot/find");
            url.Append(nameof(code), code);
            CustomerSlot = DataFetcher.Post<BaseSlot>(url.ToString());
            onSlotCallback?.Invoke(CustomerSlot, ResultInfo);
        }

        public PreparingOffering GetOfferingFromQueue()
        {
            return GetOfferingFromQueue(false, null);
        }

        public PreparingOffering GetOfferingFromQueue(Action<ResultInfo> onResultInfoCallback)
        {
            return GetOfferingFromQueue(false, onResultInfoCallback);
        }

        public PreparingOffering GetOfferingFromQueue(bool isNext, Action<ResultInfo> onResultInfoCallback)
        {
            if (TaskIsNotAssigned()) return null;


            // When isNext is true and an offering is held, its ID goes in the path; in every other
            // case Guid.Empty.ToString() is sent instead.
            string id = isNext ? Offering == null ? Guid.Empty.ToString() : Offering.ID : Guid.Empty.ToString();
            UrlBuilder url = new UrlBuilder(BaseUrl, StoreTaskID, "queueOffering", id);

            Offering = DataFetcher.Get<PreparingOffering>(url.ToString());
            // SourceSlot always follows the latest fetch, so a null offering also clears
            // SourceSlot.
            SourceSlot = Offering != null ? Offering.SourceSlot : null;

            onResultInfoCallback?.Invoke(ResultInfo);
            return Offering;
        }

        public void GetSourceSlotsByOffering(SourceSlotsByOfferingEventHandler onSourceSlotsCallback)
        {
            if (TaskIsNotAssigned() || OfferingIsNotAssigned()) return;

            UrlBuilder url = new UrlBuilder(BaseUrl, StoreTaskID, "offering", Offering.ID, "sourceSlot");

            List<Slot> slots = DataFetcher.Get<List<Slot>>(url.ToString());
            // When the fetch gives null, the callback is skipped entirely.
            if (slots == null)
                return;

            onSourceSlotsCallback?.Invoke(slots, ResultInfo);
        }

        public void MoveOfferingToBucketSlot(Action<ResultInfo> onResultInfoCallback)
        {
            // SourceSlot comes from the offering fetch; an offering without one cannot be moved.
            if (TaskIsNotAssigned() || BucketIsNotAssigned() || OfferingIsNotAssigned()) return;
            if (SourceSlot == null)
            {
                HandleError(Properties.Resources.SourceSlotUnassigned);
                return;
            }

            UrlBuilder url = new UrlBuilder(BaseUrl, StoreTaskID, "sourceSlot", SourceSlot.ID, "bucketSlot", BucketSlot.ID);
            // The current offering is sent as the request body. The bool reply is discarded, and
            // success is read from ResultInfo below.
            DataFetcher.Post<bool>(url.ToString(), Offering);

            onResultInfoCallback?.Invoke(ResultInfo);
            // The status event fires only on success, and after the caller's callback.
            if (ResultInfo.Success) EmitTaskStatusChanged();
        }

        public override void GetOfferingByID(string offringId, OfferingChangedEventHandler onOfferingCallback)
        {
            if (TaskIsNotAssigned()) return;

            if (string.IsNullOrEmpty(offringId))
            {
                HandleError(Properties.Resources.OffringIdIsEmpty);
                return;
            }

            UrlBuilder url = new UrlBuilder(BaseUrl, StoreTaskID, "offering", offringId);

            Offering = DataFetcher.Get<PreparingOffering>(url.ToString());
            // As with the queue fetch, SourceSlot is reset from the newly fetched offering.
            SourceSlot = Offering != null ? Offering.SourceSlot : null;

            onOfferingCallback?.Invoke(Offering, ResultInfo);
        }

        /// <summary>
        /// Joins the codes into one string, for example ["A1", "B2"] gives "A1, B2". With no task,
        /// or a null or empty array, it returns an empty string.
        /// </summary>
        public string GetRecentCustomerSlots()
        {
            if (TaskIsNotAssigned()) return "";

            UrlBuilder url = new UrlBuilder(BaseUrl, StoreTaskID, "customerSlot");

            string[] slotCodes = DataFetcher.Get<string[]>(url.ToString());
            if (slotCodes != null && slotCodes.Length > 0)
            {
                return string.Join(", ", slotCodes);
            }
            return "";
        }

        public void MoveOfferingsToCustomerSlot(string customerSlotCode)
        {
            MoveOfferingsToCustomerSlot(customerSlotCode, null);
        }

        public void MoveOfferingsToCustomerSlot(string customerSlotCode, Action<ResultInfo> onResultInfoCallback)
        {
            // Any exception, including one from the callback, is caught and passed on as a message
            // through HandleError.
            try
            {
                if (TaskIsNotAssigned() || BucketIsNotAssigned()) return;


                // The customer slot code is not checked for emptiness and goes into the path as
                // given.
                UrlBuilder url = new UrlBuilder(BaseUrl, StoreTaskID, "bucketSlot", BucketSlot.ID, "customerSlotCode", customerSlotCode);

                DataFetcher.Post(url.ToString());

                onResultInfoCallback?.Invoke(ResultInfo);
                if (ResultInfo.Success) EmitTaskStatusChanged();
            }
            catch (Exception ex)
            {
                HandleError(ex.Message);
            }
        }

        public bool PrintLabel()
        {
            return PrintLabel(1);
        }

        /// <summary>
        /// Returns false when no task is assigned or when an exception occurs. The printer
        /// parameter is added only when Settings.DefaultPrinter is non-empty, and its value is
        /// taken from Printer.
        /// </summary>
        public bool PrintLabel(int count)
        {
            bool result;
            try
            {
                if (TaskIsNotAssigned())
                {
                    result = false;
                }
                else
                {
                    UrlBuilder url = new UrlBuilder(BaseUrl, StoreTaskID, "label", "print");
                    // Добавление параметра count
                    url.Append(nameof(count), count);

                    // Условное добавление параметра printer
                    if (!string.IsNullOrEmpty(Settings.DefaultPrinter))
                    {
                        url.Append("printer", Printer);
                    }
                    result = DataFetcher.Post<bool>(url);
                }
            }
            catch (Exception ex)
            {
                HandleError(ex.Message);
                result = false;
            }
            return result;
        }
    }
}
