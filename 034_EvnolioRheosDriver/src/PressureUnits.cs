/*
 * Wraps a PressureUnitsCode, defaulting to Bar, and gives Bar, Psi and Mpa their resource texts;
 * any other code uses the base class text.
 */
using System;

namespace Evnolio.Rheos.Driver
{
    [Serializable]
    public class PressureUnits : EnumWrapper<PressureUnitsCode>
    {
        #region Constructors

        public PressureUnits(PressureUnitsCode code) : base(code) { }

        public PressureUnits() : this(PressureUnitsCode.Bar) { }

        #endregion

        #region Overriden methods

        public override String ToString()
        {
            switch (this.Code)
            {
                case PressureUnitsCode.Bar:
                    return Resources.PressureUnits_Bar;
                case PressureUnitsCode.Psi:
                    return Resources.PressureUnits_Psi;
                case PressureUnitsCode.Mpa:
                    return Resources.PressureUnits_Mpa;
            }

            // Reached only for codes without a case above.
            return base.ToString();
        }

        #endregion
    }
}
