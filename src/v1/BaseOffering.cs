/*
 * Public-field holder for an offering's ID, index, name, barcode and quantity.
 */
namespace DradeZa.v1 {
    public class BaseOffering {
        public string ID;
        public string Index;
        public string Name;
        public OfferingCode Barcode;
        public double Quantity;
    }
}
