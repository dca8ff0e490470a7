// Stand-in for the DDK V2 driver attribute: the id by which the data system finds a device's
// editor plug-in (and the Host's `editor <DriverID>` command finds it).
using System;

namespace Mivotor.Chromeleon.DDK.V2.Driver
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class DriverIDAttribute : Attribute
    {
        public DriverIDAttribute(string id) { ID = id; }
        public string ID { get; }
    }
}
