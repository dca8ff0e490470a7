namespace Brimerel.Vanquish.Sampler.Config
{
	// -----------------------------------------------------------------------------
	/// <summary>
	/// Determin the connection topology between PU/DU and BottleCharger and are we working with one or two samplers.
	/// </summary>
	public enum IsAttachedToEN
	{
		/// <summary>
		/// Implicit values are Left=0, Right=1, All=2; reordering members changes stored numbers.
		/// </summary>
		Left,
		Right,
		All
	}

	// -----------------------------------------------------------------------------
	public delegate void HasUpdatedBrowseConnection(string newUSBAdress);
}
