/*
 * Drives a store-task workflow over HTTP: it loads a task, then a bucket slot within it, then
 * offerings, and posts offerings or barcodes back through DataFetcher. It keeps the current task,
 * slot and offering in properties whose setters raise change events. Every request writes its
 * ResultInfo into the shared resultInfo field, and the setters, callbacks and TaskStatusChanged
 * read that field afterwards. Slot and offering methods need a loaded task and stop early without
 * one. Those early exits report through OnError rather than by throwing.
 */
using System;
using System.Collections.Generic;

namespace DradeZa.v1.Models
{
    /// <summary>
    /// T is the task model and O the offering model, both produced by DataFetcher's generic Get and
    /// Post; T must expose public fields named ID and Status, the latter of type TaskStatus.
    /// </summary>
    public class TaskProcessor<T, O>
    {
        private T _storeTask;
        private BucketSlot _bucketSlot;
        private O _offering;
        /// <summary>
        /// Result of the most recent request, overwritten through an out argument on each call and
        /// passed along with every event; it stays null until the first request completes.
        /// </summary>
        public ResultInfo resultInfo;

        private DataFetcher _dataFetcher = new DataFetcher();
        private Scanner _scanner = new Scanner();

        /// <summary>
        /// Prefix for every request URL except SaveOfferingBarcodes; with the default empty string,
        /// URLs start with whatever segment comes next.
        /// </summary>
        private string _baseUrl = "";

        public string BaseUrl
        {
            get => _baseUrl;
            set => _baseUrl = value;
        }

        public delegate void OfferingChangedEventHandler(O offering, ResultInfo resultInfo);
        public delegate void BucketSlotChangedEventHandler(BucketSlot bucketSlot, ResultInfo resultInfo);
        public delegate void BaseSlotChangedEventHandler(BaseSlot slot, ResultInfo resultInfo);
        public delegate void StoreTaskChangedEventHandler(T storeTask, ResultInfo resultInfo);
        public delegate void TaskStatusChangedEventHandler(TaskStatus taskStatus, ResultInfo resultInfo);
        public delegate void StoreTaskListChangedEventHandler(List<T> storeTasks, ResultInfo resultInfo);
        public delegate void OfferingsListChangedEventHandler(List<O> offerings, ResultInfo resultInfo);
        public delegate void BaseSlotsListChangedEventHandler(List<BaseSlot> slots, ResultInfo resultInfo);
        public delegate void OnErrorEventHandler(string message);
        public delegate void OnDataProcessingEventHandler(bool active);

        public event OfferingChangedEventHandler OnOfferingChanged;
        public event StoreTaskChangedEventHandler OnStoreTaskChanged;
        public event TaskStatusChangedEventHandler OnTaskStatusChanged;
        public event BucketSlotChangedEventHandler OnBucketSlotChanged;
        public event StoreTaskListChangedEventHandler OnStoreTaskListChanged;
        public event OfferingsListChangedEventHandler OnOfferingsListChanged;
        public event OnErrorEventHandler OnError;
        public event OnDataProcessingEventHandler OnDataProcessing;

        public DataFetcher DataFetcher { get => _dataFetcher; }
        public Scanner Scanner { get => _scanner; }

        /// <summary>
        /// Mirrors the fetcher's Processing flag, so it is true only while a request is in flight.
        /// </summary>
        public bool DataProcessing => _dataFetcher.Processing;

        /// <summary>
        /// Read by reflection because T is unconstrained; a T with no public ID field makes
        /// GetField return null, and the chained call then throws.
        /// </summary>
        public string StoreTaskID
        {
            get
            {
                if (null == this.StoreTask)
                {
                    // Guid.Empty stands in for a missing task, so the getter never returns null.
                    return Guid.Empty.ToString();
                }

                return this.StoreTask.GetType().GetField("ID").GetValue(this.StoreTask).ToString();
            }
        }

