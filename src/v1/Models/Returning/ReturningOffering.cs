using System;
using System.Collections.Generic;

namespace DradeZa.v1.Models.Returning
{
    /// <summary>
    /// An item line in a returning task, with quantities and barcodes. ID and both barcode fields
    /// start null and must be checked before use. The rest start empty or zero.
    /// </summary>
    public class ReturningOffering
    {
        public String ID;
        public String Index = String.Empty;
        public String Name = String.Empty;
        public String Unit = String.Empty;
        public Double Quantity = 0;
        public OfferingCode Barcode = null;
        public double OnBucketSlot = 0;
        public Double InTask = 0;
        public List<OfferingCode> Barcodes = null;
    }
}
