/*
 * Holds the single-mass settings and range-checks each setter: the result limit must lie between 1
 * and 400, and both masses between 0.5 and 100000. Any value outside its range is dropped without
 * an error, and the old value is kept.
 */
namespace BrimerelFisher.CommonCore.ElementFormsControls
{
    public class SingleMassControlData
    {
        /***************** Masses below 0.5 are not accepted. *********/
        private const double MINIMUMVALUE = 0.5;
        private const double MAXIMUMVALUE = 100000;
        private int _maximumResults;
        private int _minMass;
        private int _maxMass;

        public SingleMassControlData()
        {
            // SingleMassControl copies this default limit into its numeric box.
            _maximumResults = 10;
        }

        public int MaximumResults
        {
            get
            {
                return _maximumResults;
            }
            set
            {
                if (value >= 1 && value <= 400)
                {
                    _maximumResults = value;
                }
            }
        }
        public int MinimumMass
        {
            get
            {
                return _minMass;
            }
            set
            {
                // The int value is compared with a double bound, so 0 fails and 1 is the lowest
                // mass accepted; both masses stay 0 until a valid value is set.
                if (value >= MINIMUMVALUE && value <= MAXIMUMVALUE)
                {
                    _minMass = value;
                }
            }
        }
        public int MaximumMass
        {
            get
            {
                return _maxMass;
            }
            set
            {
                if (value >= MINIMUMVALUE && value <= MAXIMUMVALUE)
                {
                    _maxMass = value;
                }
            }
        }
    }
}
