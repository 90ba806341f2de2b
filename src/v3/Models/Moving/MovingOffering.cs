/*
 * Data holder for a moving offering: identity and unit, quantity, in-task, bucket-slot and
 * source-slot amounts, a description and codes. Barcodes starts null.
 */
using System;
using System.Collections.Generic;

namespace DradeZa.v3.Models.Moving
{
    public class MovingOffering
    {
        public string ID;
        public string Index = string.Empty;
        public string Name = string.Empty;
        public string Unit = string.Empty;
        public double Quantity;
        public double InTask;
        public double OnBucketSlot;
        public double OnSourceSlot;

        public string Description = string.Empty;

        public List<OfferingCode> Barcodes;
    }
}
