/*
 * Base for processors that reach a server through one shared DataFetcher. The constructor
 * subscribes to the fetcher's OnProcessing event and passes each status on to OnDataProcessing.
 * HandleError raises OnError. Both events are skipped when nobody has subscribed. ResultInfo and
 * DataProcessing read straight from the fetcher, so they reflect its latest call. Subclasses set
 * BaseUrl and may override Destroy, which is empty here.
 */
namespace DradeZa.v2.Models
{
  public class CommonDataProcessor
  {
    #region Events handlers
    public delegate void OnDataProcessingEventHandler(bool status);
    public event OnDataProcessingEventHandler OnDataProcessing;

    public delegate void OnErrorEventHandler(string message);
    public event OnErrorEventHandler OnError;
    #endregion
    #region Public Props
    public string BaseUrl { get { return _baseUrl; } set { _baseUrl = value; } }
    public ResultInfo resultInfo;
    public ResultInfo ResultInfo { get { return _dataFetcher.ResultInfo; } }
    private DataFetcher _dataFetcher = new DataFetcher();
    public DataFetcher DataFetcher { get { return _dataFetcher; } }
    private Scanner _scanner = new Scanner();
    public Scanner Scanner { get { return _scanner; } }
    public bool DataProcessing { get { return _dataFetcher.Processing; } }
    #endregion
    #region Private Props
    private string _baseUrl = "";
    #endregion

    #region Constructors
    public CommonDataProcessor() {
      this.DataFetcher.OnProcessing += ((bool status) => {
        if (OnDataProcessing != null) { OnDataProcessing(status); }
      });
    }
    #endregion

    public void HandleError(string message) {
      if (OnError != null) { OnError(message); }
    }


    public virtual void Destroy() { }
  }
}
