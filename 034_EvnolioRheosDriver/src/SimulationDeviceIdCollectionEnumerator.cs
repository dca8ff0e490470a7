/*
 * Steps through a simulation device id collection by zero-based index, starting before the first
 * item.
 */
using System.Collections;
using System;

namespace Evnolio.Rheos.Driver
{
    internal class SimulationDeviceIdCollectionEnumerator : IEnumerator
    {
        #region Fields
        
        private SimulationDeviceIdCollection _deviceIdCollection;
        /// <summary>
        /// -1 means before the first element, so the first MoveNext lands on index 0; Reset returns
        /// here.
        /// </summary>
        private int _index = -1;
        
        #endregion

        #region Constructor

        public SimulationDeviceIdCollectionEnumerator(SimulationDeviceIdCollection deviceIdCollection)
        {
            _deviceIdCollection = deviceIdCollection;
        }
        
        #endregion

        #region Interface Implementation

        /// <see cref="IEnumerator.MoveNext" />
        public bool MoveNext()
        {
            _index++;
            // With Count 2, MoveNext returns true for indexes 0 and 1 and false on the third call.
            return _index < _deviceIdCollection.Count;
        }

        /// <see cref="IEnumerator.Current" />
        public Object Current
        {
            get
            {
                // Meaningful only after MoveNext has returned true; any other index goes to the
                // collection's indexer as is.
                return _deviceIdCollection[_index];
            }
        }

        /// <see cref="IEnumerator.Reset" />
        public void Reset()
        {
            _index = -1;
        }
        
        #endregion
    }
}
