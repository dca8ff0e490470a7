/*
 * Summary table context: builds cell contexts from a column instance and row contexts from the
 * report data context plus row sorting data, the same pair as calibration history.
 */
namespace Brimerel.Luna.ReportProcessing.Interfaces.Chromeleon.DataContext
{
	using Brimerel.Luna.ReportLayout.Interfaces.Model.SheetObjects;
	using Brimerel.Luna.ReportProcessing.Interfaces.DataContext;
	using Brimerel.Luna.ReportProcessing.Interfaces.Chromeleon.DataAccess;

	public interface ISummaryReportTableDataContext : IReportTableDataContext
	{
		IReportCellDataContext CreateCellContext(ITableColumnInstance colInstance, IChromeleonReportDataContext reportDataContext);
		IReportRowDataContext CreateRowContext(IChromeleonReportDataContext reportDataContext, IRowSortingData sortingData);
	}
}
