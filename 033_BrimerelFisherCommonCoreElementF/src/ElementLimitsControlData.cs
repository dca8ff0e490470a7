namespace BrimerelFisher.CommonCore.ElementFormsControls
{
    using BrimerelFisher.CommonCore.Data.Business;

    /// <summary>
    /// Data for setting limits within the elemental composition algorithms
    /// </summary>
    public class ElementLimitsControlData
    {
        #region CONSTANTS...
        /// <summary>
        /// Minimum Value allowed on the control
        /// </summary>
        private const int MINIMUMVALUE = -1000;

        /// <summary>
        /// Maximum Value allowed on the control
        /// </summary>
        private const int MAXIMUMVALUE = 1000;

        /// <summary>
        /// The minimum mass tolerance
        /// </summary>
        private const double MINIMUMMASSTOLERANCE = 0;

        /// <summary>
        /// The maximum mass tolerance
        /// </summary>
        private const double MAXIMUMMASSTOLERANCE = 1000;

        /// <summary>
        /// Default Mass Tolerance Value for control
        /// </summary>
        private const double DEFAULTMASSTOLERANCE = 10;
        #endregion
        #region PRIVATE MEMBERS...
        /// <summary>
        /// Private member storing the minimum RDB
        /// </summary>
        private double _minimumRDB;

        /// <summary>
        /// Private member storing the maximum RDB
        /// </summary>
        private double _maximumRDB;

        /// <summary>
        /// Private member storing the mass tolerance value
        /// </summary>
        private double _massTolerance;
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="ElementLimitsControlData"/> class.
        /// </summary>
        public ElementLimitsControlData()
        {
            // These fields are written directly, so the setters' range checks are not applied to
            // the starting values.
            this._minimumRDB = -1;
            this._maximumRDB = 100;
            this.ChargeState = 1;
            this._massTolerance = 100;
            this.ToleranceMode = ToleranceMode.Mmu;
            this.NitrogenRule = NitrogenRule.Even;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ElementLimitsControlData"/> class.
        /// </summary>
        /// <param name="objElementsLimit">The obj elements limit.</param>
        public ElementLimitsControlData(ElementLimitsControlData objElementsLimit)
        {            
            // With a null argument every field keeps its type default of zero. The values set by
            // the parameterless constructor are not used in that case.
            if (objElementsLimit != null)
            {
                this.ChargeState = objElementsLimit.ChargeState;
                this.NitrogenRule = objElementsLimit.NitrogenRule;
                this.ToleranceMode = objElementsLimit.ToleranceMode;
                // Copying into the fields skips the setters. The copy is therefore exact even for
                // values a setter would replace.
                this._massTolerance = objElementsLimit.MassTolerance;
                this._minimumRDB = objElementsLimit.MinimumRingDouble;
                this._maximumRDB = objElementsLimit.MaximumRingDouble;
            }
        }

        /// <summary>
        /// Gets or sets the charge state.
        /// </summary>
        /// <value>The charge state.</value>
        public int ChargeState { get; set; }

        /// <summary>
        /// Gets or sets the nitrogen rule.
        /// </summary>
        /// <value>The nitrogen rule.</value>
        public NitrogenRule NitrogenRule { get; set; }

        /// <summary>
        /// Gets or sets the tolerance mode.
        /// </summary>
        /// <value>The tolerance mode.</value>
        public ToleranceMode ToleranceMode { get; set; } 

        /// <summary>
        /// Gets or sets the minimum RDB.
        /// </summary>
        /// <value>The minimum RDB.</value>
        public double MinimumRingDouble
        {
            get
            {
                return this._minimumRDB;
            }

            set            
            {
                // Values from -1000 to 1000 are stored. Anything outside that range, or NaN, is
                // stored as -1000 rather than rejected. For example, 1500 is stored as -1000.
                if (value >= MINIMUMVALUE && value <= MAXIMUMMASSTOLERANCE)
                {
                    this._minimumRDB = value;
                }
                else
                {
                    this._minimumRDB = MINIMUMVALUE;
                }
            }
        }

        /// <summary>
        /// Gets or sets the maximum RDB.
        /// </summary>
        /// <value>The maximum RDB.</value>
        public double MaximumRingDouble
        {
            get
            {
                return this._maximumRDB;
            }

            set            
            {
                // This uses the same rule as the minimum: values outside -1000 to 1000, or NaN,
                // become -1000. No check here keeps the maximum at or above the minimum.
                if (value >= MINIMUMVALUE && value <= MAXIMUMMASSTOLERANCE)
                {
                    this._maximumRDB = value;
                }
                else
                {
                    this._maximumRDB = MINIMUMVALUE;
                }
            }
        }

        /// <summary>
        /// Gets or sets the mass tolerance.
        /// </summary>
        /// <value>The mass tolerance.</value>
        public double MassTolerance
        {
            get
            {
                return this._massTolerance;
            }

            set           
            {
                // Out-of-range input falls back to 10 instead of being clamped. For example, -5 or
                // 2000 is stored as 10.
                if (value >= MINIMUMMASSTOLERANCE && value <= MAXIMUMMASSTOLERANCE)
                {
                    this._massTolerance = value;
                }
                else
                {
                    this._massTolerance = DEFAULTMASSTOLERANCE;
                }
            }
        }
    }
}
