/*
 * Shared contract for integration and peak group tables: an array of row contexts and a map of
 * column definitions. It also has factories that build header cells from a column instance and
 * data cells from a column instance plus a row.
 */
namespace Brimerel.Luna.ReportProcessing.Interfaces.Chromeleon.DataContext;

using System;
using System.Collections.Generic;
using Brimerel.Luna.ReportLayout.Interfaces.Model.SheetObjects;
using Brimerel.Luna.ReportProcessing.Interfaces.DataContext;

public interface IIntegrationReportTableBaseDataContext : IReportTableDataContext
{
    IIntegrationReportTableCellDataContext CreateHeaderCellContext(
        ITableColumnInstance colInstance,
        IntegrationReportTableColumnInstanceDataContext columnDataContext);

    IIntegrationReportTableCellDataContext CreateDataCellContext(
        ITableColumnInstance colInstance,
        IReportRowDataContext rowContext,
        IntegrationReportTableColumnInstanceDataContext columnDataContext);

    IReportRowDataContext[] Rows { get; }
     
    /// <summary>
    /// Keyed by Guid; each definition holds its column's chromatogram references and peak
    /// dependence flag.
    /// </summary>
    Dictionary<Guid, IntegrationReportTableColumnDefinitionDataContext> Columns { get; }
}
