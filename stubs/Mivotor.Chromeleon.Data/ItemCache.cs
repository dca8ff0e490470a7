// Stand-in for the data layer's item cache (Mivotor.Chromeleon.Data): data items found by their URL, the
// sequence an item belongs to, the preferred channel of a sequence, and what an injection's run left: its
// instrument method, its audit trail of start and end messages. Members are those part 031 calls.
using System;
using System.Collections.Generic;
using System.Linq;
using Mivotor.InstrumentServerInterfaces;

namespace Mivotor.Chromeleon.Data
{
    public partial interface IDataItem
    {
        Guid Id { get; }
        /// <summary>Where the item is found: "cmdata://local/" and the names from the root item down.</summary>
        Uri Url { get; }
        /// <summary>The sequence the item is (or is part of), or null.</summary>
        ISequence Sequence { get; }
    }

    public abstract partial class DataItem
    {
        public Guid Id { get; } = Guid.NewGuid();
        public Uri Url => new Uri(Parent == null ? "cmdata://local/" + Uri.EscapeDataString(Name) : Parent.Url + "/" + Uri.EscapeDataString(Name));
        public ISequence Sequence => this as ISequence ?? Parent?.Sequence;
    }

    public partial interface ISequence
    {
        /// <summary>The channel shown first for the sequence's injections.</summary>
        string PreferredChannel { get; set; }
    }

    public partial class Sequence
    {
        public string PreferredChannel { get; set; }
    }

    public partial interface IInjection
    {
        string InstrumentMethodName { get; set; }
        AuditTrail AuditTrail { get; }
        InstrumentMethod InstrumentMethod { get; set; }
    }

    public partial class Injection
    {
        public string InstrumentMethodName { get; set; }
        /// <summary>The latest audit trail made for the injection; null until it has run.</summary>
        public AuditTrail AuditTrail => AuditTrail.Of(this).LastOrDefault();
        public InstrumentMethod InstrumentMethod { get; set; }
    }

    public partial class AuditTrailMessage
    {
        public AuditTrailMessageCategory Category { get; set; }
    }

    /// <summary>An instrument method: its steps' times (minutes) make its time table.</summary>
    public class InstrumentMethod
    {
        public InstrumentMethod(string name, params double[] stepTimes)
        {
            Method = new MethodScript(stepTimes);
            Name = name;
        }

        public string Name { get; }
        public MethodScript Method { get; }
    }

    public class MethodScript
    {
        readonly double[] m_StepTimes;

        public MethodScript(double[] stepTimes)
        {
            m_StepTimes = stepTimes ?? new double[0];
        }

        public RunTimeInfo GetRunTimeInfo() => new RunTimeInfo(new TimeTableRange(m_StepTimes.DefaultIfEmpty(0).Min(), m_StepTimes.DefaultIfEmpty(0).Max()));
    }

    public class RunTimeInfo
    {
        public RunTimeInfo(TimeTableRange range)
        {
            TimeTableRange = range;
        }

        public TimeTableRange TimeTableRange { get; }
    }

    /// <summary>From the first to the last step of a time table, in minutes.</summary>
    public class TimeTableRange
    {
        public TimeTableRange(double start, double end)
        {
            Start = start;
            End = end;
        }

        public double Start { get; }
        public double End { get; }
        public TimeSpan GetSpan() => TimeSpan.FromMinutes(End - Start);
    }

    /// <summary>The data items of the data vaults this process sees, found by URL.</summary>
    public class ItemCache
    {
        readonly List<IDataItem> m_Roots = new List<IDataItem>();

        public static ItemCache Current { get; } = new ItemCache();

        /// <summary>Makes an item and everything below it findable.</summary>
        public void Add(IDataItem root)
        {
            lock (m_Roots)
                if (!m_Roots.Contains(root))
                    m_Roots.Add(root);
        }

        public static bool TryGetItem<T>(Uri url, out T item) where T : class
        {
            item = null;
            if (url == null)
                return false;
            IDataItem[] roots;
            lock (Current.m_Roots)
                roots = Current.m_Roots.ToArray();
            item = roots.SelectMany(Walk).OfType<T>().FirstOrDefault(i => ((IDataItem)i).Url == url);
            return item != null;
        }

        static IEnumerable<IDataItem> Walk(IDataItem item) => new[] { item }.Concat(item.Children.SelectMany(Walk));
    }

    /// <summary>Keeps the items read within it cached; here the cache is always current.</summary>
    public sealed class CacheScope : IDisposable
    {
        public CacheScope(ItemCache cache)
        {
            Cache = cache;
        }

        public ItemCache Cache { get; }

        public void Dispose()
        {
        }
    }
}

namespace Mivotor.InstrumentServerInterfaces
{
    public enum AuditTrailMessageCategory { Information, Warning, Error, InjectionStarted, InjectionEnded }
}
