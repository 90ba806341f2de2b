/*
 * One barcode of an offering; Quantifier starts at 1 and Weight at 0.
 */
namespace DradeZa.v1
{
	public class OfferingCode 
	{
    	public string ID = string.Empty;
		public string Code = string.Empty;
		public double Quantifier = 1;
		public double Weight = 0;
	}
}
