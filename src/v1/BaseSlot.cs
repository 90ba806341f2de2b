/*
 * A slot reference holding an identifier and a code, both empty by default.
 */
using System;

namespace DradeZa.v1
{
    public class BaseSlot
    {
        public String ID = String.Empty;
        public String Code = String.Empty;
    }
}
