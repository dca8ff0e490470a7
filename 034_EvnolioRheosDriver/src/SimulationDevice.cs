using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;

namespace Evnolio.Rheos.Driver
{
	internal class SimulationDevice : ICommDevice
	{
		private bool _attached;
		private Mutex _deviceAccessMutex;

		[DllImport("kernel32", CharSet = CharSet.Unicode, EntryPoint = "LoadLibrary", SetLastError = true)]
		private static extern IntPtr LoadLibrary(string librayName);

		/// <summary>
		/// Uses the send_cmd function in the lpg3400xrs_sim_model.dll simulation library to extract the response of a 
		/// simualted device.
		/// </summary>
		[DllImport("lpg3400xrs_sim_model.dll", EntryPoint = "send_cmd")]
		private static extern bool send_cmd(IntPtr reqBuffer, int reqBufSize, IntPtr ackBuffer, ref int ackBufSize);

		/// <summary>
		/// CodeBase is an escaped file URI, so it is parsed and unescaped before taking the
		/// directory. A space arrives as %20.
		/// </summary>
		private static string GetAssemblyDirectoryName()
		{
			// Get the codebase
			string codeBase = Assembly.GetExecutingAssembly().CodeBase;

			UriBuilder uri = new UriBuilder(codeBase);

			// Unescape any unicode characters that are part of the path
			string path = Uri.UnescapeDataString(uri.Path);

			// Extract the directory name
			return Path.GetDirectoryName(path);
		}

		public SimulationDevice()
		{
			// Loading by full path from the assembly directory puts the module in the process
			// first, so the send_cmd import binds to it regardless of the current directory.
			LoadLibrary(Path.Combine(GetAssemblyDirectoryName(), "lpg3400xrs_sim_model.dll"));
		}

		#region IDisposable Members

		public void Dispose()
		{
			// release everthing
			Detach();
		}

		#endregion

		/// <summary>
		/// Re-attaching closes the old mutex first. The named mutex is keyed by device id and
		/// serializes access to one device across processes.
		/// </summary>
		public void Attach(string id)
		{
			if (_attached)
			{
				// detach from current device
				Detach();
			}

			// try to connect to the specified one
			_deviceAccessMutex = new Mutex(false, CommDeviceDefinitions.GetAccessorMutexName(id));

			// done
			_attached = true;
		}

		public void Detach()
		{
			if (_deviceAccessMutex != null)
			{
				_deviceAccessMutex.Close();
				_deviceAccessMutex = null;
			}

			// release device
			_attached = false;
		}

		public byte[] SendAndReceive(byte[] buffer, int timeout)
		{
			// will be set in the try block (attempt access) below and used in the finally block to even release 
			// in the 'forever' case. This is set to false on failed attempts.
			bool canRelease = true;

			// Both pointers start at zero, and FreeHGlobal ignores zero, so the finally block can
			// free them even if allocation never happened.
			IntPtr deviceRequestBufferPtr = new IntPtr();
			IntPtr deviceResponseBufferPtr = new IntPtr();

			byte[] retVal = null;

			try
			{
				if (_deviceAccessMutex == null || !_attached)
				{
					throw new CommWrapperException(CommWrapperError.NoDeviceAttachedError);
				}

				// device accessor object exists, wait a maximum allowed time for access
				// returns == false means timeout (not able to gain exclusive access), exit the method
				if (_deviceAccessMutex.WaitOne(CommSettings.AccessTimeout, false))
				{
					// do communication with a globally exclusive access

					// copy out request buffer
					int bufferSize = buffer.Length;

					// Copy the buffer to the unmanaged memory
					deviceRequestBufferPtr = Marshal.AllocHGlobal(bufferSize);
					Marshal.Copy(buffer, 0, deviceRequestBufferPtr, bufferSize);

					// Allocate memory for the response buffer
					int deviceResponseBufferSize = SimulationDeviceDefinitions.OutBufferLength;

					// The size is passed by ref, and send_cmd reports the actual response length
					// through it. That length sizes the copy below.
					deviceResponseBufferPtr = Marshal.AllocHGlobal(deviceResponseBufferSize);

					// do the communication
					bool sendCmdResult = send_cmd(deviceRequestBufferPtr, bufferSize, deviceResponseBufferPtr, ref deviceResponseBufferSize);

					if (!sendCmdResult)
					{
						throw new CommWrapperException(CommWrapperError.CommunicationError);
					}

					// Copy out the response Buffer
					byte[] responseArray = new byte[deviceResponseBufferSize];
					Marshal.Copy(deviceResponseBufferPtr, responseArray, 0, deviceResponseBufferSize);

					// Prepare return the response
					retVal = responseArray;

					// Communication completed, releasing mutex in finally block below
				}
				else
				{
					// global exclusiveness not gained
					canRelease = false;

					// The mutex was not acquired on this path, so the finally block must skip
					// ReleaseMutex.
					throw new CommWrapperException(CommWrapperError.DeviceBusyError);
				}

				return (retVal);
			}
			catch (Exception exc)
			{
				// A CommWrapperException passes through unchanged. Anything else, including
				// failures in the native call, is wrapped as CommunicationError.
				if (exc is CommWrapperException)
				{
					// simply pass up
					throw;
				}

				// wrap in a comm exception
				throw new CommWrapperException(CommWrapperError.CommunicationError, exc);
			}
			finally
			{
				Marshal.FreeHGlobal(deviceRequestBufferPtr);
				Marshal.FreeHGlobal(deviceResponseBufferPtr);

				// Release happens only after a successful WaitOne, because ReleaseMutex throws for
				// a thread that does not own the mutex.
				if (_deviceAccessMutex != null)
				{
					if (canRelease)
					{
						// And release it when done
						_deviceAccessMutex.ReleaseMutex();
					}
				}
			}
		}
	}
}
