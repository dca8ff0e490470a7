/*
 * Narrows a column definition to one chromatogram reference for a column instance and keeps the
 * peak dependence flag; the header and data cell factories take it.
 */
namespace Brimerel.Luna.ReportProcessing.Interfaces.Chromeleon.DataContext;

using Brimerel.Luna.ReportProcessing.Interfaces.Chromeleon.DataAccess;

public class IntegrationReportTableColumnInstanceDataContext
{
    public IntegrationReportTableColumnInstanceDataContext(IReportChromatogramReference columnChromatogram,
        bool formulaDependsOnPeak)
    {
        ColumnChromatogram = columnChromatogram;
        FormulaDependsOnPeak = formulaDependsOnPeak;
    }

    public IReportChromatogramReference ColumnChromatogram { get; }

    public bool FormulaDependsOnPeak { get; }
}
