/*
 * Declares a component as a peak identification with a string id and a nullable absolute retention
 * time.
 */
namespace Brimerel.Luna.ReportProcessing.Interfaces.Chromeleon.DataAccess
{
	public interface IReportComponent : IReportPeakIdentification
	{
		string Id { get;}

		double? AbsoluteRetentionTime { get; }
	}
}
