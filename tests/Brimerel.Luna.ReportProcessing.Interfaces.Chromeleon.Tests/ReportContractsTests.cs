using System;
using System.Collections.Generic;
using System.Linq;
using Brimerel.Luna.ReportLayout.Interfaces.Chromeleon.Model.ReportTables;
using Brimerel.Luna.ReportLayout.Interfaces.Model.SheetObjects;
using Brimerel.Luna.ReportProcessing.Interfaces.Chromeleon.DataAccess;
using Brimerel.Luna.ReportProcessing.Interfaces.Chromeleon.DataContext;
using Brimerel.Luna.ReportProcessing.Interfaces.Chromeleon.RenderInfo;
using Brimerel.Luna.ReportProcessing.Interfaces.DataContext;
using Xunit;

public class ReportContractsTests
{
    /// <summary>
    /// Property-only implementations of the interfaces, enough to build the contexts under test.
    /// </summary>
    class Injection : IReportInjection
    {
        public string Id { get; set; }
        public int Index { get; set; }
        public string ParentId { get; set; }
        public string Name { get; set; }
        public ReportInjectionType InjectionType { get; set; }
    }
    class Channel : IReportChannel { public string Name { get; set; } }
    class Reference : IReportChromatogramReference { public IReportInjection Injection { get; set; } public IReportChannel Channel { get; set; } }
    class Sheet : ISheetObject { public string Extension { get; set; } }
    class Table : IChromeleonReportTable { public ISheetObject TableObject { get; set; } public string TableType { get; set; } }

    static readonly Injection Inj = new Injection { Id = "i1", Index = 3, Name = "Std 1", InjectionType = ReportInjectionType.Standard };

    [Fact]
    public void GroupsInjectionWithChannelsAndCopiesOutOfMainList()
    {
        var group = new ReportInjectionChannels(Inj, new IReportChannel[] { new Channel { Name = "UV_1" }, new Channel { Name = "UV_2" } });
        // The copy shares the same Channels instance and sort index; only IsMemberOfMainList
        // differs.
        var copy = group.AsNotMemberOfMainList();
        Assert.Equal(new[] { "UV_1", "UV_2" }, group.ChannelNames);
        Assert.Equal(3, group.DefaultSortOrderIndex);
        Assert.True(group.IsMemberOfMainList);
        Assert.False(copy.IsMemberOfMainList);
        Assert.Same(group.Channels, copy.Channels);
        Assert.Equal(3, copy.DefaultSortOrderIndex);
    }

    [Fact]
    public void GivenIndexWinsOverInjectionIndex()
    {
        // An explicit index overrides Injection.Index; without one, the injection's index 3 is
        // used.
        Assert.Equal(9, new ReportInjectionChannels(Inj, new IReportChannel[0], 9).DefaultSortOrderIndex);
        Assert.Equal(3, new ReportInjectionChannels(Inj).DefaultSortOrderIndex);
    }

    [Fact]
    public void InjectionOnlyGroupHoldsOneNullChannel()
    {
        // The injection-only constructor gives a one-element channel list that holds null, so
        // ChannelNames holds a single null.
        var group = new ReportInjectionChannels(Inj, 4);
        Assert.Equal(4, group.DefaultSortOrderIndex);
        Assert.Null(Assert.Single(group.Channels));
        Assert.Null(Assert.Single(group.ChannelNames));
    }

    [Fact]
    public void ChannelNamesFollowTheChannelList()
    {
        // The group keeps the caller's list rather than a snapshot, so a channel added later
        // appears in ChannelNames.
        var channels = new List<IReportChannel> { new Channel { Name = "A" } };
        var group = new ReportInjectionChannels(Inj, channels);
        channels.Add(new Channel { Name = "B" });
        Assert.Equal(new[] { "A", "B" }, group.ChannelNames);
    }

    [Fact]
    public void ColumnContextsKeepTheirChromatograms()
    {
        var reference = new Reference { Injection = Inj, Channel = new Channel { Name = "UV_1" } };
        var definition = new IntegrationReportTableColumnDefinitionDataContext(new IReportChromatogramReference[] { reference }, true);
        // An instance context holds one chromatogram reference taken from the definition; null is
        // accepted.
        var instance = new IntegrationReportTableColumnInstanceDataContext(definition.ColumnChromatograms[0], definition.FormulaDependsOnPeak);
        Assert.Same(reference, instance.ColumnChromatogram);
        Assert.True(instance.FormulaDependsOnPeak);
        Assert.Null(new IntegrationReportTableColumnInstanceDataContext(null, false).ColumnChromatogram);
    }

    [Fact]
    public void RenderInfoTakesExtensionAndTypeOfTheTable()
    {
        var columns = new[] { new ReportTableRenderInfo.ColumnRenderInfo { Formula = "peak.area", Channel = "UV_1" } };
        var contexts = new IReportDataContext[0];
        var info = new ReportTableRenderInfo(new Table { TableObject = new Sheet { Extension = ".itbl" }, TableType = "Integration" }, columns, contexts);
        Assert.Equal(".itbl", info.Extension);
        Assert.Equal("Integration", info.TableType);
        Assert.Same(columns, info.ColumnInfos);
        Assert.Same(contexts, info.Contexts);
    }

    [Fact]
    public void RenderInfoOfTableWithoutObjectThrows()
    {
        // The constructor reads TableObject.Extension without a guard, so a null table or a null
        // TableObject throws NullReferenceException.
        Assert.Throws<NullReferenceException>(() => new ReportTableRenderInfo(new Table { TableType = "Summary" }, null, null));
        Assert.Throws<NullReferenceException>(() => new ReportTableRenderInfo(null, null, null));
    }
}
