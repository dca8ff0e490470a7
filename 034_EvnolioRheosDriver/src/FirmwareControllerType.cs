/*
 * Wraps a byte code for the firmware controller type, with constants 0 to 3 and a localized name
 * for each.
 */
namespace Evnolio.Rheos.Driver
{
    /// <summary />
    public class FirmwareControllerType : CodeWrapper<byte>
    {
        /// <summary />
        public const byte I = 0;
        /// <summary />
        public const byte II = 1;
        /// <summary />
        public const byte Npg = 2;
        /// <summary />
        public const byte Xrs = 3;

        /// <summary />
        public FirmwareControllerType (byte code)
            : base (code)
        {
        }

        /// <summary />
        public override string ToString()
        {
            // Codes above 3 have no constant and use the base class formatting instead of a
            // resource string.
            switch (Code)
            {
                case I: return Resources.FirmwareControllerType_I;
                case II: return Resources.FirmwareControllerType_II;
                case Npg: return Resources.FirmwareControllerType_Npg;
                case Xrs: return Resources.FirmwareControllerType_Xrs;
                default: return base.ToString();
            }
        }
    }
}
