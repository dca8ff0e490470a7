/*
 * Same shape as the integration table context, but Prepare takes a peak group table layout; both
 * share the base's Rows, Columns and cell factories.
 */
namespace Brimerel.Luna.ReportProcessing.Interfaces.Chromeleon.DataContext;

using Brimerel.Luna.ReportLayout.Interfaces.Chromeleon.Model.ReportTables.PeakGroup;
using Brimerel.Luna.ReportProcessing.Interfaces.Chromeleon.DataAccess;
using Brimerel.Luna.ReportProcessing.Interfaces.DataContext;

public interface IPeakGroupReportTableDataContext : IIntegrationReportTableBaseDataContext
{
    void Prepare(IPeakGroupReportTable reportTable, IChromeleonReportDataContext dataContext, IRowSortingData sortingData);
}
