using System;
using GcUtils;
using Trace1300.Driver.Utils;
using Defines = GcUtils.Defines;

namespace Trace1300.Driver.MethodParameters
{
    /// <summary>
    /// Wrapper for the firmware version parameter.
    /// This type of parameter is an ASCII string of 7 or 8 characters. 
    /// The Format is YYMMDDRR, where   
    ///                                  YY=Model; MM=Major version; DD=Minor version; RR=Revision 
    /// </summary>
    [Serializable]
	internal abstract class FirmwareVersionParam : TextParam
    {
		/// <summary>
		/// Eight bytes with no spare terminator slot. A 7-character version is zero-padded, and the
		/// getter stops at that zero.
		/// </summary>
		private const byte Size = 8;

		protected FirmwareVersionParam(GroupID groupID, ParamID paramID)
            : base(groupID, paramID, Size)
        {
        }

		protected FirmwareVersionParam(Defines.Location location, GroupID frontGroupID, GroupID backGroupID, ParamID paramID)
            : base(location, frontGroupID, backGroupID, paramID, Size)
		{
		}
    }
}
