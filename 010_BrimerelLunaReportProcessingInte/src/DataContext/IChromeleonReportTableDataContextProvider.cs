/*
 * Factory for Chromeleon table contexts. Each method takes a table layout of one kind and the
 * report data context, and returns the context type for that table. Integration and peak group
 * tables get contexts built on IIntegrationReportTableBaseDataContext. The summary, calibration
 * history, SST and data audit trail contexts expose their own CreateCellContext and
 * CreateRowContext.
 */
namespace Brimerel.Luna.ReportProcessing.Interfaces.Chromeleon.DataContext
{
	using Brimerel.Luna.ReportLayout.Interfaces.Chromeleon.Model.ReportTables.CalibrationHistory;
	using Brimerel.Luna.ReportLayout.Interfaces.Chromeleon.Model.ReportTables.Consolidated;
	using Brimerel.Luna.ReportLayout.Interfaces.Chromeleon.Model.ReportTables.DataAuditTrail;
	using Brimerel.Luna.ReportLayout.Interfaces.Chromeleon.Model.ReportTables.Integration;
	using Brimerel.Luna.ReportLayout.Interfaces.Chromeleon.Model.ReportTables.PeakGroup;
	using Brimerel.Luna.ReportLayout.Interfaces.Chromeleon.Model.ReportTables.Sst;
	using Brimerel.Luna.ReportLayout.Interfaces.Chromeleon.Model.ReportTables.Summary;
	using Brimerel.Luna.ReportProcessing.Interfaces.DataContext;

	public interface IChromeleonReportTableDataContextProvider : IReportTableDataContextProvider
	{
		/// <summary>
		/// Summary and calibration history row contexts take IRowSortingData, while SST and data
		/// audit trail row contexts take a bare sort formula string.
		/// </summary>
		ISummaryReportTableDataContext CreateSummaryReportTableDataContext(ISummaryReportTable reportTable, IChromeleonReportDataContext reportDataContext);
		IIntegrationReportTableDataContext CreateIntegrationReportTableDataContext(IIntegrationReportTable reportTable, IChromeleonReportDataContext reportDataContext);
		IConsolidatedReportTableDataContext CreateConsolidatedReportTableDataContext(IConsolidatedReportTable reportTable, IChromeleonReportDataContext reportDataContext);
		ICalibrationHistoryReportTableDataContext CreateCalibrationHistoryReportTableDataContext(ICalibrationHistoryReportTable reportTable, IChromeleonReportDataContext reportDataContext);
		IPeakGroupReportTableDataContext CreatePeakGroupReportTableDataContext(IPeakGroupReportTable reportTable, IChromeleonReportDataContext reportDataContext);
		/// <summary>
		/// Takes ISstReportTableBase, so this one method serves any SST table type deriving from
		/// that base.
		/// </summary>
		ISstReportTableDataContext CreateSstReportTableDataContext(ISstReportTableBase reportTable, IChromeleonReportDataContext reportDataContext);
		IDataAuditTrailReportTableDataContext CreateDataAuditTrailReportTableDataContext(IDataAuditTrailReportTable reportTable, IChromeleonReportDataContext reportDataContext);
	}
}
