using System;
using System.IO;
using CmHelpers;
using GcUtils.Defines;
using Trace1300.Driver.Utils;
using UnitConversion = CmHelpers.UnitConversion;


namespace Trace1300.Driver.MethodParameters
{
    /// <summary>
    /// This is the base class for all driver method parameters
    /// </summary>
    /// <typeparam name="T">The return value type</typeparam>
    [Serializable]
    internal abstract partial class Param<T> : IParam
	{
		private readonly GroupID m_GroupID;
        private ParamID m_ParamID;
        private readonly byte m_Length;
        /// <summary>
        /// Set only by the constructors. The single-group constructor fixes it to BackLeft.
        /// </summary>
        private readonly Location m_Location;
		private T m_value;

		#region Constructors

		// for SGM detectors, SGM1 Bio detectors, and aux modules
		protected Param(GroupID groupID, ParamID paramID, byte length)
		{
			m_GroupID = groupID;
            m_ParamID = paramID;
            m_Length = length;
            // Single-group modules have no front or back choice, so they always report BackLeft.
            m_Location = Location.AuxLeft;
            // Clear is virtual, so an override runs here before the derived constructor body has
            // set its own fields.
            Clear();
		}

		// for modules with a front and a back (or aux right and aux left) group
		protected Param(Location location, GroupID frontGroupID, GroupID backGroupID, ParamID paramID, byte length)
		{
			m_GroupID = (location & (Location.Back | Location.AuxLeft | Location.ProcessBack)) != 0 ? backGroupID : frontGroupID;
            m_ParamID = paramID;
            m_Length = length;
            m_Location = location;
            Clear();
		}

		#endregion Constructors

		#region Public Methods

		/// <summary>
		/// Should be called every time the value is read from the instrument
		/// </summary>
		/// <param name="stream">Should have the data already recieved</param>
		/// <param name="length">Expected size of data in stream</param>
		/// <param name="driver">The driver associated with this instrument</param>
		/// <returns>True if HasValue</returns>
		public abstract bool Read(Stream stream, int length, Driver driver);

        /// <summary>
        /// Should be called every time the value is written to the instrument
        /// </summary>
        /// <param name="stream">The stream to write the value to</param>
		public abstract void Write(Stream stream);

	    #endregion Public Methods

		#region Properties

		public GroupID GroupID { get { return m_GroupID; } }

        public ParamID ParamID
        {
            get { return m_ParamID; }
            protected set { m_ParamID = value; }
        }

        /// <summary>
        /// Write methods use this declared length, never the length seen on the last Read.
        /// </summary>
        public virtual byte Length { get { return m_Length; } }

        public virtual byte MaxLength { get { return m_Length; } }

        public Location Location
        {
            get { return m_Location; }
        }

        /// <summary>
        /// Did this parameter get an actual value, true only if <see cref="Value"/> hold the value we read or we 
        /// set using <see cref="Value"/> and write it
        /// </summary>
		public bool HasValue { get; protected set; }

        /// <summary>
        /// The value of the parameter
        /// </summary>
		object IParam.Value
		{
			get { return Value; }
			set { Value = (T)(typeof(T).IsEnum ? Enum.ToObject(typeof(T), value) : Convert.ChangeType(value, typeof(T), System.Globalization.CultureInfo.InvariantCulture)); }
		}

		public virtual T Value
		{
			get { return InnerValue; }
			set { InnerValue = value; }
		}

		#endregion Properties

        /// <summary>
        /// Clears the parameter value and sets HasValue to false
        /// </summary>
		public virtual void Clear()
		{
			// The field is assigned directly rather than through InnerValue, so HasValue stays
			// false.
			m_value = default(T);
			HasValue = false;
		}

        /// <summary>
        /// Converts the parameter to it's inner value
        /// </summary>
        /// <param name="param">The parameter</param>
        /// <returns>The inner value</returns>
        /// <remarks>Prefer this over using the value</remarks>
		public static implicit operator T(Param<T> param)
		{
			// This returns InnerValue, which for numeric parameters is in DeviceUnit rather than
			// ChromeleonUnit. A null param throws NullReferenceException.
			return param.InnerValue;
		}

