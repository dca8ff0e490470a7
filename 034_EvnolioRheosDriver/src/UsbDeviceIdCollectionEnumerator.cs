/*
 * Walks a UsbDeviceIdCollection by index, starting before the first item at -1. MoveNext
 * increments first and then compares against Count, and Reset returns the index to -1.
 */
using System.Collections;

namespace Evnolio.Rheos.Driver
{
	internal class UsbDeviceIdCollectionEnumerator : IEnumerator
	{
		UsbDeviceIdCollection _usbDeviceIdCollection;
		int _index = -1;

		public UsbDeviceIdCollectionEnumerator(UsbDeviceIdCollection usbDeviceIdCollection)
		{
			_usbDeviceIdCollection = usbDeviceIdCollection;
		}

		public bool MoveNext()
		{
			_index++;

			return _index < _usbDeviceIdCollection.Count;
		}

		public object Current
		{
			get
			{
				// Reads the collection live, so Current is valid only after MoveNext returns true.
				return _usbDeviceIdCollection[_index];
			}
		}

		public void Reset()
		{
			_index = -1;
		}
	}
}