        public TaskStatus StoreTaskStatus
        {
            get
            {
                if (null == this.StoreTask)
                {
                    return TaskStatus.sts_Undefined;
                }

                // The cast assumes the Status field is typed TaskStatus; any other field type
                // makes the unboxing cast throw.
                return (TaskStatus)this.StoreTask.GetType().GetField("Status").GetValue(this.StoreTask);
            }
            // Unlike the getter, the setter has no null check, so it needs StoreTask to be set
            // first; TaskStatusChanged checks this before calling it.
            set
            {
                this.StoreTask.GetType().GetField("Status").SetValue(this.StoreTask, value);
            }
        }

        public T StoreTask
        {
            get { return this._storeTask; }
            set
            {
                // Counts as unchanged only when both values are null or Equals holds. Examples:
                // null to null is unchanged; A to A is unchanged; for a class that doesn't
                // override Equals, such as AccountingTask, a freshly fetched copy with identical
                // fields still counts as changed and fires the event.
                var changed = !(this._storeTask == null && value == null || this._storeTask != null && value != null && this._storeTask.Equals(value));
                this._storeTask = value;
                if (changed)
                {
                    // The event carries resultInfo, which is already updated here because the
                    // fetch that produced value finishes before the setter runs.
                    this.OnStoreTaskChanged?.Invoke(this._storeTask, resultInfo);
                }
            }
        }
        public BucketSlot BucketSlot
        {
            get { return this._bucketSlot; }
            set 
            {
                var changed = !(this._bucketSlot == null && value == null || this._bucketSlot != null && value != null && this._bucketSlot.Equals(value));
                this._bucketSlot = value;
                if (changed)
                {
                    this.OnBucketSlotChanged?.Invoke(this._bucketSlot, resultInfo);
                }
                // Runs even when the slot is unchanged, so every assignment syncs the task status
                // with the resultInfo from the latest request.
                TaskStatusChanged();
            }
        }
        public O Offering
        {
            get { return this._offering; }
            set
            {
                var changed = !(this._offering == null && value == null || this._offering != null && value != null && this._offering.Equals(value));
                this._offering = value;
                if (changed)
                {
                    this.OnOfferingChanged?.Invoke(this._offering, resultInfo);
                }
            }
        }

        

        /// <summary>
        /// Relays the fetcher's processing flag, so callers can subscribe on the processor alone.
        /// </summary>
        public TaskProcessor()
        {
            this.DataFetcher.OnProcessing += (active) => {
                this.OnDataProcessing?.Invoke(active);
            };
        }
        /// <summary>
        /// получить задания
        /// </summary>
        public void GetTasksList()
        {
            this.GetTasksList(1);
        }
        public void GetTasksList(int page)
        {
            this.GetTasksList(page, 10);
        }
        /// <summary>
        /// The list is not stored; it reaches callers only through OnStoreTaskListChanged, so the
        /// method refuses to fetch without a subscriber. The parameterless overloads default to
        /// page 1 with size 10.
        /// </summary>
        public virtual void GetTasksList(int page, int size)
        {
            if (null == this.OnStoreTaskListChanged)
            {
                HandleError("OnStoreTaskList is not assigned");
                return;
            }

            var urlBuilder = new UrlBuilder(new string[] { this.BaseUrl });
            urlBuilder.Append("page", page);
            urlBuilder.Append("size", size);
            this.OnStoreTaskListChanged?.Invoke(this._dataFetcher.Get<List<T>>(urlBuilder.ToString(), out resultInfo), this.resultInfo);
        }
        /// <summary>
        /// получить задание по ID
        /// </summary>
        public virtual void GetTaskByID(string id)
        {
            this.GetTaskByID(id, null);
        }

