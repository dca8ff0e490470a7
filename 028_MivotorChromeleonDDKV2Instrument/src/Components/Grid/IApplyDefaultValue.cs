namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.Grid
{
	/// <summary>
	/// A grid item that can put its property's default value into the method (ChannelGrid.ApplyDefaultValues).
	/// </summary>
	public interface IApplyDefaultValue
	{
		void TryApplyDefaultValue();
	}
}
