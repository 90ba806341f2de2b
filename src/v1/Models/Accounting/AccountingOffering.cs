/*
 * Holds an offering's data for accounting: identifying text fields, a main barcode plus a barcode
 * list, and quantity counters. The counters start at zero; SignedQuantity and both barcode fields
 * have no initializer.
 */
using System;
using System.Collections.Generic;

namespace DradeZa.v1.Models.Accounting
{
    public class AccountingOffering
    {
        public string ID;
        public string Index = String.Empty;
        public string Name = String.Empty;
        public string Unit = String.Empty;
        public OfferingCode Barcode;
        public List<OfferingCode> Barcodes;
        public double Quantity = 0;
        public double OnSlots = 0;
        public double SignedQuantity;
        public double Available = 0;
        public double Reserved = 0;
        public int Completed = 0;
    }
}
