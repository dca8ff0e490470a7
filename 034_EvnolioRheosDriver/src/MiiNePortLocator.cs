/*
 * Finds devices on the network through the native neci.dll and returns the address, listening port
 * and name of each device that has the expected hardware id and the wanted operating mode.
 * GetDevices first sets the search options and runs a native enumeration. Its callback collects
 * every reported entry into a shared static list. For each matching entry GetDevices then
 * attaches, logs in, reads the operating mode, TCP server mode and name, and finally logs out and
 * detaches. A device that fails any step is dropped. A failure of the search itself yields an
 * empty or partial array rather than an exception.
 */
using System.Collections;
using System;
using System.Net;
using System.Runtime.InteropServices;
using System.Text;

namespace Evnolio.Rheos.Driver
{
    internal static class MiiNePortLocator
    {
        #region Constants and Statics
        /// <summary>
        /// Only enumerated entries whose hwid equals this value are inspected further.
        /// </summary>
        private const ushort _hwid = 0x7100;
        /// <summary>
        /// Sent on each login; a device that rejects it fails dsc_Login and is skipped.
        /// </summary>
        private const string _password = "<device-password>";
        /// <summary>
        /// Shared between the callback and GetDevices, and cleared at the start of each search, so
        /// it holds only entries from the latest enumeration.
        /// </summary>
        private static ArrayList _dsInfos = new ArrayList();
        #endregion

        #region Internal Classes

        /// <summary>
        /// Result record handed to callers; the parameterless constructor leaves all three
        /// properties at their defaults.
        /// </summary>
        public class DeviceInfo
        {
            public DeviceInfo()
            {}

            public DeviceInfo(IPAddress address, ushort port, string name)
            {
                Address = address;
                Port = port;
                Name = name;
            }

            public IPAddress Address { get; set; }

            public ushort Port { get; set; }

            public string Name { get; set; }
        }

        /// <summary>
        /// Sequential layout makes the fields marshal in declaration order with no reordering.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private class DS_INFO
        {
            public uint apid; // on return apid field contain device id
            public ushort hwid; // application device type
            public ushort flag; // internal use only
            public uint real_ip_addr; // internal use only
            public uint pseudo_ip_addr; // ip seen in esl search result
            public uint host_ip_addr; // our own ip address
            /// <summary>
            /// Marshalled as an inline array of exactly six bytes.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)] public byte[] mac; // mac address of the device
        }

        /// <summary>
        /// Filled by dsc_GetTCPServerMode; GetDevices reads only listen_port from it.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private class TCPSVRINFO
        {
            public ushort cmd_port; // command port 
            public ushort listen_port; // listen port
            public uint max_connection; 
        }

        [StructLayout(LayoutKind.Sequential)]
        private class TCPSERVERCONFIG
        {
            public ushort cmd_port;
            public ushort listen_port;
            public byte conn_mode;
            public byte max_connection;
            public byte protocol; // TCP or UDP
            public byte reserved;
        }
        #endregion

        #region Imported Funcitons
        // low level functions
        [DllImport("neci.dll", CharSet = CharSet.Ansi)]
        // set commands search options
        private static extern void dsc_SetSearchOpt(Int32 timeout, Int32 retryCount);

        // enum search delegate
        private delegate Int32 EnumSearchDelegate(DS_INFO dsInfo);

        [DllImport("neci.dll", CharSet = CharSet.Ansi)]
        // get device name
        private static extern Int32 dsc_GetName(Int32 handle, StringBuilder name);

        [DllImport("neci.dll", CharSet = CharSet.Ansi)]
        // attach to device
        private static extern Int32 dsc_Attach(DS_INFO info, ref Int32 handle);

        [DllImport("neci.dll", CharSet = CharSet.Ansi)]
        // detach to device
        private static extern Int32 dsc_Detach(Int32 handle);

        [DllImport("neci.dll", CharSet = CharSet.Ansi)]
        // login to device
        private static extern Int32 dsc_Login(Int32 handle, string password);

        [DllImport("neci.dll", CharSet = CharSet.Ansi)]
        // logout from device
        private static extern Int32 dsc_Logout(Int32 handle);

        [DllImport("neci.dll", CharSet = CharSet.Ansi)]
        // enum dc.link2 devices, address is part of the ip address to use in search
        private static extern Int32 dsc_EnumSearch(UInt32 address, EnumSearchDelegate enumDearchDelegate);

        [DllImport("neci.dll", CharSet = CharSet.Ansi)]
        // get port operating mode
        private static extern Int32 dsc_GetOpMode(Int32 handle, Int32 port, ref Int32 mode);

