namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.Grid
{
	/// <summary>
	/// Interface for time item.
	/// </summary>
	public interface ITimeItem
	{
		#region Properties

		/// <summary>
		/// Gets Time.
		/// </summary>
		double Time { get; }

		/// <summary>
		/// Gets a value indicating whether NewRow.
		/// </summary>
		bool NewRow { get; }

		/// <summary>
		/// Gets a value indicating whether InitialTime.
		/// </summary>
		bool InitialTime { get; }

		#endregion
	}
}
