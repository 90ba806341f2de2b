/*
 * A slot record holding an id, a code and a quantity, with empty strings and zero as defaults.
 */
using System;

namespace DradeZa.v3.Models
{
    public class Slot
    {
        public string ID = string.Empty;
        public string Code = string.Empty;
        public Double Quantity = 0;
    }
}
