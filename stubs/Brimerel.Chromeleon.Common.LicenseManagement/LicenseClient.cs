// Stand-in for the data system's licence client. There is no licence server here: every request is
// refused, so each granted count is 0 whatever was asked for.
using System;
using System.Collections.Generic;

namespace Brimerel.Chromeleon.Common.LicenseManagement
{
    public enum LicenseUserIdentificationType
    {
        Machine,
        User
    }

    public class LicenseUserIdentification
    {
        public LicenseUserIdentification(LicenseUserIdentificationType type, Guid userId, string name, Guid orgUnitId)
        {
            Type = type;
            UserId = userId;
            Name = name;
            OrgUnitId = orgUnitId;
        }

        public LicenseUserIdentificationType Type { get; }
        public Guid UserId { get; }
        public string Name { get; }
        public Guid OrgUnitId { get; }
    }

    /// <summary>Licence flags and counts; a flag never set counts 0.</summary>
    public partial class LicenseFlagAssignments
    {
        private readonly Dictionary<string, int> _counts = new Dictionary<string, int>();

        public int this[string flag]
        {
            get { return _counts.TryGetValue(flag, out int count) ? count : 0; }
            set { _counts[flag] = value; }
        }

        public IEnumerable<string> Flags => _counts.Keys;
    }

    public class FeatureSet
    {
        public FeatureSet(LicenseFlagAssignments flags)
        {
            Flags = flags;
        }

        public LicenseFlagAssignments Flags { get; }
    }

    public class LicenseResult
    {
        public LicenseResult(LicenseFlagAssignments requested, LicenseFlagAssignments granted)
        {
            RequestedLicense = requested;
            GrantedLicense = granted;
        }

        public LicenseFlagAssignments RequestedLicense { get; }
        public LicenseFlagAssignments GrantedLicense { get; }
    }

    public partial interface ILicenseClient
    {
        LicenseResult GetLicense(LicenseUserIdentification user, FeatureSet features);
    }

    public interface ILicenseAdministration
    {
    }

    public partial class LicenseClient : ILicenseClient
    {
        public LicenseClient(bool cacheLicenses)
        {
        }

        /// <summary>Always refuses: every flag asked for is granted with count 0.</summary>
        public LicenseResult GetLicense(LicenseUserIdentification user, FeatureSet features)
        {
            var granted = new LicenseFlagAssignments();
            foreach (string flag in features.Flags.Flags)
                granted[flag] = 0;
            return new LicenseResult(features.Flags, granted);
        }
    }

    public class LicenseAdministration : ILicenseAdministration
    {
    }
}
