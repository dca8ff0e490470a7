// Example of part 010: reads injections, their channels and report tables from a text file, groups
// each injection with its channels for a report list, builds the integration table column contexts
// and the table render info, and prints what each gives back.
//   mono bin/ReportProcessingExample.exe 010_BrimerelLunaReportProcessingInte/example/sequence.txt
// Lines:  injection <id>|<name>|<type>|<index or empty>|<channel,channel or empty>
//         table <extension or empty>|<table type>|<formula@channel,formula@channel>
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Brimerel.Luna.ReportLayout.Interfaces.Chromeleon.Model.ReportTables;
using Brimerel.Luna.ReportLayout.Interfaces.Model.SheetObjects;
using Brimerel.Luna.ReportProcessing.Interfaces.Chromeleon.DataAccess;
using Brimerel.Luna.ReportProcessing.Interfaces.Chromeleon.DataContext;
using Brimerel.Luna.ReportProcessing.Interfaces.Chromeleon.RenderInfo;
using Brimerel.Luna.ReportProcessing.Interfaces.DataContext;

namespace ReportProcessingExample
{
    class Injection : IReportInjection
    {
        public string Id { get; set; }
        public int Index { get; set; }
        public string ParentId { get; set; }
        public string Name { get; set; }
        public ReportInjectionType InjectionType { get; set; }
    }

    class Channel : IReportChannel { public string Name { get; set; } }

    class ChromatogramReference : IReportChromatogramReference
    {
        public IReportInjection Injection { get; set; }
        public IReportChannel Channel { get; set; }
    }

    class SheetObject : ISheetObject { public string Extension { get; set; } }

    class Table : IChromeleonReportTable
    {
        public ISheetObject TableObject { get; set; }
        public string TableType { get; set; }
    }

    static class Program
    {
        static int Main(string[] args)
        {
            // Wrong usage returns 2. Otherwise the result is always 0, even when lines failed.
            if (args.Length != 1)
            {
                Console.Error.WriteLine("usage: ReportProcessingExample <sequence-file>");
                return 2;
            }
            var lists = new List<ReportInjectionChannels>();
            int lineNumber = 0;
            foreach (string line in File.ReadAllLines(args[0]))
            {
                lineNumber++;
                // A comment line must start with # in its very first column, since this test does
                // not trim.
                if (line.Trim().Length == 0 || line.StartsWith("#")) continue;
                // The kind ends at the first space. A line without a space throws here, before the
                // try, and ends the run.
                string kind = line.Substring(0, line.IndexOf(' '));
                string[] f = line.Substring(kind.Length + 1).Split('|');
                // A failing line is reported with its number and the rest of the file is still
                // read.
                try
                {
                    if (kind == "injection") lists.Add(Group(f, lineNumber));
                    else if (kind == "table") Render(f, lists);
                    else Console.WriteLine("line {0}: unknown line kind '{1}'", lineNumber, kind);
                }
                catch (Exception ex)
                {
                    Console.WriteLine("line {0}: {1}: {2}", lineNumber, ex.GetType().Name, ex.Message);
                }
            }
            return 0;
        }

        // Job 1: an injection with its channels, by whichever constructor the line's fields call for.
        static ReportInjectionChannels Group(string[] f, int lineNumber)
        {
            // Index is the file line number, so skipped lines leave gaps in the sort order.
            // Enum.Parse is case-sensitive and throws ArgumentException for an unknown type name.
            var injection = new Injection
            {
                Id = f[0], Name = f[1], ParentId = "sequence",
                InjectionType = (ReportInjectionType)Enum.Parse(typeof(ReportInjectionType), f[2]),
                Index = lineNumber
            };
            // An injection line needs all five fields, or the indexing throws. An empty channel
            // field gives null, which selects the constructors without channels.
            IReportChannel[] channels = f[4].Length == 0 ? null
                : f[4].Split(',').Select(n => (IReportChannel)new Channel { Name = n.Trim() }).ToArray();
            // Each combination of empty or filled index and channels picks its own constructor.
            ReportInjectionChannels group =
                f[3].Length == 0
                    ? (channels == null ? new ReportInjectionChannels(injection) : new ReportInjectionChannels(injection, channels))
                    : (channels == null ? new ReportInjectionChannels(injection, int.Parse(f[3]))
                                        : new ReportInjectionChannels(injection, channels, int.Parse(f[3])));
            // The copy is made only to print its main-list flag beside the original's.
            ReportInjectionChannels copy = group.AsNotMemberOfMainList();
            Console.WriteLine("injection {0} '{1}' ({2}): sort index {3}, main list {4}, copy main list {5}, {6} channel(s)",
                injection.Id, injection.Name, injection.InjectionType, group.DefaultSortOrderIndex,
                group.IsMemberOfMainList, copy.IsMemberOfMainList, group.Channels.Count());
            Console.WriteLine("  channel names: {0}", string.Join(", ", group.ChannelNames));
            return group;
        }

        // Jobs 2 and 3: the column contexts of an integration table over every chromatogram so far,
        // and the table's render info with its column infos.
        static void Render(string[] f, List<ReportInjectionChannels> lists)
        {
            // An empty extension gives a table without a sheet object.
            var table = new Table { TableObject = f[0].Length == 0 ? null : new SheetObject { Extension = f[0] }, TableType = f[1] };
            // A column without '@' gets a null channel. Channel names come from Split and are
            // never null, so such a column matches no chromatogram.
            var columns = f[2].Split(',').Select(c => c.Split('@'))
                .Select(p => new ReportTableRenderInfo.ColumnRenderInfo { Formula = p[0], Channel = p.Length > 1 ? p[1] : null })
                .ToArray();
            foreach (var column in columns)
            {
                // Only injections read above this table line are included. Later injection lines
                // do not reach this table.
                var chromatograms = lists
                    .SelectMany(l => l.Channels.Where(c => c != null && c.Name == column.Channel)
                        .Select(c => (IReportChromatogramReference)new ChromatogramReference { Injection = l.Injection, Channel = c }))
                    .ToArray();
                // The "peak." prefix is matched case-sensitively.
                bool perPeak = column.Formula.StartsWith("peak.");
                var definition = new IntegrationReportTableColumnDefinitionDataContext(chromatograms, perPeak);
                Console.WriteLine("column {0}@{1}: {2} chromatogram(s), depends on peak {3}",
                    column.Formula, column.Channel, definition.ColumnChromatograms.Length, definition.FormulaDependsOnPeak);
                foreach (var chromatogram in definition.ColumnChromatograms)
                {
                    var instance = new IntegrationReportTableColumnInstanceDataContext(chromatogram, definition.FormulaDependsOnPeak);
                    Console.WriteLine("  instance: {0}/{1}", instance.ColumnChromatogram.Injection.Name, instance.ColumnChromatogram.Channel.Name);
                }
            }
            // The render info gets no data contexts. Its printed values come from the table and
            // the columns alone.
            var renderInfo = new ReportTableRenderInfo(table, columns, new IReportDataContext[0]);
            Console.WriteLine("render info: extension {0}, table type {1}, columns {2}",
                renderInfo.Extension, renderInfo.TableType,
                string.Join(", ", renderInfo.ColumnInfos.Select(c => c.Formula + "@" + c.Channel)));
        }
    }
}
