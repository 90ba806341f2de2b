/*
 * Runs a client workflow against an HTTP API for a store task of type T and its offerings of type
 * O. Each request method builds a path under BaseUrl with UrlBuilder and calls the shared
 * DataFetcher. It stores the result in a property whose setter raises the matching event, then
 * passes the same ResultInfo to an optional per-call callback. ResultInfo and Message read the
 * fetcher's latest result, so they reflect whichever request ran last. Order matters: a task must
 * be loaded before bucket and offering calls, which put its ID in the path, and adding an offering
 * also needs BucketSlot and Offering set. Problems reach OnError through HandleError, and the
 * barcode and printer calls use fixed paths that ignore BaseUrl and the current task.
 */
using DradeZa.v2.Models;
using DradeZa.v2.Models.BarcodeEditor;
using System;
using System.Collections.Generic;

namespace DradeZa.v2
{
    /// <summary>
    /// T must expose public fields named ID and Status, with Status holding a TaskStatus, because
    /// StoreTaskID and StoreTaskStatus find them by name with reflection; O is only passed through
    /// to the fetcher and the events.
    /// </summary>
    public class TaskProcessor<T, O>
    {
        public delegate void StoreTaskListChangedEventHandler(List<T> storeTasks, ResultInfo resultInfo);

        public delegate void StoreTaskChangedEventHandler(T storeTask, ResultInfo resultInfo);

        public delegate void TaskStatusChangedEventHandler(TaskStatus taskStatus, ResultInfo resultInfo);

        public delegate void BucketSlotChangedEventHandler(BucketSlot bucketSlot, ResultInfo resultInfo);

        public delegate void OfferingChangedEventHandler(O offering, ResultInfo resultInfo);

        public delegate void OfferingsListChangedEventHandler(List<O> offerings, ResultInfo resultInfo);

        public delegate void BaseSlotChangedEventHandler(BaseSlot slot, ResultInfo resultInfo);

        /// <summary>
        /// SourceSlot is set locally, with no request behind it, so this handler carries no
        /// ResultInfo.
        /// </summary>
        public delegate void SourceSlotChangedEventHandler(BaseSlot sourceSlot);

        public delegate void BaseSlotsListChangedEventHandler(List<BaseSlot> slots, ResultInfo resultInfo);

        public delegate void OnErrorEventHandler(string message);

        public delegate void OnDataProcessingEventHandler(bool active);

        /// <summary>
        /// Backing field for StoreTask; write through the property so the change event fires.
        /// </summary>
        private T _storeTask;

        private BucketSlot _bucketSlot;

        private O _offering;

        public string BaseUrl
        {
            get
            {
                return _baseUrl;
            }
            set
            {
                _baseUrl = value;
            }
        }

        /// <summary>
        /// Reads through to the DataFetcher on every access, so it always holds the outcome of the
        /// most recent request, not one captured earlier.
        /// </summary>
        public ResultInfo ResultInfo => _dataFetcher.ResultInfo;

        public string Message
        {
            get
            {
                // Returns a fixed text instead of throwing when the fetcher has no ResultInfo yet.
                if (_dataFetcher.ResultInfo == null)
                {
                    return "ResultInfo is null";
                }
                return _dataFetcher.ResultInfo.Message;
            }
        }

        public event OfferingChangedEventHandler OnOfferingChanged;

        public event StoreTaskChangedEventHandler OnStoreTaskChanged;

        public event TaskStatusChangedEventHandler OnTaskStatusChanged;

        public event BucketSlotChangedEventHandler OnBucketSlotChanged;

        public event SourceSlotChangedEventHandler OnSourceSlotChanged;

        public event StoreTaskListChangedEventHandler OnStoreTaskListChanged;

        public event OfferingsListChangedEventHandler OnOfferingsListChanged;

        public event OnErrorEventHandler OnError;

        public event OnDataProcessingEventHandler OnDataProcessing;

