/*
 * Declares a report channel, known to callers only by its name.
 */
namespace Brimerel.Luna.ReportProcessing.Interfaces.Chromeleon.DataAccess
{
	public interface IReportChannel
	{
		string Name { get; }
	}
}
