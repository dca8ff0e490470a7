/*
 * Wraps a batch report with its used channel, print settings and per-injection reports, which can
 * be found by report or by report id.
 */
namespace Brimerel.Luna.ReportProcessing.Interfaces.Chromeleon.Report
{
	using System.Collections.Generic;
	using Brimerel.Luna.ReportLayout.Interfaces.Model.BatchReportSettings;
	using Brimerel.Luna.ReportProcessing.Interfaces.Report;
	using Brimerel.Luna.ReportProcessing.Interfaces.Chromeleon.DataAccess;

	public interface IElectronicReport
	{
		IBatchReport BatchReport { get; }

		string UsedChannel { get; }

		IElectronicInjectionReport GetInjectionReport(IReport report);

		IElectronicInjectionReport GetInjectionReport(string reportId);

		IEnumerable<IElectronicInjectionReport> InjectionReports { get; }

		IPrintSettingsDetached PrintSettings { get; }

		/// <summary>
		/// Load takes and Save returns the whole report as a byte array; Save's option defaults to
		/// None.
		/// </summary>
		void Load(byte[] dataBytes);

		byte[] Save(BatchReportSaveOptions option = BatchReportSaveOptions.None);
	}
}
