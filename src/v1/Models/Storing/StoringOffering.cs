/*
 * Data holder for an offering: a main barcode, a Barcodes list that stays null until assigned, and
 * quantity figures split by state and slot kind.
 */
namespace DradeZa.v1.Models.Storing {
    public class StoringOffering {
        public string ID;
        public string Index;
        public string Name;
        public OfferingCode Barcode;
        public System.Collections.Generic.List<OfferingCode> Barcodes;
        public double Quantity;
        public double Available;
        public double Reserved;
        public double InTask;
        public double OnPrimarySlot;
        public double OnBucketSlot;
        public double OnRegularSlot;
    }
}
