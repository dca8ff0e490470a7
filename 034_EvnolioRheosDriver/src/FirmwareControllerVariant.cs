/*
 * Wraps a firmware controller variant byte and turns it into a localized name. ToString maps the
 * const codes 0 to 6 to Resources strings, and any other byte falls back to the CodeWrapper base
 * text.
 */
using System;
using System.Runtime.CompilerServices;

namespace Evnolio.Rheos.Driver
{
    [Serializable]
    public class FirmwareControllerVariant : CodeWrapper<byte>
    {
        // Firmware controller variants
        public const byte A = 0;
        public const byte B = 1;
        public const byte C = 2;
        public const byte D = 3;
        public const byte E = 4;
        public const byte F = 5;
        public const byte G = 6;

        public FirmwareControllerVariant(byte code) : base(code)
        {
        }

        /// <summary>
        /// The const codes serve directly as case labels, so a code above 6 reaches the default
        /// branch and returns base.ToString().
        /// </summary>
        public override string ToString()
        {
            switch (Code)
            {
                case A:
                    return Resources.FirmwareControllerVariant_A;
                case B:
                    return Resources.FirmwareControllerVariant_B;
                case C:
                    return Resources.FirmwareControllerVariant_C;
                case D:
                    return Resources.FirmwareControllerVariant_D;
                case E:
                    return Resources.FirmwareControllerVariant_E;
                case F:
                    return Resources.FirmwareControllerVariant_F;
                case G:
                    return Resources.FirmwareControllerVariant_G;
                default:
                    return base.ToString();
            }
        }
    }
}
