/*
 * Wraps a SealWashPumpStatusCode, giving Idle and Active their resource texts and using the base
 * class text for any other code.
 */
using System;

namespace Evnolio.Rheos.Driver
{
    [Serializable]
    public class SealWashPumpStatus : EnumWrapper<SealWashPumpStatusCode>
    {
        #region Constructors

        /// <summary>
        /// This is the only constructor, so every instance is built with an explicit code and there
        /// is no default status.
        /// </summary>
        public SealWashPumpStatus(SealWashPumpStatusCode code) : base(code) { }

        #endregion

        #region Overriden methods

        public override String ToString()
        {
            switch (this.Code)
            {
                case SealWashPumpStatusCode.Idle:
                    return Resources.SealWashPumpStatus_Idle;
                case SealWashPumpStatusCode.Active:
                    return Resources.SealWashPumpStatus_Active;
            }

            return base.ToString();
        }

        #endregion
    }
}
