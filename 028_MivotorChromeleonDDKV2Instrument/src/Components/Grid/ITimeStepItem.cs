namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.Grid
{
	/// <summary>
	/// Interface for time step property item.
	/// </summary>
	public interface ITimeStepItem
	{
		/// <summary>
		/// Gets Time step.
		/// </summary>
		ITimeStep TimeStep { get; }
	}
}
