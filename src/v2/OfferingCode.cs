/*
 * Barcode record for an offering; the quantifier defaults to one and the weight to zero.
 */
using System;

namespace DradeZa.v2
{
    public class OfferingCode
    {
        public string ID = String.Empty;
        public string Code = String.Empty;
        public double Quantifier = 1;
        public double Weight;
    }
}
