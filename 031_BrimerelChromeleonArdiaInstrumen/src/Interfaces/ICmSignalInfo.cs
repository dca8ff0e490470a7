#region Usings

#endregion Usings

namespace Brimerel.Chromeleon.Ardia.InstrumentAccess.Connector.Interfaces
{
    /// <summary>
    /// Interface which defines a <see cref="CmSignalInfo"/> object
    /// </summary>
    public interface ICmSignalInfo
    {
        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        string Name { get; }
        /// <summary>
        /// Gets a value indicating whether this instance is default.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is default; otherwise, <c>false</c>.
        /// </value>
        bool IsDefault { get; }
        /// <summary>
        /// Gets a value indicating whether this instance is diagnostics.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is diagnostics; otherwise, <c>false</c>.
        /// </value>
        bool IsDiagnostics { get; }
        /// <summary>
        /// Gets the x axis unit.
        /// </summary>
        /// <value>
        /// The x axis unit.
        /// </value>
        string XAxisUnit { get; }
        /// <summary>
        /// Gets the y axis unit.
        /// </summary>
        /// <value>
        /// The y axis unit.
        /// </value>
        string YAxisUnit { get; }
        /// <summary>
        /// Gets the x axis minimum.
        /// </summary>
        /// <value>
        /// The x axis minimum .
        /// </value>
        double XAxisMin { get; }
        /// <summary>
        /// Gets the y axis minimum.
        /// </summary>
        /// <value>
        /// The y axis minimum .
        /// </value>
        double YAxisMin { get; }
        /// <summary>
        /// Gets the x axis maximum.
        /// </summary>
        /// <value>
        /// The x axis maximum .
        /// </value>
        double XAxisMax { get; }
        /// <summary>
        /// Gets the y axis maximum.
        /// </summary>
        /// <value>
        /// The y axis maximum .
        /// </value>
        double YAxisMax { get; }
    }
}
