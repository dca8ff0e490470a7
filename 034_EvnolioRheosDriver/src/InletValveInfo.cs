/*
 * Turns eight per-fault bit masks for up to four inlet valves into four InletValve objects A to D,
 * and describes the configuration as text. Bit 0 of every mask belongs to valve A, bit 1 to B, bit
 * 2 to C and bit 3 to D; higher bits are ignored. ToString counts the present valves, lists their
 * letters and prefixes a resource label chosen by that count.
 */
using System;

namespace Evnolio.Rheos.Driver
{
    [Serializable]
    public class InletValveInfo
    {
        #region Constructors

        public InletValveInfo(Byte presentValvesMask, Byte overCurrentValvesMask, Byte jammedValvesMask,
            Byte openingTimeOutOfToleranceValvesMask, Byte firmwareCorruptedValvesMask,
            Byte communicationFailedValvesMask, Byte firmwareMissingValvesMask, Byte initializationFailedValvesMask)
        {
            // Each argument takes the same bit from a different mask, so all eight flags of valve
            // A come from bit 0. For example, presentValvesMask 0x05 marks A and C as present and
            // B and D as absent.
            this._a = new InletValve(
                Convert.ToBoolean(presentValvesMask & 0x1), Convert.ToBoolean(overCurrentValvesMask & 0x1),
                Convert.ToBoolean(jammedValvesMask & 0x1), Convert.ToBoolean(openingTimeOutOfToleranceValvesMask & 0x1),
                Convert.ToBoolean(firmwareCorruptedValvesMask & 0x1), Convert.ToBoolean(communicationFailedValvesMask & 0x1),
                Convert.ToBoolean(firmwareMissingValvesMask & 0x1), Convert.ToBoolean(initializationFailedValvesMask & 0x1));

            // The masked value is 2 rather than 1 when the bit is set; Convert.ToBoolean treats
            // any non-zero integer as true, so B, C and D decode the same way as A.
            this._b = new InletValve(
                Convert.ToBoolean(presentValvesMask & 0x2), Convert.ToBoolean(overCurrentValvesMask & 0x2),
                Convert.ToBoolean(jammedValvesMask & 0x2), Convert.ToBoolean(openingTimeOutOfToleranceValvesMask & 0x2),
                Convert.ToBoolean(firmwareCorruptedValvesMask & 0x2), Convert.ToBoolean(communicationFailedValvesMask & 0x2),
                Convert.ToBoolean(firmwareMissingValvesMask & 0x2), Convert.ToBoolean(initializationFailedValvesMask & 0x2));

            this._c = new InletValve(
                Convert.ToBoolean(presentValvesMask & 0x4), Convert.ToBoolean(overCurrentValvesMask & 0x4),
                Convert.ToBoolean(jammedValvesMask & 0x4), Convert.ToBoolean(openingTimeOutOfToleranceValvesMask & 0x4),
                Convert.ToBoolean(firmwareCorruptedValvesMask & 0x4), Convert.ToBoolean(communicationFailedValvesMask & 0x4),
                Convert.ToBoolean(firmwareMissingValvesMask & 0x4), Convert.ToBoolean(initializationFailedValvesMask & 0x4));

            this._d = new InletValve(
                Convert.ToBoolean(presentValvesMask & 0x8), Convert.ToBoolean(overCurrentValvesMask & 0x8),
                Convert.ToBoolean(jammedValvesMask & 0x8), Convert.ToBoolean(openingTimeOutOfToleranceValvesMask & 0x8),
                Convert.ToBoolean(firmwareCorruptedValvesMask & 0x8), Convert.ToBoolean(communicationFailedValvesMask & 0x8),
                Convert.ToBoolean(firmwareMissingValvesMask & 0x8), Convert.ToBoolean(initializationFailedValvesMask & 0x8));
        }

        #endregion

        #region Overriden methods

        public override String ToString()
        {
            // Trace with A and B present: the letters build "A, B, ", Trim removes the trailing
            // space, the comma is cut, and the result is "(A, B)". With a count of 2, the Binary
            // label is then put in front.
            Int32 valvesPresentCount = 0;
            String presentValves = "";

            if (this._a.Presents)
            {
                valvesPresentCount++;
                presentValves += "A, ";
            }

            if (this._b.Presents)
            {
                valvesPresentCount++;
                presentValves += "B, ";
            }

            if (this._c.Presents)
            {
                valvesPresentCount++;
                presentValves += "C, ";
            }

            if (this._d.Presents)
            {
                valvesPresentCount++;
                presentValves += "D, ";
            }

            // Trim removes the trailing space first, so that the last character is the comma
            // EndsWith checks for.
            presentValves = presentValves.Trim();
            if (presentValves.EndsWith(","))
            {
                presentValves = presentValves.Substring(0, presentValves.Length - 1);
            }

            if (presentValves != "")
            {
                presentValves = "(" + presentValves + ")";
            }

            // The count selects the label. With no valve present, the empty letter list is
            // replaced by the None text rather than appended.
            switch (valvesPresentCount)
            {
                case 0:
                    presentValves = Resources.InletValveConfiguration_None;
                    break;
                case 1:
                    presentValves = Resources.InletValveConfiguration_Isocratic + presentValves;
                    break;
                case 2:
                    presentValves = Resources.InletValveConfiguration_Binary + presentValves;
                    break;
                case 3:
                    presentValves = Resources.InletValveConfiguration_Ternary + presentValves;
                    break;
                case 4:
                    presentValves = Resources.InletValveConfiguration_Quaternary + presentValves;
                    break;
                default:
                    presentValves = Resources.InletValveConfiguration_Unknown;
                    break;
            }

            return presentValves;
        }

        #endregion

        #region Fields

        /// <summary>
        /// Returns the stored instance, so every caller shares the same InletValve object.
        /// </summary>
        public InletValve A
        {
            get { return this._a; }
        }
        public InletValve B
        {
            get { return this._b; }
        }
        public InletValve C
        {
            get { return this._c; }
        }
        public InletValve D
        {
            get { return this._d; }
        }

        #endregion

        #region Pirvate fields

        /// <summary>
        /// Field initializers run before the constructor body, which then replaces all four valves
        /// with values decoded from the masks.
        /// </summary>
        private InletValve _a = new InletValve(true, false, false, false, false, false, false, false);
        private InletValve _b = new InletValve(true, false, false, false, false, false, false, false);
        private InletValve _c = new InletValve(true, false, false, false, false, false, false, false);
        private InletValve _d = new InletValve(true, false, false, false, false, false, false, false);

        #endregion
    }
}
