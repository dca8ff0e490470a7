/*
 * Adds Prepare, which takes the integration table layout, the report data context and row sorting
 * data; the peak group context mirrors it.
 */
namespace Brimerel.Luna.ReportProcessing.Interfaces.Chromeleon.DataContext;

using Brimerel.Luna.ReportLayout.Interfaces.Chromeleon.Model.ReportTables.Integration;
using Brimerel.Luna.ReportProcessing.Interfaces.Chromeleon.DataAccess;
using Brimerel.Luna.ReportProcessing.Interfaces.DataContext;

public interface IIntegrationReportTableDataContext : IIntegrationReportTableBaseDataContext
{
    void Prepare(IIntegrationReportTable reportTable, IChromeleonReportDataContext dataContext, IRowSortingData sortingData);
}
