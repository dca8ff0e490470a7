/*
 * Limits CodeWrapper to value-type IConvertible codes such as enums; it adds no behavior.
 */
using System;

namespace Evnolio.Rheos.Driver
{
	[Serializable]
	public class EnumWrapper<T> : CodeWrapper<T>
		where T : struct, IConvertible
	{
		public EnumWrapper(T code) : base(code)
		{
		}
	}
}
