/*
 * Render info for a Chromeleon report table. The base receives the table object's extension, the
 * table type and the data contexts, and this class adds a formula and channel for each column.
 */
namespace Brimerel.Luna.ReportProcessing.Interfaces.Chromeleon.RenderInfo;

using Brimerel.Luna.ReportLayout.Interfaces.Chromeleon.Model.ReportTables;
using Brimerel.Luna.ReportProcessing.Interfaces.DataContext;
using Brimerel.Luna.ReportProcessing.Interfaces.RenderInfo;

public class ReportTableRenderInfo : SheetObjectRenderInfo
{
    public ColumnRenderInfo[] ColumnInfos { get; }

    public ReportTableRenderInfo(IChromeleonReportTable reportTable, ColumnRenderInfo[] columnInfos, IReportDataContext[] contexts)
        : base(reportTable.TableObject.Extension, reportTable.TableType, contexts)
    {
        ColumnInfos = columnInfos;
    }

    /// <summary>
    /// Plain settable pair of column formula and channel.
    /// </summary>
    public class ColumnRenderInfo
    {
        public string Formula { get; set; }

        public string Channel { get; set; }
    }
}
