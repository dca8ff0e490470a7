/*
 * Records which GC modules are to be cooled down for maintenance as independent flags. The flags
 * are set either directly or through location-based helpers, and the class reports whether any
 * flag is set.
 */
using GcUtils.Defines;

namespace Trace1300.Driver.Utils
{
    internal class MaintenanceCoolDownList
    {
        internal bool CoolInletFront { get; set; }
        internal bool CoolInletBack { get; set; }

        internal bool CoolDetectorFront { get; set; }
        internal bool CoolDetectorBack { get; set; }

        internal bool CoolMassSpec { get; set; }

        internal bool CoolAuxControlXferLine1 { get; set; }
        internal bool CoolAuxControlXferLine2 { get; set; }

        internal bool CoolAuxDetectorRight { get; set; }
        internal bool CoolAuxDetectorLeft { get; set; }

        internal bool CoolValveOvenXLineA { get; set; }
        internal bool CoolValveOvenXLineB { get; set; }

        /// <summary>
        /// Maps a detector location to its flag; any other Location value is ignored. Like
        /// CoolInlet, it only sets flags to true and never clears them.
        /// </summary>
        internal void CoolDetector(Location loc)
        {
            switch (loc)
            {
                case Location.Front:
                    CoolDetectorFront = true;
                    break;
                case Location.Back:
                    CoolDetectorBack = true;
                    break;
                case Location.AuxRight:
                    CoolAuxDetectorRight = true;
                    break;
                case Location.AuxLeft:
                    CoolAuxDetectorLeft = true;
                    break;
            }
        }

        /// <summary>
        /// Only the front and back locations map to an inlet flag; any other location leaves all
        /// flags unchanged.
        /// </summary>
        internal void CoolInlet(Location loc)
        {
            switch (loc)
            {
                case Location.Front:
                    CoolInletFront = true;
                    break;
                case Location.Back:
                    CoolInletBack = true;
                    break;
            }
        }

        /// <summary>
        /// False only when all eleven flags are clear.
        /// </summary>
        internal bool IsAnyModuleSelected
        {
            get
            {
                return CoolInletFront || CoolInletBack ||
                       CoolDetectorFront || CoolDetectorBack ||
                       CoolMassSpec ||
                       CoolAuxControlXferLine1 || CoolAuxControlXferLine2 ||
                       CoolAuxDetectorRight || CoolAuxDetectorLeft ||
                       CoolValveOvenXLineA || CoolValveOvenXLineB;
            }
        }
    }
}
