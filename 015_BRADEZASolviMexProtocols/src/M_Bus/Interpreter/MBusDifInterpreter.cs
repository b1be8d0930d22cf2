/*
 * Decodes an M-Bus DIF object given at construction. The storage number is built from DIF bit 6
 * plus four bits per DIFE, and the special function is the DIF byte matched against the
 * SpecialFunctions enum.
 */
using BRADEZA.SolviMex.Protocols.Objects;

using System;


namespace BRADEZA.SolviMex.Protocols.M_Bus.Interpreter
{
    public class MBusDifInterpreter
    {
        private MBusDifObject dif;

        public MBusDifInterpreter(MBusDifObject dif)
        {
            this.dif = dif;
        }

        /// <summary>
        /// Liest den Storage number Teil aus
        /// </summary>
        /// <returns>Storage number (1-63)</returns>
        internal int CalcStorageNumber()
        {
            int result = 0;
            int shift = 0;

            for (int i = 0; i < dif.Difes.Count; i++)
            {
                shift = dif.Difes[i].StorageNumber;

                // Addition binds before <<, so DIFE i lands at bit 1 + 4*i. E.g. a first DIFE
                // value of 2 gives 4, and a set DIF bit 6 adds 1, making 5.
                result += (shift << 1 + i * 4);
            }

            result += (dif.Value & 0x40) >> 6;

            return result;
        }

        internal SpecialFunctions GetSpecialFunction()
        {
            int value = dif.Value & 0xff;
            Array enumValues = Enum.GetValues(typeof(SpecialFunctions));

            try
            {
                for (int i = 0; i < enumValues.Length; i++)
                {
                    if ((int)enumValues.GetValue(i) == value)
                    {
                        return (SpecialFunctions)value;
                    }
                }

                // A byte that matches no declared enum member gives None.
                return SpecialFunctions.None;
            }
            finally { enumValues = null; }

        }
    }
}
