/*
 * Data holder pairing an ID with a code.
 */
namespace DradeZa.v1.Models.Storing {
    public class CustomerSlot {
        public string ID;
        public string Code;
    }
}
