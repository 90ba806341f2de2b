/*
 * Holds a task's data; its public ID and Status fields fit what TaskProcessor reads and writes by
 * reflection when this class is used as T.
 */
using System;

namespace DradeZa.v1.Models.Accounting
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