        [DllImport("neci.dll", CharSet = CharSet.Ansi)]
        // get tcp server mode
        private static extern Int32 dsc_GetTCPServerMode(Int32 handle, Int32 port, TCPSVRINFO info);

        [DllImport("neci.dll", CharSet = CharSet.Ansi)]
        // get tcp server config
        private static extern Int32 dsc_GetTCPServerConfig(Int32 handle, Int32 port, Int32 channel, TCPSERVERCONFIG conf);

        #endregion

        #region Private Methods

        /// <summary>
        /// Enumeration callback: stores every non-null entry without filtering, leaving the hwid
        /// check to GetDevices. Returning 1 keeps the native search going.
        /// </summary>
        private static Int32 ProsessDevice(DS_INFO dsInfo)
        {
            if (dsInfo != null)
            {
                _dsInfos.Add(dsInfo);
            }

            return 1; // 0 == stop enum, 1 == - continue enum
        }
        #endregion

        #region Public Methods

        public static DeviceInfo[] GetDevices()
        {
            ArrayList devicesInfo = new ArrayList();
            
            // The outer catch turns any failure, including a DllNotFoundException for neci.dll,
            // into returning whatever has been collected so far.
            try
            {
                // set search options on device, timeout will be 1000ms, retry counter will be 1
                dsc_SetSearchOpt(1000, 1);

                // The delegate is held in a local for the duration of the native call that invokes
                // it.
                EnumSearchDelegate del = ProsessDevice;

                _dsInfos.Clear();

                // Any result other than 1 counts as a failed search and returns an empty array.
                if (dsc_EnumSearch(0x00000000, del) != 1)
                {
                    return (DeviceInfo[])(devicesInfo.ToArray(typeof(DeviceInfo)));
                }

                // The callback gathered every entry before this loop starts, so the list does not
                // change while it is iterated.
                foreach (DS_INFO dsInfo in _dsInfos)
                {
                    if (dsInfo.hwid == _hwid)
                    {
                        Int32 handle = 0;

                        // These flags record how far the session got, so the finally block undoes
                        // only the steps that succeeded.
                        bool attached = false;
                        bool loggedIn = false;

                        try
                        {
                            if (dsc_Attach(dsInfo, ref handle) != 1)
                            {
                                throw new Exception(Resources.MiiNePortLocator_AttachExceptionDescription);
                            }
                            
                            attached = true;

                            if (dsc_Login(handle, _password) != 1)
                            {
                                throw new Exception(Resources.MiiNePortLocator_LoginExceptionDescription);
                            }

                            loggedIn = true;

                            int mode = 0;

                            // Port 1 is queried; any mode other than 32 skips the device.
                            if (dsc_GetOpMode(handle, 1, ref mode) != 1)
                            {
                                throw new Exception(Resources.MiiNePortLocator_GetOperatingModeExceptionDescription);
                            }

                            if (mode != 32)
                            {
                                // Leaving through continue still runs the finally block, so a
                                // skipped device is still logged out and detached.
                                continue;
                            }

                            TCPSVRINFO info = new TCPSVRINFO();

                            if (dsc_GetTCPServerMode(handle, 1, info) != 1)
                            {
                                throw new Exception(Resources.MiiNePortLocator_GetTcpServerModeExceptionDescription);
                            }

                            // Buffer with a capacity of 40 characters for the native call to write
                            // the name into.
                            StringBuilder deviceName = new StringBuilder(40);

                            if (dsc_GetName(handle, deviceName) != 1)
                            {
                                throw new Exception(Resources.MiiNePortLocator_GetNameExceptionDescription);
                            }

                            // real_ip_addr goes to the IPAddress(long) constructor, and the port
                            // is the listen port from the TCP server info.
                            devicesInfo.Add(
                                new DeviceInfo(
                                    new IPAddress(dsInfo.real_ip_addr), 
                                    info.listen_port, 
                                    deviceName.ToString()));

                        }
                        catch (Exception)
                        {
                            // skip not valid/reachable devices
                            continue;
                        }
                        finally
                        {
                            // Logout runs before detach, the reverse of the attach-then-login
                            // order.
                            if (loggedIn)
                            {
                                dsc_Logout(handle);
                            }

                            if (attached)
                            {
                                dsc_Detach(handle);
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }

            // The result is empty when no device passed every step.
            return (DeviceInfo[])(devicesInfo.ToArray(typeof(DeviceInfo)));
        }
        #endregion
    }
}
