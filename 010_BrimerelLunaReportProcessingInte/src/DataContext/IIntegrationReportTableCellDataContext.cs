/*
 * A cell context that adds a HideReportValue flag to the base cell context.
 */
namespace Brimerel.Luna.ReportProcessing.Interfaces.Chromeleon.DataContext;

using Brimerel.Luna.ReportProcessing.Interfaces.DataContext;

public interface IIntegrationReportTableCellDataContext : IReportCellDataContext
{
    bool HideReportValue { get; }
}
