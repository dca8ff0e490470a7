/*
 * Walks a CommWrapperIdCollection by index through the non-generic IEnumerator interface, reading
 * the collection's Count and indexer on every step.
 */
using System;
using System.Collections;

namespace Evnolio.Rheos.Driver
{
    public class CommWrapperIdCollectionEnumerator : IEnumerator
    {
        CommWrapperIdCollection _CommWrapperIdCollection;
        /// <summary>
        /// Starts before the first item, so the first MoveNext moves to index 0. Current is
        /// meaningful only after MoveNext has returned true.
        /// </summary>
        Int32 _index = -1;

        public CommWrapperIdCollectionEnumerator(CommWrapperIdCollection digInCollection)
        {
            this._CommWrapperIdCollection = digInCollection;
        }

        public Boolean MoveNext()
        {
            _index++;
            return (_index < _CommWrapperIdCollection.Count);
        }

        public Object Current
        {
            get { return _CommWrapperIdCollection[_index]; }
        }

        public void Reset()
        {
            _index = -1;
        }
    }
}
