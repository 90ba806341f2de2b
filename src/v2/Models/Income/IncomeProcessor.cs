/*
 * Runs income-task operations against a base URL that is read from the resources by default or
 * passed in. The URL for each call is built from the base URL, StoreTaskID and an action segment.
 * Every method first requires a selected StoreTask and turns failures into HandleError calls and
 * neutral return values. The execute and assign calls clear Offering and BucketSlot once the
 * server reports success.
 */
using System;

namespace DradeZa.v2.Models.Income
{
    public class IncomeProcessor : TaskProcessor<IncomeTask, IncomeOffering>
    {
        public IncomeProcessor()
        {
            BaseUrl = Properties.Resources.APIv2Income;
        }

        public IncomeProcessor(string baseUrl)
        {
            BaseUrl = baseUrl;
        }

        public double GetOnBucketSlotAmount()
        {
            double quantity;

            try
            {
                if (StoreTask == null)
                {
                    // With no task selected, an empty error is reported and 0 is returned, which
                    // matches a real zero amount.
                    HandleError("");
                    return 0;
                }
                else
                {
                    // Requests the "amount" segment under the task. Any exception is reported
                    // through HandleError and gives 0.
                    quantity = DataFetcher.Get<double>(new UrlBuilder(BaseUrl, StoreTaskID, "amount").ToString());
                }
            }
            catch (Exception ex)
            {
                HandleError(ex.Message);
                return 0;
            }

            return quantity;
        }

        public bool ExecuteIncome()
        {
            bool result = false;
            try
            {
                if (StoreTask == null)
                {
                    // With no selected task, this reports that no task is selected and returns
                    // false.
                    HandleError("Задание не выбрано");
                    return false;
                }
                else
                {
                    // Unlike the v1 processor, this call passes no resultInfo, so the server's
                    // status is not kept here.
                    result = DataFetcher.Post<bool>(new UrlBuilder(BaseUrl, StoreTaskID, "execute").ToString());
                    if (result)
                    {
                        // On success the offering and bucket slot are cleared so that the next
                        // selection starts empty. On false they are kept.
                        Offering = null;
                        BucketSlot = null;
                        return result;
                    }
                }
            }
            catch (Exception ex)
            {
                HandleError(ex.Message);
                return false;
            }
            return result;
        }

        /// <summary>
        /// Posts to "execute-next" and returns the server's string. Null means no task was
        /// selected, an exception occurred, or the server returned nothing.
        /// </summary>
        public string ExecuteIncomeNext()
        {
            string result = null;
            try
            {
                if (StoreTask == null)
                {
                    HandleError("Задание не выбрано");
                    return null;
                }
                else
                {
                    result = DataFetcher.Post<string>(new UrlBuilder(BaseUrl, StoreTaskID, "execute-next").ToString());
                    // Only a non-empty string counts as success and clears Offering and
                    // BucketSlot. An empty string is still returned as it is.
                    if (! string.IsNullOrEmpty(result))
                    {
                        Offering = null;
                        BucketSlot = null;
                        return result;
                    }
                }
            }
            catch (Exception ex)
            {
                HandleError(ex.Message);
                return null;
            }
            return result;
        }

        public bool AssignDeliveryDriver(string offeringMovementId, string driverCode)
        {
            bool result = false;
            try
            {
                if (StoreTask == null)
                {
                    HandleError("Задание не выбрано");
                    return false;
                }
                else
                {
                    // The movement ID and driver code are added to the URL through
                    // UrlBuilder.Append, and the POST body stays empty.
                    result = DataFetcher.Post<bool>(new UrlBuilder(BaseUrl, StoreTaskID, "assigndriver").Append("offeringMovementId", offeringMovementId).Append("driverCode", driverCode).ToString());
                    if (result)
                    {
                        Offering = null;
                        BucketSlot = null;
                        return result;
                    }
                }
            }
            catch (Exception ex)
            {
                HandleError(ex.Message);
                return false;
            }
            return result;
        }
    }
}
