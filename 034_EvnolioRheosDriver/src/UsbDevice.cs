/*
 * Talks to a device over USB HID through the Hid library. Attach enumerates the matching devices,
 * keeps the one whose serial number equals the id, closes the rest and creates a named mutex from
 * that id. SendAndReceive takes the mutex, does one write-then-read exchange through
 * IDevice.WriteRead and releases it. Detach closes the device and the mutex handle and clears both
 * fields.
 */
using System;
using System.Threading;

namespace Evnolio.Rheos.Driver
{
    using Hid.Win32;
    using Hid;

    internal class UsbDevice : ICommDevice
    {
        #region Public methods

        public void Dispose()
        {
            Detach();
        }

        public void Attach(String id)
        {
            // The two fixed UInt16 values select which devices are enumerated; each returned
            // device that is not kept is closed in the loop below.
            IDevice[] devices = DeviceFactory.Enumerate((UInt16)0x0471, (UInt16)0xA0FB);
            Boolean attached = false;

            /* Find correct device. */
            foreach (IDevice device in devices)
            {
                try
                {
                    // Because of the !attached test, once a match is kept every later device is
                    // closed, even one with the same serial number. For example, devices X, Y, X
                    // with id X: the first X is kept, and Y and the second X are closed.
                    if (!attached && id == device.SerialNumber)
                    {
                        this._device = device;
                        // The mutex is only created here, not taken; the first wait on it happens
                        // in SendAndReceive.
                        this._deviceAccessMutex = new Mutex(false, CommDeviceDefinitions.GetAccessorMutexName(id));

                        /* Correct device found. Don't close it. */
                        attached = true;
                    }
                    else
                    {
                        device.Close();
                    }
                }
                catch (Win32Exception ex)
                {
                    // A Win32 error on any device stops the loop and is rethrown as
                    // DeviceCommunicationIssue, with the Win32 error id appended to the message.
                    throw new CommWrapperException(CommWrapperErrorCode.DeviceCommunicationIssue,
                        String.Format("{0} Error code: {1}.", ex.Message, ex.ErrorId), ex);
                }
            }

            /* Device with given id has not been found. */
            if (!attached)
            {
                // Reached when no serial number matched, including when the enumeration returned
                // no devices.
                throw new CommWrapperException(CommWrapperErrorCode.DeviceNotAvailable);
            }
        }

        public void Detach()
        {
            // Both fields are set to null, so calling Detach twice or before Attach has no effect,
            // and a later SendAndReceive reports Uninitialized.
            if (this._device != null)
            {
                this._device.Close();
                this._device = null;
            }

            if (this._deviceAccessMutex != null)
            {
                this._deviceAccessMutex.Close();
                this._deviceAccessMutex = null;
            }
        }

        /// <summary>
        /// Writes buffer array using the HID report out and reads the response from HID report in
        /// </summary>
        /// <param name="buffer">Array of bytes of size 64 that contains data to be written.</param>
        /// <param name="timeout">Time-out in miliseconds. -1 means unlimited timeout.</param>
        /// <returns>Array containing response</returns>
        public Byte[] SendAndReceive(Byte[] buffer, Int32 timeout)
        {
            Byte[] result = null;
            Boolean releaseMutex = true;

            try
            {
                // Checked inside the try: finally then sees the null fields or skips nothing
                // harmful, and the caller gets Uninitialized.
                if (this._deviceAccessMutex == null || this._device == null)
                {
                    throw new CommWrapperException(CommWrapperErrorCode.Uninitialized);
                }

                if (this._deviceAccessMutex.WaitOne(CommSettings.AccessTimeout, false))
                {
                    // WriteRead both writes and reads, so the mutex covers the whole exchange.
                    result = _device.WriteRead(0x00, buffer, timeout);
                }
                else
                {
                    releaseMutex = false;
                    throw new CommWrapperException(CommWrapperErrorCode.DeviceAccessMutexTimeout);
                }
            }
            finally
            {
                // The null test covers the Uninitialized path, and releaseMutex covers the mutex
                // timeout path.
                if (this._deviceAccessMutex != null)
                {
                    if (releaseMutex)
                    {
                        this._deviceAccessMutex.ReleaseMutex();
                    }
                }
            }

            return result;
        }

        #endregion

        #region Fields

        private Evnolio.Rheos.Driver.Hid.IDevice _device;
        private Mutex _deviceAccessMutex;

        #endregion
    }
}
