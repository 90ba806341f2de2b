/*
 * Runs income-task operations against a server path; the default path is /api/v2/income. One
 * method asks for the amount on the bucket slot and another executes the selected task. Both check
 * that a StoreTask is selected and report problems through HandleError instead of throwing.
 */
using System;

namespace DradeZa.v1.Models.Income
{
    public class IncomeProcessor : TaskProcessor<IncomeTask, IncomeOffering>
    {
        public IncomeProcessor()
        {
            BaseUrl = "/api/v2/income";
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
                    // With no task selected, an empty error is reported and 0 is returned. This is
                    // the same value as a real zero amount.
                    HandleError("");
                    return 0;
                }
                else
                {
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
                    HandleError("Задание не выбрано");
                    return false;
                }
                else
                {
                    // The server's status is written into the resultInfo member. On true, the
                    // current Offering and BucketSlot are cleared so that the next pick starts
                    // empty.
                    result = DataFetcher.Post<bool>(new UrlBuilder(BaseUrl, StoreTaskID, "execute").ToString(), out resultInfo);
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
