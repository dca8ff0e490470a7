/*
 * Serial port mode codes 0 to 5 as ushort values.
 */
namespace Evnolio.Rheos.Driver
{
	public enum SerialPortMode : ushort
	{
		N81 = 0,
		E81 = 1,
		O81 = 2,
		N72 = 3,
		E71 = 4,
		O71 = 5
	}
}