        /// <summary>
        /// The fetched task replaces StoreTask, which may raise OnStoreTaskChanged, and only then
        /// the callback runs with the same task and resultInfo.
        /// </summary>
        public virtual void GetTaskByID(string id, StoreTaskChangedEventHandler onStoreTaskCallback)
        {
            if (String.IsNullOrEmpty(id))
            {
                this.HandleError("Не указан номер задания!");
                return;
            }

            var urlBuilder = new UrlBuilder(new string[] { this.BaseUrl, id });
            this.StoreTask = this.DataFetcher.Get<T>(urlBuilder.ToString(), out resultInfo);
            onStoreTaskCallback?.Invoke(this.StoreTask, this.resultInfo);
        }
        /// <summary>
        /// получить задание по номеру
        /// </summary>
        public virtual void GetTaskByCode(string number)
        {
            this.GetTaskByCode(number, null);
        }
        public virtual void GetTaskByCode(string number, StoreTaskChangedEventHandler onStoreTaskCallback)
        {
            if (String.IsNullOrEmpty(number))
            {
                this.HandleError("Не указан номер задания!");
                return;
            }

            // Looks the task up under a "find" segment by its number as a query parameter, instead
            // of putting the value in the path as GetTaskByID does.
            var urlBuilder = new UrlBuilder(new string[] { this.BaseUrl, "find" });
            urlBuilder.Append("number", number);
            this.StoreTask = this.DataFetcher.Get<T>(urlBuilder.ToString(), out resultInfo);
            onStoreTaskCallback?.Invoke(this.StoreTask, this.resultInfo);
        }
        /// <summary>
        /// получить слот по коду
        /// </summary>
        public void GetBucketSlot()
        {
            this.GetBucketSlot(Guid.Empty.ToString());
        }
        public void GetBucketSlot(string code)
        {
            this.GetBucketSlot(code, null);
        }
        public void GetBucketSlot(BucketSlotChangedEventHandler onBucketSlotCallback)
        {
            this.GetBucketSlot(Guid.Empty.ToString(), onBucketSlotCallback);
        }
        /// <summary>
        /// The code goes in the query string of a POST sent with no body; the parameterless
        /// overloads send Guid.Empty's string as the code.
        /// </summary>
        public virtual void GetBucketSlot(string code, BucketSlotChangedEventHandler onBucketSlotCallback)
        {
            if (null == this.StoreTask)
            {
                this.HandleError("Не указано задание");
                return;
            }

            var urlBuilder = new UrlBuilder(new string[] { this.BaseUrl, this.StoreTaskID, "bucket", "find" });
            urlBuilder.Append("code", code);
            // Assigning the slot also calls TaskStatusChanged, so a status in this response can
            // update StoreTaskStatus before the callback runs.
            this.BucketSlot = this.DataFetcher.Post<BucketSlot>(urlBuilder.ToString(), out resultInfo);
            onBucketSlotCallback?.Invoke(this.BucketSlot, this.resultInfo);
        }
       

        /// <summary>
        /// получить список продуктов
        /// </summary>
        public void GetOfferingsList()
        {
            this.GetOfferingsList(1);
        }
        public void GetOfferingsList(int page)
        {
            this.GetOfferingsList(page, 10);
        }
        /// <summary>
        /// Both checks must pass before any request is sent: a task to build the URL from, and a
        /// subscriber, because the page is delivered only through OnOfferingsListChanged.
        /// </summary>
        public virtual void GetOfferingsList(int page, int size)
        {
            if (null == this.StoreTask)
            {
                this.HandleError("Не указано задание");
                return;
            }

            if (null == this.OnOfferingsListChanged)
            {
                this.HandleError("OnOfferingsListChanged is not assigned");
                return;
            }

            var urlBuilder = new UrlBuilder(new string[] { this.BaseUrl, this.StoreTaskID, "offering" });
            urlBuilder.Append("page", page);
            urlBuilder.Append("size", size);
            this.OfferingsListChanged(this._dataFetcher.Get<List<O>>(urlBuilder.ToString(), out resultInfo), this.resultInfo);
        }
        /// <summary>
        /// получить продукт по ID
        /// </summary>
        public virtual void GetOfferingByID(string id)
        {
            this.GetOfferingByID(id, null);
        }

