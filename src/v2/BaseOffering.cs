using System;

namespace DradeZa.v2
{
    /// <summary>
    /// Fields shared by offering records. Barcode starts null; the text fields start empty and
    /// Quantity starts at zero.
    /// </summary>
    public class BaseOffering
    {
        public String ID = String.Empty;
        public String Index = String.Empty;
        public String Name = String.Empty;
        public String Unit = String.Empty;
        public OfferingCode Barcode = null;
        public Double Quantity = 0;
    }
}
