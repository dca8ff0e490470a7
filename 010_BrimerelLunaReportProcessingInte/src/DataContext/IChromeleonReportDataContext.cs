/*
 * Carries the current selection used when evaluating a report: sequence, injection, channel,
 * component, peak, peak group, suitability test, and audit trail entry and detail, all settable.
 */
namespace Brimerel.Luna.ReportProcessing.Interfaces.Chromeleon.DataContext
{
	using Brimerel.Luna.ReportProcessing.Interfaces.DataContext;
	using Brimerel.Luna.ReportProcessing.Interfaces.Chromeleon.DataAccess;

	public interface IChromeleonReportDataContext : IReportDataContext
	{
		IReportInjectionList ReportSequence { get; set; }

		IReportInjection ReportInjection { get; set; }

		IReportChannel ReportChannel { get; set; }

		IReportComponent ReportComponent { get; set; }

		IReportPeak ReportPeak { get; set; }

		IReportPeakGroup ReportPeakGroup { get; set; }

		IReportSystemSuitabilityTest ReportSystemSuitabilityTest { get; set; }

		/// <summary>
		/// Hides the base Clone to return the Chromeleon type; usedForAutoRepeating defaults to
		/// false.
		/// </summary>
		new IChromeleonReportDataContext Clone(bool usedForAutoRepeating = false);

		/////////////////////////////////////////////////////////START - DATA AUDIT TRAIL/////////////////////////////////////////////////////////
		IReportDataAuditTrailEntry ReportDataAuditTrailEntry { get; set; }
		/// <summary>
		/// Set alongside the entry, whose details come from GetDataAuditTrailDetails.
		/// </summary>
		IReportDataAuditTrailDetail ReportDataAuditTrailDetail { get; set; }
		/////////////////////////////////////////////////////////END - DATA AUDIT TRAIL/////////////////////////////////////////////////////////
	}
}
