/*
 * Talks to a device over a serial port and guards each exchange with a named mutex, so only one
 * holder uses a port at a time. Attach opens the port at 19200 baud, 8 data bits, no parity and
 * one stop bit, sends a connection request and checks the reply. SendAndReceive then writes a
 * frame and returns the bytes that arrive shortly after the first one. Both methods learn that a
 * reply has started from a ManualResetEvent, set by the DataReceived handler, and from a direct
 * check of BytesToRead. SendAndReceive needs a successful Attach first. Detach, also run by
 * Dispose, frees the port, the event and the mutex.
 */
using System;
using System.IO.Ports;
using System.Threading;
using System.Xml.Serialization;

namespace Evnolio.Rheos.Driver
{
    internal class SerialDevice : ICommDevice
    {
        #region Fields

        /// <summary>Instance of Microsoft's SerialPort class</summary>
        private SerialPort _device;

        /// <summary>
        /// Named from the device id, so every instance attaching to the same id, in this or another
        /// process, waits on the same lock.
        /// </summary>
        private Mutex _deviceAccessMutex;
        /// <summary>
        /// Manual reset: stays set once a reply starts until it is reset before the next write.
        /// </summary>
        private ManualResetEvent _dataReceivedEvent;
        /// <summary>
        /// True only after Attach completes; a second Attach detaches first.
        /// </summary>
        private bool _attached;

        #endregion

        #region Constructor

        /// <summary>Serial port intialization.</summary>
        public SerialDevice()
        {
        }

        /// <see cref="System.IDisposable.Dispose" />
        public void Dispose()
        {
            // Can run more than once, since Detach checks each field for null.
            Detach();
        }

        #endregion

        #region Implementation of ICommDevice

        /// <see cref="ICommDevice.Attach" />
        public void Attach(string id)
        {
            if (_attached)
            {
                Detach();
            }

            _device = new SerialPort();
            _dataReceivedEvent = new ManualResetEvent(false);

            _deviceAccessMutex = new Mutex(false, CommDeviceDefinitions.GetAccessorMutexName(id));
            bool mutexAcquired = false;

            try
            {
                // attempt to acquire access
                if (!_deviceAccessMutex.WaitOne(CommSettings.AccessTimeout, false))
                {
                    Detach();
                    // This throw is caught below, so the caller receives NotFound with the
                    // AccessTimeout exception as its inner exception.
                    throw new CommWrapperException(CommWrapperException.AccessTimeout);
                }
                mutexAcquired = true;

                // initialize parameters
                _device.BaudRate = 19200;
                _device.Parity = Parity.None;
                _device.DataBits = 8;
                _device.StopBits = StopBits.One;
                _device.Handshake = Handshake.None;
                _device.ReadTimeout = 500;
                _device.WriteTimeout = 500;
                _device.PortName = id;

                // open device
                _device.Open();

                // Clearing both buffers drops stale bytes, so the length read later counts only
                // the reply.
                _device.DiscardInBuffer();
                _device.DiscardOutBuffer();

                // Attempt to connect with device
                byte[] connectionRequest = CommDeviceDefinitions.GetConnectionRequest();

                // The handler is attached and the event reset before the write, so a reply cannot
                // go unnoticed and an earlier signal does not count.
                _device.DataReceived += SerialDataReceivedHandler;

                _dataReceivedEvent.Reset();
                _device.Write(connectionRequest, 0, connectionRequest.Length);

                // The result is not checked here; the response length read after the pause
                // decides.
                WaitForData(CommSettings.OrdinaryCommandTimeout);

                // Make a little bit of delay between first byte been received 
                // and traffic buffer check being made
                Thread.Sleep(25);
                int connectionResponseLength = _device.BytesToRead;

                if (!CommDeviceDefinitions.IsConnectionResponseLengthValid(connectionResponseLength))
                {
                    throw new CommWrapperException(CommWrapperException.NotFound);
                }

                byte[] connectionResponse = new byte[connectionResponseLength];
                
                _device.Read(connectionResponse, 0, connectionResponse.Length);

                // Released as soon as port I/O ends, since the validity check below needs no port
                // access.
                _deviceAccessMutex.ReleaseMutex();
                mutexAcquired = false;

                if (!CommDeviceDefinitions.IsConnectionResponseValid(connectionResponse))
                {
                    throw new CommWrapperException(CommWrapperException.NotFound);
                }
            }
            catch (CommWrapperException exc)
            {
                if (mutexAcquired) _deviceAccessMutex.ReleaseMutex();
                Detach();
                // Communication errors, and read or write timeouts below, both surface as NotFound
                // wrapping the original exception, after the mutex is released and the port
                // closed.
                throw new CommWrapperException(CommWrapperException.NotFound, exc);
            }
            catch (TimeoutException exc)
            {
                if (mutexAcquired) _deviceAccessMutex.ReleaseMutex();
                Detach();
                throw new CommWrapperException(CommWrapperException.NotFound, exc);
            }
            catch (Exception)
            {
                if (mutexAcquired) _deviceAccessMutex.ReleaseMutex();
                Detach();
                // Any other exception is rethrown unchanged after the same cleanup.
                throw;
            }

            // Reached only when every step succeeded.
            _attached = true;
            return;
        }

