/*
 * Lists the identifiers of the devices reachable over one communication type. The constructor
 * picks a USB, serial, TCP or simulation id collection, and index, count and enumeration pass
 * straight through to it. The device search runs when that inner collection is created, so each
 * new instance reflects the devices present at that moment.
 */
using System.Collections;

namespace Evnolio.Rheos.Driver
{
    /// <summary>Collection of found comm wrapper indentifiers.</summary>
    /// <see cref="Evnolio.Rheos.Driver.CommWrapper" />
    public class CommWrapperIdCollection : IEnumerable
    {
        #region Fields
        private readonly ICommDeviceIdCollection _deviceIds;
        #endregion

        #region Constructors

        /// <summary>Creates and initialize a new instance of </summary>
        public CommWrapperIdCollection(CommType commType)
        {
            // Any code other than the four handled throws InvalidCommType, so no instance exists
            // without an inner collection.
            switch (commType.Code)
            {
                case CommTypeCode.Usb:
                    _deviceIds = new UsbDeviceIdCollection();
                    break;

                case CommTypeCode.Serial:
                    _deviceIds = new SerialDeviceIdCollection();
                    break;

                case CommTypeCode.Tcp:
                    _deviceIds = new TcpDeviceIdCollection();
                    break;

                case CommTypeCode.Simulation:
                    _deviceIds = new SimulationDeviceIdCollection();
                    break;

                default:
                    throw new CommWrapperException(CommWrapperException.InvalidCommType);
            }
        }

        #endregion

        #region Public Access Methods

        /// <summary>Vendor specific access by zero-based index.</summary>
        public string this[int index]
        {
            get
            {
                // Out-of-range indexes are left to the inner collection; this class adds no check.
                return _deviceIds[index];
            }
        }


        /// <summary>Number of found wrapper identifiers.</summary>
        public int Count
        {
            get
            {
                return _deviceIds.Count;
            }
        }

        #endregion

        #region IEnumerable Interface Implementation

        /// <see cref="System.Collections.IEnumerable.GetEnumerator" />
        public IEnumerator GetEnumerator()
        {
            // The enumerator receives this wrapper rather than the inner collection.
            return new CommWrapperIdCollectionEnumerator(this);
        }

        #endregion
    }
}
