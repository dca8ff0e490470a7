/*
 * Builds the list of serial port names on which a device attaches, once, at construction. For each
 * port name it configures a fresh LowLevelCommWrapper for serial use and calls Attach; on success
 * the name is kept. The listed exception types make the loop skip that port. The wrapper is
 * detached whatever the outcome, so the collection holds only names, not open connections.
 */
using System;
using System.Collections;
using System.IO.Ports;


namespace Evnolio.Rheos.Driver
{
    internal class SerialDeviceIdCollection : ICommDeviceIdCollection, IEnumerable
    {
        #region Constructors

        public SerialDeviceIdCollection()
        {
            String[] portNames = SerialPort.GetPortNames();

            foreach (String portName in portNames)
            {
                LowLevelCommWrapper lowLevelCommWrapper = new LowLevelCommWrapper();

                try
                {
                    lowLevelCommWrapper.Id = portName;
                    lowLevelCommWrapper.CommType = new CommType(CommTypeCode.Serial);
                    lowLevelCommWrapper.Attach();

                    // Added only after Attach returned without throwing. A port where Attach
                    // throws one of the caught exceptions is skipped, while any other exception
                    // leaves the constructor after the finally block runs.
                    _deviceIds.Add(portName);
                }
                catch (CommWrapperException)
                {
                }
                catch (InvalidOperationException)
                {
                }
                catch (ArgumentOutOfRangeException)
                {
                }
                catch (ArgumentException)
                {
                }
                catch (System.IO.IOException)
                {
                }
                catch (UnauthorizedAccessException)
                {
                }
                finally
                {
                    lowLevelCommWrapper.Detach();
                }
            }
        }

        #endregion

        #region ICommDeviceIdCollection Members

        public String this[Int32 index]
        {
            get { return (String)_deviceIds[index]; }
        }

        public Int32 Count
        {
            get { return _deviceIds.Count; }
        }

        public IEnumerator GetEnumerator()
        {
            return new SerialDeviceIdCollectionEnumerator(this);
        }

        #endregion

        #region Private fields

        /// <summary>
        /// Filled only by the constructor; the indexer casts entries back to String.
        /// </summary>
        private ArrayList _deviceIds = new ArrayList();

        #endregion
    }
}