        /// <summary>
        /// One fetcher serves every request; its ResultInfo and Processing flag back ResultInfo,
        /// Message and DataProcessing.
        /// </summary>
        private DataFetcher _dataFetcher = new DataFetcher();

        private Scanner _scanner = new Scanner();

        public DataFetcher DataFetcher => _dataFetcher;

        public Scanner Scanner => _scanner;

        public bool DataProcessing => _dataFetcher.Processing;

        /// <summary>
        /// With no task this yields Guid.Empty's text. Otherwise it reads a public field named ID
        /// by reflection, and GetField does not see properties. A T without that field makes
        /// GetField return null, and the GetValue call then throws a NullReferenceException.
        /// </summary>
        public string StoreTaskID
        {
            get
            {
                if (StoreTask == null)
                {
                    return Guid.Empty.ToString();
                }
                return StoreTask.GetType().GetField("ID").GetValue(StoreTask)
                    .ToString();
            }
        }

        /// <summary>
        /// Reads and writes the task's public Status field by reflection; with no task the getter
        /// returns sts_Undefined. The setter needs a task to be set; in this file only
        /// EmitTaskStatusChanged writes it, after checking StoreTask.
        /// </summary>
        public TaskStatus StoreTaskStatus
        {
            get
            {
                if (StoreTask == null)
                {
                    return TaskStatus.sts_Undefined;
                }
                return (TaskStatus)StoreTask.GetType().GetField("Status").GetValue(StoreTask);
            }
            set
            {
                StoreTask.GetType().GetField("Status").SetValue(StoreTask, value);
            }
        }

        public T StoreTask
        {
            get
            {
                return _storeTask;
            }
            set
            {
                // The two assignments work out to: no event when old and new are both null or
                // old.Equals(new), an event otherwise. Null to null gives true, then false. Null
                // to a task gives false, then the else sets true. A task to null gives true, then
                // the else keeps true. Two non-null tasks compare with Equals.
                bool changed = _storeTask != null || value == null;
                if (changed && (_storeTask == null || value != null))
                {
                    changed = _storeTask != null && value != null && !_storeTask.Equals(value);
                }
                else
                {
                    changed = true;
                }
                // The field is assigned before the event, so handlers that read StoreTask,
                // StoreTaskID or StoreTaskStatus see the new task.
                _storeTask = value;
                if (changed && OnStoreTaskChanged != null)
                {
                    OnStoreTaskChanged(_storeTask, ResultInfo);
                }
            }
        }

        public BucketSlot BucketSlot
        {
            get
            {
                return _bucketSlot;
            }
            set
            {
                _bucketSlot = value;
                // Raises OnBucketSlotChanged on every assignment, equal or not; GetBucketSlot
                // relies on the following status sync to apply the status returned with the
                // bucket.
                if (OnBucketSlotChanged != null)
                {
                    OnBucketSlotChanged(_bucketSlot, ResultInfo);
                }
                // Runs after the bucket event, so OnTaskStatusChanged handlers already see the new
                // BucketSlot.
                EmitTaskStatusChanged();
            }
        }

        public BaseSlot SourceSlot
        {
            get
            {
                return _sourceSlot;
            }
            set
            {
                // Raises OnSourceSlotChanged on every assignment, including null and repeats;
                // CustomerSlot below raises nothing.
                _sourceSlot = value;
                if (OnSourceSlotChanged != null)
                {
                    OnSourceSlotChanged(_sourceSlot);
                }
            }
        }

        public BaseSlot CustomerSlot
        {
            get
            {
                return _customerSlot;
            }
            set
            {
                _customerSlot = value;
            }
        }

        public O Offering
        {
            get
            {
                return _offering;
            }
            set
            {
                // Only a null-to-null assignment is skipped; assigning the same non-null offering
                // again still raises OnOfferingChanged.
                if (_offering == null && value == null)
                {
                    return;
                }
                _offering = value;
                if (OnOfferingChanged != null)
                {
                    OnOfferingChanged(_offering, ResultInfo);
                }
            }
        }