        /// <summary>
        /// A property used by derived classes
        /// </summary>
	    protected virtual T InnerValue
	    {
	        get { return m_value; }

	        set
	        {
	            m_value = value;
	            // Any assignment counts as a value, including default(T).
	            HasValue = true;
	        }
	    }

        /// <summary>
        /// Sanity check on the parameter
        /// </summary>
        /// <param name="driver">The driver associated with the instrument</param>
        /// <param name="length">Should be the expected length</param>
        /// <param name="className">For reporting</param>
        protected void ValidateLength(Driver driver, int length, string className)
        {
            // A mismatch is only logged and never stops the read. Each Read decides how many bytes
            // it consumes.
            if (length != Length)
                driver.DumpWithTime("ParamTrace: {0}.Read for param {1},{2}. Unexpected length, expected {3} got {4}", className,
                    (int)GroupID, (int)ParamID, Length, length);
        }
    }

    /// <summary>
    /// Base class for all paramaters that get numeric values
    /// </summary>
    /// <typeparam name="T">Data type, should be double, float or int</typeparam>
    [Serializable]
    internal abstract class NumericParam<T> : Param<T>
    {
        protected NumericParam(GroupID groupID, ParamID paramID, byte length, UnitConversion.PhysUnitEnum chromeleonUnit, UnitConversion.PhysUnitEnum deviceUnit)
            : base(groupID, paramID, length)
        {
            ChromeleonUnit = chromeleonUnit;
            DeviceUnit = deviceUnit;
        }

        protected NumericParam(Location location, GroupID frontGroupID, GroupID backGroupID, ParamID paramID, byte length, UnitConversion.PhysUnitEnum chromeleonUnit, UnitConversion.PhysUnitEnum deviceUnit)
            : base(location, frontGroupID, backGroupID, paramID, length)
        {
            ChromeleonUnit = chromeleonUnit;
            DeviceUnit = deviceUnit;

            // An unconvertible unit pair is rejected here at construction rather than failing
            // later inside Value.
            if (ChromeleonUnit != DeviceUnit && !UnitConversionEx.PhysUnitIsConvertible(ChromeleonUnit, DeviceUnit))
                throw new ArgumentException(string.Format("The unit {0} cannot is not convertible to {1}", UnitConversionEx.PhysUnitLatin(ChromeleonUnit),
                    UnitConversionEx.PhysUnitLatin(DeviceUnit)));
        }

        /// <summary>
        /// The unit expected by the outer world (e.g. the chromeleon server)
        /// </summary>
        public UnitConversion.PhysUnitEnum ChromeleonUnit { get; private set; }

        /// <summary>
        /// The unit used by the instrument
        /// </summary>
        public UnitConversion.PhysUnitEnum DeviceUnit { get; private set; }

        /// <summary>
        /// Rounds to the nearest integer, ties to even. Out-of-range values clamp to Int32.MaxValue
        /// or Int32.MinValue. NaN also throws, and because NaN &gt; 0 is false it becomes
        /// Int32.MinValue.
        /// </summary>
        protected int SafeConversionOfDoubleToInt32( double d )
        {
            // old method would throw exception on overflow condition.
            try
            {
                return Convert.ToInt32(d);
            }
            catch (OverflowException)
            {
                if ( d > 0 )
                {
                    return Int32.MaxValue;
                }
                return Int32.MinValue;
            }
        }

        protected float SafeConversionOfDoubleToFloat(double d)
        {
            // old method would throw exception on overflow condition.
            try
            {
                return Convert.ToSingle(d);
            }
            catch (OverflowException)
            {
                if (d > 0)
                {
                    return Single.MaxValue;
                }
                return Single.MinValue;
            }
        }
    }


}
