using System;

namespace DradeZa.v2.Models.Shipment
{
    /// <summary>
    /// A shipment task header. Type and Status take their enums' zero values unless set.
    /// </summary>
    public class ShipmentTask
    {
        public String ID = String.Empty;
        public String Number = String.Empty;
        public String AccountName = String.Empty;
        public String InvoiceNumber = String.Empty;
        public TaskType Type;
        public TaskStatus Status;
    }
}
