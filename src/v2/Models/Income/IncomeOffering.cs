/*
 * Data holder for an income offering: identity and unit, quantity, on-bucket-slot, in-task and
 * executed amounts, plus one code or a list of codes.
 */
using System;

namespace DradeZa.v2.Models.Income
{
    public class IncomeOffering
    {
        public string ID;
        public string Index = string.Empty;
        public string Name = string.Empty;
        public string Unit = string.Empty;
        public double Quantity;
        public OfferingCode Barcode;
        public System.Collections.Generic.List<OfferingCode> Barcodes;
        public double OnBucketSlot;
        public double InTask;
        public double Executed;
    }
}
