/*
 * Firmware reply result bytes 0 to 3, from executed to not understood.
 */
namespace Evnolio.Rheos.Driver
{
	struct ReturnCode
	{
		public const byte UnderstoodExecuted = 0;
		public const byte UnderstoodNotExecuted = 1;
		public const byte ReadableNotUnderstood = 2;
		public const byte NotUnderstood = 3;
	}
}
