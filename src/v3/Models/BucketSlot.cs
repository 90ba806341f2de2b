/*
 * Slot record that also carries a store task ID, a quantity and an Empty flag, starting empty with
 * zero quantity.
 */
namespace DradeZa.v3.Models
{
    public class BucketSlot
    {
        public string ID = string.Empty;
        public string Code = string.Empty;
        public string StoreTaskID = string.Empty;
        public double Quantity = 0;
        public bool Empty = true;

        public BucketSlot()
        {

        }
    }
}
