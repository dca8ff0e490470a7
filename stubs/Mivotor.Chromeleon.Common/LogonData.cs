// Stand-in for the data system's logon data (Mivotor.Chromeleon.Common.UserManagement.Logon): the
// user logged on to this process and the privileges of that user's role. Nobody is logged on until
// the program calls Logon, so until then every privilege check fails.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Mivotor.Chromeleon.Common.UserManagement.Logon
{
    public static partial class LogonData
    {
        static readonly HashSet<string> s_Privileges = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        public static string UserName { get; private set; }

        public static bool IsLoggedOn => UserName != null;

        /// <summary>Logs userName on with the given privileges, replacing any user logged on before.</summary>
        public static void Logon(string userName, IEnumerable<string> privileges)
        {
            if (string.IsNullOrWhiteSpace(userName))
                throw new ArgumentException("A user name is needed to log on.", nameof(userName));
            lock (s_Privileges)
            {
                UserName = userName;
                s_Privileges.Clear();
                foreach (var p in privileges ?? Enumerable.Empty<string>())
                    if (!string.IsNullOrWhiteSpace(p))
                        s_Privileges.Add(p.Trim());
            }
        }

        public static void Logoff()
        {
            lock (s_Privileges)
            {
                UserName = null;
                s_Privileges.Clear();
            }
        }

        /// <summary>True when a user is logged on whose role holds the privilege.</summary>
        public static bool HasPrivilege(string privilege)
        {
            lock (s_Privileges)
                return IsLoggedOn && s_Privileges.Contains(privilege);
        }
    }
}
