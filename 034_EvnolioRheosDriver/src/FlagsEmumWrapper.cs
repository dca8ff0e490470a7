/*
 * Adds no members to EnumWrapper; DegasserLedStatus derives from it.
 */
using System;

namespace Evnolio.Rheos.Driver
{
	[Serializable]
	public class FlagsEmumWrapper<T> : EnumWrapper<T>
		where T : struct, IConvertible
	{
		public FlagsEmumWrapper(T code) : base(code)
		{
		}
	}
}
