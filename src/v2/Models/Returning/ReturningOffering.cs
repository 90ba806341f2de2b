/*
 * A data record for an offering in a returning task: its identity, unit, quantity and barcodes,
 * with amounts on a bucket slot and in the task.
 */
using System;
using System.Collections.Generic;

namespace DradeZa.v2.Models.Returning
{
    public class ReturningOffering
    {
        public string ID;
        public string Index = string.Empty;
        public string Name = string.Empty;
        public string Unit = string.Empty;
        public double Quantity = 0;
        public OfferingCode Barcode;
        /// <summary>
        /// Left null until assigned, as is Barcode.
        /// </summary>
        public List<OfferingCode> Barcodes;
        public double OnBucketSlot;
        public double InTask;
    }
}
