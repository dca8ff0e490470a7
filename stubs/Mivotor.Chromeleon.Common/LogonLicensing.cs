// Stand-in for the logon data's side of licensing and discovery (Mivotor.Chromeleon.Common.UserManagement.Logon):
// the computer's default organisational unit, the global policies, the scheduler logon and the licence request
// that the process freezes. Members are those part 031 calls.
using System;
using Brimerel.Chromeleon.Common.LicenseManagement;

namespace Mivotor.Chromeleon.Common.UserManagement.Logon
{
    public enum NetworkNamePolicy { ShortName, FullyQualifiedName }

    public class GlobalPolicies
    {
        public NetworkNamePolicy NetworkNamePolicy { get; set; } = NetworkNamePolicy.ShortName;
    }

    public enum SiiDiscoveryMode { Standard, Extended }

    /// <summary>Context of a standard instrument integration session.</summary>
    public class SiiContext
    {
        public SiiContext(string id)
        {
            Id = new Guid(id);
        }

        public Guid Id { get; }
        public SiiDiscoveryMode DiscoveryMode { get; set; }
    }

    public static partial class LogonData
    {
        public const string SchedulerUserName = "Scheduler";

        public static bool InitialisedComputerDefaultOrgUnit { get; private set; }
        public static Guid ComputerDefaultOrgUnit { get; private set; }
        public static GlobalPolicies GlobalPolicies { get; } = new GlobalPolicies();
        /// <summary>The logged-on user's own data (none in this process).</summary>
        public static object LogonUserData { get; set; }
        /// <summary>The licences this process asks for, once frozen.</summary>
        public static LicenseFlagAssignments RequestedLicenses { get; private set; } = new LicenseFlagAssignments();

        public static void InitComputerDefaultOrgUnit(Guid orgUnit)
        {
            ComputerDefaultOrgUnit = orgUnit;
            InitialisedComputerDefaultOrgUnit = true;
        }

        /// <summary>Logs the scheduler on when nobody is logged on (it holds no privileges).</summary>
        public static void DoSchedulerLogon()
        {
            if (!IsLoggedOn)
                Logon(SchedulerUserName, null);
        }

        public static void FreezeLicenseRequest(FeatureSet features) => RequestedLicenses = features.Flags;

        /// <summary>Who asks for licences: the logged-on user, else this machine.</summary>
        public static LicenseUserIdentification LicenseUserIdentification =>
            IsLoggedOn
                ? new LicenseUserIdentification(LicenseUserIdentificationType.User, Guid.Empty, UserName, ComputerDefaultOrgUnit)
                : new LicenseUserIdentification(LicenseUserIdentificationType.Machine, Guid.Empty, Environment.MachineName, ComputerDefaultOrgUnit);
    }
}
