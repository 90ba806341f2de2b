/*
 * Data holder for a barcode entry: ID, code text, Quantifier (default 1), and Copies and Weight
 * (default 0). Each constructor sets some of these and leaves the rest at their defaults.
 */
using System;

namespace DradeZa.v1.Models.BarcodeEditor {
    public class PayloadBarcode {
        public string ID = "";
        public string Code = "";
        public double Quantifier = 1.0;
        public int Copies = 0;
        public double Weight = 0;

        /// <summary>
        /// Sets ID from Guid.Empty and generates Code with Utils.GetRandomEAN8, which returns null
        /// when the time digits have the wrong length.
        /// </summary>
        public PayloadBarcode() {
            this.ID = Guid.Empty.ToString();
            this.Code = Utils.GetRandomEAN8();
        }

        public PayloadBarcode(string id) {
            this.ID = id;
        }

        public PayloadBarcode(string id, string code, double quantity) {
            this.ID = id;
            this.Code = code;
            this.Quantifier = quantity;
        }

        /// <summary>
        /// An int fourth argument binds here and sets Copies; a double such as 2.0 binds to the
        /// next overload and sets Weight.
        /// </summary>
        public PayloadBarcode(string id, string code, double quantity, int copies) {
            this.ID = id;
            this.Code = code;
            this.Quantifier = quantity;
            this.Copies = copies;
        }

        public PayloadBarcode(string id, string code, double quantity, double weight) {
            this.ID = id;
            this.Code = code;
            this.Quantifier = quantity;
            this.Weight = weight;
        }

        public PayloadBarcode(string id, string code, double quantity, double weight, int copies) {
            this.ID = id;
            this.Code = code;
            this.Quantifier = quantity;
            this.Copies = copies;
            this.Weight = weight;
        }
    }
}
