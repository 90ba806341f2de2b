/*
 * Plain slot record with ID and Code, both empty by default or set together through the
 * two-argument constructor.
 */
namespace DradeZa.v3.Models
{
    public class BaseSlot
    {
        public string ID = string.Empty;
        public string Code = string.Empty;

        public BaseSlot()
        {

        }

        public BaseSlot(string ID, string Code)
        {
            this.ID = ID;
            this.Code = Code;
        }
    }
}
