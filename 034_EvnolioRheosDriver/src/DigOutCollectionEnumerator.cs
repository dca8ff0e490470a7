using System.Collections;

namespace Evnolio.Rheos.Driver
{
    /// <summary>Enumerator class for the <see cref="Evnolio.Rheos.Driver.DigOutCollection" />.</summary>
    public class DigOutCollectionEnumerator : IEnumerator
    {
        #region Fields

        /// <summary>
        /// Starts at 0, and MoveNext increments before checking, so indices 1 to Count are visited;
        /// Count 8 gives 1..8.
        /// </summary>
        private int _index = 0;
        private DigOutCollection _digOutCollection;

        #endregion

        #region Constructor

        /// <summary>Creates and initializes an instance of the <see cref="Evnolio.Rheos.Driver.DigOutCollectionEnumerator" /> class.</summary>
        public DigOutCollectionEnumerator (DigOutCollection digOutCollection)
        {
            _digOutCollection = digOutCollection;
        }

        #endregion

        #region Interface Implementation

        /// <see cref="IEnumerator.MoveNext" />
        public bool MoveNext()
        {
            _index++;
            return _index <= _digOutCollection.Count;
        }

        /// <see cref="IEnumerator.Current" />
        public object Current
        {
            get
            {
                return _digOutCollection[_index];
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
