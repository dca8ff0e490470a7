/*
 * Display pressure units as bytes: Bar 0, Psi 1, Mpa 2.
 */
namespace Evnolio.Rheos.Driver
{
	public enum PressureUnitsCode : byte
	{
		Bar = 0,
		Psi = 1,
		Mpa = 2,
	}
}