        /// <see cref="ICommDevice.Detach" />
        public void Detach()
        {
            if (_device != null)
            {
                // Unsubscribing before Close keeps the handler from touching an event that is
                // about to be closed.
                _device.DataReceived -= SerialDataReceivedHandler;
                _device.Close();
                _device = null;
            }

            if (_dataReceivedEvent != null)
            {
                _dataReceivedEvent.Close();
                _dataReceivedEvent = null;
            }

            if (_deviceAccessMutex != null)
            {
                _deviceAccessMutex.Close();
                _deviceAccessMutex = null;
            }

            _attached = false;
        }

        /// <see cref="ICommDevice.SendAndReceive" />
        public byte[] SendAndReceive(byte[] buffer, int timeout)
        {
            byte[] response = null;
            bool mutexAcquired = false;

            try
            {
                // The mutex, port and event are created only by Attach, so calling this first
                // fails on the null mutex.
                if (!_deviceAccessMutex.WaitOne(CommSettings.AccessTimeout, false))
                {
                    throw new CommWrapperException(CommWrapperException.AccessTimeout);
                }
                mutexAcquired = true;

                _device.DiscardInBuffer();
                _device.DiscardOutBuffer();

                _dataReceivedEvent.Reset();
                _device.Write(buffer, 0, buffer.Length);

                if (!WaitForData(timeout))
                {
                    // No first byte within the timeout is reported as ConnectionLost.
                    throw new CommWrapperException(CommWrapperException.ConnectionLost);
                } 

                // Make a little bit of delay between first byte been received and traffic buffer check
                // being made
                Thread.Sleep(25);

                // The reply is whatever has arrived after the 25 ms pause; no framing or length
                // check is done here.
                int bytesToRead = _device.BytesToRead;
                byte[] responseBuffer = new byte[bytesToRead];

                _device.Read(responseBuffer, 0, responseBuffer.Length);

                response = responseBuffer;
            }
            finally
            {
                // Released in finally, so an exception or timeout never leaves the port locked for
                // other holders.
                if (mutexAcquired)
                {
                    _deviceAccessMutex.ReleaseMutex();
                }
            }

            return response;
        }

        #endregion

        /// <summary>
        /// Waits for DataReceived, or for bytes that came without it: Mono's SerialPort never
        /// raises DataReceived.
        /// </summary>
        private bool WaitForData(int timeout)
        {
            // Polls in 1 ms waits until the deadline; with a timeout of 500 it gives up about 500
            // ms after the call.
            DateTime end = DateTime.Now.AddMilliseconds(timeout);
            // Either the event or pending bytes end the wait.
            while (!_dataReceivedEvent.WaitOne(1, false) && _device.BytesToRead == 0)
            {
                if (DateTime.Now >= end)
                {
                    return false;
                }
            }
            return true;
        }

        private void SerialDataReceivedHandler (object sender, SerialDataReceivedEventArgs e)
        {
            // DataReceived is raised on a secondary thread; the handler only signals and leaves
            // the reading to the waiting method.
            _dataReceivedEvent.Set();
        }
    }
}
