namespace BrimerelFisher.CommonCore.ElementFormsControls
{
    /// <summary>
    /// Class used to handle configuration of charge distribution
    /// </summary>
    public class ChargeDistributionControlData
    {
        #region Constants (2) 
        /// <summary>
        /// Minimum value allowed.
        /// </summary>
        private const int MINIMUMVALUE = -99;
        /// <summary>
        /// maximum value allowed.
        /// </summary>
        private const int MAXIMUMVALUE = 99;
        #endregion Constants 

        #region Fields (2) 

        /// <summary>
        /// Most Abundant.
        /// </summary>
        private int _mostAbundant;
        /// <summary>
        /// Half Width.
        /// </summary>
        private int _halfWidth;
        #endregion Fields 

        #region Constructors (2) 

        /// <summary>
        /// Initializes a new instance of the <see cref="ChargeDistributionControlData"/> class.
        /// </summary>
        public ChargeDistributionControlData()
        {
            // The most abundant is supposed to be 1 by default
            this._mostAbundant = 1;
        }
 
        /// <summary>
        /// Initializes a new instance of the <see cref="ChargeDistributionControlData"/> class.
        /// </summary>
        /// <param name="data">The data.</param>
        public ChargeDistributionControlData(ChargeDistributionControlData data)
        {
            // A null argument leaves both values at 0, unlike the parameterless constructor, which
            // sets MostAbundant to 1.
            if (data != null)
            {
                // Writes the fields directly. Values read from another instance have already
                // passed its setters' range checks.
                this._mostAbundant = data.MostAbundant;
                this._halfWidth = data.HalfWidth;
            }
        }
        #endregion Constructors 
 
        #region Properties (2) 

        /// <summary>
        /// Gets or sets the most abundant.
        /// </summary>
        /// <value>The most abundant.</value>
        public int MostAbundant
        {
            get
            {
                return this._mostAbundant;
            }
            set
            {
                // An out-of-range value is ignored without error and the previous value stays. For
                // example, setting 150 on a new instance leaves 1. Negative values down to -99 are
                // accepted.
                if (value >= MINIMUMVALUE && value <= MAXIMUMVALUE)
                {
                    this._mostAbundant = value;
                }
            }
        }
 
        /// <summary>
        /// Gets or sets the half width.
        /// </summary>
        /// <value>The half width.</value>
        public int HalfWidth
        {
            get
            {
                return this._halfWidth;
            }
            set
            {
                // The half width cannot be negative. Setting -1 or 100 leaves the previous value.
                if (value >= 0 && value <= MAXIMUMVALUE)
                {
                    this._halfWidth = value;
                }
            }
        }
        #endregion Properties 
    }
}
