/*
 * Public-field record of an incoming offering, adding three quantity counters. The text fields
 * start empty, while ID, Barcode and Barcodes start null.
 */
using System.Collections.Generic;

namespace DradeZa.v1.Models.Income
{
    public class IncomeOffering
    {
		public string ID;
		public string Index = string.Empty;
		public string Name = string.Empty;
		public string Unit = string.Empty;
		public double Quantity;
		public OfferingCode Barcode;
		public List<OfferingCode> Barcodes;
		public double OnBucketSlot;
		public double InTask;
		public double Executed;
	}
}
