using System;

namespace Trace1300.Driver.MethodParameters
{
    /// <summary>
    /// Electronics temperature from the main board, in the unit chosen by the caller.
    /// </summary>
    [Serializable]
    internal class Main_ElectronicsTemperature : TemperatureParam
    {
        internal Main_ElectronicsTemperature(CmHelpers.UnitConversion.PhysUnitEnum unit)
            : base(Trace1300.Driver.Utils.GroupID.Main, Trace1300.Driver.Utils.ParamID.Main_ElectronicsTemperature, unit)
        {
        }
    }
}
