/*
 * Shared base of components and peak groups: a name plus a channel string.
 */
namespace Brimerel.Luna.ReportProcessing.Interfaces.Chromeleon.DataAccess
{
	public interface IReportPeakIdentification
	{
		string Name { get; }

		string Channel { get; }
	}
}
