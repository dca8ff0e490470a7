/*
 * Declares audit trail entries, keyed by a long transaction number, and their details, keyed by a
 * string number.
 */
namespace Brimerel.Luna.ReportProcessing.Interfaces.Chromeleon.DataAccess;

public interface IReportDataAuditTrailDetail
{
    string Number { get; }

    bool Equals(IReportDataAuditTrailDetail other);
}

public interface IReportDataAuditTrailEntry
{
    long TransactionNumber { get; }

    bool Equals(IReportDataAuditTrailEntry other);
}
