/*
 * Models one barcode with an ID, code, quantifier, copy count and weight. Each property is a plain
 * wrapper over a private field, and those fields default to empty strings, a quantifier of 1 and
 * zero copies and weight. Constructors fill whichever subset they are given.
 */
using System;

namespace DradeZa.v3.Models.BarcodeEditor
{
    public class Barcode
    {
        private string _ID = "";
        public string ID
        {
            get { return _ID; }
            set { _ID = value; }
        }
        private string _Code = "";
        public string Code
        {
            get { return _Code; }
            set { _Code = value; }
        }

        private double _Quantifier = 1;
        public double Quantifier
        {
            get { return _Quantifier; }
            set { _Quantifier = value; }
        }

        private int _Copies = 0;
        public int Copies
        {
            get { return _Copies; }
            set { _Copies = value; }
        }

        private double _Weight = 0;
        public double Weight
        {
            get { return _Weight; }
            set { _Weight = value; }
        }

        public Barcode()
        {
            // A new barcode gets the text of Guid.Empty as its ID and a code from
            // Utils.GetRandomEAN8.
            ID = Guid.Empty.ToString();
            Code = Utils.GetRandomEAN8();
        }
        /// <summary>
        /// Only the ID is set. Code stays "" and Quantifier stays 1.
        /// </summary>
        public Barcode(string id)
        {
            ID = id;
        }

        public Barcode(string id, string code, double quantity)
        {
            ID = id;
            Code = code;
            // The quantity argument is stored in Quantifier.
            Quantifier = quantity;
        }

        /// <summary>
        /// The int and double overloads are chosen by argument type. For example, Barcode(id, code,
        /// 2, 3) picks this copies overload, while passing 3.0 picks the weight overload.
        /// </summary>
        public Barcode(string id, string code, double quantity, int copies)
        {
            ID = id;
            Code = code;
            Quantifier = quantity;
            Copies = copies;
        }

        public Barcode(string id, string code, double quantity, double weight)
        {
            ID = id;
            Code = code;
            Quantifier = quantity;
            Weight = weight;
        }

        public Barcode(string id, string code, double quantity, double weight, int copies)
        {
            ID = id;
            Code = code;
            Quantifier = quantity;
            Copies = copies;
            Weight = weight;
        }
    }
}
