// Base contracts of the report engine's processing side that the Chromeleon contracts of this part
// extend. Declared with the members the Chromeleon contracts hide, override or call.

namespace Brimerel.Luna.ReportProcessing.Interfaces.DataAccess
{
    using Brimerel.Luna.ReportProcessing.Interfaces.DataContext;

    public interface IDataProvider
    {
    }

    public interface IDataEnvironment
    {
        IReportDataContext CreateContext();

        IDataProvider DataProvider { get; }
    }
}

namespace Brimerel.Luna.ReportProcessing.Interfaces.DataContext
{
    public interface IReportDataContext
    {
        IReportDataContext Clone(bool usedForAutoRepeating = false);
    }

    public interface IBatchReportDataContext
    {
    }

    public interface IReportCellDataContext
    {
    }

    public interface IReportTableDataContext
    {
    }

    public interface IConsolidatedReportTableDataContext : IReportTableDataContext
    {
    }

    public interface IReportTableDataContextProvider
    {
    }

    public interface IReportVariableDataContext
    {
    }

    public interface IReportVariableDataContextProvider
    {
    }

    /// <summary>Progress reported while a report is generated.</summary>
    public class ReportProgressDataContext
    {
    }
}

namespace Brimerel.Luna.ReportProcessing.Interfaces.ReportGeneration
{
    /// <summary>One file report created by a file report generator.</summary>
    public class FileReportStreamInfo
    {
    }
}

namespace Brimerel.Luna.ReportProcessing.Interfaces.ReportGeneration.Options
{
    public class ReportCreationOptions
    {
    }

    public class PrintoutOptions : ReportCreationOptions
    {
    }

    public class PrintPreviewOptions : ReportCreationOptions
    {
    }

    public class FileReportCreationOptions : ReportCreationOptions
    {
    }

    public class RenderInfoOptions
    {
    }
}

namespace Brimerel.Luna.ReportProcessing.Interfaces.RenderInfo
{
    using Brimerel.Luna.ReportProcessing.Interfaces.DataContext;

    public class ReportDefinitionRenderInfo
    {
    }

    /// <summary>
    /// Render info of one sheet object: the object's extension, its table type and the data contexts
    /// it was rendered for.
    /// </summary>
    public class SheetObjectRenderInfo
    {
        public SheetObjectRenderInfo(string extension, string tableType, IReportDataContext[] contexts)
        {
            Extension = extension;
            TableType = tableType;
            Contexts = contexts;
        }

        public string Extension { get; }

        public string TableType { get; }

        public IReportDataContext[] Contexts { get; }
    }
}

namespace Brimerel.Luna.ReportProcessing.Interfaces.Report
{
    public interface IReport
    {
    }

    public interface IBatchReport
    {
    }

    public enum BatchReportSaveOptions
    {
        None
    }
}
