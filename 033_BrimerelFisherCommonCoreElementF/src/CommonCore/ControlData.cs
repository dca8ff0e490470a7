namespace BrimerelFisher.CommonCore.ElementFormsControls
{
    /// <summary>Data of the formula control, handed to DelegateFormula subscribers.</summary>
    public class FormulaControlData
    {
    }

    /// <summary>Data of the output control, handed to DelegateOutput subscribers.</summary>
    public class OutputControlData
    {
    }
}
