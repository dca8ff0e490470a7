namespace Brimerel.Chromeleon.Ardia.InstrumentAccess.Connector.Implementations
{
    /// <summary>
    /// A single point of a signal.
    /// </summary>
    public class DataPoint
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DataPoint" /> class.
        /// </summary>
        /// <param name="x">The x value.</param>
        /// <param name="y">The y value.</param>
        public DataPoint(double x, double y)
        {
            // This is an immutable pair. CmSignal.GetData orders and drops points by X, and Y is
            // carried along as given.
            X = x;
            Y = y;
        }

        /// <summary>
        /// Gets the y value.
        /// </summary>
        public double Y { get; }

        /// <summary>
        /// Gets the x value.
        /// </summary>
        public double X { get; }
    }
}
