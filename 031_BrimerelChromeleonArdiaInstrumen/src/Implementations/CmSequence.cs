/*
 * Holds a sequence's id, name and URL as a plain data object. The setters are internal, so only
 * this assembly fills them in.
 */
#region Usings

using System;
using Brimerel.Chromeleon.Ardia.InstrumentAccess.Connector.Interfaces;

#endregion Usings

namespace Brimerel.Chromeleon.Ardia.InstrumentAccess.Connector.Implementations
{
    internal class CmSequence : ICmSequence
    {
        public Guid Id { get; internal set; }
        public string Name { get; internal set; }
        public Uri Url { get; internal set; }
    }
}
