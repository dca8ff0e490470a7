/*
 * Pump model codes as ushort; values are explicit and sparse, not sequential.
 */
namespace Evnolio.Rheos.Driver
{
	public enum PumpTypeCode : ushort
	{
		Rheos2000 = 0,
		Generic = 1,
		Rheos2200 = 3,
		Surveyor = 6,
		Allegro = 100,
		Accela = 101,
		Accela600 = 200,
		GenericNpg = 201,
		Accela1250 = 202,
		Lpg3400Xrs = 300,
	}
}
