/*
 * Pairs an injection with its channels and a default sort position. The shorter constructors fill
 * in the injection's own Index, or a one-slot channel array when no channels are given.
 */
namespace Brimerel.Luna.ReportProcessing.Interfaces.Chromeleon.DataAccess;

using System.Collections.Generic;
using System.Linq;

public class ReportInjectionChannels
{
    public ReportInjectionChannels(IReportInjection injection)
        : this(injection, injection.Index)
    {
    }

    /// <summary>
    /// Without channels, the array holds one null element, so Channels is not empty here and
    /// ChannelNames yields a single null.
    /// </summary>
    public ReportInjectionChannels(IReportInjection injection, int index)
        : this(injection, new IReportChannel[1], index)
    {
    }

    public ReportInjectionChannels(IReportInjection injection, IEnumerable<IReportChannel> channels)
        : this(injection, channels, injection.Index)
    {
    }

    public ReportInjectionChannels(
        IReportInjection injection,
        IEnumerable<IReportChannel> channels,
        int index)
    {
        Injection = injection;
        Channels = channels;
        DefaultSortOrderIndex = index;
        IsMemberOfMainList = true;
    }

    public IReportInjection Injection { get; }

    public IEnumerable<IReportChannel> Channels { get; }

    public IEnumerable<string> ChannelNames => Channels.Select(c => c?.Name);

    public int DefaultSortOrderIndex { get; }

    public bool IsMemberOfMainList { get; private set; }

    /// <summary>
    /// Returns a copy flagged as outside the main list and leaves the original unchanged. The
    /// setter is private, and in this class only the constructor and this initializer assign it.
    /// </summary>
    public ReportInjectionChannels AsNotMemberOfMainList()
    {
        return new ReportInjectionChannels(Injection, Channels, DefaultSortOrderIndex)
            { IsMemberOfMainList = false };
    }
}
