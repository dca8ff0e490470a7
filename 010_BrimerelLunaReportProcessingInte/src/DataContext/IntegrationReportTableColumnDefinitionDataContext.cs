/*
 * Holds, for one integration table column, its array of chromatogram references and whether its
 * formula depends on a peak; the instance context carries a single reference.
 */
namespace Brimerel.Luna.ReportProcessing.Interfaces.Chromeleon.DataContext;

using Brimerel.Luna.ReportProcessing.Interfaces.Chromeleon.DataAccess;

public class IntegrationReportTableColumnDefinitionDataContext
{
    public IntegrationReportTableColumnDefinitionDataContext(IReportChromatogramReference[] columnChromatograms, bool formulaDependsOnPeak)
    {
        ColumnChromatograms = columnChromatograms;
        FormulaDependsOnPeak = formulaDependsOnPeak;
    }

    public IReportChromatogramReference[] ColumnChromatograms { get; }

    public bool FormulaDependsOnPeak { get; }
}
