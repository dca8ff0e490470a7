#region Usings

using Brimerel.Chromeleon.Ardia.InstrumentAccess.Connector.Interfaces;

#endregion Usings

namespace Brimerel.Chromeleon.Ardia.InstrumentAccess.Connector.Implementations
{
    /// <summary>
    /// Implementation of <see cref="ICmSignalInfo"/>
    /// </summary>
    /// <seealso cref="ICmSignalInfo" />
    internal class CmSignalInfo : ICmSignalInfo
    {
        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public string Name { get; internal set; }
        /// <summary>
        /// Gets a value indicating whether this instance is default.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is default; otherwise, <c>false</c>.
        /// </value>
        public bool IsDefault { get; internal set; }
        /// <summary>
        /// Gets a value indicating whether this instance is diagnostics.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is diagnostics; otherwise, <c>false</c>.
        /// </value>
        public bool IsDiagnostics { get; internal set; }
        /// <summary>
        /// Gets the x axis unit.
        /// </summary>
        /// <value>
        /// The x axis unit.
        /// </value>
        public string XAxisUnit { get; internal set; }
        /// <summary>
        /// Gets the y axis unit.
        /// </summary>
        /// <value>
        /// The y axis unit.
        /// </value>
        public string YAxisUnit { get; internal set; }
        /// <summary>
        /// Gets the x axis minimum.
        /// </summary>
        /// <value>
        /// The x axis minimum .
        /// </value>
        public double XAxisMin { get; internal set; }
        /// <summary>
        /// Gets the y axis minimum.
        /// </summary>
        /// <value>
        /// The y axis minimum .
        /// </value>
        public double YAxisMin { get; internal set; }
        /// <summary>
        /// Gets the x axis maximum.
        /// </summary>
        /// <value>
        /// The x axis maximum .
        /// </value>
        public double XAxisMax { get; internal set; }
        /// <summary>
        /// Gets the y axis maximum.
        /// </summary>
        /// <value>
        /// The y axis maximum .
        /// </value>
        public double YAxisMax { get; internal set; }
    }
}
