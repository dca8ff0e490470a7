/*
 * Defines the attributes that describe a driver's symbol-table properties, together with a
 * category enum and an exception type for symbol-table errors. The abstract base, derived from
 * SymbolAttribute, records whether a property is a standard one identified by a StandardPropertyID
 * or a user-defined one identified by name and help text, and whether it is writeable. Typed
 * subclasses for int, double, bool and string values add their own constraints. The int, double
 * and string subclasses expose these constraints through matching interfaces, so a reader can
 * query limits without knowing the concrete attribute class.
 */
using System;

using Mivotor.Chromeleon.Symbols;

namespace Brimerel.GCMS.Chromeleon.Driver
{
    /// <summary>
    /// Supported attribute categories (an enum).
    /// </summary>
    public enum AttributeCategory : short
    {
        Xml3rdPartyData = 293,
    }

    /// <summary>
    /// Base interfaces.
    /// </summary>
    public interface ITypeIntAttribute
    {
        int Minimum { get; }
        int Maximum { get; }
        string[] NamedValues { get; }
        string UnitResource { get; }
        /// <summary>
        /// Implementers return null here when no explicit list of allowed values has been given.
        /// </summary>
        int[] LegalValues { get; }
    }

    public interface ITypeDoubleAttribute
    {
        double Minimum { get; }
        double Maximum { get; }
        int Digits { get; }
        string UnitResource { get; }
        double[] LegalValues { get; }
    }

    public interface ITypeStringAttribute
    {
        int Length { get; }
    }

    /// <summary>
    /// Base attribute properties.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public abstract class PropertyAttribute : SymbolAttribute
    {
        /// <summary>
        /// This is the user-defined form; name may arrive as null through the shorter overloads of
        /// the subclasses. StandardPropertyID keeps its default value because IsStandardProperty is
        /// false.
        /// </summary>
        public PropertyAttribute(string name, string helpTextResource, bool writeable)
            : base(name, helpTextResource)
        {
            this.IsStandardProperty = false;
            this.Writeable = writeable;
        }

        /// <summary>
        /// This is the standard form, which passes a null name and empty help text to the base, so
        /// the property's identity comes only from id.
        /// </summary>
        public PropertyAttribute(StandardPropertyID id, bool writeable)
            : base(null, string.Empty)
        {
            this.IsStandardProperty = true;
            this.StandardPropertyID = id;
            this.Writeable = writeable;
        }

        public bool IsStandardProperty { get; private set; }

        public StandardPropertyID StandardPropertyID { get; private set; }

        public bool Writeable { get; private set; }

        /// <summary>
        /// This is the only base property with a public setter, so it is set as a named argument in
        /// the attribute usage and is false otherwise.
        /// </summary>
        public bool RampSyntax { get; set; }
    }

    public class IntPropertyAttribute : PropertyAttribute, ITypeIntAttribute
    {
        // user-defined property
        public IntPropertyAttribute(
            string name,
            string helpTextResource,
            bool writeable,
            int minimum,
            int maximum,
            params string[] namedValues)
            : base(name, helpTextResource, writeable)
        {
            this.Minimum = minimum;
            this.Maximum = maximum;
            this.NamedValues = namedValues;
            // Being explicitly null matches the standard constructor, which leaves it unset;
            // either way a unit is only present when given as a named argument.
            this.UnitResource = null;
        }

        /// <summary>
        /// This overload forwards a null name, giving a user-defined property whose name is left to
        /// the base SymbolAttribute.
        /// </summary>
        public IntPropertyAttribute(
            string helpTextResource,
            bool writeable,
            int minimum,
            int maximum,
            params string[] namedValues)
            : this(null, helpTextResource, writeable, minimum, maximum, namedValues)
        {
        }

        // standard property
        public IntPropertyAttribute(StandardPropertyID id, bool writeable, int minimum, int maximum, params string[] namedValues)
            : base(id, writeable)
        {
            this.Minimum = minimum;
            this.Maximum = maximum;
            // Because of params, leaving out trailing arguments yields an empty array here, not
            // null, unless null is passed explicitly.
            this.NamedValues = namedValues;
        }

