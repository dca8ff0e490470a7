/*
 * Wraps a byte code for the controller hardware variant, with constants 1 to 3 and a localized
 * name for each.
 */
using System;

namespace Evnolio.Rheos.Driver
{
    /// <summary />
    [Serializable]
    public class HardwareControllerVariant : CodeWrapper<byte>
    {
        /// <summary />
        public const int Revision1 = 1;
        /// <summary />
        public const int Revision2 = 2;
        /// <summary />
        public const int Uhp = 3;

        /// <summary />
        public HardwareControllerVariant (byte code)
            : base (code)
        {
        }

        /// <summary />
        public override string ToString()
        {
            // The constants are ints while Code is a byte, so the byte is widened for each
            // comparison. Code 0 and codes above 3 use the base formatting.
            switch (Code)
            {
                case Revision1: return Resources.HardwareControllerVariant_Revision1;
                case Revision2: return Resources.HardwareControllerVariant_Revision2;
                case Uhp: return Resources.HardwareControllerVariant_Uhp;
                default: return base.ToString();
            }
        }
    }
}
