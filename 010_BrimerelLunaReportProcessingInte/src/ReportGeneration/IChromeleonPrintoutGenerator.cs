using System;
using System.IO;
using System.Threading;

using Brimerel.Luna.ReportLayout.Interfaces.Chromeleon.Model;
using Brimerel.Luna.ReportProcessing.Interfaces.Chromeleon.DataContext;
using Brimerel.Luna.ReportProcessing.Interfaces.DataContext;
using Brimerel.Luna.ReportProcessing.Interfaces.ReportGeneration.Options;
using Brimerel.Luna.ReportProcessing.Interfaces.RenderInfo;

namespace Brimerel.Luna.ReportProcessing.Interfaces.Chromeleon.ReportGeneration
{
    /// <summary>
    /// Interface to the printout generation process
    /// </summary>
    public interface IChromeleonPrintoutGenerator
    {
        /// <summary>
        /// Creates and sends a printout to the printer from the given report definition and the batch context
        /// </summary>
        /// <param name="reportDefinition">The report definition to populate</param>
        /// <param name="batchReportDataContext">The batch report data context which contains the context around the data to be injected into the report</param>
        /// <param name="options">The Printout options</param>
        /// <param name="progress">Progress status during the report generation process</param>
        /// <param name="cancellationToken">CancellationToken to support task canceling on UI</param>
        void CreatePrintout(IChromeleonReportDefinition reportDefinition,
                            IChromeleonBatchReportDataContext batchReportDataContext,
                            PrintoutOptions options,
                            IProgress<ReportProgressDataContext> progress = null,
                            CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Creates a PDF stream from the given report definition and the batch context
        /// </summary>
        /// <param name="reportDefinition">The report definition to populate</param>
        /// <param name="batchReportDataContext">The batch report data context which contains the context around the data to be injected into the report</param>
        /// <param name="options">The Printpreview options</param>
        /// <param name="progress">Progress status during the report generation process</param>
        /// <param name="cancellationToken">CancellationToken to support task canceling on UI</param>
        Stream CreatePdfPrintPreview(IChromeleonReportDefinition reportDefinition,
                                     IChromeleonBatchReportDataContext batchReportDataContext,
                                     PrintPreviewOptions options,
                                     IProgress<ReportProgressDataContext> progress = null,
                                     CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Gets the render information (e.g. printed) as computed for the provided report definition and batch report data context
        /// </summary>
        /// <param name="reportDefinition">The report definition to populate.</param>
        /// <param name="batchReportDataContext">The batch report data context which contains the context around the data to be injected into the report.</param>
        /// <param name="options">The printout options.</param>
        /// <returns>An array of ReportDefinitionRenderInfo which contains the render information for the requested report</returns>
        ReportDefinitionRenderInfo[] GetRenderInfo(IChromeleonReportDefinition reportDefinition,
                                                   IChromeleonBatchReportDataContext batchReportDataContext,
                                                   PrintoutOptions options,
                                                   RenderInfoOptions renderInfoOptions);

        /// <summary>
        /// Gets the render information (e.g. printed) as computed for the provided report
        /// </summary>
        /// <param name="reportDefinition">The report definition to populate.</param>
        /// <param name="reportDataContext">The report data context which contains the context around the data to be injected into the report.</param>
        /// <param name="options">The printout options.</param>
        /// <param name="renderInfoOptions">The render information options.</param>
        /// <returns>The ReportDefinitionRenderInfo which contains the render information for the requested report</returns>
        ReportDefinitionRenderInfo GetRenderInfo(IChromeleonReportDefinition reportDefinition,
                                                   IChromeleonReportDataContext reportDataContext,
                                                   PrintoutOptions options,
                                                   RenderInfoOptions renderInfoOptions);

        /// <summary>
        /// Gets the maximal progress value that will be reported by the IProgress progress parameter onto the 
        /// UI action when the report creation will be done using the provided report definition
        /// </summary>
        /// <param name="reportDefinition">The report definition to populate.</param>
        /// <param name="batchReportDataContext">The batch report data context which contains the context around the data to be injected into the report.</param>
        /// <param name="options">The printout options.</param>
        /// <returns>The maximum progress value that will be reported during the printout creation</returns>
        int ComputeMaxProgressValue(IChromeleonReportDefinition reportDefinition,
                                    IChromeleonBatchReportDataContext batchReportDataContext,
                                    PrintoutOptions options);

        /// <summary>
        /// Gets the maximal progress value that will be reported by the IProgress progress parameter onto the 
        /// UI action when the printout creation will be done using the provided report definition, including the pagination action
        /// </summary>
        /// <param name="reportDefinition">The report definition to populate.</param>
        /// <param name="renderInfoCollection">The corresponding pagination info for the given report definition.</param>
        /// <param name="options">The printout options.</param>
        /// <returns>The maximum progress value that will be reported during the printout creation including the pagination</returns>
        int ComputeMaxProgressValue(IChromeleonReportDefinition reportDefinition,
                                    ReportDefinitionRenderInfo[] renderInfoCollection,
                                    PrintoutOptions options);
    }
}
