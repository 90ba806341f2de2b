/*
 * Event data for barcode events, carrying a selected index, a list of barcodes, or both.
 * Constructors that take no index set it to -1, the single-barcode constructor wraps its barcode
 * in a new one-item list, and the index-only constructor leaves Barcodes null.
 */
using System;
using System.Collections.Generic;

namespace DradeZa.v1.Models.BarcodeEditor
{
    public class BarcodeEventArgs : EventArgs
    {
        public int SelectedIndex = -1;
        public List<PayloadBarcode> Barcodes;

        public BarcodeEventArgs(int selectedIndex)
        {
            SelectedIndex = selectedIndex;
        }
        public BarcodeEventArgs(PayloadBarcode barcode)
        {
            var newBarcodes = new List<PayloadBarcode>();
            newBarcodes.Add(barcode);

            SelectedIndex = -1;
            Barcodes = newBarcodes;
        }
        public BarcodeEventArgs(List<PayloadBarcode> barcodes)
        {
            SelectedIndex = -1;
            // The caller's list object itself is stored, so later changes to it show here.
            Barcodes = barcodes;
        }
        public BarcodeEventArgs(int selectedIndex, List<PayloadBarcode> barcodes)
        {
            this.SelectedIndex = selectedIndex;
            this.Barcodes = barcodes;
        }
    }
}
