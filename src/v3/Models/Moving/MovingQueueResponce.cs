/*
 * Pairs a moving offering with its source slot in one reply.
 */
namespace DradeZa.v3.Models.Moving
{
    public class MovingQueueResponce
    {
        public MovingOffering Offering;
        public BaseSlot SourceSlot;
    }
}
