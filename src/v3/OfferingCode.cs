/*
 * Plain data for an offering code; Quantifier starts at 1.
 */
using System;

namespace DradeZa.v3
{
    public class OfferingCode
    {
        public String ID = String.Empty;
        public String Code = String.Empty;
        public Double Weight;
        public Double Quantifier = 1;
    }
}
