/*
 * Groups one accounting offering with a list of accounting slots.
 */
using System.Collections.Generic;

namespace DradeZa.v1.Models.Accounting
{
    public class AccountingData
    {
        public AccountingOffering Offering;
        public List<AccountingSlot> Slots;
    }
}
