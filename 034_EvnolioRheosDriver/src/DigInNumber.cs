/*
 * Gives digital input number 0 the name None; it has no other members.
 */
namespace Evnolio.Rheos.Driver
{
	public struct DigInNumber
	{
		public const byte None = 0;
	}
}
