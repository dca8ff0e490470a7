/*
 * Declares a peak by name, number, apex X value and assigned component, with typed equality.
 */
namespace Brimerel.Luna.ReportProcessing.Interfaces.Chromeleon.DataAccess
{
	public interface IReportPeak
	{
		string Name { get; }

		int Number { get; }

		IReportComponent AssignedComponent { get; }

		double ApexPointX { get; }

		bool Equals(IReportPeak other);
	}
}
