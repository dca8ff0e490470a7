/*
 * Turns a DegasserStatusCode flag value into readable text. ToString walks every defined code,
 * keeps each one that shares at least one bit with Code, and joins their localized names with " |
 * ", using GetItemString for the lookup.
 */
using System;
using System.Text;
// ReSharper disable UnusedMember.Global
namespace Evnolio.Rheos.Driver
{
    [Serializable]
    public class DegasserStatus : FlagsEmumWrapper<DegasserStatusCode>
    {
        public DegasserStatus(DegasserStatusCode code) : base(code)
        {
        }

        public override String ToString()
        {
            StringBuilder sb = new StringBuilder();
            bool first = true;
            // Example: if Code has the MotorOn and Run bits set, the result is those two resource
            // strings joined by " | ", in the order Enum.GetValues yields them. A Code of 0 gives
            // an empty string, a member whose value is 0 is never listed, and set bits with no
            // defined member are dropped.
            foreach (DegasserStatusCode statusItem in Enum.GetValues(typeof(DegasserStatusCode)))
            {
                // ReSharper disable once BitwiseOperatorOnEnumWithoutFlags
                if ((statusItem & Code) != 0)
                {
                    if (!first)
                    {
                        sb.Append(" | ");
                    }
                    sb.Append(GetItemString(statusItem));
                    first = false;
                }
            }
            return sb.ToString();
        }

        private static String GetItemString(DegasserStatusCode item)
        {
            DegasserStatusCode enumItem = item;
            switch (enumItem)
            {
                case DegasserStatusCode.ErrorShutdown:
                    return Resources.DegasserStatus_ErrorShutdown;
                case DegasserStatusCode.BadSensor:
                    return Resources.DegasserStatus_BadSensor;
                case DegasserStatusCode.HostShutdown:
                    return Resources.DegasserStatus_HostShutdown;
                case DegasserStatusCode.VacuumOk:
                    return Resources.DegasserStatus_VacuumOk;
                case DegasserStatusCode.UpdateDacOutputs:
                    return Resources.DegasserStatus_UpdateDacOutputs;
                case DegasserStatusCode.MotorOn:
                    return Resources.DegasserStatus_MotorOn;
                case DegasserStatusCode.Run:
                    return Resources.DegasserStatus_Run;
            }
            // Codes without a resource entry fall back to the enum member name.
            return item.ToString();
        }
    }
}
