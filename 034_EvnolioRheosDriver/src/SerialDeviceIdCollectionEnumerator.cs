/*
 * Steps through a serial device ID collection by position for the non-generic IEnumerator
 * interface.
 */
using System;
using System.Collections;

namespace Evnolio.Rheos.Driver {

    internal class SerialDeviceIdCollectionEnumerator : IEnumerator {

        private SerialDeviceIdCollection _deviceIdCollection;

        /// <summary>
        /// The index starts at -1, so the first MoveNext call moves it to 0.
        /// </summary>
        private int _index = -1;

        public SerialDeviceIdCollectionEnumerator(SerialDeviceIdCollection deviceIdCollection) {
            _deviceIdCollection = deviceIdCollection;
        }

        public Boolean MoveNext() {
            _index++;
            // Count is read on each call, so the bound follows the collection's current size.
            return _index < _deviceIdCollection.Count;
        }

        public Object Current {
            // Reads the item at the current index. This is meaningful only after MoveNext has
            // returned true.
            get { return _deviceIdCollection[_index]; }
        }

        public void Reset() {
            _index = -1;
        }
    }
}
