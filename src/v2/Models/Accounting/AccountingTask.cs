/*
 * Plain data record for an accounting task, holding identifiers, status, type, account name and
 * invoice number, with strings defaulting to empty.
 */
using System;

namespace DradeZa.v2.Models.Accounting
{
    public class AccountingTask
    {
        public string ID = String.Empty;
        public string Number = String.Empty;
        public TaskStatus Status;
        public TaskType Type = TaskType.stt_Preparing;
        public string AccountName = String.Empty;
        public string InvoiceNumber = String.Empty;
    }
}
