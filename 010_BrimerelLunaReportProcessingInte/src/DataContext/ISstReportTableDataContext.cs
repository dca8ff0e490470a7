/*
 * Builds SST table cell contexts, with a separate factory for header cells, and row contexts from
 * a sort formula string; IsCellValueChanged returns a bool for a given formula string.
 */
namespace Brimerel.Luna.ReportProcessing.Interfaces.Chromeleon.DataContext
{
	using Brimerel.Luna.ReportLayout.Interfaces.Model.SheetObjects;
	using Brimerel.Luna.ReportProcessing.Interfaces.DataContext;
	using Brimerel.Luna.ReportProcessing.Interfaces.Chromeleon.DataAccess;

	public interface ISstReportTableDataContext : IReportTableDataContext
	{
		IReportCellDataContext CreateCellContext(ITableColumnInstance colInstance, IChromeleonReportDataContext reportDataContext);
		IReportCellDataContext CreateCellContextForHeader(ITableColumnInstance colInstance, IChromeleonReportDataContext reportDataContext);
		IReportRowDataContext CreateRowContext(IChromeleonReportDataContext reportDataContext, string invariantSortFormula);
		bool IsCellValueChanged(string formula);
	}
}
