/*
 * Connects to a device over TCP, found by name through MiiNePortLocator, and exchanges request and
 * response frames with it. Attach resolves the name to an address and port, connects, then sends
 * the connection request under a named system mutex and checks the 8-byte reply. Only on success
 * does it keep the client and mutex. SendAndReceive takes the same mutex for each call, writes,
 * waits 25 ms and returns whatever one Read delivers. The mutex name is derived from the id, so
 * every user of the same id, in any process, serializes its exchanges.
 */
using System;
using System.Threading;
using System.Net.Sockets;

namespace Evnolio.Rheos.Driver
{
    internal class TcpDevice : ICommDevice
    {
        #region Public methods

        public void Dispose()
        {
            this.Detach();
        }

        public void Attach(String id)
        {
            // Re-attaching first drops the current connection and mutex handle.
            if (this._attached)
            {
                this.Detach();
            }

            MiiNePortLocator.DeviceInfo info = null;
            // The first locator entry whose Name equals id exactly wins; if none matches, Attach
            // fails with DeviceNotAvailable before opening any socket.
            foreach (MiiNePortLocator.DeviceInfo current in MiiNePortLocator.GetDevices())
            {
                if (current.Name == id)
                {
                    info = current;
                    break;
                }
            }
            if (info == null)
            {
                throw new CommWrapperException(CommWrapperErrorCode.DeviceNotAvailable);
            }

            TcpClient deviceTmp;
            try
            {
                // 500 ms send and receive timeouts bound the handshake; SendAndReceive later sets
                // ReceiveTimeout again on each call.
                deviceTmp = new TcpClient()
                {
                    SendTimeout = 500,
                    ReceiveTimeout = 500
                };
                // Any failure while creating or connecting the client is rethrown as
                // DeviceNotAvailable with the cause attached.
                deviceTmp.Connect(info.Address, (Int32)info.Port);
            }
            catch (Exception ex)
            {
                throw new CommWrapperException(CommWrapperErrorCode.DeviceNotAvailable, ex);
            }

            // Opens or creates the named mutex without owning it; ownership is taken only by
            // WaitOne below.
            Mutex deviceAccessMutexTmp = new Mutex(false, CommDeviceDefinitions.GetAccessorMutexName(id));
            // releaseMutex records whether this thread owns the mutex; keepDeviceConnected tells
            // the finally block whether to close the client.
            Boolean releaseMutex = true;
            Boolean keepDeviceConnected = false;
            try
            {
                // On timeout the mutex is not owned, so the flag is cleared before throwing;
                // ReleaseMutex on an unowned mutex throws ApplicationException.
                if (!deviceAccessMutexTmp.WaitOne(CommSettings.AccessTimeout, false))
                {
                    releaseMutex = false;
                    throw new CommWrapperException(CommWrapperErrorCode.DeviceAccessMutexTimeout);
                }

                /* Send connection request. */
                Byte[] buffer = CommDeviceDefinitions.GetConnectionRequest();
                deviceTmp.GetStream().Write(buffer, 0, buffer.Length);

                /* Read from TCP the connection request response. */
                Byte[] tcpReadBuffer = new Byte[deviceTmp.ReceiveBufferSize];
                /* Gives device time to prepare response; 25 ms should be more than enough. */
                Thread.Sleep(25);

                /* Read TCP buffer to get response */
                Int32 bytesRead = deviceTmp.GetStream().Read(tcpReadBuffer, 0, tcpReadBuffer.Length);

                /* Check response length. */
                if (!CommDeviceDefinitions.IsConnectionResponseLengthValid(bytesRead))
                {
                    throw new CommWrapperException(CommWrapperErrorCode.DeviceNotAvailable);
                }

                /* Check response content. */
                if (!CommDeviceDefinitions.IsConnectionResponseValid(tcpReadBuffer))
                {
                    throw new CommWrapperException(CommWrapperErrorCode.DeviceNotAvailable);
                }

                // Reached only after both checks pass. The client and mutex move into the fields,
                // and keepDeviceConnected stops the finally block from closing the client. The
                // mutex is still released in finally, so it is held only for the handshake, not
                // for the whole attachment.
                keepDeviceConnected = true;
                this._deviceAccessMutex = deviceAccessMutexTmp;
                this._device = deviceTmp;
                this._attached = true;

            }
            catch (Exception ex)
            {
                // A held mutex is released before its handle is closed; clearing the flag then
                // stops the finally block from calling ReleaseMutex on the closed handle. A mutex
                // timeout raised above also ends up here and reaches the caller as
                // DeviceNotAvailable, with the original exception inside.
                if (releaseMutex) deviceAccessMutexTmp.ReleaseMutex();
                releaseMutex = false;
                deviceAccessMutexTmp.Close();
                throw new CommWrapperException(CommWrapperErrorCode.DeviceNotAvailable, ex);
            }
            finally
            {
                // When Attach succeeds, the owned mutex is released here, so a later
                // SendAndReceive or another process can take it.
                if (releaseMutex)
                {
                    deviceAccessMutexTmp.ReleaseMutex();
                }

                // Any failure after the mutex was created closes the client, so a failed Attach
                // does not keep the socket.
                if (!keepDeviceConnected)
                {
                    deviceTmp.Close();
                }
            }
        }

        public void Detach()
        {
            // Ownership is held only inside Attach and SendAndReceive, so Close here just drops
            // the mutex handle.
            if (this._deviceAccessMutex != null)
            {
                this._deviceAccessMutex.Close();
                this._deviceAccessMutex = null;
            }

            if (this._device != null)
            {
                this._device.Close();
            }

            this._attached = false;
        }

        /// <summary>
        /// Needs a prior successful Attach. It waits up to CommSettings.AccessTimeout for the
        /// mutex, then up to timeout milliseconds on the read.
        /// </summary>
        public Byte[] SendAndReceive(Byte[] buffer, Int32 timeout)
        {
            Byte[] result;
            Boolean releaseMutex = true;

            try
            {
                if (this._deviceAccessMutex.WaitOne(CommSettings.AccessTimeout, false))
                {
                    this._device.GetStream().Write(buffer, 0, buffer.Length);
                    // The timeout is set after the write and applies to the Read below; it remains
                    // on the client for later calls.
                    this._device.ReceiveTimeout = timeout;

                    /* Gives device time to prepare response; 25 ms should be more than enough. */
                    Thread.Sleep(25);

                    // One Read fills at most one receive buffer, and exactly bytesRead bytes are
                    // copied out; for example, an 8-byte reply yields an 8-byte array. A read
                    // timeout surfaces as an IOException after finally has released the mutex.
                    Byte[] tcpReadBuffer = new Byte[_device.ReceiveBufferSize];
                    Int32 bytesRead = this._device.GetStream().Read(tcpReadBuffer, 0, tcpReadBuffer.Length);
                    Byte[] readBuffer = new Byte[bytesRead];
                    System.Buffer.BlockCopy(tcpReadBuffer, 0, readBuffer, 0, bytesRead);
                    result = readBuffer;
                }
                else
                {
                    // Not owned, so the finally block must not release it.
                    releaseMutex = false;
                    throw new CommWrapperException(CommWrapperErrorCode.DeviceAccessMutexTimeout);
                }
            }
            finally
            {
                if (releaseMutex)
                {
                    this._deviceAccessMutex.ReleaseMutex();
                }
            }

            return result;
        }
        #endregion

        #region Private fields

        private TcpClient _device;
        private Mutex _deviceAccessMutex;
        private Boolean _attached;

        #endregion
    }
}
