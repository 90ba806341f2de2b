/*
 * Offering as accounting sees it. Strings start empty, while ID, Barcode and the Barcodes list
 * start null until filled.
 */
using System.Collections.Generic;

namespace DradeZa.v2.Models.Accounting
{
	public class AccountingOffering
	{
		public string ID;

		public string Index = string.Empty;

		public string Name = string.Empty;

		public OfferingCode Barcode;

		public List<OfferingCode> Barcodes;

		public string Unit = string.Empty;

		public double Quantity;

		public double OnSlots;

		public double SignedQuantity;

		public double Available;

		public double Reserved;

		public int Completed;
	}
}
