/*
 * One table row: its index, sort and default sort values, the injection, channel, peak, component
 * and peak group it refers to, and the peak and identification it sorts by.
 */
namespace Brimerel.Luna.ReportProcessing.Interfaces.Chromeleon.DataContext
{
	using Brimerel.Luna.ReportFormula;
	using Brimerel.Luna.ReportProcessing.Interfaces.Chromeleon.DataAccess;

	public interface IReportRowDataContext
	{
		ReportValue SortResult { get; }

		ReportValue DefaultSortResult { get; }

		int Index { get; }

		IReportChannel ReportChannel { get; }

		IReportInjection ReportInjection { get; }

		IReportPeak ReportPeak { get; }

		IReportComponent ReportComponent { get; }

		IReportPeakGroup ReportPeakGroup { get; }

		IReportPeak SortPeak { get; }

		IReportPeakIdentification SortPeakIdentification { get; }
	}
}
