/*
 * Bucket slot data: IDs and code start empty, quantity zero.
 */
namespace DradeZa.v2.Models
{
	public class BucketSlot
	{
		public string ID = string.Empty;
		public string Code = string.Empty;

		public string StoreTaskID = string.Empty;
		public double Quantity = 0;
	}
}
