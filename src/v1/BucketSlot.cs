/*
 * A plain data holder for a slot's ID, code, quantity and store task ID.
 */
namespace DradeZa.v1
{
    public class BucketSlot
    {
        public string ID = string.Empty;
        public string Code = string.Empty;
        public double Quantity = 0;
        public string StoreTaskID = string.Empty;
    }
}
