/*
 * Plain v1 slot record holding an identifier, a code and a quantity; the strings default to empty.
 */
using System;

namespace DradeZa.v1
{
    public class Slot
    {
        public string ID = String.Empty;
        public string Code = String.Empty;
        public double Quantity;
    }
}
