/*
 * Declares a peak group as a peak identification with a Guid id, start and end time, and typed
 * equality.
 */
namespace Brimerel.Luna.ReportProcessing.Interfaces.Chromeleon.DataAccess;

using System;

public interface IReportPeakGroup : IReportPeakIdentification
{
    Guid Id { get; }

    bool Equals(IReportPeakGroup other);

    double StartTime { get; }

    double EndTime { get; }
}
