/*
 * Exposes one digital input of the pump as a device on the instrument, with a State property that
 * takes two named values. Init must run first: it creates the device, then the property on that
 * device, then clears the value. Connect reads the input once directly from the hardware. After
 * that, UpdateProperties keeps the property in step by comparing successive status readings, and
 * writes an audit entry on the pump module device for each change.
 */
using System.Collections;
using Mivotor.Chromeleon.Symbols;
using Evnolio.Chromeleon.Fluspeed.Control.Properties;
using Evnolio.Chromeleon.Fluspeed.Shared;

namespace Evnolio.Chromeleon.Fluspeed.Control {
    internal class InputDevice {
        private readonly Driver _driver;
        private IDevice _owner;
        private string _name;
        /// <summary>
        /// One-based input number, passed as-is to GetDigInState and turned into a zero-based bit
        /// position in UpdateProperties.
        /// </summary>
        private int _index;

        public InputDevice(Driver driver) {
            _driver = driver;
        }

        public void Init(IDevice owner, string name, int index) {
            _owner = owner;
            _name = name;
            _index = index;
            CreateInputDevice();
            CreateStateProperty();
            ResetProperties();
        }

        public void Exit() {
        }

        public void Connect() {
            InitProperties();
        }

        internal void Disconnect() {
        }

        public IDevice Device { get; private set; }

        private void CreateInputDevice() {
            Device = _driver.Ddk.CreateDeviceOnInstrument(_name, Definitions.InputDeviceHelpText, _owner.InstrumentMap);
            Device.SetOwner(_owner);
        }

        public IIntProperty StateProperty { get; private set; }

        private void CreateStateProperty() {
            var typeInt = _driver.Ddk.CreateInt(Definitions.StatePropertyMinValue, Definitions.StatePropertyMaxValue);
            typeInt.AddNamedValue(Definitions.StatePropertyNamedValueOff, Definitions.StatePropertyValueOff);
            typeInt.AddNamedValue(Definitions.StatePropertyNamedValueOn, Definitions.StatePropertyValueOn);
            StateProperty = Device.CreateProperty(Definitions.StatePropertyName, Definitions.StatePropertyHelpText, typeInt);
            StateProperty.AuditLevel = Definitions.StatePropertyAuditLevel;
        }

        private void InitProperties() {
            // Reads the input from the low-level connection rather than from a status reading, so
            // the property has a value before any comparison has run.
            StateProperty.Update(_driver.CommWrapper.LowLevelCommWrapper.GetDigInState(_index)
                    ? Definitions.StatePropertyValueOn
                    : Definitions.StatePropertyValueOff);
        }

        private void ResetProperties() {
            // Null leaves the state unknown until Connect reads the real input.
            StateProperty.Update(null);
        }

        internal void UpdateProperties(HardwareStatus current, HardwareStatus previous) {
            // Cheap check on the whole byte first: if no input changed, this one cannot have
            // changed either.
            if (current.DigInStates == previous.DigInStates) {
                return;
            }
            // BitArray counts from the least significant bit: DigInStates 0x05 (00000101) means
            // inputs 1 and 3 are on (input numbers count from 1, as GetDigInState takes them).
            // _index must be 1-8 or the indexer throws.
            var state = new BitArray(new [] { current.DigInStates });
            var previousState = new BitArray(new [] { previous.DigInStates });
            // Another input may have changed while this one did not; only a change of this bit
            // updates the property and writes an audit entry.
            if (state[_index - 1] == previousState[_index - 1]) {
                return;
            }
            var newValue = state[_index - 1] ? Definitions.StatePropertyValueOn : Definitions.StatePropertyValueOff;
            StateProperty.Update(newValue);
            _driver.PumpModuleDevice.Device.AuditMessage(AuditLevel.Changes, string.Format(Resources.InputDeviceStateChangedFormat, _name, newValue));
        }
    }
}