        /// <summary>
        /// Page size for the overloads that take none, and the fallback GetOfferingsList uses for
        /// zero or negative sizes; subclasses can change it.
        /// </summary>
        protected int DefaultPageSize = 10;

        private BaseSlot _sourceSlot;

        private BaseSlot _customerSlot;

        private string _baseUrl = "";

        /// <summary>
        /// Read from Settings on every access, so a printer change applies to the next label or
        /// barcode request.
        /// </summary>
        public string Printer => Settings.DefaultPrinter;

        public TaskProcessor()
        {
            // Relays the fetcher's processing flag to OnDataProcessing; the event is read at each
            // notification, so subscribers added after construction still receive it.
            _dataFetcher.OnProcessing += delegate (bool active)
            {
                if (OnDataProcessing != null)
                {
                    OnDataProcessing(active);
                }
            };
        }

        /// <summary>
        /// Every overload below funnels into the four-argument version, filling in page 1,
        /// DefaultPageSize, no search and no callback where these are omitted.
        /// </summary>
        public virtual void GetTasksList()
        {
            GetTasksList(1, DefaultPageSize, string.Empty, null);
        }

        public virtual void GetTasksList(string search)
        {
            GetTasksList(1, DefaultPageSize, search, null);
        }

        public virtual void GetTasksList(int page)
        {
            GetTasksList(page, DefaultPageSize, string.Empty, null);
        }

        public virtual void GetTasksList(int page, string search)
        {
            GetTasksList(page, DefaultPageSize, search, null);
        }

        public virtual void GetTasksList(int page, int size)
        {
            GetTasksList(page, size, string.Empty, null);
        }

        public virtual void GetTasksList(int page, int size, string search)
        {
            GetTasksList(page, size, search, null);
        }

        public virtual void GetTasksList(int page, StoreTaskListChangedEventHandler onStoreTasksCallback)
        {
            GetTasksList(page, DefaultPageSize, string.Empty, onStoreTasksCallback);
        }

        public virtual void GetTasksList(int page, string search, StoreTaskListChangedEventHandler onStoreTasksCallback)
        {
            GetTasksList(page, DefaultPageSize, search, onStoreTasksCallback);
        }

        public virtual void GetTasksList(int page, int size, StoreTaskListChangedEventHandler onStoreTasksCallback)
        {
            GetTasksList(page, size, string.Empty, onStoreTasksCallback);
        }

        public virtual void GetTasksList(int page, int size, string search, StoreTaskListChangedEventHandler onStoreTasksCallback)
        {
            // Page and size are always sent and search only when non-empty; e.g. GetTasksList(2)
            // sends page 2 and size 10 with no search.
            UrlBuilder urlBuilder = new UrlBuilder(new string[1]
            {
                BaseUrl
            });
            urlBuilder.Append("page", page);
            urlBuilder.Append("size", size);
            if (!string.IsNullOrEmpty(search))
            {
                urlBuilder.Append("search", search);
            }
            List<T> list = _dataFetcher.Get<List<T>>(urlBuilder.ToString());
            // The event and the per-call callback get the same list and ResultInfo, event first;
            // the list itself is not stored on the processor.
            if (OnStoreTaskListChanged != null)
            {
                OnStoreTaskListChanged(list, ResultInfo);
            }
            onStoreTasksCallback?.Invoke(list, ResultInfo);
        }

        public virtual void GetTaskByID()
        {
            GetTaskByID(Guid.Empty.ToString());
        }

        public virtual void GetTaskByID(string id)
        {
            GetTaskByID(id, null);
        }

