using System;

namespace DradeZa.v2.Models.Preparing
{
    /// <summary>
    /// A preparing task header with totals for volume and weight. Type defaults to
    /// TaskType.stt_Preparing.
    /// </summary>
    public class PreparingTask
    {
        public String ID = String.Empty;
        public String Number = String.Empty;
        public TaskType Type = TaskType.stt_Preparing;
        public TaskStatus Status;
        public String AccountName = String.Empty;
        public String InvoiceNumber = String.Empty;
        public Double Volume = 0;
        public Double Weight = 0;
    }
}
