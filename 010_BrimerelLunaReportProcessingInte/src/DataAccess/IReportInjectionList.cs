/*
 * Declares a named sequence whose injections are read by count and by index.
 */
namespace Brimerel.Luna.ReportProcessing.Interfaces.Chromeleon.DataAccess
{
	public interface IReportInjectionList
	{
		string Id { get; }

		string Name { get; }

		int InjectionCount { get; }

		IReportInjection GetInjectionByIndex(int index);
	}
}
