/*
 * A mutable minimum/maximum pressure pair with value equality and cloning. The == operator settles
 * same-reference and null cases itself and then calls Equals. Equals goes through the explicit
 * IEquatable member, which compares both doubles exactly.
 */
using System;

namespace Evnolio.Rheos.Driver
{
    [Serializable]
    public class PressureLimits : ICloneable, IEquatable<PressureLimits>
    {
        public PressureLimits(Double minimum, Double maximum)
        {
            this.Minimum = minimum;
            this.Maximum = maximum;
        }

        public PressureLimits(PressureLimits other) : this (other.Minimum, other.Maximum) { }

        /// <summary>
        /// The default range is 0 to 0; nothing in this class keeps Minimum at or below Maximum.
        /// </summary>
        public PressureLimits() : this(0, 0) { }

        public Double Minimum
        {
            get;
            set;
        }

        public Double Maximum
        {
            get;
            set;
        }

        #region Equals/GetHashCode operators

        public static bool operator == (PressureLimits left, PressureLimits right)
        {
            if (Object.ReferenceEquals(left, right))
            {
                return true;
            }
            // The casts to Object make these null tests plain reference comparisons instead of
            // calling this operator again.
            if ((Object)left == null || (Object)right == null)
            {
                return false;
            }
            return left.Equals(right);
        }

        public static bool operator != (PressureLimits left, PressureLimits right)
        {
            return !(left == right);
        }

        public override bool Equals(Object obj)
        {
            if (!(obj is PressureLimits))
            {
                return false;
            }
            return ((IEquatable<PressureLimits>)this).Equals((PressureLimits)obj);
        }

        /// <summary>
        /// Sums both hashes, so equal limits get equal hashes. Swapped values such as 1/5 and 5/1
        /// share a hash but are still unequal under Equals.
        /// </summary>
        public override int GetHashCode()
        {
            return this.Minimum.GetHashCode() + this.Maximum.GetHashCode();
        }

        #endregion

        #region Overriden methods

        public override String ToString()
        {
            return String.Format("Minimum: {0}, Maximum: {1}", this.Minimum, this.Maximum);
        }

        #endregion

        #region IEquatable Members

        bool IEquatable<PressureLimits>.Equals(PressureLimits other)
        {
            // Comparing against an Object-typed null selects reference equality, not the
            // overloaded operator, which would call back into Equals.
            if (other == (Object)null)
            {
                return false;
            }

            // Exact double comparison: limits computed differently, such as 10.0 and 10.000000001,
            // are unequal.
            return this.Minimum == other.Minimum && this.Maximum == other.Maximum;
        }

        #endregion

        #region ICloneable Members

        /// <summary>
        /// Explicit implementation, so callers must cast to ICloneable; the result is a new object
        /// built by the copy constructor.
        /// </summary>
        Object ICloneable.Clone()
        {
            return new PressureLimits(this);
        }

        #endregion
    }
}
