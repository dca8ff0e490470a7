/*
 * Lists the injection types and declares an injection by id, position index, parent id, name and
 * type.
 */
namespace Brimerel.Luna.ReportProcessing.Interfaces.Chromeleon.DataAccess
{
	public enum ReportInjectionType
	{
		Blank,
		Matrix,
		Spiked,
		Standard,
		Unknown,
		Unspiked,
		Validation
	}

	public interface IReportInjection
	{
		string Id { get; }

		int Index { get; }

		string ParentId { get; }

		string Name { get; }

		ReportInjectionType InjectionType { get; }
	}
}
