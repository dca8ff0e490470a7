/*
 * Read-only indexed list of device id strings that can also be enumerated.
 */
using System.Collections;
using System.Collections.Generic;

namespace Evnolio.Rheos.Driver
{
	internal interface ICommDeviceIdCollection : IEnumerable
	{
		string this[int index]
		{
			get;
		}

		int Count
		{
			get;
		}
	}
}
