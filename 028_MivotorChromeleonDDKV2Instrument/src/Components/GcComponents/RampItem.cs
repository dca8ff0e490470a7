namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.GcComponents
{
    /// <summary>The numeric columns of a ramp row.</summary>
    public enum RampItem
    {
        Rate,
        TargetValue,
        Hold,
    }
}
