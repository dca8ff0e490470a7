/*
 * Keeps three raw 16-bit codes and turns them into typed values each time a property is read. The
 * hardware info code packs three fields as decimal digits.
 */
using System;

namespace Evnolio.Rheos.Driver {

    [Serializable]
    public class HardwareInfo {

        private readonly ushort _hardwareInfoCode;
        private readonly ushort _bootCodeVersionCode;
        private readonly ushort _pldVersionCode;

        public HardwareInfo(ushort hardwareInfoCode, ushort bootCodeVersionCode, ushort pldVersionCode) {
            _hardwareInfoCode = hardwareInfoCode;
            _bootCodeVersionCode = bootCodeVersionCode;
            _pldVersionCode = pldVersionCode;
        }

        /// <summary>
        /// The thousands and above give the controller type. For example, 2345 / 1000 = 2. A ushort
        /// is at most 65535, so the result is at most 65 and fits in a byte.
        /// </summary>
        public HardwareControllerType ControllerType {
            get { return new HardwareControllerType((byte) (_hardwareInfoCode/1000)); }
        }

        /// <summary>
        /// The hundreds and tens digits give the print revision. For example, (2345 % 1000) / 10 =
        /// 34.
        /// </summary>
        public HardwarePrintRevision PrintRevision {
            get { return new HardwarePrintRevision((ushort) ((_hardwareInfoCode%1000)/10)); }
        }

        /// <summary>
        /// The last decimal digit gives the variant. For example, 2345 % 10 = 5.
        /// </summary>
        public HardwareControllerVariant ControllerVariant {
            get { return new HardwareControllerVariant((byte) (_hardwareInfoCode%10)); }
        }

        public BootCodeVersion BootCodeVersion {
            get { return new BootCodeVersion(_bootCodeVersionCode); }
        }

        public PldVersion PldVersion {
            get { return new PldVersion(_pldVersionCode); }
        }
    }
}