        public virtual void GetTaskByID(string id, StoreTaskChangedEventHandler onStoreTaskCallback)
        {
            // An empty id is reported through OnError and no request is made, so StoreTask keeps
            // its previous value.
            if (string.IsNullOrEmpty(id))
            {
                HandleError("Не указан номер задания!");
                return;
            }
            UrlBuilder urlBuilder = new UrlBuilder(new string[2]
            {
                BaseUrl,
                id
            });
            // Assigning through StoreTask raises OnStoreTaskChanged under the setter's change
            // rules before the callback runs, and whatever Get returns replaces the current task.
            StoreTask = _dataFetcher.Get<T>(urlBuilder.ToString());
            onStoreTaskCallback?.Invoke(StoreTask, ResultInfo);
        }

        public virtual void GetTaskByCode()
        {
            GetTaskByCode(string.Empty, null);
        }

        public virtual void GetTaskByCode(string number)
        {
            GetTaskByCode(number, null);
        }

        public virtual void GetTaskByCode(StoreTaskChangedEventHandler onStoreTaskCallback)
        {
            GetTaskByCode(string.Empty, onStoreTaskCallback);
        }

        public virtual void GetTaskByCode(string number, StoreTaskChangedEventHandler onStoreTaskCallback)
        {
            if (string.IsNullOrEmpty(number))
            {
                HandleError("Не указан номер задания!");
                return;
            }
            // Looks the task up by number through the find path under BaseUrl; as in GetTaskByID,
            // the result replaces StoreTask and its event fires before the callback.
            UrlBuilder urlBuilder = new UrlBuilder(new string[2]
            {
                BaseUrl,
                "find"
            });
            urlBuilder.Append("number", number);
            StoreTask = _dataFetcher.Get<T>(urlBuilder.ToString());
            onStoreTaskCallback?.Invoke(StoreTask, ResultInfo);
        }

        public virtual void GetBucketSlot()
        {
            GetBucketSlot(Guid.Empty);
        }

        public virtual void GetBucketSlot(Guid id)
        {
            GetBucketSlot(id.ToString(), null);
        }

        public virtual void GetBucketSlot(string code)
        {
            GetBucketSlot(code, null);
        }

        public virtual void GetBucketSlot(BucketSlotChangedEventHandler onBucketSlotCallback)
        {
            GetBucketSlot(Guid.Empty.ToString(), onBucketSlotCallback);
        }

        public virtual void GetBucketSlot(string code, BucketSlotChangedEventHandler onBucketSlotCallback)
        {
            // The bucket lives under the current task, whose ID goes into the path. With no task,
            // OnError fires twice: once from TaskIsNotAssigned with the resource text, then with
            // the literal message.
            if (TaskIsNotAssigned())
            {
                HandleError("Не указано задание");
                return;
            }
            UrlBuilder urlBuilder = new UrlBuilder(new string[4]
            {
                BaseUrl,
                StoreTaskID,
                "bucket",
                "find"
            });
            urlBuilder.Append("code", code);
            // The lookup is sent as a POST without a body. Assigning BucketSlot raises
            // OnBucketSlotChanged and applies any task status from the response, all before the
            // callback.
            BucketSlot = _dataFetcher.Post<BucketSlot>(urlBuilder.ToString());
            onBucketSlotCallback?.Invoke(BucketSlot, ResultInfo);
        }

        public virtual void GetOfferingsList()
        {
            GetOfferingsList(1);
        }

        public virtual void GetOfferingsList(int page)
        {
            GetOfferingsList(page, DefaultPageSize);
        }

        public virtual void GetOfferingsList(int page, int size)
        {
            GetOfferingsList(page, size, null);
        }

        public virtual void GetOfferingsList(int page, int size, OfferingsListChangedEventHandler onOfferingsListCallback)
        {
            if (TaskIsNotAssigned())
            {
                HandleError("Не указано задание");
                return;
            }
            UrlBuilder urlBuilder = new UrlBuilder(new string[3]
            {
                BaseUrl,
                StoreTaskID,
                "offering"
            });
            urlBuilder.Append("page", page);
            // Zero or negative sizes fall back to DefaultPageSize, so size 0 is sent as 10; page
            // is passed unchanged.
            urlBuilder.Append("size", (size <= 0) ? DefaultPageSize : size);
            List<O> offerings = _dataFetcher.Get<List<O>>(urlBuilder.ToString());
            // Goes through the protected helper, then the callback; the list is not stored.
            EmitOfferingsListChanged(offerings, ResultInfo);
            onOfferingsListCallback?.Invoke(offerings, ResultInfo);
        }

