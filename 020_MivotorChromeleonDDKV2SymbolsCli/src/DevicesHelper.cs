using System;
using System.Collections.Generic;
using System.Linq;
using d = Mivotor.Chromeleon.Common.DataTypes;
using s = Mivotor.Chromeleon.DDK.V2.Symbols;

namespace Mivotor.Chromeleon.DDK.V2.Symbols.Client.Implementation
{
    /// <summary>
    /// Value-type wrapper that reads through to the source entry on every access. Copies share that
    /// entry, and under default struct equality two wrappers are equal when they wrap the same
    /// entry.
    /// </summary>
    internal struct DiscreteValue<T> : s.IDiscreteValue<T>
    {
        private d.IDiscreteValue<T> m_CoDiscreteValue;

        public DiscreteValue(d.IDiscreteValue<T> coDiscreteValue)
        {
            m_CoDiscreteValue = coDiscreteValue;
        }

        public string Name
        {
            get { return m_CoDiscreteValue.Name; }
        }

        public bool ReadOnly
        {
            get { return m_CoDiscreteValue.ReadOnly; }
        }

        public T Value
        {
            get { return m_CoDiscreteValue.Value; }
        }
    }

    /// <summary>
    /// Snapshot of the source collection taken at construction, so later changes to the source are
    /// not seen. Because this is a struct, copies share the same list.
    /// </summary>
    internal struct DiscreteValueCollection<T> : s.IDiscreteValueCollection<T>
    {
        private List<s.IDiscreteValue<T>> m_DiscreteValues;
        private bool m_HasNamedValuesOnly;

        public DiscreteValueCollection(d.IDiscreteValueCollection<T> coDiscreteValueCollection)
        {
            m_DiscreteValues = new List<s.IDiscreteValue<T>>();
            m_HasNamedValuesOnly = true;

            // Every source entry is wrapped in source order, so Count, ToArray and enumeration
            // keep that order.
            global::System.Collections.Generic.IEnumerator<d.IDiscreteValue<T>> eValues = coDiscreteValueCollection.GetEnumerator();
            while (eValues.MoveNext())
            {
                m_DiscreteValues.Add(new DiscreteValue<T>(eValues.Current));
                if (eValues.Current.Name == null)
                    m_HasNamedValuesOnly = false;
            }
        }

        #region IDiscreteValueCollection<T> Members

        /// <summary>
        /// Determines whether a specific value is in the collection.
        /// </summary>
        /// <param name="item">The value to search for.</param>
        /// <returns>
        /// 	<c>true</c> if the collection contains the specified value, otherwise, <c>false</c>.
        /// </returns>
        public bool Contains(IDiscreteValue<T> item)
        {
            // Boxed DiscreteValue items compare by the source entry they wrap, so a different
            // wrapper around the same entry is still found.
            return m_DiscreteValues.Contains(item);
        }

        /// <summary>
        /// Gets the number of elements in the collection.
        /// </summary>
        /// <returns>The number of elements in the collection.</returns>
        public int Count
        {
            get { return m_DiscreteValues.Count; }
        }

        /// <summary>
        /// Finds a discrete value by its value.
        /// </summary>
        /// <param name="value">The value of the discrete value.</param>
        /// <returns>An object which contains the information about the discrete value, 
        /// if there is no discrete value with the specified value, the method returns null.</returns>
        public IDiscreteValue<T> Find(T value)
        {
            // Linear scan that returns the first match, so with duplicate values the earliest
            // entry wins. The comparison is exact: for double, 0.1 + 0.2 gives 0.30000000000000004
            // and does not find an entry of 0.3.
            foreach (IDiscreteValue<T> dValue in m_DiscreteValues)
            {
                if (dValue.Value.Equals(value))
                    return dValue;
            }
            return null;
        }

        /// <summary>
        /// Finds a discrete value by its name.
        /// </summary>
        /// <param name="name">The name of the discrete value.</param>
        /// <returns>An object which contains the information about the discrete value,
        /// if there is no discrete value with the specified name, this method returns null.</returns>
        public IDiscreteValue<T> FindByName(string name)
        {
            // A null name is rejected here, while a name that matches nothing returns null.
            if (name == null)
                throw new global::System.ArgumentNullException("name");

            foreach (IDiscreteValue<T> dValue in m_DiscreteValues)
            {
                // Ordinal, case-sensitive match. Entries without a name are never returned, and
                // the first of any duplicate names wins.
                if (dValue.Name != null && dValue.Name == name)
                    return dValue;
            }
            return null;
        }

        /// <summary>
        /// Gets a value indicating whether the collection contains values with names only.
        /// </summary>
        /// <value><c>true</c> if all discrete values have a name, otherwise, <c>false</c>.</value>
        public bool HasNamedValuesOnly
        {
            get { return m_HasNamedValuesOnly; }
        }

