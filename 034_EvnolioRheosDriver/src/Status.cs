/*
 * Wraps a combination of StatusCode flags and renders the set flags as localized names joined by "
 * | ".
 */
using System;
using System.Text;

namespace Evnolio.Rheos.Driver
{
    /// <summary />
    [Serializable]
    public class Status : FlagsEmumWrapper<StatusCode>
    {
        /// <summary />
        public Status (StatusCode code)
            : base (code)
        {
        }

        /// <summary />
        public override string ToString()
        {
            StringBuilder str = new StringBuilder();
            bool first = true;

            // Members come in the order Enum.GetValues returns them, sorted by value, so the text
            // order does not depend on which bit was set first.
            foreach (StatusCode value in Enum.GetValues(typeof(StatusCode)))
            {
                // Members with value zero are left out, and a member is listed if any of its bits
                // overlap Code. If no nonzero member matches, the result is an empty string.
                if ((byte)value != 0 && (Code & value) != 0)
                {
                    if (!first)
                    {
                        str.Append(" | ");
                    }

                    str.Append(GetItemString(value));
                    first = false;
                }
            }


            return str.ToString();
        }

        private static string GetItemString(StatusCode item)
        {
            switch (item)
            {
                case StatusCode.Idle: return Resources.Status_Idle;
                case StatusCode.Isocratic: return Resources.Status_Isocratic;
                case StatusCode.Gradient: return Resources.Status_Gradient;
                case StatusCode.Homing: return Resources.Status_Homing;
                case StatusCode.Paused: return Resources.Status_Paused;
                case StatusCode.Homed: return Resources.Status_Homed;
                case StatusCode.GradientHoming: return Resources.Status_GradientHoming;
                case StatusCode.Warning: return Resources.Status_Warning;
                case StatusCode.Error: return Resources.Status_Error;
                default: return item.ToString();
            }
        }

        /// <summary>Returns true if the pump is in any error state.</summary>
        public static bool IsError (Status status)
        {
            // Tests bit 0x80 of the code's low byte, whatever other bits are set: 0x81 counts as
            // an error, 0x01 does not.
            return (((byte)status.Code & 0x80) != 0);
        }
    }
}
