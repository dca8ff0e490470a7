using System.Collections.Generic;

namespace Brimerel.Automation.Motion.Devices.DalveRo
{
	/// <summary>
	/// A sparse firmware image: bytes by address, only those set are defined, plus the execution
	/// address taken from or written to a hex file.
	/// </summary>
	public class MemoryImage
	{
		private readonly SortedList<uint, byte> bytes = new SortedList<uint, byte>();

		public uint ExecutionAddress { get; set; }

		/// <summary>Reading an address that is not defined throws KeyNotFoundException.</summary>
		public byte this[uint address]
		{
			get { return bytes[address]; }
			set { bytes[address] = value; }
		}

		public bool IsDefined(uint address)
		{
			return bytes.ContainsKey(address);
		}

		/// <summary>
		/// The lowest defined address at or above address, or 0 when there is none.
		/// </summary>
		public uint FindNextAddress(uint address)
		{
			IList<uint> keys = bytes.Keys;
			int low = 0, high = keys.Count;
			while (low < high)
			{
				int mid = (low + high) / 2;
				if (keys[mid] < address)
					low = mid + 1;
				else
					high = mid;
			}
			return low < keys.Count ? keys[low] : 0;
		}
	}
}
