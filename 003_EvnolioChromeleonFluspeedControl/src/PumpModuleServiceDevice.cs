/*
 * Exposes a service device for a pump module on an instrument, with properties for degasser
 * pressure, degasser type, a response text and a response code, plus a command that sends a raw
 * text request to the hardware. Init must run first: it stores the owner, creates the device, its
 * properties and the command, and then clears their values. Connect and UpdateProperties rely on
 * those objects existing. A request string is turned into a frame by the native
 * fluspeed_cmdstr.dll, sent while holding the driver's comm lock, and the reply frame is turned
 * back into text. The text and a response code are then published through the properties.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;

using Mivotor.Chromeleon.Symbols;
using Evnolio.Chromeleon.Fluspeed.Control.Properties;
using Evnolio.Chromeleon.Fluspeed.Shared;
using Evnolio.Rheos.Driver;

namespace Evnolio.Chromeleon.Fluspeed.Control
{
    internal class PumpModuleServiceDevice
    {
        private readonly Driver _driver;
        private IDevice _owner;

        /// <summary>
        /// Loading the DLL by full path makes later DllImport calls bind to the copy beside this
        /// assembly instead of one found on the default search path.
        /// </summary>
        [DllImport("kernel32", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr LoadLibrary(string librayName);
        /// <summary>
        /// The same length argument carries the buffer capacity in and, as used here, the number of
        /// bytes written out.
        /// </summary>
        [DllImport ("fluspeed_cmdstr.dll")]
        private static extern bool to_request_frame (IntPtr cmdline, IntPtr frame, ref int length);  
        [DllImport ("fluspeed_cmdstr.dll")]
        private static extern bool to_response_str (IntPtr frame, IntPtr cmdline,   ref int length);  
        /// <summary>
        /// Writes the library's last error text into the given buffer.
        /// </summary>
        [DllImport ("fluspeed_cmdstr.dll")]
        private static extern bool get_res_str (IntPtr errcmdline,  ref int length);

        /// <summary>
        /// CodeBase is a URI, so its path is percent-escaped; unescaping turns, for example, %20
        /// back into a space before the directory is taken.
        /// </summary>
        private static string GetAssemblyDirectoryName()
        {
            var builder = new UriBuilder(Assembly.GetExecutingAssembly().CodeBase);
            return Path.GetDirectoryName(Uri.UnescapeDataString(builder.Path));
        }

        public PumpModuleServiceDevice(Driver driver)
        {
            _driver = driver;
            LoadLibrary (Path.Combine (GetAssemblyDirectoryName (), "fluspeed_cmdstr.dll"));
        }

        public void Init(IDevice owner)
        {
            _owner = owner;

            // CreateDevice must come first because every later Create step adds to Device, and
            // ResetProperties must come last because it writes to the created properties.
            CreateDevice();
            CreateDegasserPressureProperty();
            CreateDegasserTypeProperty();
            CreateResponseProperty();
            CreateResponseCodeProperty();
            CreateSendRequestCommand();
            ResetProperties();
        }

        public void Exit()
        {
        }

        public void Connect()
        {
            // Runs on each connect and sets the degasser type to the internal value; Init had left
            // it null.
            InitProperties();
        }

        internal void Disconnect()
        {
        }

        public IDevice Device
        {
            get; private set;
        }

        private void CreateDevice()
        {
            Device = _driver.Ddk.CreateDeviceOnInstrument(string.Format(Definitions.PumpModuleServiceDeviceNameFormat, _driver.ConfigurationSettings.PumpModuleDeviceName), Definitions.PumpModuleServiceDeviceHelpText, _owner.InstrumentMap);
            Device.SetOwner(_owner);

            Device.AuditLevel = Definitions.PumpModuleServiceDeviceAuditLevel;
        }

        public IDoubleProperty DegasserPressureProperty
        {
            get; private set;
        }

        private void CreateDegasserPressureProperty()
        {
            var dataType = _driver.Ddk.CreateDouble(Definitions.DegasserPressurePropertyMinValue, Definitions.DegasserPressurePropertyMaxValue, Definitions.DegasserPressurePropertyDigitCount);
            DegasserPressureProperty = Device.CreateProperty(Definitions.DegasserPressurePropertyName, Definitions.DegasserPressurePropertyHelpText, dataType);

            DegasserPressureProperty.AuditLevel = Definitions.DegasserPressurePropertyAuditLevel;
        }

        public IIntProperty DegasserTypeProperty
        {
            get; private set;
        }

        private void CreateDegasserTypeProperty()
        {
            var dataType = _driver.Ddk.CreateInt(Definitions.DegasserTypePropertyMinValue, Definitions.DegasserTypePropertyMaxValue);
            dataType.AddNamedValue(Definitions.DegasserTypePropertyNamedValueInternal, Definitions.DegasserTypePropertyValueInternal);
            DegasserTypeProperty = Device.CreateProperty(Definitions.DegasserTypePropertyName, Definitions.DegasserTypePropertyHelpText, dataType);

            DegasserTypeProperty.AuditLevel = Definitions.DegasserTypePropertyAuditLevel;
        }


        /// <summary>
        /// Converts the request to a null-terminated ANSI string and asks the library to build a
        /// frame in a 1024-byte buffer. A false result means the buffer was too small. A nonzero
        /// length means success, and a zero length means the library rejected the request.
        /// </summary>
        private static byte[] GetRequestBuffer(string request)
        {
			var output = IntPtr.Zero;
			var cmd = IntPtr.Zero;
            try
            {
				cmd = Marshal.StringToHGlobalAnsi (request);
                int BufferSize = 1024;
                output = Marshal.AllocHGlobal (BufferSize);
                
                if (!to_request_frame (cmd, output, ref BufferSize))
                    throw new Exception (Resources.InsufficientBufferSize);

                // A frame of 12 bytes returns BufferSize 12, so exactly 12 bytes are copied into
                // the managed array.
                if (BufferSize !=0) {
					var requestBuffer = new byte[BufferSize];
        	        Marshal.Copy(output, requestBuffer, 0, BufferSize);
					return requestBuffer;
				}
				
				// A zero length reaches this point, and the library's error text is fetched so the
				// caller sees why the request was rejected.
				var errmsg = IntPtr.Zero;
				try {
                	int errmsgsize = 1024;
                	errmsg = Marshal.AllocHGlobal (errmsgsize);
                    if (!get_res_str (errmsg, ref errmsgsize))
                        throw new Exception (Resources.InsufficientBufferSize);
 					
                	// This path always throws, so GetRequestBuffer returns a value only from the
                	// nonzero branch above.
                	throw new Exception (Marshal.PtrToStringAnsi (errmsg));
				}
				finally {	
                    Marshal.FreeHGlobal(errmsg);
                }
            }
            finally
            {
                // FreeHGlobal ignores IntPtr.Zero, so this cleanup is harmless if an allocation
                // above never happened.
                Marshal.FreeHGlobal(cmd);
                Marshal.FreeHGlobal(output);
            }
        }

        /// <summary>
        /// Copies the reply bytes into unmanaged memory and has the library decode them into at
        /// most 1024 bytes of text. Both a false result and a zero length are reported as an
        /// insufficient-buffer error.
        /// </summary>
        private static string GetResponseString(byte[] response)
        {
			var input = IntPtr.Zero;
            
            var output = IntPtr.Zero ;
            try
            {
				int length = response.Length;
				input = Marshal.AllocHGlobal (length);
				Marshal.Copy (response, 0, input, length);		
	        	
				int BufferSize = 1024;
				output = Marshal.AllocHGlobal (BufferSize);
				
                if (!to_response_str (input, output, ref BufferSize))
                    throw new Exception (Resources.InsufficientBufferSize);
				
                if (BufferSize == 0)
                    throw new Exception (Resources.InsufficientBufferSize);
 				
                // PtrToStringAnsi reads up to the first null byte, so the decoded text must be
                // null-terminated within the buffer.
                return Marshal.PtrToStringAnsi (output);
			}
            finally
            {
                Marshal.FreeHGlobal(input);
                Marshal.FreeHGlobal(output);
            }
        }

        public IStringProperty ResponseProperty
        {
            get; private set;
        }

        private void CreateResponseProperty()
        {
            var dataType = _driver.Ddk.CreateString(Definitions.ResponsePropertyLength);
            ResponseProperty = Device.CreateProperty(Definitions.ResponsePropertyName, Definitions.ResponsePropertyHelpText, dataType);

            ResponseProperty.AuditLevel = Definitions.ResponsePropertyAuditLevel;
        }

        public IIntProperty ResponseCodeProperty
        {
            get; private set;
        }

        private void CreateResponseCodeProperty()
        {
            var dataType = _driver.Ddk.CreateInt(Definitions.ResponseCodePropertyMinValue, Definitions.ResponseCodePropertyMaxValue);
            // These named values label the codes that a CommWrapperException can carry into this
            // property in OnSendRequestCommand.
            dataType.AddNamedValue(Definitions.ResponseCodePropertyNamedValueUnderstoodAndExecuted, Definitions.ResponseCodePropertyValueUnderstoodAndExecuted);
            dataType.AddNamedValue(Definitions.ResponseCodePropertyNamedValueUnderstoodNotExecuted, Definitions.ResponseCodePropertyValueUnderstoodNotExecuted);
            dataType.AddNamedValue(Definitions.ResponseCodePropertyNamedValueReadableNotUnderstood, Definitions.ResponseCodePropertyValueReadableNotUnderstood);
            dataType.AddNamedValue(Definitions.ResponseCodePropertyNamedValueNotUnderstood, Definitions.ResponseCodePropertyValueNotUnderstood);
            ResponseCodeProperty = Device.CreateProperty(Definitions.ResponseCodePropertyName, Definitions.ResponseCodePropertyHelpText, dataType);

            ResponseCodeProperty.AuditLevel = Definitions.ResponseCodePropertyAuditLevel;
        }

        public ICommand SendRequestCommand
        {
            get; private set;
        }

        private void CreateSendRequestCommand()
        {
            SendRequestCommand = Device.CreateCommand(Definitions.SendRequestCommandName, Definitions.SendRequestCommandHelpText);
            var dataType = _driver.Ddk.CreateString(Definitions.SendRequestCommandRequestParameterMaxLength);
            SendRequestCommand.AddParameter(Definitions.SendRequestCommandRequestParameterName, Definitions.SendRequestCommandRequestParameterHelpText, dataType);
            // Attaching the handler here makes OnSendRequestCommand run each time the command is
            // executed.
            SendRequestCommand.OnCommand += OnSendRequestCommand;

            SendRequestCommand.AuditLevel = Definitions.SendRequestCommandAuditLevel;
        }

        /// <summary>
        /// Validates the request parameter, then builds the frame, sends it, and decodes the reply.
        /// The response code starts as understood-and-executed and is replaced only by a
        /// CommWrapperException's code. The response text stays empty on any failure.
        /// </summary>
        private void OnSendRequestCommand(CommandEventArgs args)
        {
            int responseCode = Definitions.ResponseCodePropertyValueUnderstoodAndExecuted;
            string response = string.Empty;
            try
            {
                var requestParameter = SendRequestCommand.FindParameter(Definitions.SendRequestCommandRequestParameterName);
                if (requestParameter == null) throw new NullReferenceException(Resources.NullRequestParameter);
                
                var request = args.ParameterValue(requestParameter) as IStringParameterValue;
                if (request == null) throw new NullReferenceException(Resources.NullRequestParameter);

                var requeststring = request.Value;
                if (requeststring == null) throw new NullReferenceException(Resources.NullRequestParameter);

                var requestBuffer = GetRequestBuffer(requeststring);

                byte[] responseBuffer;
                // Serializes use of the shared low-level comm wrapper with other code that takes
                // the same lock, so request and reply frames from different callers do not
                // interleave.
                lock (_driver.CommWrapperLock)
                {
                    responseBuffer = _driver.CommWrapper.LowLevelCommWrapper.SendRequest(requestBuffer);
                }

                response = GetResponseString(responseBuffer);
            }
            catch (CommWrapperException e)
            {
                responseCode = e.Code;
            }
            catch (Exception e)
            {
                // Any other failure, such as an invalid request or a decoding error, is written to
                // the audit trail instead of being thrown back to the caller.
                Device.AuditMessage(AuditLevel.Normal, e.Message);
            }
            finally
            {
                // The finally block always publishes both values, so a failed request also
                // overwrites the previous response.
                ResponseCodeProperty.Update(responseCode);
                ResponseProperty.Update(response);
            }
        }

        private void InitProperties()
        {
            DegasserTypeProperty.Update(Definitions.DegasserTypePropertyValueInternal);
        }

        /// <summary>
        /// Null leaves the numeric properties without a value, while the response text is cleared
        /// to an empty string.
        /// </summary>
        private void ResetProperties()
        {
            DegasserPressureProperty.Update(null);
            DegasserTypeProperty.Update(null);
            ResponseProperty.Update(string.Empty);
            ResponseCodeProperty.Update(null);
        }

        /// <summary>
        /// Updates pressure only when both snapshots carry degasser info. It writes on the first
        /// reading or when the value changes. For example, previous 0.5 and current 0.5 without
        /// InitialReading skips the write, while current 0.6 writes 0.6.
        /// </summary>
        internal void UpdateProperties(HardwareStatus current, HardwareStatus previous)
        {
            if (current.DegasserInfo != null && previous.DegasserInfo != null)
            {
                if (current.InitialReading || current.DegasserInfo.Pressure != previous.DegasserInfo.Pressure)
                {
                    DegasserPressureProperty.Update(current.DegasserInfo.Pressure);
                }
            }
        }
    }
}
