/*
 * Formats a two-digit print revision code as a number followed by a letter.
 */
using System;

namespace Evnolio.Rheos.Driver {

    [Serializable]
    public class HardwarePrintRevision : CodeWrapper<ushort> {

        public HardwarePrintRevision(ushort code) : base(code) { }

        public override String ToString() {
            // The tens digit is printed as a number, and the units digit is offset from '`'. So 34
            // gives "3d" and 12 gives "1b".
            return String.Format(@"{0}{1}", (Byte) (Code/10), (char) ((Code%10) + Convert.ToByte('`')));
        }
    }
}
