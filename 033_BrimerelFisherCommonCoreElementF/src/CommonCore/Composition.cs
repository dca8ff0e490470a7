namespace BrimerelFisher.CommonCore.Element
{
    using System.Text;

    /// <summary>An elemental composition calculated for a mass (passed to CalculatedIsotopeList).</summary>
    public class Composition
    {
    }

    /// <summary>One row of a composition search: formula, RDB equivalents, its mass and its distance to the target.</summary>
    public class CompositionResult
    {
        public string Formula { get; set; }

        public double RDBEquivalents { get; set; }

        public double Mass { get; set; }

        public double DeltaMass { get; set; }
    }

    /// <summary>Formats formulas for display.</summary>
    public static class FormulaFormat
    {
        /// <summary>Writes the element counts of a formula as subscript digits: "C6H12O6" gives "C₆H₁₂O₆".</summary>
        public static string ToStringWithSubscripts(string formula)
        {
            if (formula == null)
            {
                return string.Empty;
            }

            var text = new StringBuilder(formula.Length);
            foreach (char c in formula)
            {
                text.Append(c >= '0' && c <= '9' ? (char)('\u2080' + (c - '0')) : c);
            }

            return text.ToString();
        }
    }
}
