/*
 * Adds to the general variable context provider an overload that builds a variable context from a
 * Chromeleon report variable and the Chromeleon report data context.
 */
namespace Brimerel.Luna.ReportProcessing.Interfaces.Chromeleon.DataContext
{
	using Brimerel.Luna.ReportLayout.Interfaces.Chromeleon.Model.ReportVariables;
	using Brimerel.Luna.ReportProcessing.Interfaces.DataContext;

	public interface IChromeleonReportVariableDataContextProvider : IReportVariableDataContextProvider
	{
		IReportVariableDataContext CreateReportVariableDataContext(IChromeleonReportVariable reportVariable, IChromeleonReportDataContext reportDataContext);
	}
}
