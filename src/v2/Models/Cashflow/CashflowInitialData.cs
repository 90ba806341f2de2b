/*
 * Opening amounts for cash flow plus the store task, invoice and account they belong to.
 */
namespace DradeZa.v2.Models.Cashflow
{
	public class CashflowInitialData
	{
		public double Amount;

		public double OverheadCostAmount;

		public double PaidAmount;

		public string StoreTaskID = string.Empty;

		public string StoreTaskNumber = string.Empty;

		public string InvoiceID = string.Empty;

		public string InvoiceNumber = string.Empty;

		public string AccountName = string.Empty;
	}
}