        public virtual void GetOfferingByID(string id)
        {
            GetOfferingByID(id, null);
        }

        public virtual void GetOfferingByID(string id, OfferingChangedEventHandler onOfferingCallback)
        {
            if (TaskIsNotAssigned())
            {
                HandleError("Не указано задание");
                return;
            }
            // The task guard runs first, so with no task the id is never checked.
            if (string.IsNullOrEmpty(id))
            {
                HandleError("Не указан номер задания!");
                return;
            }
            UrlBuilder urlBuilder = new UrlBuilder(new string[4]
            {
                BaseUrl,
                StoreTaskID,
                "offering",
                id
            });
            // Setting Offering raises OnOfferingChanged unless both the old and the new value are
            // null.
            Offering = _dataFetcher.Get<O>(urlBuilder.ToString());
            onOfferingCallback?.Invoke(Offering, ResultInfo);
        }

        public virtual ResultInfo AddOfferingToBucketSlot()
        {
            return AddOfferingToBucketSlot(null);
        }

        public virtual ResultInfo AddOfferingToBucketSlot(Action<ResultInfo> onResultInfoCallback)
        {
            try
            {
                // Each check also reports its own resource message, so a missing task, bucket or
                // offering raises OnError twice before null is returned.
                if (TaskIsNotAssigned())
                {
                    HandleError("Не указано задание");
                    return null;
                }
                if (BucketIsNotAssigned())
                {
                    HandleError("Корзина не указана");
                    return null;
                }
                if (OfferingIsNotAssigned())
                {
                    HandleError("Отсутствует продукт!!!");
                    return null;
                }
                UrlBuilder urlBuilder = new UrlBuilder(new string[5]
                {
                    BaseUrl,
                    StoreTaskID,
                    "bucket",
                    BucketSlot.ID,
                    "offering"
                });
                // Posts the current Offering as the body to the bucket's offering path under the
                // task; the outcome is read from ResultInfo, not from a return value.
                _dataFetcher.Post(urlBuilder.ToString(), Offering);
                // The callback runs before the status sync, so it sees the task's status from
                // before this response.
                onResultInfoCallback?.Invoke(ResultInfo);
                // The task status is synced only when OperationResult equals its enum default; any
                // other result leaves the task untouched.
                if (ResultInfo.OperationResult == default(OperationResult))
                {
                    EmitTaskStatusChanged();
                }
                return ResultInfo;
            }
            catch (Exception ex)
            {
                // Any exception from building the path, the request or the callback is reported by
                // message and becomes a null return, the same value the guards return.
                HandleError(ex.Message);
                return null;
            }
        }

        public virtual ResultInfo GetOfferingWithAddToBucketSlot(string offeringBarcode)
        {
            return GetOfferingWithAddToBucketSlot(offeringBarcode, null);
        }

