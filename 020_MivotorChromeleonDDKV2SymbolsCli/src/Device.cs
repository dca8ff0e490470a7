using System.Collections.Generic;

namespace Mivotor.Chromeleon.DDK.V2.Symbols.Client.Implementation
{
    /// <summary>
    /// Provides an object containing information about a specific device.
    /// </summary>
    public class Device : Symbol, IDevice
    {
        /// <summary>
        /// Same object the base Symbol receives, kept with its device type.
        /// </summary>
        private Common.Symbols.Interfaces.IDevice m_CoDevice;

        /// <summary>
        /// Initializes a new instance of the <see cref="Device"/>.
        /// </summary>
        /// <param name="factory">The symbol factory.</param>
        /// <param name="coDevice">The symbol providing the specific information about the device.</param>
        internal Device(SymbolFactory factory, Mivotor.Chromeleon.Common.Symbols.Interfaces.IDevice coDevice)
            : base(factory, coDevice)
        {
            m_CoDevice = coDevice;
        }

        #region IDevice Members

        /// <summary>
        /// Gets the default get property of the device.
        /// </summary>
        /// <value>The default get property if defined, otherwise null.</value>
        public IProperty DefaultGetProperty
        {
            get
            {
                // The factory result is cast with as, so a default symbol that is not a property
                // comes back as null.
                return Factory.GetSymbol(m_CoDevice.DefaultGetProperty) as IProperty;
            }
        }

        /// <summary>
        /// Gets the default set property.
        /// </summary>
        /// <value>The default set property if defined, otherwise null.</value>
        public IProperty DefaultSetProperty
        {
            get
            {
                return Factory.GetSymbol(m_CoDevice.DefaultSetProperty) as IProperty;
            }
        }

        /// <summary>
        /// Gets the rack positions of a sampler device.
        /// This function is defined for sampler devices only.
        /// </summary>
        /// <returns>
        /// An enumerable collection of the Sampler rack positions.
        /// </returns>
        /// <exception cref="System.InvalidOperationException">If this device is not a sampler.</exception>
        public IEnumerable<string> GetSamplerRackPositions()
        {
            // This is an iterator. Rack positions are not fetched until enumeration starts, so the
            // exception for a non-sampler device is raised at the first MoveNext, not at the call.
            // Each new enumeration fetches them again.
            IEnumerable<global::Mivotor.Common.LogicUtil.TrayLayout.RackPosition> rackPositions
                = Common.Symbols.Helper.DeviceHelper.GetRackPositions(m_CoDevice);
            // Each position is exposed as its ToString text.
            foreach (global::Mivotor.Common.LogicUtil.TrayLayout.RackPosition rackPosition in rackPositions)
                yield return rackPosition.ToString();
        }

        #endregion
    }
}
