using System;

namespace DradeZa.v3.Models.BarcodeEditor
{
    /// <summary>
    /// The same barcode entry as in v2, with the same defaults. The parameterless constructor sets
    /// ID to Guid.Empty as text and Code to a random EAN-8 code from Utils. The others set only
    /// what they receive.
    /// </summary>
    public class BarcodeDto
    {
        public String ID = String.Empty;
        public String Code = String.Empty;
        public Double Quantifier = 1;
        public Int32 Copies = 0;
        public Double Weight = 0;

        public BarcodeDto()
        {
            ID = Guid.Empty.ToString();
            Code = DradeZa.Utils.GetRandomEAN8();
        }
        public BarcodeDto(String id)
        {
            ID = id;
        }
        public BarcodeDto(String id, String code, double quantity)
        {
            ID = id;
            Code = code;
            Quantifier = quantity;
        }
        /// <summary>
        /// An int fourth argument selects this overload (Copies), while a double selects the Weight
        /// one below.
        /// </summary>
        public BarcodeDto(String id, String code, double quantity, Int32 copies)
        {
            ID = id;
            Code = code;
            Quantifier = quantity;
            Copies = copies;
        }
        public BarcodeDto(String id, String code, double quantity, double weight)
        {
            ID = id;
            Code = code;
            Quantifier = quantity;
            Weight = weight;
        }
        public BarcodeDto(String id, String code, double quantity, double weight, Int32 copies)
        {
            ID = id;
            Code = code;
            Quantifier = quantity;
            Copies = copies;
            Weight = weight;
        }
    }
}
