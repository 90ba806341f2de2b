using System;

namespace DradeZa.v2.Models
{
    /// <summary>
    /// A slot with an identifier, a code and a quantity held there.
    /// </summary>
    public class Slot
    {
        public string ID = String.Empty;
        public string Code = String.Empty;
        public double Quantity = 0.0;
    }
}