        public virtual ResultInfo GetOfferingWithAddToBucketSlot(string offeringBarcode, Action<ResultInfo> onResultInfoCallback)
        {
            try
            {
                // This checks StoreTask directly, so a missing task reports one error, not two.
                // BucketSlot is not checked, and with none set, reading BucketSlot.ID throws into
                // the catch below.
                if (StoreTask == null)
                {
                    HandleError("Не указано задание");
                    return null;
                }
                if (string.IsNullOrEmpty(offeringBarcode))
                {
                    HandleError("Не указан номер задания!");
                    return null;
                }
                UrlBuilder urlBuilder = new UrlBuilder(new string[6]
                {
                    BaseUrl,
                    StoreTaskID,
                    "bucket",
                    BucketSlot.ID,
                    "offering",
                    "find"
                });
                urlBuilder.Append("offeringBarcode", offeringBarcode);
                // Sends the barcode as a query parameter and the current Offering, which may be
                // null, as the body; the reply is a list of matching offerings.
                List<O> list = _dataFetcher.Post<List<O>>(urlBuilder.ToString(), Offering);
                // An error result is reported through OnError but still returned, so callers can
                // tell it apart from the null that exceptions and guards give.
                if (OperationResult.Error == ResultInfo.OperationResult)
                {
                    HandleError(ResultInfo.Message);
                    return ResultInfo;
                }
                // A null or empty list clears the current offering and syncs the task status from
                // the response.
                if (list == null || 0 == list.Count)
                {
                    Offering = default(O);
                    EmitTaskStatusChanged();
                    return ResultInfo;
                }
                // Exactly one match becomes the current offering and raises OnOfferingChanged; the
                // callback is not called on this path.
                if (1 == list.Count)
                {
                    Offering = list[0];
                    return ResultInfo;
                }
                // Several matches go to OnOfferingsListChanged subscribers and Offering is left
                // unchanged. The callback runs only when no one subscribes, e.g. three matches
                // with no subscriber reach the callback.
                if (OnOfferingsListChanged != null)
                {
                    OnOfferingsListChanged(list, ResultInfo);
                    return ResultInfo;
                }
                onResultInfoCallback?.Invoke(ResultInfo);
                return ResultInfo;
            }
            catch (Exception ex)
            {
                HandleError(ex.Message);
                return null;
            }
        }

        /// <summary>
        /// These helpers let subclasses raise the list events, since C# allows an event to be
        /// invoked only inside its declaring class.
        /// </summary>
        protected void EmitOfferingsListChanged(List<O> offerings, ResultInfo resultInfo)
        {
            if (OnOfferingsListChanged != null)
            {
                OnOfferingsListChanged(offerings, resultInfo);
            }
        }

        protected void EmitStoreTaskListChanged(List<T> tasks, ResultInfo resultInfo)
        {
            if (OnStoreTaskListChanged != null)
            {
                OnStoreTaskListChanged(tasks, resultInfo);
            }
        }

        public void HandleError(string message)
        {
            // With no OnError subscriber the message is dropped; every guard in the class reports
            // through here.
            if (OnError != null)
            {
                OnError(message);
            }
        }

        protected void EmitTaskStatusChanged()
        {
            // Exits when there is no task, when the task already has the response status, or when
            // the response status is the enum default, so a default status never overwrites the
            // task. E.g. a task at A with a response at B gets B written into its Status field and
            // raises OnTaskStatusChanged with B.
            if (StoreTask == null || StoreTaskStatus == ResultInfo.TaskStatus || ResultInfo.TaskStatus == default(TaskStatus))
            {
                return;
            }
            StoreTaskStatus = ResultInfo.TaskStatus;
            if (OnTaskStatusChanged != null)
            {
                OnTaskStatusChanged(ResultInfo.TaskStatus, ResultInfo);
            }
        }

        /// <summary>
        /// Расширенный метод для сохранения штрихкодов продукции
        /// </summary>
        public List<OfferingCode> SaveOfferingBarcodes(string offeringId, List<BarcodeDto> barcodes)
        {
            return SaveOfferingBarcodes(offeringId, barcodes, null);
        }

