using System;
using GcUtils;
using Trace1300.Driver.Utils;
using Defines = GcUtils.Defines;

namespace Trace1300.Driver.MethodParameters
{
    /// <summary>
    /// Wrapper for a serial number (house number) parameter.
    /// This type of parameter is an ASCII string of 11 characters at most.
    /// The null terminator isn't required in the String-Length ParamID
    /// </summary>
    [Serializable]
    internal abstract class SerialNumberParam : TextParam
    {
		/// <summary>
		/// Holds 11 characters plus a terminator byte. The getter still reads a full 12 bytes that
		/// has no zero.
		/// </summary>
		private const byte Size = 12;

		protected SerialNumberParam(GroupID groupID, ParamID paramID)
            : base(groupID, paramID, Size)
        {
        }

		protected SerialNumberParam(Defines.Location location, GroupID frontGroupID, GroupID backGroupID, ParamID paramID)
            : base(location, frontGroupID, backGroupID, paramID, Size)
		{
		}
    }
}
