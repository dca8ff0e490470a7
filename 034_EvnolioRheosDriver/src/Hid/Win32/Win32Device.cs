/*
 * Talks to a HID device through its Win32 path: each operation opens a fresh handle with
 * CreateFile, does one query or one report transfer, and disposes the handle. The constructor
 * reads the capabilities once into _caps, whose report lengths size every stream and buffer, so it
 * must succeed before any transfer. Reports carry the report ID in their first byte: Write and
 * WriteRead add it, and Read and WriteRead strip it from replies. The attribute and string
 * properties are not cached and query the device again on every access.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using Microsoft.Win32.SafeHandles;

namespace Evnolio.Rheos.Driver.Hid.Win32
{
	internal class Win32Device : IDevice
	{
		private string _path;
		/// <summary>
		/// This placeholder is replaced by the real capabilities in the constructor.
		/// </summary>
		private Win32Hid.HIDP_CAPS _caps =
			new Win32Hid.HIDP_CAPS();

		private SafeFileHandle GetDeviceHandle()
		{
			// Starts as -1, the Win32 invalid handle value that CreateFile returns on failure, so
			// the catch block always has a defined value.
			IntPtr fileHandle = new IntPtr(-1);

			try
			{
				fileHandle = Win32Hid.CreateFile(
					_path,
					Win32Hid.GENERIC_WRITE | Win32Hid.GENERIC_READ,
					Win32Hid.FILE_SHARE_WRITE | Win32Hid.FILE_SHARE_READ,
					IntPtr.Zero,
					Win32Hid.OPEN_EXISTING,
					0,
					IntPtr.Zero);

				// Either a non-zero last Win32 error or the invalid handle counts as failure; the
				// exception is caught below so that CloseHandle runs before it is rethrown.
				if (Marshal.GetLastWin32Error() != 0 || fileHandle == new IntPtr(-1))
				{
					throw new Win32Exception(string.Format("Failed to create handle to device: {0}", _path));
				}

				// ownsHandle is true, so disposing the SafeFileHandle closes the OS handle; that
				// is why callers wrap it in using.
				return new SafeFileHandle(fileHandle, true);
			}
			catch (Win32Exception)
			{
				Win32Hid.CloseHandle(fileHandle);
				throw;
			}
		}

		private FileStream GetDeviceStream()
		{
			// The stream takes over the fresh handle and closes it when disposed. Its buffer size
			// is the input report length, and isAsync is false, so reads are synchronous.
			return new FileStream(GetDeviceHandle(), FileAccess.ReadWrite, (int)_caps.InputReportByteLength, false);
		}
		
		private Win32Hid.HIDD_ATTRIBUTES GetDeviceAttibutes()
		{
			using (SafeFileHandle handle = GetDeviceHandle())
			{
				Win32Hid.HIDD_ATTRIBUTES attributes =
					new Win32Hid.HIDD_ATTRIBUTES();

				// The raw handle stays valid only while the enclosing using keeps the
				// SafeFileHandle alive.
				if (!Win32Hid.HidD_GetAttributes(handle.DangerousGetHandle(), ref attributes))
				{
					throw new Win32Exception("Failed to get device attributes.");
				}

				return attributes;
			}
		}

		private Win32Hid.HIDP_CAPS GetDeviceCaps()
		{
			using (SafeFileHandle handle = GetDeviceHandle())
			{
				Win32Hid.HIDP_CAPS caps =
					new Win32Hid.HIDP_CAPS();

				IntPtr ptrToPreparsedData;
				if (!Win32Hid.HidD_GetPreparsedData(handle.DangerousGetHandle(), out ptrToPreparsedData))
				{
					throw new Win32Exception("Failed to get device preparsed data.");
				}

				int result = Win32Hid.HidP_GetCaps(
					ptrToPreparsedData,
					out caps);

				// The preparsed data is freed before the status is checked, so it is released on
				// the failure path too.
				Win32Hid.HidD_FreePreparsedData(ref ptrToPreparsedData);

				// Any HidP_GetCaps status other than 0x110000 is treated as failure.
				if (result != 0x110000)
				{
					throw new Win32Exception("Failed to get device capabilities.");
				}

				return caps;
			}
		}

		private string GetDeviceManufacturerString()
		{
			using (SafeFileHandle handle = GetDeviceHandle())
			{
				// The product and serial number readers below use the same 128-character builder,
				// and a false return becomes a Win32Exception.
				StringBuilder builder = new StringBuilder(128);

				if (!Win32Hid.HidD_GetManufacturerString(
					handle,
					builder,
					builder.Capacity))
				{
					throw new Win32Exception("Failed to get vendor name.");
				}

				return builder.ToString();
			}
		}

		private string GetDeviceProductString()
		{
			using (SafeFileHandle handle = GetDeviceHandle())
			{
				StringBuilder builder = new StringBuilder(128);

				if (!Win32Hid.HidD_GetProductString(
					handle,
					builder,
					builder.Capacity))
				{
					throw new Win32Exception("Failed to get device name.");
				}

				return builder.ToString();
			}
		}

		private string GetDeviceSerialNumberString()
		{
			using (SafeFileHandle handle = GetDeviceHandle())
			{
				StringBuilder builder = new StringBuilder(128);

				if (!Win32Hid.HidD_GetSerialNumberString(
					handle,
					builder,
					builder.Capacity))
				{
					throw new Win32Exception("Failed to get device serial number.");
				}

				return builder.ToString();
			}
		}

		/// <summary>
		/// The serial number actually consists of a number of NULL-terminated strings. The
		/// first of these strings is an actual serial number string while the second is the
		/// resolution of the serial number string. In addtion, there are spurious bytes at
		/// the end of the serial number that appear to be random memory contents and are
		/// not guaranteed to be NULL-terminated. This fixes all those problems.
		/// </summary>
		/// <param name="input">The raw string as read from the device.</param>
		/// <returns>The part of the string before the first NULL character.</returns>
		private static string TruncateZeroTerminatedString(string input)
		{
			if (input == null)
			{
				return null;
			}

			// Example: "AB12\0x" gives "AB12", a string with no NUL is returned unchanged, and
			// null stays null.
			int index = input.IndexOf('\0');
			if (index < 0)
			{
				return input;
			}

			return input.Substring(0, index);
		}

		#region Public methods

		public Win32Device(string path)
		{
			_path = path;
			// Opens the device once to read its capabilities, so an unreachable path throws a
			// Win32Exception and no instance is created.
			_caps = GetDeviceCaps();
		}

		#region properties

		public ushort VendorId
		{
			// Each property read opens the device and fetches the attributes again, so reading
			// VendorId and then ProductId opens it twice.
			get { return GetDeviceAttibutes().VendorID; }
		}

		public ushort ProductId
		{
			get { return GetDeviceAttibutes().ProductID; }
		}

		public ushort VersionNumber
		{
			get { return GetDeviceAttibutes().VersionNumber; }
		}

		public string ManufacturerName
		{
			get { return GetDeviceManufacturerString(); }
		}

		public string ProductName
		{
			get { return GetDeviceProductString(); }
		}

		public string SerialNumber
		{
			get { return GetDeviceSerialNumberString(); }
		}

		#endregion

		#endregion

		public void Write(byte reportId, byte[] data)
		{
			using (FileStream stream = GetDeviceStream())
			{
				// The output report buffer is zero-filled, so short data is padded with zeros.
				// Example: for a length of 65 and 3 data bytes, the written report is the ID, the
				// 3 bytes and 61 zeros. Data longer than the length minus one makes Array.Copy
				// throw.
				byte[] buffer = new byte[_caps.OutputReportByteLength];

				buffer[0] = reportId;
				Array.Copy(data, 0, buffer, 1, data.Length);

				stream.Write(buffer, 0, buffer.Length);
			}
		}

		public int Read(byte reportId, ref byte[] data)
		{
			using (FileStream stream = GetDeviceStream())
			{
				byte[] buffer = new byte[_caps.InputReportByteLength];

				// A return of 0 leaves the caller's array untouched. Otherwise count-1 bytes after
				// the report ID are copied, so data must hold at least that many; for example, 65
				// bytes read gives 64 copied and returned.
				int count = stream.Read(buffer, 0, buffer.Length);

				if (count == 0)
				{
					return 0;
				}

				Array.Copy(buffer, 1, data, 0, count - 1);

				return count - 1;
			}
		}

		public byte[] WriteRead(byte reportId, byte[] data, int timeout)
		{
			using (FileStream stream = GetDeviceStream())
			{
				byte[] buffer = new byte[_caps.OutputReportByteLength];

				buffer[0] = reportId;

				Array.Copy(data, 0, buffer, 1, data.Length);

				stream.Write(buffer, 0, buffer.Length);

				byte[] inBuffer = new byte[_caps.InputReportByteLength];

				// The timeout in milliseconds is measured from after the write. It is checked
				// after every read, including the one that returns data, so a reply that arrives
				// later than timeout still raises TimeoutException.
				DateTime start = DateTime.Now;
				int res = 0;

				while (res == 0)
				{
					res = stream.Read(inBuffer, 0, inBuffer.Length);

					if ((DateTime.Now - start).TotalMilliseconds > timeout)
					{
						throw new TimeoutException();
					}
				}

				// Drops the report ID byte; for example, a 65-byte read returns 64 bytes.
				byte[] retVal = new byte[res - 1];
				Array.Copy(inBuffer, 1, retVal, 0, res - 1);

				return retVal;
			}
		}

		/// <summary>
		/// Nothing is held open between calls, because every operation already disposes its own
		/// handle.
		/// </summary>
		public void Close()
		{
		}
	}
}
