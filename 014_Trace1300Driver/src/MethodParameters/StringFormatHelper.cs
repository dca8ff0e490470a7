/*
 * Formats bytes as dotted decimal text and picks the group ID a detector parameter uses at a given
 * location from a front or back base group; neither helper keeps state.
 */
using System;
using GcUtils;
using Trace1300.Driver.Utils;
using Trace1300Utils;
using Defines = GcUtils.Defines;

namespace Trace1300.Driver.MethodParameters
{
    /// <summary>
    /// An helper class for formatting strings.
    /// </summary>
    internal static class StringFormatHelper
    {
        internal static string FromByteArrayToIpAddress(byte[] addr)
        {
            // A null array or one shorter than four bytes yields an empty string, and bytes past
            // the fourth are ignored.
            if (addr != null && addr.Length >= 4)
            {
                return string.Format("{0}.{1}.{2}.{3}", addr[0], addr[1], addr[2], addr[3]);
            }

            return string.Empty;
        }
    }

    internal static class DetectorGroupIdHelper
    {
        internal static GroupID GetFrontRightGroupId(Defines.Location loc, GroupID frontGroupID)
        {
            var frontGroup = Convert.ToInt32(frontGroupID);
            // Only groups 2 to 30 and group 130 get remapped; every other ID, and any location
            // other than front or back, comes back unchanged.
            if (frontGroup > 1 && frontGroup < 31)
            {
                if (loc == Defines.Location.Front)
                {
                    return frontGroupID;
                }
                if (loc == Defines.Location.Back)
                {
                    // Back shifts the group by 160, so group 5 becomes 165.
                    return (GroupID) ((byte) frontGroup + 160);
                }
            }
            if (frontGroup == 130 && loc == Defines.Location.Back)
            {
                return (GroupID) ((byte) frontGroup + 16);
            }

            return frontGroupID;
        }
        internal static GroupID GetBackLeftGroupId(Defines.Location loc, GroupID backGroupID)
        {
            var frontGroup = Convert.ToInt32(backGroupID);
            // Mirrors GetFrontRightGroupId with the roles swapped: groups 2 to 30 stay as they are
            // for Back and gain 160 for Front, and group 131 at the front becomes 147.
            if (frontGroup > 1 && frontGroup < 31)
            {
                if (loc == Defines.Location.Back)
                {
                    return backGroupID;
                }
                if (loc == Defines.Location.Front)
                {
                    return (GroupID)((byte)frontGroup + 160);
                }
            }
            if (frontGroup == 131 && loc == Defines.Location.Front)
            {
                return (GroupID)((byte)frontGroup + 16);
            }

            return backGroupID;
        }
    }
}
