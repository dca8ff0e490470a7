namespace BrimerelFisher.CommonCore.ElementFormsControls
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Collections.ObjectModel;
    using System.Collections.ObjectModel;
    using System.Xml.Serialization;
    using BrimerelFisher.CommonCore.Data;

    /// <summary>
    /// CollectionElementsInUse class
    /// </summary>  
    [Serializable]
    public class CollectionElementsInUse
    {
        #region CONSTANTS...        
        /// <summary>
        /// The mimimum value allowed on the control
        /// </summary>
        private const int MINIMUMVALUE = 1;

        /// <summary>
        ///  The maximum value allowed on the control
        /// </summary>
        private const int MAXIMUMVALUE = 999999;
       
        /// <summary>
        /// The minimum mass tolerance
        /// </summary>
        private const double MINIMUMMASSTOLERANCE = 0;

        /// <summary>
        /// The maximum mass tolerance
        /// </summary>
        private const double MAXIMUMMASSTOLERANCE = 1000;

        /// <summary>
        /// Default vvalue for Mass Tolerance on control
        /// </summary>
        private const double DEFAULTMASSTOLERANCE = 10;
        #endregion        

        #region PRIVATE MEMBERS...        
        /// <summary>
        /// private member for storing ElementsList
        /// </summary>
        private Collection<ElementInUse> m_ElementsList;

        /// <summary>
        /// private member for storing RDB
        /// </summary>
        private double m_RDB;

        /// <summary>
        /// private member for storing Mass Tolerance
        /// </summary>
        private double m_MassTolerance;

        /// <summary>
        /// Path to file to locate and save Elements
        /// </summary>
        string filePath = System.Environment.CurrentDirectory;
        #endregion
                      
        /// <summary>
        /// Initializes a new instance of the <see cref="CollectionElementsInUse"/> class
        /// </summary>
        public CollectionElementsInUse()
        {
            // RDB and mass tolerance start at 0 because they are not set through their setters. A
            // mass tolerance of 0 is within range, but an RDB of 0 is below the minimum of 1 that
            // the setter would accept.
            m_ElementsList = new Collection<ElementInUse>();
        }

        /// <summary>
        ///  Add Element method
        /// </summary>
        /// <param name="element">the element to add</param>
        public void AddElement(ElementInUse element)
        {          
            // Duplicates are accepted. The same element added twice appears twice in the list.
            m_ElementsList.Add(element);          
        }

        /// <summary>
        ///  Add Element Collection Method
        /// </summary>
        /// <param name="collection">the element collection</param>
        public void AddElementCollection(Collection<ElementInUse> collection)
        {
            // A null collection throws when enumerated. Items are appended in order, and items
            // already present are not filtered out.
            foreach (ElementInUse element in collection)
            {
                this.ElementList.Add(element);
            }
        }    
 
        /// <summary>
        /// Delete Element method
        /// </summary>
        /// <param name="element">the element to delete</param>
        public void DeleteElement(ElementInUse element)
        {
            // Removes only the first matching entry. An element that is not in the list is
            // ignored.
            m_ElementsList.Remove(element);            
        }

        /// <summary>
        /// Delete All Elements method
        /// </summary>
        public void DeleteAllElements()
        {
            m_ElementsList.Clear(); 
        }         

        /// <summary>
        /// Gets Element List
        /// </summary>
        public Collection<ElementInUse> ElementList
        {
            get
            {
                // Returns the live collection, so callers can change it directly without going
                // through AddElement or DeleteElement.
                return this.m_ElementsList;
            }
        }

        /// <summary>
        /// Gets or sets RingDouble
        /// </summary>
        public double RingDouble
        {
            get
            {
                return this.m_RDB;
            }

            set
            {
                // Values from 1 to 999999 are stored. Anything else, including 0 and NaN, becomes
                // 1.
                if (value >= MINIMUMVALUE && value <= MAXIMUMVALUE)
                {
                    this.m_RDB = value;
                }
                else
                {
                    this.m_RDB = MINIMUMVALUE;
                }
            }
        }

        /// <summary>
        /// Gets or sets Mass Tolerance
        /// </summary>
        public double MassTolerance
        {
            get
            {
                return this.m_MassTolerance;
            }

            set
            {
                // Values outside 0 to 1000 are replaced by 10 instead of being clamped. For
                // example, 1200 is stored as 10.
                if (value >= MINIMUMMASSTOLERANCE && value <= MAXIMUMMASSTOLERANCE)
                {
                    this.m_MassTolerance = value;
                }
                else
                {
                    this.m_MassTolerance = DEFAULTMASSTOLERANCE;
                }
            }
        }       
    }
}
