/*
 * Attributes describing command parameters. ParamAttribute marks each parameter as required by
 * default, and the int, double and string variants add range, precision, length or named values.
 * Setting any DefaultValue clears Required, so a parameter becomes optional only once a default is
 * assigned.
 */
namespace Brimerel.GCMS.Chromeleon.Driver {
	using System;
	using Mivotor.Chromeleon.DDK;
	using Mivotor.Chromeleon.Symbols;

	[AttributeUsage(AttributeTargets.Parameter, AllowMultiple = false)]
	public abstract class ParamAttribute : SymbolAttribute {
		public ParamAttribute(string name, string helpTextResource) : base(name, helpTextResource) {
			Required = true;
		}

		public bool Required { get; set; }
	}

	public class IntParamAttribute : ParamAttribute, ITypeIntAttribute {
		private int m_default;

		/// <summary>
		/// namedValues is a params array, so omitting it stores an empty array rather than null.
		/// </summary>
		public IntParamAttribute(
			string name, string helpTextResource, int minimum, int maximum, params string[] namedValues)
			: base(name, helpTextResource) {
			Minimum = minimum;
			Maximum = maximum;
			NamedValues = namedValues;
			UnitResource = null;
		}

		/// <summary>
		/// Leaves the name null and records only help text, range and named values.
		/// </summary>
		public IntParamAttribute(
			string helpTextResource, int minimum, int maximum, params string[] namedValues)
			: this(null, helpTextResource, minimum, maximum, namedValues) {
		}

		public int Minimum { get; private set; }

		public int Maximum { get; private set; }

		public string[] NamedValues { get; private set; }

		public string UnitResource { get; set; }

		public int[] LegalValues { get; set; }

		public int DefaultValue {
			get {
				return m_default;
			}
			// Required is cleared on any assignment, so a default of 0 still makes the parameter
			// optional; reading DefaultValue without setting it returns 0 while Required stays
			// true.
			set {
				m_default = value;
				Required = false;
			}
		}
	}

	public class DoubleParamAttribute : ParamAttribute, ITypeDoubleAttribute {
		private double m_default;

		/// <summary>
		/// Unlike the int variant, UnitResource is not set here and stays null until assigned.
		/// </summary>
		public DoubleParamAttribute(string name, string helpTextResource, double minimum, double maximum, int digits)
			: base(name, helpTextResource) {
			Minimum = minimum;
			Maximum = maximum;
			Digits = digits;
		}

		public DoubleParamAttribute(string helpTextResource, double minimum, double maximum, int digits)
			: this(null, helpTextResource, minimum, maximum, digits) {
		}

		public double Minimum { get; private set; }

		public double Maximum { get; private set; }

		public int Digits { get; private set; }

		public string UnitResource { get; set; }

		public double[] LegalValues { get; set; }

		public double DefaultValue {
			get {
				return m_default;
			}
			set {
				m_default = value;
				Required = false;
			}
		}
	}

	public class StringParamAttribute : ParamAttribute, ITypeStringAttribute {
		private string m_default;

		/// <summary>
		/// Length is the only constraint this variant records; it has no range or legal values.
		/// </summary>
		public StringParamAttribute(string name, string helpTextResource, int length)
			: base(name, helpTextResource) {
			Length = length;
		}

		public StringParamAttribute(string helpTextResource, int length)
			: this(null, helpTextResource, length) {
		}

		public int Length { get; private set; }

		public string DefaultValue {
			get {
				return m_default;
			}
			set {
				m_default = value;
				Required = false;
			}
		}
	}
}
