using System;
using System.Collections.Generic;

namespace DradeZa.v2.Models.Storing
{
    /// <summary>
    /// An item line for storing, with stock figures and the list of slots it is stored in. No field
    /// has an initializer, so the references are null and the numbers are zero until set.
    /// </summary>
    public class StoringOffering
    {
        public String ID;
        public String Index;
        public String Name;
        public String Unit;
        public OfferingCode Barcode;
        public List<OfferingCode> Barcodes;
        public List<String> StoredSlots;
        public Double Quantity;
        public Double Available;
        public Double Reserved;
        public Double InTask;
        public Double OnPrimarySlot;
        public Double OnBucketSlot;
        public Double OnRegularSlot;
    }
}
