/*
 * Wraps a Chromeleon IDevice as an ICmDevice, forwarding name, path, attribute and symbol lookups
 * and wrapping results in new CmDevice or CmSymbol objects. The constructor builds the whole
 * parent wrapper chain up front, so Parent and GetRootDevice walk existing objects, while Children
 * and lookups create fresh wrappers on each call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mivotor.Chromeleon.Common.Symbols.Interfaces;
using log4net;
using Brimerel.Chromeleon.Ardia.InstrumentAccess.Connector.Interfaces;
using ICmDevice = Brimerel.Chromeleon.Ardia.InstrumentAccess.Connector.Interfaces.ICmDevice;

namespace Brimerel.Chromeleon.Ardia.InstrumentAccess.Connector.Implementations
{
	internal class CmDevice : ICmDevice
	{
		#region Constructors

		/// <summary>
		/// Throws ArgumentNullException on null; otherwise wraps each ancestor that is an IDevice
		/// recursively, so one construction builds the whole parent chain.
		/// </summary>
		public CmDevice(IDevice device)
		{
			if (device == null)
			{
				m_Log.Error($@"No instance of IDevice was provided to the CmDevice constructor.");
				throw new ArgumentNullException(nameof(device));
			}

			m_Device = device;
			if (device.Parent is IDevice parentDevice)
			{
				m_ParentDevice = new CmDevice(parentDevice);
			}
		}

		#endregion Constructors

		#region Public Properties

		public string Name => m_Device.Name;

		public string Path => m_Device.Path;

		public ICmDevice Parent => m_ParentDevice;

		public bool HasChildren => m_Device.Children.Any();

		#endregion Public Properties

		#region Public Methods

		public ICmSymbol Child(string path)
		{
			var symbol = m_Device.Child(path);
			if (symbol == null)
			{
				return null;
			}

			return new CmSymbol(symbol);
		}

		/// <summary>
		/// Returns true whenever the symbol table finds the path, even if the native value is null;
		/// symbolValue is then null too.
		/// </summary>
		public bool TryGetOnlineSymbolValue(string symbolPath, out string symbolValue)
		{
			if (m_Device.XmlSymbolTable != null
				&& m_Device.XmlSymbolTable.TryGetOnlineSymbolValue(symbolPath, out var nativeSymbolValue))
			{
				symbolValue = nativeSymbolValue?.BindingValue;
				return true;
			}

			symbolValue = null;
			return false;
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// Lazy query: each enumeration creates new wrappers, and children that are not IDevice are
		/// skipped.
		/// </summary>
		public IEnumerable<ICmDevice> Children => from child in m_Device.Children.OfType<IDevice>()
												  select new CmDevice(child);

		#endregion

		#region Public Methods

		public string GetAttribute(string name)
		{
			return m_Device.GetAttribute(name);
		}

		/// <summary>
		/// Searches under "//Symbols/", which is added when absent, and returns the first match
		/// sharing this device's root name, or null for blank input or no match.
		/// </summary>
		public ICmDevice FindDevice(string xpath)
		{
			if (string.IsNullOrWhiteSpace(xpath))
			{
				return null;
			}
			if (!xpath.StartsWith("//Symbols/"))
			{
				xpath = "//Symbols/" + xpath;
			}
			var symbols = m_Device.SelectSymbols(xpath);
			foreach (var symbol in symbols)
			{
				if (GetRootDevice(symbol as IDevice)
					.Name.Equals(GetRootDevice()
						.Name))
				{
					return new CmDevice(symbol as IDevice);
				}
			}

			return null;
		}

		/// <summary>
		/// Walks dot-separated names case-insensitively, skipping a segment equal to the current
		/// Path, and stops at the first unknown name, so "A.B.X" with no X returns B.
		/// </summary>
		public ICmDevice GetSubDevice(string devicePath)
		{
			var device = m_Device;
			var devicePart = devicePath.Split('.');
			foreach (string devName in devicePart)
			{
				if (devName != device.Path)
				{
					var subDevice = device.Children.OfType<IDevice>()
						.FirstOrDefault(d => string.Equals(d.Name, devName, StringComparison.CurrentCultureIgnoreCase));
					if (subDevice == null)
					{
						break;
					}
					device = subDevice;
				}
			}
			return new CmDevice(device);
		}

		public ICmDevice GetRootDevice()
		{
			if (m_ParentDevice == null)
			{
				return this;
			}
			var device = m_ParentDevice;
			while (device.Parent != null)
			{
				device = device.Parent;
			}

			return device;
		}

		#endregion

		#region Private Methods
		/// <summary>
		/// Walks raw IDevice parents rather than wrappers, then wraps only the root.
		/// </summary>
		private static ICmDevice GetRootDevice(IDevice device)
		{
			var rootDevice = device;
			while (rootDevice.Parent is IDevice parentDevice)
			{
				rootDevice = parentDevice;
			}

			return new CmDevice(rootDevice);
		}

		#endregion Private Methods

		#region Private Fields

		private readonly IDevice m_Device;

		private readonly ICmDevice m_ParentDevice;
		private static readonly ILog m_Log = LogManager.GetLogger("Brimerel.Chromeleon.Ardia.InstrumentAccess.Connector");

		#endregion Private Fields
	}
}
