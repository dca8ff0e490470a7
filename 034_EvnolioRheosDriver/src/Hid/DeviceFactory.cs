/*
 * Finds HID devices and wraps each path in a platform device object. Enumerate creates a device
 * for every path in the Win32 HID list, traces and skips any path whose creation throws, and
 * returns the rest. The filtered overloads run that full enumeration and keep devices whose vendor
 * ID, or vendor and product IDs, match.
 */
using System;
using System.Collections.Generic;

namespace Evnolio.Rheos.Driver.Hid
{
	internal static class DeviceFactory
	{
		public static string[] DevicePaths
		{
			get
			{
				return Win32.Win32Hid.DevicePaths;
			}
		}

		public static IDevice CreateDevice(string Path)
		{
			// Only NT-family Windows is handled; elsewhere this throws, which Enumerate catches
			// and traces once per path.
			if (System.Environment.OSVersion.Platform == PlatformID.Win32NT)
			{
				return new Win32.Win32Device(Path);
			}
			else
				throw new Exception(string.Format("{0} platform is not supported.", Environment.OSVersion.Platform.ToString()));
		}

		public static IDevice[] Enumerate()
		{
			List<IDevice> devices = new List<IDevice>();

			foreach (string path in DevicePaths)
			{
				try
				{
					devices.Add(CreateDevice(path));
				}
				catch (Win32.Win32Exception e)
				{
					System.Diagnostics.Trace.WriteLine(string.Format("Error occured during USB device enumeration. {0} Error code: {1}.", e.Message, e.ErrorId.ToString()));
				}
				catch (Exception e)
				{
					System.Diagnostics.Trace.WriteLine(string.Format("Error: {0}", e.ToString()));
				}
			}
			return devices.ToArray();
		}

		/// <summary>
		/// Every call re-creates all devices before filtering.
		/// </summary>
		public static IDevice[] Enumerate(ushort VendorID)
		{
			List<IDevice> devices = new List<IDevice>();

			foreach (IDevice device in Enumerate())
			{
				if (device.VendorId == VendorID)
					devices.Add(device);
			}
			return devices.ToArray();
		}

		public static IDevice[] Enumerate(ushort VendorID, ushort ProductID)
		{
			List<IDevice> devices = new List<IDevice>();

			foreach (IDevice device in Enumerate())
			{
				if ((device.VendorId == VendorID) && (device.ProductId == ProductID))
					devices.Add(device);
			}
			return devices.ToArray();
		}
	}
}
