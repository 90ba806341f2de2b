/*
 * Same shape as the v1 barcode-editor Offering, except that ID also starts as an empty string;
 * Barcodes starts null.
 */
using System;
using System.Collections.Generic;

namespace DradeZa.v2.Models.BarcodeEditor
{
    public class BarcodeOffering
    {
        public string ID = String.Empty;
        public string Index = String.Empty;
        public string Name = String.Empty;
        public string Unit = String.Empty;
        public List<Barcode> Barcodes;
    }
}
