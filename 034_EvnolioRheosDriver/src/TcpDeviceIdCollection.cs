/*
 * Builds the list of TCP device ids once, in the constructor. It asks MiiNePortLocator for network
 * devices and keeps the name of each device that a LowLevelCommWrapper can attach to over TCP.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Evnolio.Rheos.Driver
{
    internal class TcpDeviceIdCollection : ICommDeviceIdCollection
    {
        #region Fields
        
        private ArrayList _deviceIds = new ArrayList();
        
        #endregion

        #region Constructor

        public TcpDeviceIdCollection()
        {
            // Any failure here, including in the locator, leaves the list with the names added
            // before it, possibly none.
            try
            {
                // The returned array is used through IList, which arrays implement.
                IList<MiiNePortLocator.DeviceInfo> devicesInfo = MiiNePortLocator.GetDevices();

                foreach (MiiNePortLocator.DeviceInfo deviceInfo in devicesInfo)
                {
                    // The using block disposes the wrapper whether or not the attach succeeds.
                    using (LowLevelCommWrapper device = new LowLevelCommWrapper())
                    {
                        try
                        {
                            device.Id = deviceInfo.Name;
                            device.CommType = new CommType(CommTypeCode.Tcp);
                            device.Attach();

                            // A name is added only after Attach returns without an exception;
                            // devices that fail are skipped silently.
                            _deviceIds.Add(deviceInfo.Name);

                            device.Detach();
                        }
                        catch (Exception)
                        {

                        }
                    }
                }
            }
            catch (Exception)
            {

            }
        }

        #endregion

        /// <summary />
        public string this[int index]
        {
            get
            {
                // Only strings are ever added, so the cast holds.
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
            return new TcpDeviceIdCollectionEnumerator(this);
        }
    }
}
