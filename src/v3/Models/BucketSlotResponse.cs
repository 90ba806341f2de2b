/*
 * Pairs a bucket slot with a task status, leaving both at their defaults.
 */
namespace DradeZa.v3.Models
{
    public class BucketSlotResponse
    {
        public BucketSlot Slot;
        public TaskStatus Status;

        public BucketSlotResponse()
        {

        }
    }
}
