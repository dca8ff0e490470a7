/*
 * Steps through a TcpDeviceIdCollection by zero-based index, starting before the first item.
 */
using System.Collections;
using System;

namespace Evnolio.Rheos.Driver
{
    internal class TcpDeviceIdCollectionEnumerator : IEnumerator
    {
        #region Fields

        private TcpDeviceIdCollection _tcpDeviceIdCollection;
        /// <summary>
        /// Starts at -1 so the first MoveNext moves to index 0; Reset returns here.
        /// </summary>
        private int _index = -1;

        #endregion

        #region Constructor

        public TcpDeviceIdCollectionEnumerator(TcpDeviceIdCollection tcpDeviceIdCollection)
        {
            _tcpDeviceIdCollection = tcpDeviceIdCollection;
        }

        #endregion

        #region Interface Implementation

        /// <see cref="IEnumerator.MoveNext" />
        public bool MoveNext()
        {
            _index++;
            // With Count 3, MoveNext returns true at indexes 0, 1 and 2, and false on the fourth
            // call, when the index becomes 3.
            return _index < _tcpDeviceIdCollection.Count;
        }

        /// <see cref="IEnumerator.Current" />
        public Object Current
        {
            get
            {
                return _tcpDeviceIdCollection[_index];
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
