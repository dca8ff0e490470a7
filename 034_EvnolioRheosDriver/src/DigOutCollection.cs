/*
 * Exposes the device's digital outputs as an indexable, enumerable collection that holds only the
 * shared LowLevelCommWrapper. Each output object is built on demand from that wrapper and an
 * index, and the count is asked of the wrapper on every read rather than cached.
 */
using System.Collections;
using System.Collections.Generic;

namespace Evnolio.Rheos.Driver {
    public class DigOutCollection : IEnumerable {
        #region Private Members

        private LowLevelCommWrapper _lowLevelCommWrapper;

        #endregion

        #region Constructors

        internal DigOutCollection(LowLevelCommWrapper lowLevelCommWrapper) {
            _lowLevelCommWrapper = lowLevelCommWrapper;
        }

        #endregion

        #region Public Methods

        public DigOut this[int index] {
            get {
                // A fresh DigOut is built on every access, so two reads of the same index give
                // distinct objects that share one wrapper.
                return new DigOut(this._lowLevelCommWrapper, index);
            }
        }

        public int Count {
            get {
                return _lowLevelCommWrapper.DigOutCount;
            }
        }

        #endregion

        #region IEnumerable Members

        public IEnumerator GetEnumerator() {
            return new DigOutCollectionEnumerator(this);
        }

        #endregion
    }
}
