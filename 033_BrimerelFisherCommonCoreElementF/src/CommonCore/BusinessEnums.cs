namespace BrimerelFisher.CommonCore.Data.Business
{
    /// <summary>Unit of a mass tolerance.</summary>
    public enum ToleranceMode
    {
        None,
        Amu,
        Mmu,
        Ppm
    }

    /// <summary>Nitrogen rule applied to calculated formulas.</summary>
    public enum NitrogenRule
    {
        None,
        Even,
        Odd
    }

    /// <summary>How a mass resolution is given.</summary>
    public enum ResolutionStyle
    {
        Dalton,
        PartsPerMillion,
        ResolvingPower
    }

    /// <summary>Peak height at which the valley between two peaks is measured.</summary>
    public enum ValleyDefinition
    {
        TenPercent,
        HalfHeight
    }
}

namespace BrimerelFisher.CommonCore.Data
{
}

namespace BrimerelFisher.CommonCore.Element.Utilities
{
}

namespace BrimerelFisher.CommonCore.Element.Simulation
{
    /// <summary>Concentration of an adduct relative to the analyte.</summary>
    public enum Concentration
    {
        One,
        Low,
        High,
        HundredPercent
    }
}
