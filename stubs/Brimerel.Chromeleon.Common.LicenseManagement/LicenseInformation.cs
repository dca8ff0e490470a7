// Stand-in for the licence client's information requests (Brimerel.Chromeleon.Common.LicenseManagement):
// how many licences of each flag the licence server holds in total. There is no licence server here, so
// every total is 0 and no licence is ever granted. Members are those part 031 calls.
using System.Collections.Generic;
using System.Linq;

namespace Brimerel.Chromeleon.Common.LicenseManagement
{
    public class LicenseManagementInformationRequest
    {
        public bool RequestLicenseTotal { get; set; }
    }

    public class LicenseManagementInformation
    {
        /// <summary>Total count per flag; null unless the request asked for it.</summary>
        public LicenseFlagAssignments LicenseTotal { get; set; }
    }

    /// <summary>One licence flag asked for (count 1).</summary>
    public class LicenseFlagAssignment
    {
        public LicenseFlagAssignment(string flag, int count = 1)
        {
            Flag = flag;
            Count = count;
        }

        public string Flag { get; }
        public int Count { get; }
    }

    public partial class LicenseFlagAssignments
    {
        public LicenseFlagAssignments(params LicenseFlagAssignment[] assignments)
        {
            foreach (var assignment in assignments)
                this[assignment.Flag] = assignment.Count;
        }

        /// <summary>The flags held at least once.</summary>
        public IList<string> LicenseIds => Flags.Where(flag => this[flag] > 0).ToList();
    }

    public partial interface ILicenseClient
    {
        LicenseManagementInformation GetInformation(LicenseManagementInformationRequest request);
    }

    public partial class LicenseClient
    {
        public LicenseClient() : this(false)
        {
        }

        /// <summary>No licence server: every total is 0.</summary>
        public LicenseManagementInformation GetInformation(LicenseManagementInformationRequest request) =>
            new LicenseManagementInformation { LicenseTotal = request.RequestLicenseTotal ? new LicenseFlagAssignments() : null };
    }
}
