/*
 * Three finalizing choices, named first line, last line and stop.
 */
namespace Evnolio.Rheos.Driver
{
	public enum FinalizingMode
	{
		FirstLine,
		LastLine,
		Stop,
	}
}
