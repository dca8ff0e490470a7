/*
 * Fixed timeouts for device communication. AccessTimeout is used as a millisecond mutex wait, and
 * sensor auto-zeroing gets ten times the ordinary command time.
 */
namespace Evnolio.Rheos.Driver
{
	internal static class CommSettings
	{
		public static int AccessTimeout
		{
			get
			{
				return 500;
			}
		}

		public static int OrdinaryCommandTimeout
		{
			get
			{
				return 500;
			}
		}

		public static int AutoZeroSensorsTimeout
		{
			get
			{
				return 5000;
			}
		}
	}
}
