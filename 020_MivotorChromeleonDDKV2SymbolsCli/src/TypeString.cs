using System;
using System.Collections.Generic;
using Mivotor.Chromeleon.Common.DataTypes;

namespace Mivotor.Chromeleon.DDK.V2.Symbols.Client.Implementation
{
    /// <summary>
    /// This is the Client implementation of the ITypeString interface. It wraps CDS ITypeString.
    /// </summary>
    public struct TypeString : ITypeString, ITypeSymbolReference
    {
        /// <summary>
        /// One format instance is shared by all TypeString values and used by every overload that
        /// takes no FormatInfo.
        /// </summary>
        private static StringFormatInfo s_FormatInfo = new StringFormatInfo();

        private Common.DataTypes.ITypeString m_coType;
        /// <summary>
        /// The helper is wrapped once at construction and returned on each access.
        /// </summary>
        private UserInterfaceHelper m_UserInterfaceHelper;

        /// <summary>
        /// Being a struct, default(TypeString) has a null m_coType, and its members then throw
        /// NullReferenceException. Instances must come from this constructor or CreateType.
        /// </summary>
        internal TypeString(Common.DataTypes.ITypeString coType)
        {
            this.m_coType = coType;
            this.m_UserInterfaceHelper = new UserInterfaceHelper(this.m_coType.UserInterfaceHelper);
        }

        /// <summary>
        /// A null argument gives the same default CDS type as CreateType(). Otherwise the type is
        /// built from the given pairs.
        /// </summary>
        public static ITypeString CreateType(IEnumerable<KeyValuePair<string, string>> discreteValues)
        {
            if (discreteValues != null)
            {
                Common.DataTypes.DiscreteValueCollection<string> dvc = new Common.DataTypes.DiscreteValueCollection<string>();
                foreach (var item in discreteValues)
                {
                    // Arguments are passed as the pair's Value, then its Key. For example, ("lo",
                    // "Low") becomes DiscreteValue("Low", "lo").
                    dvc.Add(new Common.DataTypes.DiscreteValue<string>(item.Value, item.Key));
                }

                // Int32.MaxValue is passed as the maximum length, so MaxLength reports 2147483647
                // for this type.
                return new TypeString(new Common.DataTypes.TypeString(Int32.MaxValue, null, dvc));
            }
            else
            {
                return new TypeString(new Common.DataTypes.TypeString());
            }
        }
        
        /// <summary>
        /// Returns the CDS object
        /// </summary>
        public Common.DataTypes.ITypeString CoType
        {
            get { return this.m_coType; }
        }

        #region ITypeString Members

        /// <summary>
        /// Creates an ITypeString object with default parameters.
        /// </summary>
        /// <returns>the string type</returns>
        public static ITypeString CreateType()
        {
            return new TypeString(new Common.DataTypes.TypeString());
        }

        /// <summary>
        /// Parses a string value of a specific format into a string value.
        /// </summary>
        /// <param name="text">the string representation of the value</param>
        /// <param name="allowNullValue">are null values allowed</param>
        /// <param name="allowEmptyString">is an empty string allowed</param>
        /// <exception cref="System.FormatException">if the text cannot be parsed</exception>
        public string Parse(string text, bool allowNullValue, bool allowEmptyString)
        {
            return this.m_coType.Parse(text, s_FormatInfo, allowNullValue, allowEmptyString);
        }

        /// <summary>
        /// Tries to parse a string value of a specific format into a string value.
        /// </summary>
        /// <param name="text">the string representation of the value</param>
        /// <param name="result">the value</param>
        /// <param name="allowNullValue">are null values allowed</param>
        /// <param name="allowEmptyString">is an empty string allowed</param>
        public ParseResult TryParse(string text, out string result, bool allowNullValue, bool allowEmptyString)
        {
            return new ParseResult( this.m_coType.TryParse(text, out result, s_FormatInfo, allowNullValue, allowEmptyString));
        }

        /// <summary>
        /// Checks if a string value is of this type.
        /// </summary>
        /// <param name="text">the string representation of the value</param>
        /// <param name="allowNullValue">are null values allowed</param>
        /// <param name="allowEmptyString">is an empty string allowed</param>
        public ParseResult Validate(string text, bool allowNullValue, bool allowEmptyString)
        {
            return new ParseResult(this.m_coType.Validate(text, s_FormatInfo, allowNullValue, allowEmptyString));
        }

        /// <summary>
        /// Checks if a string value is of this type and optionally has a specific format.
        /// </summary>
        /// <param name="text">the string representation of the value</param>
        /// <param name="formatInfo">the format</param>
        /// <param name="allowNullValue">are null values allowed</param>
        public ParseResult Validate(string text, FormatInfo formatInfo, bool allowNullValue)
        {
            // Only this overload uses the caller's format; the others use s_FormatInfo.
            return new ParseResult(this.m_coType.Validate(text, formatInfo.GetCoFormatInfo(), allowNullValue));
        }
        #endregion

        #region IType Members

        /// <summary>
        /// Type of the static object associated with this instance of IType.
        /// </summary>
        public Type DataType
        {
            // Always string, whatever the wrapped CDS type.
            get { return typeof(string); }
        }

        /// <summary>
        /// Gets the chromeleon user inteface helper.
        /// </summary>
        public IUserInterfaceHelper UserInterfaceHelper
        {
            get { return this.m_UserInterfaceHelper; }
        }

        #endregion


        #region ITypeString Members

        /// <summary>
        /// maximum number of character that a string may have
        /// </summary>
        public int MaxLength
        {
            // Read from the CDS type on each access.
            get { return this.m_coType.MaxLength; }
        }

        #endregion
    }
}
