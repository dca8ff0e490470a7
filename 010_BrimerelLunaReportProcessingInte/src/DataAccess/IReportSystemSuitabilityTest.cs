/*
 * Declares a system suitability test by name and Guid id, with typed equality.
 */
namespace Brimerel.Luna.ReportProcessing.Interfaces.Chromeleon.DataAccess
{
	using System;

	public interface IReportSystemSuitabilityTest
	{
		string Name { get; }

		Guid Id { get; }

		bool Equals(IReportSystemSuitabilityTest other);
	}
}
