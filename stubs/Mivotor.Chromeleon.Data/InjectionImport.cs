// Stand-in for the imported-results framework (Brimerel.ImportFramework.ImportedResultsFramework):
// the import interface of an injection, whose Commit stores the injection with its sequence, signals
// and spectra in the data store (ImportedData), where the import tool reads what was imported.
using System;
using System.Collections.Generic;
using Mivotor.Chromeleon.Data;

namespace Brimerel.ImportFramework.ImportedResultsFramework
{
    public class InjectionImport : IDisposable
    {
        readonly IInjection m_Injection;
        bool m_Disposed;

        public InjectionImport(IInjection injection)
        {
            m_Injection = injection ?? throw new ArgumentNullException(nameof(injection));
        }

        /// <summary>Stores the injection; an injection outside a sequence, or one stored already, is refused.</summary>
        public void Commit()
        {
            if (m_Disposed)
                throw new ObjectDisposedException(nameof(InjectionImport));
            if (!(m_Injection.Parent is ISequence))
                throw new InvalidOperationException("Injection '" + m_Injection.Name + "' belongs to no sequence.");
            lock (ImportedData.Committed)
            {
                if (ImportedData.Committed.Contains(m_Injection))
                    throw new InvalidOperationException("Injection '" + m_Injection.Name + "' is committed already.");
                ImportedData.Committed.Add(m_Injection);
            }
        }

        public void Dispose()
        {
            m_Disposed = true;
        }
    }

    /// <summary>The injections committed in this process, in commit order.</summary>
    public static class ImportedData
    {
        public static readonly List<IInjection> Committed = new List<IInjection>();
    }
}
