namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.Grid
{
	using Mivotor.Chromeleon.DDK.V2.Symbols.Client;

	/// <summary>
	/// A grid item bound to a command step at the row's time (the counterpart of IPropertyStepItem).
	/// </summary>
	public interface ICommandStepItem
	{
		ICommandStep CommandStep { get; }

		/// <summary>Moves the step to another time or command.</summary>
		void Update(GridDataManager manager, double time, ICommand command);

		/// <summary>Moves the step to another time.</summary>
		void Update(GridDataManager manager, double time);

		/// <summary>Removes the step from the method.</summary>
		void Remove();
	}
}
