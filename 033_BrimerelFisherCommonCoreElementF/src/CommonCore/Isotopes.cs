namespace BrimerelFisher.CommonCore.ElementFormsControls.Forms
{
    using System.Collections.Generic;

    /// <summary>One isotope line of the element table.</summary>
    public class IsotopeData
    {
        public string IsotopeSymbol { get; set; }

        public int IsotopePosition { get; set; }

        public double IsotopicMass { get; set; }

        public double RelativeIntensity { get; set; }

        public double RingDoubleBond { get; set; }
    }

    /// <summary>The isotopes of one element of the periodic table.</summary>
    public class IsotopesLookupEntry
    {
        public int IsotopeIndex { get; set; }

        public string IsotopeName { get; set; }

        public List<IsotopeData> IsotopesList { get; } = new List<IsotopeData>();

        public int Count => IsotopesList.Count;

        public void Add(IsotopeData isotope) => IsotopesList.Add(isotope);

        /// <summary>Most abundant isotope first (the grid marks row 0 with an asterisk); equal ones by mass.</summary>
        public void Sort() => IsotopesList.Sort((a, b) => a.RelativeIntensity != b.RelativeIntensity
            ? b.RelativeIntensity.CompareTo(a.RelativeIntensity)
            : a.IsotopicMass.CompareTo(b.IsotopicMass));
    }
}
