using System;

namespace DradeZa.v1.Models.Returning
{
    /// <summary>
    /// A returning task header. Type starts as TaskType.stt_Preparing unless set, and Status takes
    /// the enum's zero value.
    /// </summary>
    public class ReturningTask
    {
        public String ID = String.Empty;
        public String Number = String.Empty;
        public TaskType Type = TaskType.stt_Preparing;
        public TaskStatus Status;
        public String AccountName = String.Empty;
        public String InvoiceNumber = String.Empty;
    }
}