        /// <summary>
        /// Copies the elements of the collection to a new array.
        /// </summary>
        /// <returns>An array containing the elements of the collection.</returns>
        public IDiscreteValue<T>[] ToArray()
        {
            return m_DiscreteValues.ToArray();
        }

        #endregion

        #region IEnumerable<ISymbol> Members

        /// <summary>
        /// Returns an enumerator that iterates through the collection.
        /// </summary>
        /// <returns>A <see cref="T:System.Collections.Generic.IEnumerator`1"></see> that can be used to iterate through the collection.</returns>
        public global::System.Collections.Generic.IEnumerator<IDiscreteValue<T>> GetEnumerator()
        {
            return m_DiscreteValues.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return m_DiscreteValues.GetEnumerator();
        }

        #endregion
    }

    /// <summary>
    /// Describes a range of numbers.
    /// </summary>
    /// <typeparam name="T">The type of the numbers.</typeparam>    
    public class Range<T> : IRange<T>
        where T : struct, global::System.IComparable<T>
    {
        /// <summary>
        /// Minimum and Maximum read through this instance; no values are copied out of it.
        /// </summary>
        private d.IRange<T> m_CoRange;
        /// <summary>
        /// Gets the corresponding common range type instance.
        /// </summary>
        /// <value>The common range type instance.</value>
        /// <remarks>
        /// For internal use only.
        /// </remarks>
        public d.IRange<T> CoRange
        {
            // Exposed so CreateType can pass the wrapped instance back to the source layer without
            // conversion.
            get { return m_CoRange; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Range&lt;T&gt;"/> class.
        /// </summary>
        /// <param name="coRange">The common range type instance.</param>
        public Range(d.IRange<T> coRange)
        {
            m_CoRange = coRange;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Range&lt;T&gt;"/> class.
        /// </summary>
        /// <param name="minimum">The minimum value of the range.</param>
        /// <param name="maximum">The maximum value of the range.</param>
        public Range(T minimum, T maximum)
        {
            // Builds a new source range. No check that minimum is not above maximum is made here.
            m_CoRange = new d.Range<T>(minimum, maximum);
        }

        #region IRange<T> Members

        /// <summary>
        /// Gets the minimum.
        /// </summary>
        /// <value>The minimum.</value>
        public T Minimum
        {
            get { return m_CoRange.Minimum; }
        }

        /// <summary>
        /// Gets the maximum.
        /// </summary>
        /// <value>The maximum.</value>
        public T Maximum
        {
            get { return m_CoRange.Maximum; }
        }

        #endregion
    }

    /// <summary>
    /// Represents a numeric type.
    /// </summary>
    public struct TypeNumeric : ITypeNumeric
    {
        /// <summary>
        /// TypeNumeric is a struct, so copies share the source type, discrete value list, UI helper
        /// and range. A default instance has none of them set.
        /// </summary>
        private d.ITypeNumeric m_CoType;
        private DiscreteValueCollection<double> m_DiscreteValues;
        private UserInterfaceHelper m_UserInterfaceHelper;
        private Range<double> m_Range;

        /// <summary>
        /// Initializes a new instance of the <see cref="TypeNumeric"/> structure.
        /// </summary>
        /// <param name="coType">Type of the common.</param>
        internal TypeNumeric(d.ITypeNumeric coType)
        {
            m_CoType = coType;
            // Discrete values are captured once here; later changes to the source collection are
            // not reflected.
            if (coType.DiscreteValues != null)
                m_DiscreteValues = new DiscreteValueCollection<double>(coType.DiscreteValues);
            else
                m_DiscreteValues = new DiscreteValueCollection<double>();
            m_UserInterfaceHelper = new UserInterfaceHelper(m_CoType.UserInterfaceHelper);
            
            // A type without a range keeps m_Range null, so Range returns null rather than an
            // empty range.
            if (m_CoType.Range != null)
                m_Range = new Range<double>(m_CoType.Range);
            else
                m_Range = null;
        }

        /// <summary>
        /// Gets the underlying common type instance.
        /// </summary>
        /// <value>The common type instance.</value>
        /// <remarks>
        /// For internal use only.
        /// </remarks>
        public d.ITypeNumeric CoType
        {
            get { return m_CoType; }
        }

        /// <summary>
        /// Creates the TypeNumeric from the type information.
        /// </summary>
        /// <param name="range">The range.</param>
        /// <param name="digits">The digits.</param>
        /// <param name="unit">The unit.</param>
        /// <param name="discreteValues">The discrete values.</param>
        /// <returns>
        /// The created TypeNumeric object.
        /// </returns>
        public static ITypeNumeric CreateType(IRange<double> range, int digits,
            string unit, IEnumerable<KeyValuePair<string, double>> discreteValues)
        {
            // Only a Range<double> from this assembly can be unwrapped. For any other non-null
            // IRange<double> implementation the as-cast yields null and reading CoRange throws.
            d.IRange<double> coRange = (range == null) ? null : (range as Range<double>).CoRange;

            // Null discreteValues creates a type with no discrete value list, while an empty
            // sequence creates one with an empty list.
            if (discreteValues != null)
            {
                d.DiscreteValueCollection<double> coDiscreteValues = new d.DiscreteValueCollection<double>();
                foreach (KeyValuePair<string, double> discreteValue in discreteValues)
                {
                    // Key is the name and Value the number, but the source constructor takes the
                    // value first. Example: ("Off", 0.0) becomes DiscreteValue(0.0, "Off").
                    coDiscreteValues.Add(new d.DiscreteValue<double>(discreteValue.Value, discreteValue.Key));
                }

                return new TypeNumeric(new d.TypeNumeric(coRange, null, digits, unit, coDiscreteValues));
            }

            return new TypeNumeric(new d.TypeNumeric(coRange, null, digits, unit));
        }

        /// <summary>
        /// Creates a TypeNumeric for a numeric property holding a rack position, from the Sampler's rack layout.
        /// </summary>
        /// <param name="samplerDevice">The Sampler device.</param>
        /// <returns>
        /// The created TypeNumeric object.
        /// </returns>
        public static ITypeNumeric CreateRackPositionType(IDevice samplerDevice)
        {
            // Null-check
            if (samplerDevice == null)
                throw new ArgumentNullException("samplerDevice");
            // The device must be a Symbol from this assembly, because its source device is read
            // through CoSymbol. Any other IDevice implementation makes the as-cast yield null.
            return new TypeNumeric(
                Common.Symbols.Helper.DeviceHelper.GetRackPositionType(
                    Common.Symbols.Helper.DeviceHelper.GetRackPositions((samplerDevice as Symbol).CoSymbol as Common.Symbols.Interfaces.IDevice)));
        }

        /// <summary>
        /// Converts the range description to a string.
        /// </summary>
        /// <param name="formatInfo">The current QuickReference info.</param>
        /// <returns>
        /// A <see cref="T:System.String"></see> that represents the range, or null if the type does not support ranges.
        /// </returns>
        public string FormatRange(FormatInfo formatInfo)
        {
            // Formatting, parsing and validation all go to the source type. This struct only
            // converts FormatInfo to its source form and wraps the results.
            return m_CoType.FormatRange(formatInfo.GetCoFormatInfo());   
        }

        /// <summary>
        /// Parses the specified text as a value.
        /// </summary>
        /// <param name="text">The text to parse.</param>
        /// <param name="formatInfo">The current QuickReference info.</param>
        /// <param name="allowNullValue">If set to <c>true</c> and the text is null, empty or parsed to null the method returns null. 
        /// If set to <c>false</c> and the text corresponds to null an <see cref="T:Mivotor.Chromeleon.DDK.V2.Symbols.ParseException">ParseException</see> is thrown.</param>
        /// <returns>
        /// A <see cref="double?"/> that represents the value.
        /// </returns>
        /// <exception cref="T:Mivotor.Chromeleon.DDK.V2.Symbols.ParseException">The text cannot be parsed.</exception>
        public double? Parse(string text, FormatInfo formatInfo, bool allowNullValue)
        {
            return m_CoType.Parse(text, formatInfo.GetCoFormatInfo(), allowNullValue);
        }

        /// <summary>
        /// Converts the specified numeric value to its equivalent text.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="formatInfo">The current QuickReference info.</param>
        /// <returns>
        /// A <see cref="T:System.String"></see> that represents the value.
        /// </returns>
        public string ToString(double? value, FormatInfo formatInfo)
        {
            return m_CoType.ToString(value, formatInfo.GetCoFormatInfo());
        }

        /// <summary>
        /// Tries to parse the text as a numeric value.
        /// </summary>
        /// <param name="text">The text to parse.</param>
        /// <param name="result">The value parsed from the text. If the text cannot be parsed, the result is guaranteed to be <c>null</c>, otherwise, it reflects the successful parsed value.</param>
        /// <param name="formatInfo">The current QuickReference info.</param>
        /// <param name="allowNullValue">If this parameter is <c>true</c> the text can be <c>null</c>, empty or null value therefore <c>null</c> is returned and the method succeeds.
        /// If this parameter is <c>false</c> and the text represents the null value, <c>null</c> is returned and the method fails.</param>
        /// <returns>A <see cref="ParseResult"/> value indicating success, warning or failure in parsing or validating the text.</returns>
        public ParseResult TryParse(string text, out double? result, FormatInfo formatInfo, bool allowNullValue)
        {
            // The source call assigns result directly; only its status is wrapped into a
            // ParseResult.
            return new ParseResult(m_CoType.TryParse(text, out result, formatInfo.GetCoFormatInfo(), allowNullValue));
        }

        /// <summary>
        /// Validates the specified text and returns the parsed value if the text could be parsed.
        /// </summary>
        /// <param name="text">The text to validate.</param>
        /// <param name="formatInfo">The current QuickReference info.</param>
        /// <param name="allowNullValue">If this parameter is <c>true</c> the text can be <c>null</c>, empty or null value therefore <c>null</c> is returned and the method succeeds.
        /// If this parameter is <c>false</c> and the text represents the null value, <c>null</c> is returned and the method fails.</param>
        /// <returns>A <see cref="ParseResult"/> value indicating success, warning or failure in parsing or validating the text.</returns>
        public ParseResult Validate(string text, FormatInfo formatInfo, bool allowNullValue)
        {
            return new ParseResult(m_CoType.Validate(text, formatInfo.GetCoFormatInfo(), allowNullValue));
        }

        #region ITypeNumeric Members

        /// <summary>
        /// Gets the data type.
        /// </summary>
        /// <value>The data type.</value>
        public Type DataType
        {
            // Always double, whatever Digits, unit or discrete values the type has.
            get { return typeof(double); }
        }

        /// <summary>
        /// Gets the IUserInterfaceHelper of this type.
        /// </summary>
        /// <see cref="IUserInterfaceHelper"/>
        /// <value>The IUserInterfaceHelper.</value>
        public IUserInterfaceHelper UserInterfaceHelper
        {
            get { return m_UserInterfaceHelper; }
        }

        /// <summary>
        /// Gets the default unit.
        /// </summary>
        /// <value>The default unit.</value>
        public string DefaultUnit
        {
            get { return m_CoType.DefaultUnit; }
        }

        /// <summary>
        /// Gets the digits.
        /// </summary>
        /// <value>The digits.</value>
        public int Digits
        {
            get { return m_CoType.Digits; }
        }
       
        /// <summary>
        /// Gets the discrete value collection. 
        /// If the type has no discrete value collection, null is returned.
        /// </summary>
        /// <value>The discrete values.</value>
        public IDiscreteValueCollection<double> DiscreteValues
        {
            get { return (m_CoType != null && m_CoType.DiscreteValues == null) ? null : (IDiscreteValueCollection<double>)m_DiscreteValues; }
        }

        /// <summary>
        /// Gets the range of this type.
        /// </summary>
        /// <value>The range.</value>
        public IRange<double> Range
        {
            get { return m_Range; }
        }



        #endregion

        /// <summary>
        /// Converts the type (and its digits) to a string.
        /// </summary>
        /// <returns>
        /// A <see cref="T:System.String"></see> that represents the current <see cref="T:System.Object"></see>.
        /// </returns>
        public override string ToString()
        {
            return FormatRange(null);
        }
    }

    /// <summary>
    /// Read-through wrapper around the source UI helper. Because it is a struct, copies share that
    /// helper.
    /// </summary>
    internal struct UserInterfaceHelper : IUserInterfaceHelper
    {
        private d.IUserInterfaceHelper m_CoUserInterfaceHelper;
        
        public UserInterfaceHelper(d.IUserInterfaceHelper coUserInterfaceHelper)
        {
            m_CoUserInterfaceHelper = coUserInterfaceHelper;
        }

        #region IUserInterfaceHelper Members

        /// <summary>
        /// Returns a collection of strings which represent all values of the type.
        /// </summary>
        /// <param name="formatInfo">The parameter's current QuickReference info.</param>
        /// <returns>
        /// A collection of strings, each one representing a value of the type.
        /// </returns>
        /// <remarks>
        /// Do not call this method if the <see cref="IUserInterfaceHelper.UseChoiceList"/> property returns false.
        /// </remarks>
        public IEnumerable<string> GetChoiceList(FormatInfo formatInfo)
        {
            return m_CoUserInterfaceHelper.GetChoiceList(formatInfo.GetCoFormatInfo());
        }

        /// <summary>
        /// Gets a value indicating whether this type should be represented in the user interfaces as a combo box with a fixed by user predefined list of values.
        /// </summary>
        /// <value><c>true</c> if to use the combo box with predefined values; otherwise, <c>false</c>.</value>
        public bool UseChoiceList
        {
            get { return m_CoUserInterfaceHelper.UseChoiceList; }
        }

        /// <summary>
        /// Gets a value indicating whether this type should be presented in the user interfaces as a type-safe editor component.
        /// </summary>
        /// <value>The property.</value>
        public bool UseTypeInEditor
        {
            get { return m_CoUserInterfaceHelper.UseTypeInEditor; }
        }

        #endregion
    }
}
