/*
 * Pairs one report with an injection type, as listed by the electronic report.
 */
namespace Brimerel.Luna.ReportProcessing.Interfaces.Chromeleon.Report
{
	using Brimerel.Luna.ReportProcessing.Interfaces.Report;
	using Brimerel.Luna.ReportProcessing.Interfaces.Chromeleon.DataAccess;

	public interface IElectronicInjectionReport
	{
		ReportInjectionType InjectionType { get; }

		IReport Report { get; }
	}
}
