namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.Grid
{
	using Mivotor.Chromeleon.DDK.V2.Symbols;

	/// <summary>
	/// A grid item whose value carries a constraint error; the grid fails page validation with the
	/// first such error.
	/// </summary>
	public interface IConstraintErrorItem
	{
		IConstraintError ConstraintError { get; }
	}
}
