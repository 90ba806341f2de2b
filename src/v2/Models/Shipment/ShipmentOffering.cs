/*
 * A data record for an offering in a shipment: its identity, unit, quantity and barcodes, with
 * amounts in the task and on customer and shipment slots.
 */
using System;
using System.Collections.Generic;

namespace DradeZa.v2.Models.Shipment
{
    public class ShipmentOffering
    {
        public String ID;
        public String Index = String.Empty;
        public String Name = String.Empty;
        public String Unit = String.Empty;
        public Double Quantity = 0;
        public OfferingCode Barcode;

        /// <summary>
        /// Left null until assigned, as is Barcode.
        /// </summary>
        public List<OfferingCode> Barcodes;
        public double InTask;
        public double OnCustomerSlot;
        public double OnShipmentSlot;
    }
}