        public virtual void GetOfferingByID(string id, OfferingChangedEventHandler onOfferingCallback)
        {
            if (null == this.StoreTask)
            {
                this.HandleError("Не указано задание");
                return;
            }

            if (String.IsNullOrEmpty(id))
            {
                this.HandleError("Не указан номер задания!");
                return;
            }

            // The URL nests the offering under the current task: BaseUrl, task ID, "offering",
            // then the offering ID.
            var urlBuilder = new UrlBuilder(new string[] { this.BaseUrl, this.StoreTaskID, "offering", id });
            this.Offering = this.DataFetcher.Get<O>(urlBuilder.ToString(), out resultInfo);
            onOfferingCallback?.Invoke(this.Offering, this.resultInfo);
        }

        /// <summary>
        /// принять продукт
        /// </summary>
        public virtual ResultInfo AddOfferingToBucketSlot()
        {
            return AddOfferingToBucketSlot(null);
        }
        /// <summary>
        /// Returns null when the method stops locally (no task, no offering, or an exception) and
        /// resultInfo once the request completes, so callers must check for null before reading the
        /// result.
        /// </summary>
        public virtual ResultInfo AddOfferingToBucketSlot(Action<ResultInfo> onResultInfoCallback)
        {
            try
            {
                if (null == this.StoreTask)
                {
                    HandleError("Не указано задание");
                    return null;
                }

                if (null == this.Offering) {
                    HandleError("Отсутствует продукт!!!");
                    return null;
                }
                
                // BucketSlot must be loaded first; if it is null, reading its ID throws, and the
                // catch below reports that through OnError.
                var urlBuilder = new UrlBuilder(new string[] { this.BaseUrl, this.StoreTaskID, "bucket", this.BucketSlot.ID, "offering" });
                // The body is the current Offering serialized to JSON, with any fields the caller
                // changed on it.
                this.DataFetcher.Post(urlBuilder.ToString(), CompactJson.Converter.Serialize(Offering), out this.resultInfo);
                onResultInfoCallback?.Invoke(resultInfo);
                // The status is synced only on success; on failure the result goes to the caller
                // and the callback alone, and OnError is not raised.
                if (OperationResult.Ok == this.resultInfo.OperationResult)
                {
                    TaskStatusChanged();
                }

                return this.resultInfo;
            }
            catch (Exception e)
            {
                HandleError(e.Message);
                return null;
            }
        }

        public virtual ResultInfo GetOfferingWithAddToBucketSlot(string offeringBarcode)
        {
            return GetOfferingWithAddToBucketSlot(offeringBarcode, null);
        }

        /// <summary>
        /// Looks offerings up by barcode inside the current bucket slot and, depending on how many
        /// come back, sets Offering, clears it or hands the list on. It needs BucketSlot just as
        /// AddOfferingToBucketSlot does.
        /// </summary>
        public virtual ResultInfo GetOfferingWithAddToBucketSlot(string offeringBarcode, Action<ResultInfo> onResultInfoCallback)
        {
            try
            {
                if (null == this.StoreTask)
                {
                    HandleError("Не указано задание");
                    return null;
                }

                if (String.IsNullOrEmpty(offeringBarcode))
                {
                    this.HandleError("Не указан номер задания!");
                    return null;
                }

                var urlBuilder = new UrlBuilder(new string[] { this.BaseUrl, this.StoreTaskID, "bucket", this.BucketSlot.ID, "offering", "find" });
                urlBuilder.Append("offeringBarcode", offeringBarcode);
                // The current Offering is posted as the body alongside the barcode query, so the
                // previous selection is sent even though the lookup is by barcode.
                var offerings = this.DataFetcher.Post<List<O>>(urlBuilder.ToString(), CompactJson.Converter.Serialize(Offering), out resultInfo);
                // The callback runs before the error check, so it also sees failed results.
                onResultInfoCallback?.Invoke(resultInfo);
                // Only OperationResult.Error is handled here; any other non-Ok result falls
                // through to the match handling below.
                if (OperationResult.Error == this.resultInfo.OperationResult)
                {
                    this.HandleError(this.resultInfo.Message);
                    return this.resultInfo;
                }


                // Null or an empty list means nothing matched: the offering is cleared and the task
                // status is refreshed from the server.
                if (null == offerings || 0 == offerings.Count)
                {
                    this.Offering = default(O);
                    TaskStatusChanged();
                    return resultInfo; 
                }
                // A single match is selected directly; several matches go to
                // OnOfferingsListChanged so the user can pick.
                if (1 == offerings.Count)
                {
                    this.Offering = offerings[0];
                    return resultInfo;
                }

                // Offering keeps its previous value in this case; if nothing subscribes to
                // OnOfferingsListChanged, the matches are dropped.
                this.OnOfferingsListChanged?.Invoke(offerings, resultInfo);
                return resultInfo;
            }
            catch (Exception e)
            {
                HandleError(e.Message);
                return null;
            }
        }
        
