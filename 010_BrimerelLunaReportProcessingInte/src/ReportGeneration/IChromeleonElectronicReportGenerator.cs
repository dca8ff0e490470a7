using System;
using System.Threading;

using Brimerel.Luna.ReportLayout.Interfaces.Chromeleon.Model;
using Brimerel.Luna.ReportProcessing.Interfaces.Chromeleon.DataContext;
using Brimerel.Luna.ReportProcessing.Interfaces.Chromeleon.Report;
using Brimerel.Luna.ReportProcessing.Interfaces.DataContext;
using Brimerel.Luna.ReportProcessing.Interfaces.ReportGeneration.Options;
using Brimerel.Luna.ReportProcessing.Interfaces.RenderInfo;

namespace Brimerel.Luna.ReportProcessing.Interfaces.Chromeleon.ReportGeneration
{
    /// <summary>
    /// Interface to the report generation process
    /// </summary>
    public interface IChromeleonElectronicReportGenerator
    {
        /// <summary>
        /// Creates an ElectronicReport from the given report definition and the batch
        /// </summary>
        /// <param name="outputReport">The output report object</param>
        /// <param name="reportDefinition">The report definition to populate</param>
        /// <param name="batchReportDataContext">The batch report data context which contains the context around the data to be injected into the report</param>
        /// <param name="options">The report creation options</param>
        /// <param name="progress">Progress status during the report generation process</param>
        /// <param name="cancellationToken">CancellationToken to support task canceling on UI</param>
        /// <returns>Whether report creation process has been interrupted</returns>
        bool CreateElectronicReport(IElectronicReport outputReport,
                                    IChromeleonReportDefinition reportDefinition,
                                    IChromeleonBatchReportDataContext batchReportDataContext,
                                    ReportCreationOptions options = null,
                                    IProgress<ReportProgressDataContext> progress = null,
                                    CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Creates an ElectronicReport and Printout from the given report definition and the batch context
        /// </summary>
        /// <param name="outputReport">The output report object</param>
        /// <param name="reportDefinition">The report definition to populate</param>
        /// <param name="batchReportDataContext">The batch report data context which contains the context around the data to be injected into the report</param>
        /// <param name="options">The printout options</param>
        /// <param name="progress">Progress status during the report generation process</param>
        /// <param name="cancellationToken">CancellationToken to support task canceling on UI</param>
        /// <returns>Whether report creation process has been interrupted</returns>
        bool CreateElectronicReportAndPrintout(IElectronicReport outputReport,
                                                IChromeleonReportDefinition reportDefinition,
                                                IChromeleonBatchReportDataContext batchReportDataContext,
                                                PrintoutOptions options,
                                                IProgress<ReportProgressDataContext> progress = null,
                                                CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Creates a pdf of the given Report Definition, Data Context and Pagination.
        /// </summary>
        /// <param name="outputReport">The output report object</param>
        /// <param name="reportDefinition">The report definition</param>
        /// <param name="batchReportDataContext">The batch report data context which contains the context around the data to be injected into the report</param>
        /// <param name="options">The printpreview options</param>
        /// <param name="progress">Progress status during the report generation process</param>
        /// <param name="cancellationToken">CancellationToken to support task canceling on UI</param>
        /// <returns>A pdf (in a byte array) of the configured Report</returns>
        byte[] CreatePrintPreview(IElectronicReport outputReport,
                                  IChromeleonReportDefinition reportDefinition,
                                  IChromeleonBatchReportDataContext batchReportDataContext,
                                  PrintPreviewOptions options,
                                  IProgress<ReportProgressDataContext> progress = null,
                                  CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Gets the render information (e.g. printed) as computed for the provided report definition and batch report data context
        /// </summary>
        /// <param name="reportDefinition">The report definition to populate.</param>
        /// <param name="batchReportDataContext">The batch report data context which contains the context around the data to be injected into the report.</param>
        /// <param name="options">The report creation options.</param>
        /// <returns>An array of ReportDefinitionRenderInfo which contains the render information for the requested report</returns>
        ReportDefinitionRenderInfo[] GetRenderInfo(IChromeleonReportDefinition reportDefinition,
                                                   IChromeleonBatchReportDataContext batchReportDataContext,
                                                   ReportCreationOptions options,
                                                   RenderInfoOptions renderInfoOptions);

        /// <summary>
        /// Gets the render information (e.g. printed) as computed for the provided report
        /// </summary>
        /// <param name="reportDefinition">The report definition to populate.</param>
        /// <param name="reportDataContext">The report data context which contains the context around the data to be injected into the report.</param>
        /// <param name="options">The report creation options.</param>
        /// <returns>The ReportDefinitionRenderInfo which contains the render information for the requested report</returns>
        ReportDefinitionRenderInfo GetRenderInfo(IChromeleonReportDefinition reportDefinition,
                                                   IChromeleonReportDataContext reportDataContext,
                                                   ReportCreationOptions options,
                                                   RenderInfoOptions renderInfoOptions);

        /// <summary>
        /// Gets the maximal progress value that will be reported by the IProgress progress parameter onto the 
        /// UI action when the report creation will be done using the provided report definition
        /// </summary>
        /// <param name="reportDefinition">The report definition to populate.</param>
        /// <param name="batchReportDataContext">The batch report data context which contains the context around the data to be injected into the report.</param>
        /// <param name="options">The report creation options.</param>
        /// <param name="reportWithPrintout">Indicates whether the printout will be done or not</param>
        /// <returns>The maximum progress value that will be reported during the report creation</returns>
        int ComputeMaxProgressValue(IChromeleonReportDefinition reportDefinition,
                                    IChromeleonBatchReportDataContext batchReportDataContext,
                                    ReportCreationOptions options,
                                    bool reportWithPrintout);

        /// <summary>
        /// Gets the maximal progress value that will be reported by the IProgress progress parameter onto the 
        /// UI action when the report creation will be done using the provided report definition, including the pagination action
        /// </summary>
        /// <param name="reportDefinition">The report definition to populate.</param>
        /// <param name="renderInfoCollection">The corresponding pagination info for the given report definition.</param>
        /// <param name="options">The report creation options.</param>
        /// <param name="reportWithPrintout">Indicates whether the printout will be done or not</param>
        /// <returns>The maximum progress value that will be reported during the report creation including the pagination</returns>
        int ComputeMaxProgressValue(IChromeleonReportDefinition reportDefinition,
                                            ReportDefinitionRenderInfo[] renderInfoCollection,
                                            ReportCreationOptions options,
                                            bool reportWithPrintout);
    }
}
