#region Usings

using System;
using System.Collections.Generic;

#endregion Usings

namespace Brimerel.Chromeleon.Ardia.InstrumentAccess.Connector.Interfaces
{
    /// <summary>
    /// Represents a physical or logical device that is managed by Chromeleon CM.
    /// </summary>
    public interface ICmDevice
    {
        /// <summary>
        /// Represents a device name
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Represents a xml path to device
        /// </summary>
        string Path { get; }

        /// <summary>
        /// The device's parent, or null, if <see cref="ICmDevice"/> represents the instrument device.
        /// </summary>
        ICmDevice Parent { get; }

        /// <summary>
        /// Finds direct child symbol by name.
        /// </summary>
        /// <param name="path">Symbol name</param>
        /// <returns>Direct child symbol with matching name, or null if not found.</returns>
        ICmSymbol Child(string path);

        /// <summary>
        /// Retrieves the online value of a symbol by specifying its <paramref name="symbolPath"/>.
        /// </summary>
        /// <param name="symbolPath">The path (XMLPath) of the symbol, e.g "//Device[@Type='Variable.Detector']/Symbol[@Name='Wavelength']".</param>
        /// <param name="symbolValue">The out value of online symbol</param>
        /// <returns>True if the symbol's online value could retrieved; false in any other case.</returns>
        bool TryGetOnlineSymbolValue(string symbolPath, out string symbolValue);

        /// <summary>
        /// Enumerates the direct children of this instance.
        /// </summary>
        IEnumerable<ICmDevice> Children { get; }

        /// <summary>
        /// Obtains attribute value of the &lt;Device&gt; node that corresponds to this <see cref="ICmDevice"/>.
        /// </summary>
        /// <param name="name">Attribute name</param>
        /// <returns>Attribute value, or null if no attribute with specified name.</returns>
        string GetAttribute(string name);

        /// <summary>
        /// Device has child devices?
        /// </summary>
        bool HasChildren { get; }

        /// <summary>
        /// Gets the first descendant device that matches the perculiarity of the xpath expression.
        /// </summary>
        /// <param name="xpath">XPath</param>
        /// <returns>Descendant device that is matching the xpath, or null if no such device.</returns>
        ICmDevice FindDevice(string xpath);

        /// <summary>
        /// Gets the device inside this device that has the specified simple device path.
        /// </summary>
        /// <param name="devicePath">
        /// The simple device path of the device that should be returned.
        /// The simple device path only supports moving downward in the device hierarchy.
        /// </param>
        /// <returns>
        /// The device inside this device that has the the specified simple device path.
        /// null is returned if no device with the specified simple device path exist.
        /// </returns>
        ICmDevice GetSubDevice(string devicePath);

        /// <summary>
        /// Return the root CM device.
        /// </summary>
        /// <returns></returns>
        ICmDevice GetRootDevice();
    }
}
