namespace BrimerelFisher.CommonCore.Element
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;

    /// <summary>
    /// User-defined elements read from a text file: one isotope a line, "Symbol Mass Abundance RDB"
    /// separated by blanks (invariant decimal point); blank lines and lines starting with '#' are skipped.
    /// </summary>
    public class CustomElements
    {
        public class Isotope
        {
            public string Symbol;
            public double Mass, Abundance, RingDoubleBond;
        }

        public List<Isotope> Isotopes { get; } = new List<Isotope>();

        /// <summary>Reads a custom elements file; null when it cannot be read or holds no valid line.</summary>
        public static CustomElements FromFile(string fileName)
        {
            string[] lines;
            try
            {
                lines = File.ReadAllLines(fileName);
            }
            catch (Exception)
            {
                return null;
            }

            var custom = new CustomElements();
            foreach (string line in lines.Select(l => l.Trim()).Where(l => l.Length > 0 && !l.StartsWith("#")))
            {
                string[] parts = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length != 4 || !char.IsLetter(parts[0][0]) ||
                    !double.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out double mass) ||
                    !double.TryParse(parts[2], NumberStyles.Float, CultureInfo.InvariantCulture, out double abundance) ||
                    !double.TryParse(parts[3], NumberStyles.Float, CultureInfo.InvariantCulture, out double rdb) ||
                    mass <= 0 || abundance < 0)
                {
                    return null;
                }

                custom.Isotopes.Add(new Isotope { Symbol = parts[0], Mass = mass, Abundance = abundance, RingDoubleBond = rdb });
            }

            return custom.Isotopes.Count > 0 ? custom : null;
        }

        /// <summary>Writes the elements in the format FromFile reads.</summary>
        public void ToFile(string fileName)
        {
            File.WriteAllLines(fileName, Isotopes.Select(i => string.Format(CultureInfo.InvariantCulture, "{0} {1} {2} {3}", i.Symbol, i.Mass, i.Abundance, i.RingDoubleBond)));
        }
    }
}
