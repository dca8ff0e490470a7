// Own code of the integration driver (its entity types): a value with its unit, e.g. a distance in mm.
namespace Telbezo.Palplus.Integration.Driver.Entities
{
    using System.Globalization;

    public class Quantity
    {
        public Quantity(double value, string unit)
        {
            Value = value;
            Unit = unit;
        }

        public double Value { get; private set; }

        public string Unit { get; private set; }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "{0} {1}", Value, Unit);
        }
    }
}
