// Report layout model contracts (report definitions, sheet objects, report tables, report variables)
// that the Chromeleon processing contracts of this part take as parameters.
namespace Brimerel.Luna.ReportLayout.Interfaces.Extensions
{
    using System.Data;

    /// <summary>A data table handed from the data provider to a report table.</summary>
    public class ExtendedDataTable : DataTable
    {
    }
}

namespace Brimerel.Luna.ReportLayout.Interfaces.Model.SheetObjects
{
    /// <summary>An object placed on a report sheet; Extension names the kind of object.</summary>
    public interface ISheetObject
    {
        string Extension { get; }
    }

    public interface ITableColumnInstance
    {
    }
}

namespace Brimerel.Luna.ReportLayout.Interfaces.Model.BatchReportSettings
{
    public interface IPrintSettingsDetached
    {
    }
}

namespace Brimerel.Luna.ReportLayout.Interfaces.Chromeleon.Model
{
    public interface IChromeleonReportDefinition
    {
    }

    public interface IInjectionFilterSettings
    {
    }

    public interface IChromatogramSmartLinkSettings
    {
    }
}

namespace Brimerel.Luna.ReportLayout.Interfaces.Chromeleon.Model.BatchReportSetting.AutoRepeatArea
{
    public interface IAutoRepeatPeakSettings
    {
    }

    public interface IAutoRepeatComponentSettings
    {
    }
}

namespace Brimerel.Luna.ReportLayout.Interfaces.Chromeleon.Model.ReportVariables
{
    public interface IChromeleonReportVariable
    {
    }
}

namespace Brimerel.Luna.ReportLayout.Interfaces.Chromeleon.Model.ReportTables
{
    using Brimerel.Luna.ReportLayout.Interfaces.Model.SheetObjects;

    /// <summary>A report table: the sheet object that holds it and the kind of table.</summary>
    public interface IChromeleonReportTable
    {
        ISheetObject TableObject { get; }

        string TableType { get; }
    }
}

namespace Brimerel.Luna.ReportLayout.Interfaces.Chromeleon.Model.ReportTables.Summary
{
    public interface ISummaryReportTable : IChromeleonReportTable { }
}

namespace Brimerel.Luna.ReportLayout.Interfaces.Chromeleon.Model.ReportTables.Integration
{
    public interface IIntegrationReportTable : IChromeleonReportTable { }
}

namespace Brimerel.Luna.ReportLayout.Interfaces.Chromeleon.Model.ReportTables.Consolidated
{
    public interface IConsolidatedReportTable : IChromeleonReportTable { }
}

namespace Brimerel.Luna.ReportLayout.Interfaces.Chromeleon.Model.ReportTables.CalibrationHistory
{
    public interface ICalibrationHistoryReportTable : IChromeleonReportTable { }
}

namespace Brimerel.Luna.ReportLayout.Interfaces.Chromeleon.Model.ReportTables.PeakGroup
{
    public interface IPeakGroupReportTable : IChromeleonReportTable { }
}

namespace Brimerel.Luna.ReportLayout.Interfaces.Chromeleon.Model.ReportTables.Sst
{
    public interface ISstReportTableBase : IChromeleonReportTable { }

    public interface ISstReportTableProperties { }
}

namespace Brimerel.Luna.ReportLayout.Interfaces.Chromeleon.Model.ReportTables.DataAuditTrail
{
    public interface IDataAuditTrailReportTable : IChromeleonReportTable { }

    public interface IDataAuditTrailReportTableProperties { }
}

namespace Brimerel.Luna.ReportLayout.Interfaces.Chromeleon.Model.ReportTables.AuditTrail
{
    public interface IAuditTrailReportTableProperties { }
}
