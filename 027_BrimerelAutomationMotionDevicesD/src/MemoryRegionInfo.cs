/*
 * Holds the geometry of one device memory region as returned by ThermotorLoader.MemoryInfo;
 * Programmer builds one per region in GetRegionList and derives page addresses, image offsets and
 * erase patterns from it.
 */
namespace Brimerel.Automation.Motion.Devices.DalveRo
{
	public class MemoryRegionInfo
	{
		public string Name
		{
			get
			{
			    return this.name;
			}
			set
			{
			    this.name = value;
			}
		}

		public byte BytesPerWord
		{
			get
			{
			    return this.bytesPerWord;
			}
			set
			{
			    this.bytesPerWord = value;
			}
		}

		public byte BytesPerFileWord
		{
			get
			{
			    return this.bytesPerFileWord;
			}
			set
			{
			    this.bytesPerFileWord = value;
			}
		}

		/// <summary>
		/// With BytesPerFileWord this maps device addresses to image offsets, e.g. 2 addresses and
		/// 3 bytes per word put address 0x80 at offset 0xC0.
		/// </summary>
		public byte AddressesPerWord
		{
			get
			{
			    return this.addressesPerWord;
			}
			set
			{
			    this.addressesPerWord = value;
			}
		}

		/// <summary>
		/// Counted in words: Programmer steps PageSize * AddressesPerWord addresses and PageSize *
		/// BytesPerFileWord image bytes per page.
		/// </summary>
		public ushort PageSize
		{
			get
			{
			    return this.pageSize;
			}
			set
			{
			    this.pageSize = value;
			}
		}

		public ushort NumberOfPages
		{
			get
			{
			    return this.numberOfPages;
			}
			set
			{
			    this.numberOfPages = value;
			}
		}

		public uint StartAddress
		{
			get
			{
			    return this.startAddress;
			}
			set
			{
			    this.startAddress = value;
			}
		}

		/// <summary>
		/// Only the low 1, 2 or 4 bytes are used, chosen by BytesPerFileWord.
		/// </summary>
		public uint ErasedState
		{
			get
			{
			    return this.erasedState;
			}
			set
			{
			    this.erasedState = value;
			}
		}

		private string name;
		private byte bytesPerWord;
		private byte bytesPerFileWord;
		private byte addressesPerWord;
		private ushort pageSize;
		private ushort numberOfPages;
		private uint startAddress;
		private uint erasedState;

		public MemoryRegionInfo()
		{

		}

		public MemoryRegionInfo(
            string name,
		    byte bytesPerWord,
		    byte bytesPerFileWord,
		    byte addressesPerWord,
		    ushort pageSize,
		    ushort numberOfPages,
		    uint startAddress,
		    uint erasedState
		    )
		{
            this.name = name;
		    this.bytesPerWord = bytesPerWord;
		    this.bytesPerFileWord = bytesPerFileWord;
		    this.addressesPerWord = addressesPerWord;
		    this.pageSize = pageSize;
		    this.numberOfPages = numberOfPages;
		    this.startAddress = startAddress;
		    this.erasedState = erasedState;
		}

	}
}
