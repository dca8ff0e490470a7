// Own code of the integration driver (its entity types): a vector in space, e.g. a module's offset.
namespace Telbezo.Palplus.Integration.Driver.Entities
{
    using System.Globalization;

    public class EuclideanVector
    {
        public EuclideanVector(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public double X { get; private set; }

        public double Y { get; private set; }

        public double Z { get; private set; }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "({0}, {1}, {2})", X, Y, Z);
        }
    }
}
