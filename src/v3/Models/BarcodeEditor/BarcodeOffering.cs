/*
 * Data holder pairing an offering's ID, index, name and unit with its barcodes. Barcodes starts
 * null.
 */
using System;

namespace DradeZa.v3.Models.BarcodeEditor
{
    public class BarcodeOffering
    {
        public string ID = string.Empty;
        public string Index = string.Empty;
        public string Name = string.Empty;
        public string Unit = string.Empty;

        public System.Collections.Generic.List<Barcode> Barcodes;
    }
}
