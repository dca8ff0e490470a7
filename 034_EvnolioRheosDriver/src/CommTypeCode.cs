/*
 * Lists the transports a driver connection can use, including a simulated one.
 */
namespace Evnolio.Rheos.Driver
{
	public enum CommTypeCode
	{
		Usb,
		Serial,
		Tcp,
		Simulation,
	}
}
