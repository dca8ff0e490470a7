/*
 * Presents the digital inputs of one LowLevelCommWrapper as an indexable, enumerable collection
 * that stores no items. Count is read from the wrapper on each call, and each index access builds
 * a new DigIn bound to the wrapper and that index.
 */
using System;
using System.Collections;

namespace Evnolio.Rheos.Driver
{
    public class DigInCollection : IEnumerable
    {
        #region Constructors

        internal DigInCollection(LowLevelCommWrapper lowLevelCommWrapper)
        {
            this._lowLevelCommWrapper = lowLevelCommWrapper;
        }

        #endregion

        #region Fields

        public DigIn this[Int32 index]
        {
            // Every read makes a fresh DigIn, so two reads of the same index give two distinct
            // objects sharing one wrapper.
            get { return new DigIn(_lowLevelCommWrapper, index); }
        }

        public Int32 Count
        {
            get { return _lowLevelCommWrapper.DigInCount; }
        }

        #endregion

        #region IEnumerable Members

        public IEnumerator GetEnumerator()
        {
            return new DigInCollectionEnumerator(this);
        }

        #endregion

        #region Private fields

        private LowLevelCommWrapper _lowLevelCommWrapper;

        #endregion
    }
}
