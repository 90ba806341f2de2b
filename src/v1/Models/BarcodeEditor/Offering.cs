/*
 * Holds an offering for the barcode editor: text fields that start empty, plus a barcode list left
 * null.
 */
using System;
using System.Collections.Generic;

namespace DradeZa.v1.Models.BarcodeEditor
{
    public class Offering
    {
        public string ID;
        public string Index = String.Empty;
        public string Name = String.Empty;
        public string Unit = String.Empty;
        public List<Barcode> Barcodes;
    }
}
