/*
 * A plain data holder for a slot's ID, code and quantity.
 */
namespace DradeZa.v2.Models.Accounting
{
    public class AccountingSlot
    {
        public string ID;
        public string Code;
        public double Quantity;
    }
}
