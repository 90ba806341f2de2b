/*
 * Contract for an offering: its identity, name, unit and quantity, plus one main barcode and a
 * list of barcodes.
 */
using System.Collections.Generic;

namespace DradeZa.v1
{
	public interface IOffering
	{
		string ID { get; set; }
		string Index { get; set; }
		string Name { get; set; }
		string Unit { get; set; }
		double Quantity { get; set; }

		OfferingCode Barcode { get; set; }
		List<OfferingCode> Barcodes { get; set; }
	}
}