        /// <summary>
        /// C# allows only the declaring class to raise an event, so subclasses use this wrapper to
        /// raise OnOfferingsListChanged.
        /// </summary>
        protected void OfferingsListChanged(List<O> offerings, ResultInfo resultInfo)
        {
            this.OnOfferingsListChanged?.Invoke(offerings, resultInfo);
        }
        /// <summary>
        /// With no OnError subscriber the message is dropped.
        /// </summary>
        public void HandleError(string message)
        {
            this.OnError?.Invoke(message);
        }
        /// <summary>
        /// Copies the status from resultInfo into StoreTask only when it differs and is not
        /// sts_Undefined. Example: stored sts_Undefined and response sts_Undefined do nothing, and
        /// a response of sts_Undefined never overwrites a stored status. A defined status that
        /// differs is written through the reflected setter and then raised with
        /// OnTaskStatusChanged.
        /// </summary>
        protected void TaskStatusChanged()
        {
            if (null == this.StoreTask)
            {
                return;
            }

            // Reads resultInfo, so a request must already have run whenever StoreTask is set.
            if (!this.StoreTaskStatus.Equals(this.resultInfo.TaskStatus) && TaskStatus.sts_Undefined != this.resultInfo.TaskStatus)
            {
                this.StoreTaskStatus = this.resultInfo.TaskStatus;
                OnTaskStatusChanged?.Invoke(this.resultInfo.TaskStatus, this.resultInfo);
            }
        }

        public List<OfferingCode> SaveOfferingBarcodes(string offeringId, List<DradeZa.v1.Models.BarcodeEditor.PayloadBarcode> barcodes)
        {
            return SaveOfferingBarcodes(offeringId, barcodes, null);
        }
        /// <summary>
        /// Needs no loaded task, and BucketSlot is left alone, but the call still overwrites the
        /// shared resultInfo.
        /// </summary>
        public virtual List<OfferingCode> SaveOfferingBarcodes(string offeringId, List<DradeZa.v1.Models.BarcodeEditor.PayloadBarcode> barcodes, Action<ResultInfo> onResultInfoCallback)
        {
            // This path is absolute and ignores BaseUrl.
            var urlBuilder = new UrlBuilder(new[] { "/api/v2/common/offering", offeringId, "barcode/bulkedit" });
            var barcodeList = DataFetcher.Post<List<OfferingCode>>(urlBuilder.ToString(), CompactJson.Converter.Serialize(barcodes), out this.resultInfo);
            onResultInfoCallback?.Invoke(resultInfo);
            // A null or empty response becomes a new empty list, so callers can iterate the result
            // without checking for null.
            return null != barcodeList && barcodeList.Count > 0? barcodeList : new List<OfferingCode>();
        }

        /// <summary>
        /// Does nothing in this class; derived processors can override it.
        /// </summary>
        public virtual void Destroy()
        {

        }

    }
}