        /// <summary>
        /// Расширенный метод для сохранения штрихкодов продукции
        /// </summary>
        public virtual List<OfferingCode> SaveOfferingBarcodes(string offeringId, List<BarcodeDto> barcodes, Action<ResultInfo> onResultInfoCallback)
        {
            // Uses a fixed path rather than BaseUrl and needs no current task; the printer name is
            // added only when Settings has one.
            UrlBuilder urlBuilder = new UrlBuilder(new string[3]
            {
                "/api/v2/common/offering",
                offeringId,
                "barcode/bulkedit"
            });
            if (!string.IsNullOrEmpty(Printer))
            {
                urlBuilder.Append("printer", Printer);
            }
            string url = urlBuilder.ToString();
            // Posts the barcode list as the body and returns what the fetcher yields, after the
            // callback has seen ResultInfo.
            List<OfferingCode> result = _dataFetcher.Post<List<OfferingCode>>(url, barcodes);
            onResultInfoCallback?.Invoke(ResultInfo);
            return result;
        }

        public virtual List<string> GetPrinters(Action<ResultInfo> onResultInfoCallback)
        {
            // Fixed path independent of BaseUrl and the task; the names are returned after the
            // callback sees ResultInfo.
            UrlBuilder urlBuilder = new UrlBuilder(new string[1]
            {
                "/api/v2/common/printer"
            });
            string url = urlBuilder.ToString();
            List<string> result = _dataFetcher.Get<List<string>>(url);
            onResultInfoCallback?.Invoke(ResultInfo);
            return result;
        }

        public virtual bool PrintOfferingLabel(string offeringId, string barcodeId)
        {
            return PrintOfferingLabel(offeringId, barcodeId, 1, null);
        }

        public virtual bool PrintOfferingLabel(string offeringId, string barcodeId, Action<ResultInfo> onResultInfoCallback)
        {
            return PrintOfferingLabel(offeringId, barcodeId, 1, onResultInfoCallback);
        }

        public virtual bool PrintOfferingLabel(string offeringId, string barcodeId, int count, Action<ResultInfo> onResultInfoCallback)
        {
            // The count is sent as given, and the shorter overloads pass 1; the printer is added
            // as in SaveOfferingBarcodes.
            UrlBuilder urlBuilder = new UrlBuilder(new string[5]
            {
                "/api/v2/common/offering",
                offeringId,
                "barcode",
                barcodeId,
                "print"
            });
            urlBuilder.Append("count", count);
            if (!string.IsNullOrEmpty(Printer))
            {
                urlBuilder.Append("printer", Printer);
            }
            // The builder itself is passed rather than its string, with no body; the boolean comes
            // from the fetcher.
            bool result = _dataFetcher.Post<bool>(urlBuilder);
            onResultInfoCallback?.Invoke(ResultInfo);
            return result;
        }

        /// <summary>
        /// Empty here; subclasses may override it.
        /// </summary>
        public virtual void Destroy()
        {
        }

        public virtual bool TaskAssigned()
        {
            // Each Assigned and IsNotAssigned pair returns opposite values, but both report
            // through HandleError when the item is missing; callers that add their own message
            // raise OnError twice.
            if (StoreTask == null)
            {
                HandleError(Properties.Resources.TaskIsNotDefined);
            }
            return StoreTask != null;
        }

        public virtual bool TaskIsNotAssigned()
        {
            if (StoreTask == null)
            {
                HandleError(Properties.Resources.TaskIsNotDefined);
            }
            return StoreTask == null;
        }

        public virtual bool BucketAssigned()
        {
            if (BucketSlot == null)
            {
                HandleError(Properties.Resources.BucketIsNotDefined);
            }
            return BucketSlot != null;
        }

        public virtual bool BucketIsNotAssigned()
        {
            if (BucketSlot == null)
            {
                HandleError(Properties.Resources.BucketIsNotDefined);
            }
            return BucketSlot == null;
        }

        public virtual bool OfferingAssigned()
        {
            if (Offering == null)
            {
                HandleError(Properties.Resources.OfferingIsNotDefined);
            }
            return Offering != null;
        }

        public virtual bool OfferingIsNotAssigned()
        {
            if (Offering == null)
            {
                HandleError(Properties.Resources.OfferingIsNotDefined);
            }
            return Offering == null;
        }
    }
}
