/*
 * Holds a slot's ID and code, with a quantity that starts at zero.
 */
namespace DradeZa.v1.Models.Accounting
{
    public class AccountingSlot
    {
        public string ID;
        public string Code;
        public double Quantity = 0;
    }
}
