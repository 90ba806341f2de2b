using System;

namespace DradeZa.v2.Models.Income
{
    /// <summary>
    /// An income task header with its counterpart and document numbers and four amounts that start
    /// at zero. Type and Status take their enums' zero values unless set.
    /// </summary>
    public class IncomeTask
    {
        public String ID = String.Empty;
        public String Number = String.Empty;
        public String AccountName = String.Empty;
        public String SupplierSF = String.Empty;
        public String OMNumber = String.Empty;
        public TaskType Type;
        public TaskStatus Status;
        public Double ExecutedAmount=0;
        public Double TotalAmount=0;
        public Double OnSlotAmount=0;
        public Double OnBucketSlotAmount=0;
    }
}
