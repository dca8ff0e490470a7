/*
 * Gives digital output number 0 the name None; it has no other members.
 */
namespace Evnolio.Rheos.Driver
{
	public struct DigOutNumber
	{
		public const byte None = 0;
	}
}
