using System;
using System.Collections;

namespace Evnolio.Rheos.Driver
{
    /// <summary>Enumerator class for the <see cref="Evnolio.Rheos.Driver.DigInCollection" />.</summary>
    public class DigInCollectionEnumerator : IEnumerator
    {
        #region Fields

        /// <summary>
        /// Starts at 0, and MoveNext increments before checking, so the indices handed out are 1 to
        /// Count; with Count 6 the items read are 1..6.
        /// </summary>
        private int _index = 0;
        private DigInCollection _digInCollection;

        #endregion

        #region Constructor

        /// <summary>Creates and initializes an instance of the <see cref="Evnolio.Rheos.Driver.DigInCollectionEnumerator" /> class.</summary>
        public DigInCollectionEnumerator (DigInCollection digInCollection)
        {
            _digInCollection = digInCollection;
        }

        #endregion

        #region Interface Implementation

        /// <see cref="IEnumerator.MoveNext" />
        public bool MoveNext()
        {
            _index++;
            return _index <= _digInCollection.Count;
        }

        /// <see cref="IEnumerator.Current" />
        public Object Current
        {
            get
            {
                return _digInCollection[_index];
            }
        }

        /// <see cref="IEnumerator.Reset" />
        public void Reset()
        {
            // Back to 0, just before the first index handed out.
            _index = 0;
        }

        #endregion
    }
}
