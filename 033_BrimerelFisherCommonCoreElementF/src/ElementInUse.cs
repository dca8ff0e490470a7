using System;

namespace BrimerelFisher.CommonCore.ElementFormsControls
{
    /// <summary>
    /// This class stores element in use object 
    /// </summary>
    [Serializable]
    public class ElementInUse
    {
        /// <summary>
        /// default max Qty 
        /// </summary>
        private const int DEFAULT_MAX_QTY = 10;

        /// <summary>
        /// Allowed max value is 10000
        /// </summary>
        private const int ALLOWED_MAX_QTY = 10000;

        /// <summary>
        /// This variable is used to store KEY 
        /// </summary>
        private string _key;

        /// <summary>
        /// This variable is used to store Element number
        /// </summary>
        private int _isotopeNumber;

        /// <summary>
        /// This variable is used to store Element symbol
        /// </summary>
        private string _isotopeSymbol;

        /// <summary>
        /// This variable is used to store Minimum Quantity
        /// </summary>
        private int _minQuantity;

        /// <summary>
        /// This variable is used to store Maximum Quantity
        /// </summary>
        private int _maxQuantity;

        /// <summary>
        /// This variable is used to store RDB equivalent
        /// </summary>
        private double _rDBEquivalent;

        /// <summary>
        /// This variable is used to store isotopic avg weight
        /// </summary>
        private Double _isotopicMass;

        /// <summary>
        /// Initializes a new instance of the ElementInUse Class.
        /// </summary>
        public ElementInUse()
        {
            // The parameterless path leaves number, minimum, mass and RDB at 0 and the maximum at
            // 10, so the key comes out as "0".
            _isotopeSymbol = string.Empty;
            _maxQuantity = DEFAULT_MAX_QTY;
            _key = _isotopeNumber + _isotopeSymbol;
        }

        /// <summary>
        /// Initializes a new instance of the ElementInUse Class.
        /// </summary>
        public ElementInUse(int isotopeNumber, string isotopeSymbol, int minQty, int maxQty, Double isotopicMass, Double ringValueBond)
        {
            _isotopeNumber = isotopeNumber;

            // A null or empty symbol is stored as an empty string, so the symbol is never null
            // after this constructor.
            if (!string.IsNullOrEmpty(isotopeSymbol))
            {
                _isotopeSymbol = isotopeSymbol;
            }
            else
            {
                _isotopeSymbol = string.Empty;
            }

            // Out-of-range values are replaced, not clamped: a minimum of -3 or 20000 becomes 0.
            if ((minQty >= 0) && (minQty <= ALLOWED_MAX_QTY))
            {
                _minQuantity = minQty;
            }
            else
            {
                _minQuantity = 0;
            }

            // A maximum outside 0 to 10000 falls back to 10, not to the nearest bound, so 20000
            // becomes 10. Minimum and maximum are checked apart, so minimum 50 with maximum 20 is
            // kept.
            if ((maxQty >= 0) && (maxQty <= ALLOWED_MAX_QTY))
            {
                _maxQuantity = maxQty;
            }
            else
            {
                _maxQuantity = DEFAULT_MAX_QTY;
            }

            // A negative mass is stored as 0.0.
            if (isotopicMass >= 0)
            {
                _isotopicMass = isotopicMass;
            }
            else
            {
                _isotopicMass = 0.0;
            }

            // The RDB value is stored without any range check.
            _rDBEquivalent = ringValueBond;

            // The key joins number and symbol with no separator, 12 and "C" giving "12C"; the grid
            // control builds its own labels with a space, "12 C".
            _key = _isotopeNumber + _isotopeSymbol;
        }

        /// <summary>
        /// Gets and Sets the IsotopeNumber property of the ElementInUse object.
        /// </summary>
        public int IsotopeNumber
        {
            get
            {
                return _isotopeNumber;
            }

            set
            {
                // Setting the number or symbol does not rebuild Key.
                _isotopeNumber = value;
            }
        }

        /// <summary>
        /// Gets and Sets the Key property of the ElementInUse object.
        /// </summary>
        public string Key
        {
            get
            {
                return _key;
            }

            set
            {
                _key = value;
            }
        }

        /// <summary>
        /// Gets and Sets the IsotopeSymbol property of the ElementInUse object.
        /// </summary>
        public string IsotopeSymbol
        {
            get
            {
                return _isotopeSymbol;
            }

            set
            {
                _isotopeSymbol = value;
            }
        }

        /// <summary>
        /// Gets and Sets the MinQuantity property of the ElementInUse object.
        /// </summary>
        public int MinQuantity
        {
            get
            {
                return _minQuantity;
            }

            set
            {
                // The setters apply none of the constructor's range checks.
                _minQuantity = value;
            }
        }

        /// <summary>
        /// Gets and Sets the MaxQuantity property of the ElementInUse object.
        /// </summary>
        public int MaxQuantity
        {
            get
            {
                return _maxQuantity;
            }

            set
            {
                _maxQuantity = value;
            }
        }

        /// <summary>
        /// Gets and Sets the RDBEquivalent property of the ElementInUse object.
        /// </summary>
        public Double RingDoubleBond
        {
            get
            {
                return _rDBEquivalent;
            }
            set
            {
                _rDBEquivalent = value;
            }
        }

        /// <summary>
        /// Gets and Sets the Isotope property of the ElementInUse object.
        /// </summary>
        public Double IsotopicMass
        {
            get
            {
                return _isotopicMass;
            }
            set
            {
                _isotopicMass = value;
            }
        }
    }
}
