/*
 * Event data for barcode editing: an optional list and a selected index, where -1 means none
 * selected. The index-only constructor leaves Barcodes null. The single-barcode constructor wraps
 * its barcode in a new one-item list.
 */
using System;
using System.Collections.Generic;

namespace DradeZa.v3.Models.BarcodeEditor
{
	public class BarcodeEventArgs : EventArgs
	{
		public List<BarcodeDto> Barcodes;

		public int SelectedIndex = -1;

		public BarcodeEventArgs(int selectedIndex)
		{
			SelectedIndex = selectedIndex;
		}

		public BarcodeEventArgs(BarcodeDto barcode)
		{
			List<BarcodeDto> list = new List<BarcodeDto>();
			list.Add(barcode);
			SelectedIndex = -1;
			Barcodes = list;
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
