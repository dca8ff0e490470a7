/*
 * Wraps a one-byte code naming what a digital output is programmed to signal, such as a pressure
 * fault, end of run or pump state, and turns it into a localized display string. The constants
 * give the named codes, and ToString maps a code with a matching case to its resource string,
 * leaving any other byte to the base wrapper's formatting.
 */
using System;

namespace Evnolio.Rheos.Driver {
    [Serializable()]
    public class DigOutProgram : CodeWrapper<byte> {
        #region Constants

        /// <summary>
        /// ToString switches on these values, so changing one changes which resource string a
        /// stored code displays.
        /// </summary>
        public const byte Manual = 0;
        public const byte None = 1;
        public const byte PressureError = 2;
        public const byte LowPressureError = 3;
        public const byte HighPressureError = 4;
        public const byte EndOfRun = 5;
        public const byte Error = 6;
        public const byte PressureWarning = 7;
        public const byte LowPressureWarning = 8;
        public const byte HighPressureWarning = 9;
        public const byte PumpRunning = 10;
        public const byte GradientRunning = 11;
        public const byte HomePositionAchieved = 12;
        public const byte FlowNonZero = 13;

        #endregion

        /// <summary>
        /// No range check is made here, so any byte can be wrapped, including ones with no named
        /// constant.
        /// </summary>
        public DigOutProgram(byte code)
            : base(code) {
        }
        
        public override string ToString() {
            switch (Code) {
                case Manual:
                    return Resources.DigOutProgram_Manual;
                case None:
                    return Resources.DigOutProgram_None;
                case PressureError:
                    return Resources.DigOutProgram_PressureError;
                case LowPressureError:
                    return Resources.DigOutProgram_LowPressureError;
                case HighPressureError:
                    return Resources.DigOutProgram_HighPressureError;
                case EndOfRun:
                    return Resources.DigOutProgram_EndOfRun;
                case Error:
                    return Resources.DigOutProgram_Error;
                case PressureWarning:
                    return Resources.DigOutProgram_PressureWarning;
                case LowPressureWarning:
                    return Resources.DigOutProgram_LowPressureWarning;
                case HighPressureWarning:
                    return Resources.DigOutProgram_HighPressureWarning;
                case PumpRunning:
                    return Resources.DigOutProgram_PumpRunning;
                case GradientRunning:
                    return Resources.DigOutProgram_GradientRunning;
                case HomePositionAchieved:
                    return Resources.DigOutProgram_HomePositionAchieved;
                default:
                    // A byte with no case above, for example 200, falls through to the wrapper's
                    // base formatting.
                    return base.ToString();
            }
        }

    }
}
