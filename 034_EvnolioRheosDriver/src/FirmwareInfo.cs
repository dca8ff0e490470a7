/*
 * Splits one decimal UInt16 firmware code into controller type, version and variant. For example,
 * code 12143 gives type 12143/10000 = 1, version 12143/10%1000 = 214 and variant 3. ToString gives
 * "12.14d" for that code.
 */
using System;

namespace Evnolio.Rheos.Driver
{
    [Serializable]
    public class FirmwareInfo : CodeWrapper<UInt16>
    {
        public FirmwareInfo(UInt16 code) : base(code) { }

        #region Overriden methods

        public override String ToString()
        {
            return String.Format("{0}.{1:D2}{2}",
                this.Code / 1000,
                this.Code % 1000 / 10,
                Convert.ToChar((Byte)(this.Code % 10 + Convert.ToByte('a'))));
        }

        #endregion

        #region Fields

        public FirmwareVersion FirmwareVersion
        {
            get { return new FirmwareVersion(this.Code / 10 % 1000); }
        }

        public FirmwareControllerType ControllerType
        {
            get { return new FirmwareControllerType((Byte)(this.Code / 10000)); }
        }

        public FirmwareControllerVariant ControllerVariant
        {
            get { return new FirmwareControllerVariant((Byte)(this.Code % 10)); }
        }

        #endregion
    }
}
