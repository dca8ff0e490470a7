/*
 * Collects USB device ids once, at construction, by enumerating HID devices that match a fixed
 * pair of 16-bit ids and storing each device's serial number.
 */
using System.Collections;
using System.Diagnostics;

using Evnolio.Rheos.Driver.Hid;

namespace Evnolio.Rheos.Driver
{
    internal class UsbDeviceIdCollection : ICommDeviceIdCollection
    {
        #region Fields
        
        private ArrayList _deviceIds = new ArrayList();
        
        #endregion

        #region Constructor

        public UsbDeviceIdCollection()
        {
            // Called once; the list is not refreshed later.
            IDevice[] devices = DeviceFactory.Enumerate(
                (ushort)0x0471, 
                (ushort)0xA0FB);

            foreach (IDevice device in devices)
            {
                try
                {
                    // A device whose serial number read raises Win32Exception is traced and
                    // skipped, leaving no entry. Any other exception leaves the constructor after
                    // the current device is closed.
                    _deviceIds.Add(device.SerialNumber);
                }
                catch (Hid.Win32.Win32Exception exc)
                {
                    Trace.WriteLine(string.Format(
                            "Error occured during USB device enumeration. {0} Error code: {1}.",
                            exc.Message,
                            exc.ErrorId.ToString()));
                }
                finally
                {
                    // Every enumerated device is closed here, whether or not its serial number was
                    // read.
                    device.Close();
                }
            }
        }

        #endregion

        /// <summary />
        public string this[int index]
        {
            get
            {
                return (string)_deviceIds[index];
            }
        }

        /// <summary />
        public int Count
        {
            get
            {
                return _deviceIds.Count;
            }
        }

        /// <see cref="System.Collections.IEnumerable.GetEnumerator" />
        public IEnumerator GetEnumerator()
        {
            return new UsbDeviceIdCollectionEnumerator(this);
        }
    }
}
