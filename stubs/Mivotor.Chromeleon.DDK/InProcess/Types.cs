// Stand-in for the instrument controller's data types (DDK V1): the Host's in-process ITypeInt,
// ITypeDouble and ITypeString. They check ranges, lengths and named values and parse typed text.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Mivotor.Chromeleon.Symbols;

namespace Mivotor.Chromeleon.DDK.InProcess
{
    public abstract class DataType : IDataType
    {
        public string Unit { get; set; }
        public virtual NamedValueList NamedValues => null;

        /// <summary>Parses typed text into a value of this type; throws FormatException or ArgumentOutOfRangeException.</summary>
        public abstract object Parse(string text);

        /// <summary>The value as the user reads it.</summary>
        public virtual string Format(object value) => value == null ? "(none)" : Convert.ToString(value, CultureInfo.InvariantCulture);
    }

    public class TypeInt : DataType, ITypeInt
    {
        readonly Dictionary<string, int> m_Named = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);

        public TypeInt(int min, int max) { Minimum = min; Maximum = max; }
        public int Minimum { get; }
        public int Maximum { get; }
        /// <summary>The values the driver allows within the range; left to the driver to enforce.</summary>
        public int[] LegalValues { get; set; }

        public void AddNamedValue(string name, int value) { m_Named[name] = value; }
        public bool NamedValuesOnly { get; set; }

        public override NamedValueList NamedValues
        {
            get
            {
                if (m_Named.Count == 0)
                    return null;
                NamedValueList list = new NamedValueList();
                list.AddRange(m_Named.Select(p => new NamedValue(p.Key, p.Value)));
                return list;
            }
        }

        public int Check(int value)
        {
            if (NamedValuesOnly && m_Named.Count > 0 && !m_Named.ContainsValue(value))
                throw new ArgumentOutOfRangeException(null, string.Format(CultureInfo.InvariantCulture, "{0} is none of {1}.", value, string.Join(", ", m_Named.Keys)));
            if (value < Minimum || value > Maximum)
                throw new ArgumentOutOfRangeException(null, string.Format(CultureInfo.InvariantCulture, "{0} is out of range {1}..{2}.", value, Minimum, Maximum));
            return value;
        }

        public override object Parse(string text)
        {
            int value;
            if (m_Named.TryGetValue(text.Trim(), out value))
                return Check(value);
            if (!int.TryParse(text.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
                throw new FormatException(string.Format("'{0}' is not a whole number{1}.", text.Trim(),
                    m_Named.Count > 0 ? " nor one of " + string.Join(", ", m_Named.Keys) : ""));
            return Check(value);
        }

        public override string Format(object value)
        {
            if (value == null) return "(none)";
            string name = m_Named.Where(p => p.Value == (int)value).Select(p => p.Key).FirstOrDefault();
            return name == null ? base.Format(value) : string.Format("{0} ({1})", value, name);
        }
    }

    public class TypeDouble : DataType, ITypeDouble
    {
        public TypeDouble(double min, double max, int precision) { Minimum = min; Maximum = max; Precision = precision; }
        /// <summary>The range; a driver may change it while connected (later values are checked against the new range).</summary>
        public double Minimum { get; set; }
        public double Maximum { get; set; }
        public int Precision { get; }
        public int Digits => Precision;
        public double[] LegalValues { get; set; }

        readonly Dictionary<string, double> m_Named = new Dictionary<string, double>(StringComparer.OrdinalIgnoreCase);
        /// <summary>A name the user may type for a value (e.g. Infinite).</summary>
        public void AddNamedValue(string name, double value) { m_Named[name] = value; }

        /// <summary>Rounds to the type's precision and checks the range. Legal values are left to the driver to enforce.</summary>
        public double Check(double value)
        {
            value = Math.Round(value, Precision);
            if (value < Minimum || value > Maximum)
                throw new ArgumentOutOfRangeException(null, string.Format(CultureInfo.InvariantCulture, "{0} is out of range {1}..{2}.", value, Minimum, Maximum));
            return value;
        }

        /// <summary>The value rounded to the type's precision.</summary>
        public override string Format(object value) => value == null ? base.Format(value) : base.Format(Math.Round(Convert.ToDouble(value, CultureInfo.InvariantCulture), Precision));

        public override object Parse(string text)
        {
            double value;
            if (m_Named.TryGetValue(text.Trim(), out value))
                return Check(value);
            if (!double.TryParse(text.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out value))
                throw new FormatException(string.Format("'{0}' is not a number.", text.Trim()));
            return Check(value);
        }
    }

    public class TypeString : DataType, ITypeString
    {
        public TypeString(int maxLength) { MaxLength = maxLength; }
        public int MaxLength { get; }

        public string Check(string value)
        {
            if (value != null && value.Length > MaxLength)
                throw new ArgumentOutOfRangeException(null, string.Format("Text is longer than {0} characters.", MaxLength));
            return value;
        }

        public override object Parse(string text) => Check(text);
    }
}
