/*
 * Wraps a single code value and makes equality depend on that code alone. The == operator, both
 * Equals overloads and GetHashCode all compare or hash Code, and a wrapper can also be compared
 * directly against a raw T. The derived status and type classes override only ToString and fall
 * back to the resource format here for unnamed codes.
 */
using System;

namespace Evnolio.Rheos.Driver
{
	[Serializable]
	public class CodeWrapper<T> : IEquatable<T>, ICloneable
	{
		public T Code { get; protected set; }

		public CodeWrapper(T code)
		{
			Code = code;
		}

		/// <summary>
		/// Allows a raw code to be wrapped by an explicit cast, for example
		/// (CodeWrapper&lt;byte&gt;)0x0E.
		/// </summary>
		public static explicit operator CodeWrapper<T>(T code)
		{
			return new CodeWrapper<T>(code);
		}

		public override int GetHashCode()
		{
			// The hash comes from the code's text form, so two wrappers whose codes print the same
			// share a hash.
			return Code.ToString().GetHashCode();
		}

		public override string ToString()
		{
			// This is the generic text that the derived ToString overrides return for codes they
			// do not name.
			return string.Format(Resources.CodeWrapper_DefaultStringFormat, Code);
		}

		#region overloaded operators
		public static bool operator ==(CodeWrapper<T> left, CodeWrapper<T> right)
		{
			// Checking reference equality first avoids recursing into this operator.
			if (ReferenceEquals(left, right))
			{
				return true;
			}

			// The casts to object make these null checks compare references instead of calling
			// this operator again; after the check above, at most one side can be null here.
			if ((object)left == null || (object)right == null)
			{
				return false;
			}

			return left.Equals(right);
		}

		public static bool operator !=(CodeWrapper<T> left, CodeWrapper<T> right)
		{
			return !(left == right);
		}
		#endregion

		#region IEquatable<CodeWrapper<T>>

		/// <summary>
		/// Compares the wrapped codes of this and the other wrapper.
		/// </summary>
		public bool Equals(CodeWrapper<T> other)
		{
			if ((object)other == null)
			{
				return false;
			}

			return Code.Equals(other.Code);
		}

		public override bool Equals(object other)
		{
			if (other == null)
			{
				return false;
			}

			// Derived wrappers with the same T pass this test, so only the codes are compared and
			// not the runtime types.
			if (!(other is CodeWrapper<T>))
			{
				return false;
			}

			return Equals((CodeWrapper<T>)other);
		}

		/// <summary>
		/// Compares the wrapped code with the given code.
		/// </summary>
		public bool Equals(T other)
		{
			// This is the IEquatable<T> member, which lets a wrapper be compared with a plain code
			// without wrapping it first.
			return Code.Equals(other);
		}

		#endregion

		#region ICloneable

		public object Clone()
		{
			// Always builds a plain CodeWrapper<T>, so a clone of a derived wrapper does not keep
			// the derived type or its ToString.
			return new CodeWrapper<T>(Code);
		}

		#endregion
	}
}
