/*
 * Base for driver devices. The constructor stores the driver, falls back to the class-derived Name
 * when no name is passed, creates the device through the overridable CreateDevice and then calls
 * CreateSymbols on it. Name and HelpText are read from the DeviceAttribute on the runtime type, so
 * subclasses inherit this lookup.
 */
namespace Brimerel.GCMS.Chromeleon.Driver {
	using System;
	using Mivotor.Chromeleon.DDK;
	using Mivotor.Chromeleon.Symbols;
	using CmSymbols;

	public abstract class DeviceBase<TDriver> : SymbolTable where TDriver : IDriver {
		public DeviceBase(string name, IDDK ddk, TDriver driver) {
			Driver = driver;
			if (string.IsNullOrEmpty(name)) {
				// The name passed on is never empty, because Name ends at the type name when the
				// attribute or its resource yields nothing.
				name = Name;
			}
			Device = CreateDevice(name, ddk);
			CreateSymbols(ddk, Device);
		}

		public string DeviceName {
			get {
				return Device.Name;
			}
		}

		protected TDriver Driver { get; private set; }

		protected IDevice Device { get; private set; }

		protected string Name {
			get {
				Type type = GetType();
				DeviceAttribute attribute = GetCustomAttribute<DeviceAttribute>(type, true);
				string name;
				if (attribute == null) {
					name = type.Name;
				} else {
					name = GetStringResource(type, attribute.NameOrResource);
					// An empty resource result falls back as well; for a class named Detector with
					// no resolvable name resource, the device is named Detector.
					if (string.IsNullOrEmpty(name)) {
						name = type.Name;
					}
				}

				return name;
			}
		}

		protected string HelpText {
			get {
				Type type = GetType();
				DeviceAttribute attribute = GetCustomAttribute<DeviceAttribute>(type, true);
				if (attribute == null) {
					return null;
				}
				return GetStringResource(type, attribute.HelpTextResource);
			}
		}

		public void SetOwner(DeviceBase<TDriver> owner) {
			Device.SetOwner(owner.Device);
		}

		public void AddAttribute(AttributeCategory category, string attribute) {
			(Device as IAttributeDefinition).AddString((short)category, attribute);
		}

		protected virtual IDevice CreateDevice(string name, IDDK ddk) {
			return ddk.CreateDevice(name, HelpText);
		}

		/// <summary>
		/// Does nothing when GetProperty finds no double property by that name.
		/// </summary>
		protected void SetPropertyMinMax(string name, double min, double max) {
			var prop = GetProperty<IDoubleProperty>(name);
			if (prop != null) {
				prop.DataType.Minimum = min;
				prop.DataType.Maximum = max;
			}
		}
	}
}
