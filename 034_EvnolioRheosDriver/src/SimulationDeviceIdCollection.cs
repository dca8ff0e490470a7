/*
 * Provides a fixed ID list that holds only "12345", added in the constructor. The indexer casts
 * the stored object back to string, an index out of range makes ArrayList throw, and enumeration
 * goes through SimulationDeviceIdCollectionEnumerator.
 */
using System.Collections;

namespace Evnolio.Rheos.Driver
{
	internal class SimulationDeviceIdCollection : ICommDeviceIdCollection
	{
		private readonly ArrayList _deviceIds = new ArrayList();

		public SimulationDeviceIdCollection()
		{
			_deviceIds.Add("12345");
		}

		public string this[int index]
		{
			get
			{
				return (string)_deviceIds[index];
			}
		}

		public int Count
		{
			get
			{
				return _deviceIds.Count;
			}
		}
		public IEnumerator GetEnumerator()
		{
			return new SimulationDeviceIdCollectionEnumerator(this);
		}
	}
}
