namespace BrimerelFisher.CommonCore.ElementFormsControls
{
    using System;

    using BrimerelFisher.CommonCore.Element.Simulation;

    /// <summary>
    /// Generates the control data for adducts.
    /// </summary>
    public class AdductControlData : ICloneable
    {
        #region Constructors (2) 
        /// <summary>
        /// Initializes a new instance of the <see cref="AdductControlData"/> class.
        /// </summary>
        public AdductControlData()
        {
            this.Identity = "H"; // hydrogen is a default adduct

            this.Concentration = Concentration.One;
            this.UseAdducts = false;
        }
 
        /// <summary>
        /// Initializes a new instance of the <see cref="AdductControlData"/> class.
        /// </summary>
        /// <param name="data">The data.</param>
        public AdductControlData(AdductControlData data)
        {
            // With a null argument no property is set, so Identity stays null rather than "H" and
            // UseAdducts stays false.
            if (data != null)
            {
                this.Identity = data.Identity;
                this.Concentration = data.Concentration;
                this.UseAdducts = data.UseAdducts;
            }
        }
        #endregion Constructors 
 
        #region Properties (3) 

        /// <summary>
        /// Gets or sets the identity.
        /// </summary>
        /// <value>The identity.</value>
        public string Identity { get; set; }
 
        /// <summary>
        /// Gets or sets the concentration.
        /// </summary>
        /// <value>The concentration.</value>
        public Concentration Concentration { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [use adducts].
        /// </summary>
        /// <value><c>true</c> if [use adducts]; otherwise, <c>false</c>.</value>
        public bool UseAdducts { get; set; }
        #endregion Properties 

        #region Methods (1) 

        // Public Methods (1) 

        /// <summary>
        /// Creates a new object that is a copy of the current instance.
        /// </summary>
        /// <returns>
        /// A new object that is a copy of this instance.
        /// </returns>
        public object Clone()
        {
            // The properties are a string and value types, so the copy shares nothing mutable with
            // this instance.
            var data = new AdductControlData
            {
                Identity = this.Identity,
                Concentration = this.Concentration,
                UseAdducts = this.UseAdducts
            };
 
            return data;
        }
        #endregion Methods 
    }
}
