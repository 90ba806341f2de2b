/*
 * Delivery calls built on CommonDataProcessor: a GET that looks up a delivery by store task number
 * and a POST that assigns a driver by store task ID. Each method rejects an empty argument through
 * HandleError and sends the argument as a query parameter under BaseUrl. It then hands the
 * fetcher's ResultInfo to an optional callback. Any exception becomes an OnError message with a
 * null or false result.
 */
using System;
using CompactJson;

namespace DradeZa.v2.Models.Delivery
{
  public class DeliveryProcessor : CommonDataProcessor
  {

    /// <summary>
    /// Default base path; the second constructor lets a caller point the same calls at another
    /// base.
    /// </summary>
    public DeliveryProcessor() { BaseUrl = "/api/v2/delivery"; }
    public DeliveryProcessor(string baseUrl) { BaseUrl = baseUrl; }
    
    public object GetDeliveryByTaskNumber(string number) { return GetDeliveryByTaskNumber(number, null); }
    public object GetDeliveryByTaskNumber(string number, Action<ResultInfo> onResultInfoCallback) {
      try {
        if (string.IsNullOrEmpty(number)) { HandleError("Не указан номер задания"); return null; }
        UrlBuilder _url = new UrlBuilder(BaseUrl, "find");
        _url.Append("storeTaskNumber", number);
        var result = DataFetcher.Get<object>(_url.ToString());
        // The callback runs only after the fetch returns without throwing, and it receives the
        // fetcher's ResultInfo for that call.
        if (onResultInfoCallback != null) { onResultInfoCallback(ResultInfo); }
        return result;

      }
      catch (Exception e) {
        HandleError(e.Message);
        return null;
      }
    }

    public bool AssignDriverByStoreTaskID(string storeTaskID) { return AssignDriverByStoreTaskID(storeTaskID, null); }
    public bool AssignDriverByStoreTaskID(string storeTaskID, Action<ResultInfo> onResultInfoCallback) {
      try {
        if (string.IsNullOrEmpty(storeTaskID)) { HandleError("Ошибка данных"); return false; }
        UrlBuilder _url = new UrlBuilder(BaseUrl, "assignDriver");
        _url.Append("storeTaskID", storeTaskID);
        var result = DataFetcher.Post<bool>(_url.ToString());
        if (onResultInfoCallback != null) { onResultInfoCallback(ResultInfo); }
        return result;

      }
      catch (Exception e) {
        HandleError(e.Message);
        return false;
      }
    }
  }
}
