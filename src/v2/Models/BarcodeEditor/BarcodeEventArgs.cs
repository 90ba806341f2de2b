/*
 * Event data for barcode editing that carries a selected index, a barcode list, or both.
 */
using System;
using System.Collections.Generic;

namespace DradeZa.v2.Models.BarcodeEditor
{
    public class BarcodeEventArgs : EventArgs
    {
        /// <summary>
        /// SelectedIndex stays -1 unless a constructor is given an index.
        /// </summary>
        public int SelectedIndex = -1;
        public List<BarcodeDto> Barcodes;

        /// <summary>
        /// Only the index is set. Barcodes stays null.
        /// </summary>
        public BarcodeEventArgs(int selectedIndex)
        {
            SelectedIndex = selectedIndex;
        }

        public BarcodeEventArgs(BarcodeDto barcode)
        {
            // A single barcode is wrapped in a new one-element list, so handlers can always read
            // Barcodes as a list.
            List<BarcodeDto> data = new List<BarcodeDto>();
            data.Add(barcode);
            this.SelectedIndex = -1;
            Barcodes = data;
        }

        public BarcodeEventArgs(List<BarcodeDto> barcodes)
        {
            SelectedIndex = -1;
            Barcodes = barcodes;
        }

        public BarcodeEventArgs(int selectedIndex, List<BarcodeDto> barcodes)
        {
            SelectedIndex = selectedIndex;
            Barcodes = barcodes;
        }
    }
}
