/*
 * Pairs an injection with a channel to name one chromatogram.
 */
namespace Brimerel.Luna.ReportProcessing.Interfaces.Chromeleon.DataAccess;

public interface IReportChromatogramReference
{
    IReportInjection Injection { get; }

    IReportChannel Channel { get; }
}
