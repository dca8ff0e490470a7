/*
 * Wraps a LeakSensorModeCode and gives Disabled and Enabled their resource texts; any other code
 * falls back to the base class text.
 */
using System;

namespace Evnolio.Rheos.Driver
{
    [Serializable]
    public class LeakSensorMode : CodeWrapper<LeakSensorModeCode>
    {
        public LeakSensorMode(LeakSensorModeCode code) : base(code) { }

        #region Overriden methods

        public override String ToString()
        {
            switch (this.Code)
            {
                case LeakSensorModeCode.Disabled:
                    return Resources.LeakSensorMode_Disabled;
                case LeakSensorModeCode.Enabled:
                    return Resources.LeakSensorMode_Enabled;
            }

            return base.ToString();
        }

        #endregion
    }
}
