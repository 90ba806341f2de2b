/*
 * Generic client for a store-task workflow over task type T and offering type O. A caller first
 * loads a task into StoreTask. Most later calls read that task's ID by reflection to build request
 * paths under BaseUrl: a bucket slot is assigned, then offerings are fetched and posted into it.
 * StoreTask, BucketSlot, SourceSlot and Offering are shared state whose setters raise change
 * events. DataFetcher's pending and error events are forwarded to OnPending and OnError. The guard
 * helpers both test state and report an error, so a failed precondition yields an OnError message
 * and an empty result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DradeZa.v3.Models;

namespace DradeZa.v3
{
  /// <summary>
  /// T must expose public fields named ID and Status, because StoreTaskID and StoreTaskStatus read
  /// them by reflection and call members on the result; O is only passed through to requests and
  /// events.
  /// </summary>
  public class TaskProcessor<T, O>
  {
    #region Events handlers

    public event Action<string> OnError;
    public event Action<bool> OnPending;
    public event Action<List<T>> OnTasksList;
    public event Action<List<O>> OnOfferingsList;
    public event Action<T> OnStoreTaskChanged;
    public event Action<DradeZa.v3.Models.BucketSlot> OnBucketSlotChanged;
    public event Action<O> OnOfferingChanged;
    public event Action<BaseSlot> OnSourceSlotChanged;

    #endregion

    #region Public Props

    public string BaseUrl { get { return _baseUrl; } set { _baseUrl = value; } }
    private DataFetcher _dataFetcher = new DataFetcher();
    public DataFetcher DataFetcher { get { return _dataFetcher; } }
    private Scanner _scanner = new Scanner();
    public Scanner Scanner { get { return _scanner; } }
    /// <summary>
    /// Mirrors the fetcher's pending flag; the same changes are also pushed through OnPending.
    /// </summary>
    public bool Pending { get { return _dataFetcher.Pending; } }

    /// <summary>
    /// With no task loaded it returns the empty Guid as text, so path building gets a fixed value
    /// instead of null; otherwise it reads T's public ID field by reflection and calls ToString on
    /// it.
    /// </summary>
    public string StoreTaskID
    {
      get { if (StoreTask == null) { return global::System.Guid.Empty.ToString(); }
        else { return StoreTask.GetType().GetField("ID").GetValue(StoreTask).ToString(); } }
    }

    /// <summary>
    /// The getter returns sts_Undefined when no task is loaded and otherwise casts T's Status field
    /// to TaskStatus; the setter writes that field by reflection into the current task object.
    /// </summary>
    public TaskStatus StoreTaskStatus
    {
      get { if (this.StoreTask == null) {  return TaskStatus.sts_Undefined; }
      else { return (TaskStatus)StoreTask.GetType().GetField("Status").GetValue(StoreTask); } }
      set { this.StoreTask.GetType().GetField("Status").SetValue(StoreTask, value); }
    }

    private T _storeTask;
    public T StoreTask
    {
      get { return _storeTask; }
      set
      {
        // The comparison runs before assignment so that OnStoreTaskChanged fires only when the new
        // value differs by the static object.Equals, which defers to T's own Equals.
        var changed = !Equals(_storeTask, value);
        _storeTask = value;
        if (changed && OnStoreTaskChanged != null) { OnStoreTaskChanged(_storeTask); }
      }
    }

    private BucketSlot _bucketSlot;
    public BucketSlot BucketSlot
    {
      get { return _bucketSlot; }
      set
      {
        // Unlike StoreTask, this setter raises OnBucketSlotChanged on every assignment, including
        // the same slot again or null.
        _bucketSlot = value;
        if (OnBucketSlotChanged != null) { OnBucketSlotChanged(_bucketSlot); }
      }
    }
    private BaseSlot _sourceSlot;
    public BaseSlot SourceSlot
    {
      get { return _sourceSlot; }
      set
      {
        // Like BucketSlot, every assignment raises the change event, with no equality check.
        _sourceSlot = value;
        if (OnSourceSlotChanged != null) { OnSourceSlotChanged(_sourceSlot); }
      }
    }
    private BaseSlot _customerSlot;
    /// <summary>
    /// Plain holder; setting it raises no event.
    /// </summary>
    public BaseSlot CustomerSlot { get { return _customerSlot; } set { _customerSlot = value; } }


    private O _offering;
    public O Offering
    {
      get { return _offering; }
      set
      {
        // The event is skipped only when both the old and the new value are null; any other
        // assignment, even the same non-null offering again, raises OnOfferingChanged.
        if (_offering == null && value == null) { return; }
        _offering = value;
        if (OnOfferingChanged != null) { OnOfferingChanged(_offering); }
      }
    }
    #endregion

    #region Protected props
    /// <summary>
    /// Page size used by overloads that take none; GetOfferingsList also falls back to it when
    /// given a size of zero or less.
    /// </summary>
    protected int DefaultPageSize = 10;
    #endregion

    #region Private Props
    private string _baseUrl = "";
    #endregion

    #region Constructors
    public TaskProcessor() {
      // The forwarding handlers are attached once per instance, so subscribers to this class's
      // OnPending and OnError hear fetcher events without holding the fetcher.
      this.DataFetcher.OnPending += ((bool status) =>
      {
        if (OnPending != null) { OnPending(status); }
      });
      this.DataFetcher.OnError += ((string message) =>
      {
        if (OnError != null) { OnError(message); }
      });
    }
    #endregion

    #region Public Methods
    #region StoreTask methods
    /// <summary>
    /// Загрузка списка заданий (первая страница)
    /// </summary>
    /// <returns></returns>
    public virtual List<T> GetTasksList() { return GetTasksList(1, DefaultPageSize, string.Empty, null); }
    /// <summary>
    /// Загрузка списка заданий по ключу поиска (первая страница)
    /// </summary>
    /// <param name="search">Ключ поиска</param>
    /// <returns></returns>
    public virtual List<T> GetTasksList(string search) { return GetTasksList(1, DefaultPageSize, search, null); }
    /// <summary>
    /// Загрузка списка заданий
    /// </summary>
    /// <param name="page">Страница с заданиями</param>
    /// <returns></returns>
    public virtual List<T> GetTasksList(int page) { return GetTasksList(page, DefaultPageSize, string.Empty, null); }
    /// <summary>
    /// Загрузка списка заданий по ключу поиска
    /// </summary>
    /// <param name="page">Страница с заданиями</param>
    /// <param name="search">Ключ поиска</param>
    /// <returns></returns>
    public virtual List<T> GetTasksList(int page, string search) { return GetTasksList(page, DefaultPageSize, search, null); }
    /// <summary>
    /// Загрузка списка заданий
    /// </summary>
    /// <param name="page">Страница с заданиями</param>
    /// <param name="size">Количество заданий на странице</param>
    /// <returns></returns>
    public virtual List<T> GetTasksList(int page, int size) { return GetTasksList(page, size, string.Empty, null); }
    /// <summary>
    /// Загрузка списка заданий по ключу поиска
    /// </summary>
    /// <param name="page">Страница с заданиями</param>
    /// <param name="size">Количество заданий на странице</param>
    /// <param name="search">Ключ поиска</param>
    /// <returns></returns>
    public virtual List<T> GetTasksList(int page, int size, string search) { return GetTasksList(page, size, search, null); }
    /// <summary>
    /// Загрузка списка заданий
    /// </summary>
    /// <param name="page">Получаемая страница заданий</param>
    /// <param name="callback">Функция обработки получения внутренних рез-тов обработки</param>
    /// <returns></returns>
    public virtual List<T> GetTasksList(int page, Action<List<T>> callback) { return GetTasksList(page, DefaultPageSize, string.Empty, callback); }
    /// <summary>
    /// Загрузка списка заданий по ключу поиска
    /// </summary>
    /// <param name="page">Страница с заданиями</param>
    /// <param name="search">Ключ поиска</param>
    /// <param name="callback">Функция обработки получения внутренних рез-тов обработки</param>
    /// <returns></returns>
    public virtual List<T> GetTasksList(int page, string search, Action<List<T>> callback) { return GetTasksList(page, DefaultPageSize, search, callback); }
    /// <summary>
    /// Загрузка списка заданий
    /// </summary>
    /// <param name="page">Страница с заданиями</param>
    /// <param name="size">Количество заданий на странице</param>
    /// <param name="callback">Функция обработки получения внутренних рез-тов обработки</param>
    /// <returns></returns>
    public virtual List<T> GetTasksList(int page, int size, Action<List<T>> callback) { return GetTasksList(page, size, string.Empty, callback); }
    /// <summary>
    /// Загрузка списка заданий по ключу поиска
    /// </summary>
    /// <param name="page">Страница с заданиями</param>
    /// <param name="size">Количество заданий на странице</param>
    /// <param name="search">Ключ поиска</param>
    /// <param name="callback">Функция обработки получения внутренних рез-тов обработки</param>
    /// <returns></returns>
    public virtual List<T> GetTasksList(int page, int size, string search, Action<List<T>> callback) {
      // Page and size are sent as given with no range check, and search is added only when
      // non-empty. This call needs no loaded task and does not change StoreTask. The callback runs
      // before OnTasksList, and both get the same response object.
      UrlBuilder _url = new UrlBuilder(BaseUrl);
      _url.Append("page", page);
      _url.Append("size", size);
      if (!string.IsNullOrEmpty(search)) { _url.Append("search", search); }
      var response = DataFetcher.Get<List<T>>(_url.ToString());
      if (callback != null) { callback(response); }
      if (OnTasksList != null) { OnTasksList(response); }
      return response;
    }

    /// <summary>
    /// Получение задания
    /// </summary>
    /// <returns></returns>
    public virtual T GetTaskByID() { return GetTaskByID(global::System.Guid.Empty.ToString()); }
    /// <summary>
    /// Получение задания
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public virtual T GetTaskByID(string id) { return GetTaskByID(id, "", null); }
    /// <summary>
    /// Получение задания
    /// </summary>
    /// <param name="id"></param>
    /// <param name="number"></param>
    /// <returns></returns>
    public virtual T GetTaskByID(string id, string number) { return GetTaskByID(id, number, null); }
    /// <summary>
    /// Получение задания
    /// </summary>
    /// <param name="id"></param>
    /// <param name="callback"></param>
    /// <returns></returns>
    public virtual T GetTaskByID(string id, Action<T> callback) { return GetTaskByID(id, "", callback); }
    /// <summary>
    /// Получение задания
    /// </summary>
    /// <param name="number"></param>
    /// <returns></returns>
    public virtual T GetTaskByNumber(string number) { return GetTaskByID(global::System.Guid.Empty.ToString(), number, null); }
    /// <summary>
    /// Получение задания
    /// </summary>
    /// <param name="id"></param>
    /// <param name="number"></param>
    /// <param name="callback"></param>
    /// <returns></returns>
    public virtual T GetTaskByID(string id, string number, Action<T> callback) {
      // Loading is refused while a task is held: IsTaskAssigned reports TaskIsAssigned and
      // default(T) is returned. StoreTask must be cleared before another task can be fetched.
      if (IsTaskAssigned()) { return default(T); }
      // The empty-Guid text used by GetTaskByNumber and the parameterless overload passes this
      // check, because only null or empty text is rejected.
      if (string.IsNullOrEmpty(id)) { HandleError(Properties.Resources.TaskIdIsEmpty); return default(T); }
      // The ID becomes a path segment under BaseUrl and the number, if given, a query parameter,
      // so a number lookup requests the empty-Guid path with number attached.
      UrlBuilder _url = new UrlBuilder(BaseUrl, id);
      if (!string.IsNullOrEmpty(number)) { _url.Append("number", number); }
      // Assigning through the property raises OnStoreTaskChanged when the result differs; the
      // callback and the return value then read the stored task.
      StoreTask = DataFetcher.Get<T>(_url);
      if (callback != null) { callback(StoreTask); }
      return StoreTask;
    }
    #endregion
    #region Bucket methods
    /// <summary>
    /// Выделяет корзину под задание
    /// </summary>
    /// <returns>Возвращает корзину</returns>
    public BucketSlot AssignBucketSlot() { return AssignBucketSlot("", null); }
    /// <summary>
    /// Выделяет корзину под задание
    /// </summary>
    /// <param name="code">Код корзины</param>
    /// <returns>Возвращает корзину</returns>
    public BucketSlot AssignBucketSlot(string code) { return AssignBucketSlot(code, null); }
    /// <summary>
    /// Выделяет корзину под задание
    /// </summary>
    /// <param name="callback">Обратный вызов с рез-м обработки</param>
    /// <returns>Возвращает корзину</returns>
    public BucketSlot AssignBucketSlot(Action<TaskStatus> callback) { return AssignBucketSlot("", callback); }
    /// <summary>
    /// Выделяет корзину под задание
    /// </summary>
    /// <param name="code">Код корзины</param>
    /// <param name="callback">Обратный вызов с рез-м обработки</param>
    /// <returns>Возвращает корзину</returns>
    public BucketSlot AssignBucketSlot(string code, Action<TaskStatus> callback) {
      // Requires a loaded task; without one, IsTaskUnassigned reports the error and null is
      // returned with BucketSlot left as it was.
      if (IsTaskUnassigned()) { return null; }
      // The path is BaseUrl, the task ID, then the bucket/assign segment; a code is added as a
      // query parameter only when non-empty.
      UrlBuilder _url = new UrlBuilder(BaseUrl, StoreTaskID, "bucket/assign");
      if (!string.IsNullOrEmpty(code)) { _url.Append("code", code); }
      var response = DataFetcher.Post<BucketSlotResponse>(_url);
      // A null response clears BucketSlot, which raises OnBucketSlotChanged with null, and the
      // callback is not called.
      if (response == null) { BucketSlot = null; return BucketSlot; }
      
      // Otherwise the response's slot becomes current, and the callback gets the response's status
      // rather than the slot.
      BucketSlot = response.Slot;
      if (callback != null) { callback(response.Status); }
      return BucketSlot;
    }

    /// <summary>
    /// The parameterless and Guid overloads send the empty Guid's text or the given Guid's text as
    /// the code parameter.
    /// </summary>
    [Obsolete("will be removed")]
    public virtual void GetBucketSlot() { GetBucketSlot(global::System.Guid.Empty); }
    [Obsolete("will be removed")]
    public virtual void GetBucketSlot(Guid id) { GetBucketSlot(id.ToString(), null); }
    [Obsolete("will be removed")]
    public virtual void GetBucketSlot(string code) { GetBucketSlot(code, null); }
    [Obsolete("will be removed")]
    public virtual void GetBucketSlot(Action<BucketSlot> callback) { GetBucketSlot(global::System.Guid.Empty.ToString(), callback); }
    [Obsolete("will be removed")]
    public virtual void GetBucketSlot(string code, Action<BucketSlot> callback) {
      if (IsTaskUnassigned()) { HandleError(Properties.Resources.TaskIsNotDefined); return; }
      UrlBuilder _url = new UrlBuilder(BaseUrl, StoreTaskID, "bucket", "find");
      // Unlike AssignBucketSlot, code is appended even when empty. The POST result then replaces
      // BucketSlot on every path, so a null result clears it and still reaches the callback.
      _url.Append("code", code);
      BucketSlot = DataFetcher.Post<BucketSlot>(_url.ToString());
      if (callback != null) { callback(BucketSlot); }
    }
    #endregion
    #region BucketSlot methods
    #endregion
    #region Offering methods
    /// <summary>
    /// These three overloads discard the list; use the three-argument form or OnOfferingsList to
    /// receive it.
    /// </summary>
    public virtual void GetOfferingsList() { GetOfferingsList(1); }
    public virtual void GetOfferingsList(int page) { GetOfferingsList(page, DefaultPageSize); }
    public virtual void GetOfferingsList(int page, int size) { GetOfferingsList(page, size, null); }
    public virtual List<O> GetOfferingsList(int page, int size, Action<List<O>> callback) {
      // A missing task gives two OnError messages: the resource text from IsTaskUnassigned, then
      // this one.
      if (IsTaskUnassigned()) { HandleError("Не указано задание"); return null; }
      UrlBuilder _url = new UrlBuilder(BaseUrl, StoreTaskID, "offering");
      _url.Append("page", page);
      // A size of zero or less falls back to DefaultPageSize: size 0 sends size 10 unless a
      // subclass changes the default. Page is sent as given.
      _url.Append("size", size <= 0 ? DefaultPageSize : size);
      var response = DataFetcher.Get<List<O>>(_url.ToString());
      if (callback != null) { callback(response); }
      if (OnOfferingsList != null) { OnOfferingsList(response); }
      return response;
    }

    /// <summary>
    /// The void overload leaves the result reachable through Offering and OnOfferingChanged.
    /// </summary>
    public virtual void GetOfferingByID(string id) { GetOfferingByID(id, null); }
    public virtual O GetOfferingByID(string id, Action<O> callback) {
      if (IsTaskUnassigned()) { HandleError("Не указано задание"); return default(O); }
      if (string.IsNullOrEmpty(id)) { HandleError("Не указан номер задания!"); return default(O); }
      // The path is BaseUrl, the task ID, the offering segment, then the given id.
      UrlBuilder _url = new UrlBuilder(BaseUrl, StoreTaskID, "offering", id);
      // Setting Offering raises OnOfferingChanged unless both the previous value and the result
      // are null.
      Offering = DataFetcher.Get<O>(_url.ToString());
      if (callback != null) { callback(Offering); }
      return Offering;
    }

    public virtual bool AddOfferingToBucketSlot() { return AddOfferingToBucketSlot(null); }
    /// <summary>
    /// The guards run in the order task, bucket, offering. Each one reports its own resource
    /// message before this method adds another and returns false. The POST sends the current
    /// Offering as the body to the current bucket slot's offering path. Any exception becomes an
    /// OnError message and false.
    /// </summary>
    public virtual bool AddOfferingToBucketSlot(Action<bool> callback) {
      try
      {
        if (IsTaskUnassigned()) { HandleError("Не указано задание"); return false; }
        if (BucketIsNotAssigned()) { HandleError("Корзина не указана"); return false; }
        if (OfferingIsNotAssigned()) { HandleError("Отсутствует продукт!!!"); return false; }
        UrlBuilder _url = new UrlBuilder(BaseUrl, StoreTaskID, "bucket", BucketSlot.ID, "offering");
        var result = DataFetcher.Post<bool>(_url, Offering);
        if (callback != null) { callback(result); }
        return result;

      } catch (Exception e)
      {
        HandleError(e.Message);
        return false;
      }

    }

    /// <summary>
    /// Функция создания загрузки продуктов из задания в корзину
    /// </summary>
    /// <param name="offeringBarcode">Глобальный штрих-код продукта</param>
    /// <returns></returns>
    public virtual List<O> GetOfferingWithAddToBucketSlot(string offeringBarcode) { return GetOfferingWithAddToBucketSlot(offeringBarcode, null); }
    public virtual List<O> GetOfferingWithAddToBucketSlot(string offeringBarcode, Action<List<O>> callback)
    {
      try
      {
        // Checks StoreTask directly instead of through IsTaskUnassigned, so a missing task gives
        // only this one message.
        if (StoreTask == null) { HandleError("Не указано задание"); return null; }
        if (string.IsNullOrEmpty(offeringBarcode)) { HandleError("Не указан номер задания!"); return null; }
        // The request goes to the current bucket slot's offering/find path with the barcode as a
        // query parameter and the current Offering as the body; the reply is a list of O.
        UrlBuilder _url = new UrlBuilder(BaseUrl, StoreTaskID, "bucket", BucketSlot.ID, "offering", "find");
        _url.Append("offeringBarcode", offeringBarcode);
        var result = DataFetcher.Post<List<O>>(_url.ToString(), Offering);
        if (callback != null) { callback(result); }
        return result;

      }
      catch (Exception e)
      {
        HandleError(e.Message);
        return null;
      }
    }
    #endregion
    #region Common methods

    /// <summary>
    /// Every guard helper reports through here; when OnError has no subscribers, the message is
    /// dropped.
    /// </summary>
    public void HandleError(string message)
    {
      if (OnError != null) { OnError(message); }
    }
    #endregion
    #endregion

    #region Common methods
    #endregion
    #region Virtual Methods

    public virtual List<OfferingCode> SaveOfferingBarcodes(string offeringId, List<DradeZa.v3.Models.BarcodeEditor.BarcodeDto> barcodes)
    {
      // Uses a fixed /api/v3/offering path instead of BaseUrl and needs no loaded task.
      var uri = new UrlBuilder("/api/v3/offering", offeringId, "barcode/bulkedit");
      // SelectedPrinter wins when set, otherwise DefaultPrinter is used; if both are empty, no
      // printer parameter is sent.
      string printerName = String.IsNullOrEmpty(Settings.SelectedPrinter) ? Settings.DefaultPrinter : Settings.SelectedPrinter;
      if (!String.IsNullOrEmpty(printerName)) { uri.Append("printer", printerName); }
      var url = uri.ToString();
      // The barcode list is posted as the body, and the offering codes in the reply are returned.
      var result = DataFetcher.Post<List<OfferingCode>>(url, barcodes);
      return result;
    }

    public virtual List<string> GetPrinters()
    {
      // Fixed path independent of BaseUrl and of any loaded task.
      var url = new UrlBuilder("/api/v3/printer").ToString();
      var result = DataFetcher.Get<List<string>>(url);
      return result;
    }

    public virtual bool PrintLabel(string offeringId, string barcodeId)
    {
      // Prints a single label.
      return PrintLabel(offeringId, barcodeId, 1);
    }

    public virtual bool PrintLabel(string offeringId, string barcodeId, int count)
    {
      var uri = new UrlBuilder("/api/v3/printer/print/offering", offeringId, "barcode", barcodeId, "print");
      // count is appended without a range check.
      uri.Append("count", count);
      var result = DataFetcher.Post<bool>(uri);
      return result;
    }

    /// <summary>
    /// Empty hook for subclasses; it detaches nothing, so the handlers added in the constructor
    /// stay on DataFetcher.
    /// </summary>
    public virtual void Destroy() {
    }

    #endregion
    #region Common Methods
    /// <summary>
    /// Each guard both tests and reports: it raises OnError when the state the caller wants to
    /// avoid holds, so even a call made only to read state sends a message. IsTaskAssigned reports
    /// when a task is present; IsTaskUnassigned reports when it is absent.
    /// </summary>
    public virtual bool IsTaskAssigned() {
      if (StoreTask != null) { HandleError(Properties.Resources.TaskIsAssigned); }
      return StoreTask != null;
    }
    public virtual bool IsTaskUnassigned() {
      if (StoreTask == null) { HandleError(Properties.Resources.TaskIsNotDefined); }
      return StoreTask == null;
    }
    /// <summary>
    /// BucketAssigned and BucketIsNotAssigned both report BucketIsNotDefined when the slot is null,
    /// whichever one is called.
    /// </summary>
    public virtual bool BucketAssigned() {
      if (BucketSlot == null) { HandleError(Properties.Resources.BucketIsNotDefined); }
      return BucketSlot != null;
    }
    public virtual bool BucketIsNotAssigned() {
      if (BucketSlot == null) { HandleError(Properties.Resources.BucketIsNotDefined); }
      return BucketSlot == null;
    }
    /// <summary>
    /// Same pair for Offering, reporting OfferingIsNotDefined on null; for a value-type O the null
    /// test is always false, so neither guard reports.
    /// </summary>
    public virtual bool OfferingAssigned() {
      if (Offering == null) { HandleError(Properties.Resources.OfferingIsNotDefined); }
      return Offering != null;
    }
    public virtual bool OfferingIsNotAssigned() {
      if (Offering == null) { HandleError(Properties.Resources.OfferingIsNotDefined); }
      return Offering == null;
    }
    #endregion
  }
}
