/*
 * Carries a sort formula, a default sort formula, a DefaultSorting flag and a channel for ordering
 * rows.
 */
namespace Brimerel.Luna.ReportProcessing.Interfaces.Chromeleon.DataAccess;

public interface IRowSortingData
{
    bool DefaultSorting { get; }

    string SortFormula { get; }

    string DefaultSortFormula { get; }

    string SortChannel { get; }
}
