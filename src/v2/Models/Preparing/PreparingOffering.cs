using System;
using System.Collections.Generic;

namespace DradeZa.v2.Models.Preparing
{
    /// <summary>
    /// An item line in a preparing task, with its quantities, weight, volume, description, custom
    /// parts and barcodes. ID, Barcode, Barcodes and SourceSlot start null and must be checked
    /// before use.
    /// </summary>
    public class PreparingOffering
    {
        public String ID;
        public String Index = String.Empty;
        public String Name = String.Empty;
        public String Unit = String.Empty;
        public String Description = String.Empty;
        public Double Quantity = 0;
        public Double OnBucketSlot = 0;
        public Double OnSourceSlot = 0;
        public Double PreparedQuantity = 0;
        public Double Weight = 0;
        public Double Volume = 0;
        public Double InTask = 0;
        public String CustomParts = String.Empty;
        public OfferingCode Barcode = null;
        public List<OfferingCode> Barcodes = null;
        public BaseSlot SourceSlot = null;
    }
}
