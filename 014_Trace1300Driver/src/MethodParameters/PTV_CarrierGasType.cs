/*
 * Carrier gas type parameter of a PTV inlet; it passes the location, both PTV group IDs and the
 * value 255 to the base.
 */
using System;

namespace Trace1300.Driver.MethodParameters
{
    [Serializable]
    internal class PTV_CarrierGasType : CarrierGasTypeParam
    {
        internal PTV_CarrierGasType(GcUtils.Defines.Location loc)
            : base(loc, Trace1300.Driver.Utils.GroupID.PTV_Front, Trace1300.Driver.Utils.GroupID.PTV_Back, Trace1300.Driver.Utils.ParamID.PTV_CarrierGasType, 255)
        {
        }
    }
}
