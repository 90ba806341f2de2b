/*
 * Body for posting an offering: ID, quantity and barcode.
 */
namespace DradeZa.v2.Models.Preparing
{
	public class OfferingPostData
	{
		public string ID;

		public double Quantity;

		public OfferingCode Barcode;
	}
}
