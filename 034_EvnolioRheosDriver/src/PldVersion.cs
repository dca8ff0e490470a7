/*
 * Wraps a PLD version code and maps its two known values to resource text.
 */
using System;

namespace Evnolio.Rheos.Driver {

    [Serializable]
    public class PldVersion : CodeWrapper<ushort> {

        /// <summary>
        /// These public constants let callers compare Code against named values as well as drive
        /// ToString.
        /// </summary>
        public const ushort Generic = 0x00;
        public const ushort Uhp = 0x01;

        public PldVersion(ushort code) : base(code) { }

        public override String ToString() {
            switch (Code) {
                case Generic:
                    return Resources.PldVersion_Generic;

                case Uhp:
                    return Resources.PldVersion_Uhp;

                // Codes other than 0 and 1 use the base wrapper's text.
                default:
                    return base.ToString();
            }
        }
    }
}
