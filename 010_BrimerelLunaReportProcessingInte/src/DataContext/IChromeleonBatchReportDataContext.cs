/*
 * A batch context that can be enumerated as report data contexts and names one channel.
 */
namespace Brimerel.Luna.ReportProcessing.Interfaces.Chromeleon.DataContext;

using System.Collections.Generic;
using Brimerel.Luna.ReportProcessing.Interfaces.DataContext;

public interface IChromeleonBatchReportDataContext : IBatchReportDataContext, IEnumerable<IReportDataContext>
{
    string Channel { get; }
}
