/*
 * A mutable set of four solvent shares A to D with value equality and cloning; the default is A =
 * 100 and the others 0. The operators check for the same reference and for null, then compare all
 * four doubles exactly through the explicit IEquatable member.
 */
using System;

namespace Evnolio.Rheos.Driver
{
    [Serializable]
    public class SolventProportions : ICloneable, IEquatable<SolventProportions>
    {
        public SolventProportions(double a, double b, double c, double d)
        {
            this.A = a;
            this.B = b;
            this.C = c;
            this.D = d;
        }
        
        public SolventProportions(SolventProportions other) : this(other.A, other.B, other.C, other.D) { }
        
        /// <summary>
        /// Nothing in this class checks that the four values sum to 100 or stay within any range.
        /// </summary>
        public SolventProportions() : this(100.0, 0.0, 0.0, 0.0) { }

        public double A
        {
            get;
            set;
        }

        public double B
        {
            get;
            set;
        }

        public double C
        {
            get;
            set;
        }

        public double D
        {
            get;
            set;
        }

        #region Equals/GetHashCode operators

        public static bool operator == (SolventProportions left, SolventProportions right)
        {
            if (Object.ReferenceEquals(left, right))
            {
                return true;
            }
            if ((Object)left == null || (Object)right == null)
            {
                return false;
            }
            return left.Equals(right);
        }

        public static bool operator != (SolventProportions left, SolventProportions right)
        {
            return !(left == right);
        }

        public override bool Equals(Object obj)
        {
            if (!(obj is SolventProportions))
            {
                return false;
            }
            return ((IEquatable<SolventProportions>)this).Equals((SolventProportions)obj);
        }

        public override int GetHashCode()
        {
            // Weights each share and truncates to int: A 60, B 40, C 0, D 0 gives 60000 + 4000 =
            // 64000. Equal objects get equal hashes, but different mixes can collide; for example
            // A 0, B 10 and A 1, B 0 both give 1000.
            return (int)(this.A * 1000.0 + this.B * 100.0 + this.C * 10.0 + this.D);
        }

        #endregion

        #region Overriden methods

        public override string ToString()
        {
            return String.Format("A: {0}, B: {1}, C: {2}, D: {3}", this.A, this.B, this.C, this.D);
        }

        #endregion

        #region IEquatable Members

        bool IEquatable<SolventProportions>.Equals(SolventProportions other)
        {
            // Comparing against an Object-typed null uses reference equality rather than the
            // overloaded operator, which would call back into Equals.
            if (other == (Object)null)
            {
                return false;
            }

            // Exact comparison of doubles: values reached by different arithmetic, such as 33.3
            // and 100.0/3, are unequal.
            return this.A == other.A && this.B == other.B && this.C == other.C && this.D == other.D;
        }

        #endregion

        #region ICloneable Members

        Object ICloneable.Clone()
        {
            // Builds a new object through the copy constructor; the members are doubles, so the
            // clone shares nothing with the source.
            return new SolventProportions(this);
        }

        #endregion
    }
}
