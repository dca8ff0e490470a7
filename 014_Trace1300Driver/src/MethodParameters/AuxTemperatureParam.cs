/*
 * Maps module index 0 to AuxTemperature_1, and every other index, negatives included, to
 * AuxTemperature_2.
 */
using Trace1300.Driver.Utils;

namespace Trace1300.Driver.MethodParameters
{
    static class AuxTemperatureParam
    {
        public static GroupID GetGroupID(int module)
        {
            if (module == 0) return GroupID.AuxTemperature_1;
            return GroupID.AuxTemperature_2;
        }
    }
}
