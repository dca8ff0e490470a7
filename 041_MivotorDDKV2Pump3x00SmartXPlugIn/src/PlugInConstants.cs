/*
 * Declares constants only: an enum of pump model variants, the name of the model variant symbol,
 * model number strings, and driver identifier strings grouped by pump family.
 */
namespace Mivotor.DDK.V2.Pump3x00.SmartXPlugIn
{
	internal enum PumpModelVariants
	{
		/// <summary>
		/// Unknown is the first member, so it is the enum's default value (0) for any variable that
		/// has not been assigned.
		/// </summary>
		Unknown,
		Isocratic,
		LowPressureGradient,
		HighPressureGradient,
		DualGradientPump,
		DualPump
	}

	internal static class SymbolName
	{
		public const string ModelVariant = "ModelVariant";
	}

	internal static class ModelNo
	{
		public const string ISO_3100A = "ISO-3100A";
		public const string LPG_3x00 = "LPG-3x00";
		public const string LPG_3400A = "LPG-3400A";
		public const string DGP_3600A = "DGP-3600A";
		public const string HPG_3200 = "HPG-3200";
		public const string HPG_3400 = "HPG-3400";
		public const string HPG_3200P = "HPG-3200P";
		public const string DGP_3600BM = "DGP-3600BM";
		/// <summary>Binary μLPG 3400 RS Pump</summary>
		public const string LPG_3400BM = "LPG-3400BM";
		/// <summary>Binary ISO-3100 RS Pump</summary>
		public const string ISO_3100BM = "ISO-3100BM";
	}

	internal static class DriverId
	{
		/// <summary>
		/// Each family has SD entries, and most also have RS or BM entries, so one family can map
		/// to several identifiers.
		/// </summary>
		public const string ISO_3100SD = "Mivotor.PumpISO3100SD";
		public const string ISO_3100BM = "Mivotor.PumpISO3100BM";

		public const string HPG_3x00SD = "Mivotor.PumpHPG3X00SD";
		public const string HPG_3x00RS = "Mivotor.PumpHPG3X00RS";
		public const string HPG_3200BX = "Mivotor.PumpHPG3200BX";

		public const string LPG_3x00SD = "Mivotor.PumpLPG3X00SD";
		public const string LPG_3x00RS = "Mivotor.PumpLPG3X00RS";
		public const string LPG_3x00BM = "Mivotor.PumpLPG3X00BM";
		
		public const string DGP_3x00SD = "Mivotor.PumpDGP3X00SD";
		public const string DGP_3x00RS = "Mivotor.PumpDGP3X00RS";
		public const string DGP_3x00BM = "Mivotor.PumpDGP3X00BM";

		/// <summary>
		/// These last three identifiers use a different prefix from the family entries above and
		/// have no matching entry in ModelNo.
		/// </summary>
		public const string VQuaternary = "Brimerel.Vanquish.QuaternaryPump";
		public const string VDual = "Brimerel.Vanquish.DualPump";
		public const string VIsocratic = "Brimerel.Vanquish.IsocraticPump";
	}
}
