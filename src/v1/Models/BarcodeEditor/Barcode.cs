/*
 * Barcode record holding an ID, a code, a quantifier that defaults to 1.0, and a copy count and
 * weight that default to 0. The parameterless constructor puts Guid.Empty's text in ID and a
 * random EAN-8 from Utils in Code. The other constructors fill only what they receive and leave
 * the rest at these defaults.
 */
using System;

namespace DradeZa.v1.Models.BarcodeEditor
{
	public class Barcode
	{
		private string _ID = "";

		private string _Code = "";

		private double _Quantifier = 1.0;

		private int _Copies;

		private double _Weight;

		public string ID
		{
			get
			{
				return _ID;
			}
			set
			{
				_ID = value;
			}
		}

		public string Code
		{
			get
			{
				return _Code;
			}
			set
			{
				_Code = value;
			}
		}

		public double Quantifier
		{
			get
			{
				return _Quantifier;
			}
			set
			{
				_Quantifier = value;
			}
		}

		public int Copies
		{
			get
			{
				return _Copies;
			}
			set
			{
				_Copies = value;
			}
		}

		public double Weight
		{
			get
			{
				return _Weight;
			}
			set
			{
				_Weight = value;
			}
		}

		public Barcode()
		{
			ID = Guid.Empty.ToString();
			Code = Utils.GetRandomEAN8();
		}

		/// <summary>
		/// Only ID is set: Code stays "" and Quantifier stays 1.0.
		/// </summary>
		public Barcode(string id)
		{
			ID = id;
		}

		public Barcode(string id, string code, double quantity)
		{
			ID = id;
			Code = code;
			Quantifier = quantity;
		}

		public Barcode(string id, string code, double quantity, int copies)
		{
			ID = id;
			Code = code;
			Quantifier = quantity;
			Copies = copies;
		}

		/// <summary>
		/// Overloads are picked by the fourth argument's type: new Barcode(id, code, 2.0, 5) binds
		/// to the int copies overload, while 5.0 binds to this weight overload.
		/// </summary>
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