        public int Minimum { get; private set; }

        public int Maximum { get; private set; }

        public string[] NamedValues { get; private set; }

        public string UnitResource { get; set; }

        /// <summary>
        /// This stays null unless supplied as a named argument; there is no constructor parameter
        /// for it.
        /// </summary>
        public int[] LegalValues { get; set; }
    }

    public class DoublePropertyAttribute : PropertyAttribute, ITypeDoubleAttribute
    {
        // user-defined property
        public DoublePropertyAttribute(
            string name,
            string helpTextResource,
            bool writeable,
            double minimum,
            double maximum,
            int digits)
            : base(name, helpTextResource, writeable)
        {
            this.Minimum = minimum;
            this.Maximum = maximum;
            // Digits is stored as given without any check against the range.
            this.Digits = digits;
        }

        public DoublePropertyAttribute(
            string helpTextResource,
            bool writeable,
            double minimum,
            double maximum,
            int digits)
            : this(null, helpTextResource, writeable, minimum, maximum, digits)
        {
        }

        // standard property
        public DoublePropertyAttribute(
            StandardPropertyID id,
            bool writeable,
            double minimum,
            double maximum,
            int digits)
            : base(id, writeable)
        {
            this.Minimum = minimum;
            this.Maximum = maximum;
            this.Digits = digits;
        }

        public double Minimum { get; private set; }

        public double Maximum { get; private set; }

        public int Digits { get; private set; }

        public string UnitResource { get; set; }

        /// <summary>
        /// As with the int variant, UnitResource and LegalValues can only be set as named arguments
        /// and are otherwise null.
        /// </summary>
        public double[] LegalValues { get; set; }
    }

    /// <summary>
    /// Unlike the other typed attributes, this one has only user-defined constructors and
    /// implements no constraint interface.
    /// </summary>
    public class BoolPropertyAttribute : PropertyAttribute
    {
        public BoolPropertyAttribute(
            string name,
            string helpTextResource,
            bool writeable,
            string text0Resource,
            string text1Resource)
            : base(name, helpTextResource, writeable)
        {
            this.Text0Resource = text0Resource;
            this.Text1Resource = text1Resource;
        }

        public BoolPropertyAttribute(
            string helpTextResource,
            bool writeable,
            string text0Resource,
            string text1Resource)
            : this(null, helpTextResource, writeable, text0Resource, text1Resource)
        {
        }

        /// <summary>
        /// These two strings hold the resources passed for the display texts of the 0 and 1 values,
        /// with no validation.
        /// </summary>
        public string Text0Resource { get; private set; }

        public string Text1Resource { get; private set; }
    }

    public class StringPropertyAttribute : PropertyAttribute, ITypeStringAttribute
    {
        // user-defined property
        public StringPropertyAttribute(
            string name,
            string helpTextResource,
            bool writeable,
            int length)
            : base(name, helpTextResource, writeable)
        {
            // Length is stored unchecked, so zero or negative values pass through to whoever reads
            // the attribute.
            this.Length = length;
        }

        public StringPropertyAttribute(
            string helpTextResource,
            bool writeable,
            int length)
            : this(null, helpTextResource, writeable, length)
        {
        }

        // standard property
        public StringPropertyAttribute(StandardPropertyID id, bool writeable, int length)
            : base(id, writeable)
        {
            this.Length = length;
        }

        public int Length { get; private set; }
    }

    /// <summary>
    /// Exceptions related to the symbol tables.
    /// </summary>
    public class SymbolTableException : Exception
    {
        /// <summary>
        /// These are the usual three exception constructors, each forwarding directly to Exception.
        /// </summary>
        public SymbolTableException()
            : base()
        {
        }

        public SymbolTableException(string message)
            : base(message)
        {
        }

        public SymbolTableException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}
