/*
 * Looks up and creates cashflow records through requests built on BaseUrl and sent by the
 * inherited DataFetcher. Lookups go to the find endpoint, keyed by either store task number or
 * invoice number, and creation posts an invoice ID with an amount. Each operation has an overload
 * that passes a null callback. Empty input and any thrown exception are routed to HandleError and
 * yield null or false. An optional callback receives the inherited ResultInfo only when the
 * request returns without throwing.
 */
using System;
using CompactJson;

namespace DradeZa.v2.Models.Cashflow
{
    public class CashflowProcessor : CommonDataProcessor
    {
        public CashflowProcessor() : base()
        {
            // Default base path; every request URL in this class is built on it.
            BaseUrl = "/api/v2/cashflow";
        }

        /// <summary>
        /// Lets callers target another base path; nothing else differs from the default
        /// constructor.
        /// </summary>
        public CashflowProcessor(string baseUrl) : base()
        {
            BaseUrl = baseUrl;
        }

        public CashflowInitialData GetCashflowInfoByTaskNumber(string number)
        {
            return GetCashflowInfoByTaskNumber(number, null);
        }

        public CashflowInitialData GetCashflowInfoByTaskNumber(string number, Action<ResultInfo> onResultInfoCallback)
        {
            try
            {
                // A null or empty number is reported and returns null before any request is made.
                if (string.IsNullOrEmpty(number))
                {
                    HandleError("Не указан номер задания");

                    return null;
                }

                var url = new UrlBuilder(BaseUrl, "find");

                url.Append("storeTaskNumber", number);

                var invoice = DataFetcher.Get<CashflowInitialData>(url.ToString());

                if (onResultInfoCallback != null)
                {
                    onResultInfoCallback(ResultInfo);
                }

                return invoice;
            }
            catch (Exception ex)
            {
                // Exceptions from URL building or fetching are reduced to their message, and the
                // callback is skipped on this path.
                HandleError(ex.Message);

                return null;
            }
        }

        public CashflowInitialData GetCashflowInfoByInvoiceNumber(string number)
        {
            return GetCashflowInfoByInvoiceNumber(number, null);
        }

        public CashflowInitialData GetCashflowInfoByInvoiceNumber(string number, Action<ResultInfo> onResultInfoCallback)
        {
            try
            {
                if (string.IsNullOrEmpty(number))
                {
                    HandleError("Не указан номер счёта");

                    return null;
                }

                var url = new UrlBuilder(BaseUrl, "find");

                // Same find endpoint as the task-number lookup, but keyed by invoiceNumber instead
                // of storeTaskNumber.
                url.Append("invoiceNumber", number);

                var invoice = DataFetcher.Get<CashflowInitialData>(url.ToString());

                if (onResultInfoCallback != null)
                {
                    onResultInfoCallback(ResultInfo);
                }

                return invoice;
            }
            catch (Exception ex)
            {
                HandleError(ex.Message);

                return null;
            }
        }

        public bool CreateCashflowByInvoiceID(string invoiceID, double amount)
        {
            return CreateCashflowByInvoiceID(invoiceID, amount, null);
        }

        public bool CreateCashflowByInvoiceID(string invoiceID, double amount, Action<ResultInfo> onResultInfoCallback)
        {
            try
            {
                // Zero amount is rejected but negative amounts pass, so -150.0 would be posted as
                // is.
                if (string.IsNullOrEmpty(invoiceID) || amount == 0)
                {
                    HandleError("Ошибка данных для счета");

                    return false;
                }

                // Posts to BaseUrl itself, carrying invoice ID and amount as URL parameters; no
                // body is passed to Post.
                var url = new UrlBuilder(BaseUrl);

                url.Append("invoiceID", invoiceID);
                url.Append("amount", amount);

                var res = DataFetcher.Post<bool>(url.ToString());

                if (onResultInfoCallback != null)
                {
                    onResultInfoCallback(ResultInfo);
                }

                return res;
            }
            catch (Exception ex)
            {
                HandleError(ex.Message);

                return false;
            }
        }
    }
}
