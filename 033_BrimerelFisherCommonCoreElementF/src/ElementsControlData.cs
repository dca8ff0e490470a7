namespace BrimerelFisher.CommonCore.ElementFormsControls
{
    /// <summary>
    /// Holds the reference data
    /// </summary>
    public class ElementsControlData
    {
        /// <summary>
        /// The private member storing the reference
        /// </summary>
        private string _reference;          

        /// <summary>
        /// Initializes a new instance of the <see cref="ElementsControlData"/> class.
        /// </summary>
        public ElementsControlData()
        {
            // An empty string here means Reference is never null after this constructor.
            this._reference = string.Empty;          
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ElementsControlData"/> class.
        /// </summary>
        /// <param name="data">Element data being controlled</param>
        public ElementsControlData(ElementsControlData data)
        {
            // A null argument leaves Reference null, unlike the parameterless constructor.
            if (data != null)
            {
                _reference = data.Reference;               
            }
        }

        /// <summary>
        /// Gets or sets Reference
        /// </summary>
        public string Reference
        {
            get
            {
                return this._reference;
            }

            set
            {
                this._reference = value;
            }
        }       
    }
}
