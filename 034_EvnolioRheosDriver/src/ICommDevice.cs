/*
 * Transport contract: attach by id, exchange a byte buffer with a timeout, detach.
 */
namespace Evnolio.Rheos.Driver
{
	internal interface ICommDevice
	{
		void Attach(string id);

		void Detach();

		byte[] SendAndReceive(byte[] buffer, int timeout);
	}
}
