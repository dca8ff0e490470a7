/*
 * Wraps a byte code for the action assigned to a digital input. Named constants 0 to 5 cover the
 * known actions, each with a localized name, but any byte can be stored, including codes without a
 * constant.
 */
using System;

namespace Evnolio.Rheos.Driver
{
    /// <summary />
    [Serializable]
    public class DigInProgram : CodeWrapper<byte>
    {
        /// <summary />
        public const byte None = 0;
        /// <summary />
        public const byte PauseResumeIsocraticFlowRate = 1;
        /// <summary />
        public const byte PauseResumeGradientTimer = 2;
        /// <summary />
        public const byte Stop = 3;
        /// <summary />
        public const byte Home = 4;
        /// <summary />
        public const byte PauseResumeGradientFlowRate = 5;

        /// <summary />
        public DigInProgram (byte code)
            : base (code)
        {
        }

        /// <summary />
        public override string ToString()
        {
            // Known codes map to resource strings. Any other value, such as an unexpected code
            // from the device, falls back to the base class formatting.
            switch (Code)
            {
                case None: return Resources.DigInProgram_None;
                case PauseResumeIsocraticFlowRate: return Resources.DigInProgram_PauseResumeIsocraticFlowRate;
                case PauseResumeGradientTimer: return Resources.DigInProgram_PauseResumeGradientTimer;
                case Stop: return Resources.DigInProgram_Stop;
                case Home: return Resources.DigInProgram_Home;
                case PauseResumeGradientFlowRate: return Resources.DigInProgram_PauseResumeGradientFlowRate;
                default: return base.ToString();
            }
        }
    }
}
