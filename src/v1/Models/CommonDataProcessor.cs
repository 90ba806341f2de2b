/*
 * Base for v1 processors. It owns one DataFetcher and one Scanner, forwards string errors and the
 * fetcher's processing state as events, and holds a base URL and the last result for subclasses.
 */
namespace DradeZa.v1.Models
{
    public class CommonDataProcessor
    {
        public delegate void OnErrorEventHandler(string message);

        public event OnErrorEventHandler OnError;

        public void HandleError(string message)
        {
            OnError?.Invoke(message);
        }

        public delegate void OnDataProcessingEventHandler(bool active);

        public event OnDataProcessingEventHandler OnDataProcessing;

        private DataFetcher _dataFetcher = new DataFetcher();
        /// <summary>
        /// Constructing the processor also constructs a Scanner, which configures the device
        /// immediately.
        /// </summary>
        private Scanner _scanner = new Scanner();

        private string _baseUrl = "";

        public string BaseUrl { get => _baseUrl; set => _baseUrl = value; }

        public DataFetcher DataFetcher => _dataFetcher;

        public Scanner Scanner => _scanner;

        public bool DataProcessing => _dataFetcher.Processing;

        public ResultInfo resultInfo;

        public CommonDataProcessor()
        {
            DataFetcher.OnProcessing += (bool processing) =>
            {
                OnDataProcessing?.Invoke(processing);
            };
        }

        public virtual void Destroy()
        {
        }
    }
}
