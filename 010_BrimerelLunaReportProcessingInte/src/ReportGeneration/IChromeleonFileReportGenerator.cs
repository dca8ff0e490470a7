using System;
using System.Threading;

using Brimerel.Luna.ReportLayout.Interfaces.Chromeleon.Model;
using Brimerel.Luna.ReportProcessing.Interfaces.Chromeleon.DataContext;
using Brimerel.Luna.ReportProcessing.Interfaces.DataContext;
using Brimerel.Luna.ReportProcessing.Interfaces.ReportGeneration;
using Brimerel.Luna.ReportProcessing.Interfaces.ReportGeneration.Options;
using Brimerel.Luna.ReportProcessing.Interfaces.RenderInfo;

namespace Brimerel.Luna.ReportProcessing.Interfaces.Chromeleon.ReportGeneration
{
    /// <summary>
    /// Interface to the file report generation process. Every member takes
    /// FileReportCreationOptions, and the progress-maximum overloads take no printout flag, unlike
    /// the electronic report and printout generators. CreateAndGetFileReports hands the results
    /// back as an array of FileReportStreamInfo, while CreateFileReports returns nothing.
    /// GetRenderInfo yields one entry per report for a batch context and a single entry for one
    /// report data context. The ComputeMaxProgressValue overload taking a render info array
    /// includes the pagination step, so a caller that already has GetRenderInfo output can size a
    /// progress bar from it. Keep each ComputeMaxProgressValue result in step with the progress
    /// values reported for the same definition and options, since it is meant as the upper bound of
    /// the progress reported onto the UI. Progress and cancellation are optional: a null progress
    /// is the default, and the default CancellationToken can never be cancelled.
    /// </summary>
    public interface IChromeleonFileReportGenerator
    {
        /// <summary>
        /// Creates set of FileReportStreamInfo from the given report definition and the batch context
        /// </summary>
        /// <param name="reportDefinition">The report definition to populate</param>
        /// <param name="batchReportDataContext">The batch report data context which contains the context around the data to be injected into the report</param>
        /// <param name="options">The FileReport options</param>
        /// <param name="progress">Progress status during the report generation process</param>
        /// <param name="cancellationToken">CancellationToken to support task canceling on UI</param>
        /// <returns>Set of FileReportStreamInfo</returns>
        FileReportStreamInfo[] CreateAndGetFileReports(IChromeleonReportDefinition reportDefinition,
                                                       IChromeleonBatchReportDataContext batchReportDataContext,
                                                       FileReportCreationOptions options,
                                                       IProgress<ReportProgressDataContext> progress = null,
                                                       CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Creates set of FileReports from the given report definition and the batch context
        /// </summary>
        /// <param name="reportDefinition">The report definition to populate</param>
        /// <param name="batchReportDataContext">The batch report data context which contains the context around the data to be injected into the report</param>
        /// <param name="options">The FileReport options</param>
        /// <param name="progress">Progress status during the report generation process</param>
        /// <param name="cancellationToken">CancellationToken to support task canceling on UI</param>
        void CreateFileReports(IChromeleonReportDefinition reportDefinition,
                               IChromeleonBatchReportDataContext batchReportDataContext,
                               FileReportCreationOptions options,
                               IProgress<ReportProgressDataContext> progress = null,
                               CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Gets the render information (e.g. printed) as computed for the provided report definition and batch report data context
        /// </summary>
        /// <param name="reportDefinition">The report definition to populate.</param>
        /// <param name="batchReportDataContext">The batch report data context which contains the context around the data to be injected into the report.</param>
        /// <param name="options">The FileReport options.</param>
        /// <param name="renderInfoOptions">The render information options.</param>
        /// <returns>An array of ReportDefinitionRenderInfo which contains the render information for the requested report</returns>
        ReportDefinitionRenderInfo[] GetRenderInfo(IChromeleonReportDefinition reportDefinition,
                                                   IChromeleonBatchReportDataContext batchReportDataContext,
                                                   FileReportCreationOptions options,
                                                   RenderInfoOptions renderInfoOptions);

        /// <summary>
        /// Gets the render information (e.g. printed) as computed for the provided report
        /// </summary>
        /// <param name="reportDefinition">The report definition to populate.</param>
        /// <param name="reportDataContext">The report data context which contains the context around the data to be injected into the report.</param>
        /// <param name="options">The FileReport options.</param>
        /// <param name="renderInfoOptions">The render information options.</param>
        /// <returns>The ReportDefinitionRenderInfo which contains the render information for the requested report</returns>
        ReportDefinitionRenderInfo GetRenderInfo(IChromeleonReportDefinition reportDefinition,
                                                   IChromeleonReportDataContext reportDataContext,
                                                   FileReportCreationOptions options,
                                                   RenderInfoOptions renderInfoOptions);

        /// <summary>
        /// Gets the maximal progress value that will be reported by the IProgress progress parameter onto the 
        /// UI action when the file report creation will be done using the provided report definition
        /// </summary>
        /// <param name="reportDefinition">The report definition to populate.</param>
        /// <param name="batchReportDataContext">The batch report data context which contains the context around the data to be injected into the report.</param>
        /// <param name="options">The FileReport options.</param>
        /// <returns>The maximum progress value that will be reported during the file report creation</returns>
        int ComputeMaxProgressValue(IChromeleonReportDefinition reportDefinition,
                                    IChromeleonBatchReportDataContext batchReportDataContext,
                                    FileReportCreationOptions options);

        /// <summary>
        /// Gets the maximal progress value that will be reported by the IProgress progress parameter onto the 
        /// UI action when the file report creation will be done using the provided report definition, including the pagination action
        /// </summary>
        /// <param name="reportDefinition">The report definition to populate.</param>
        /// <param name="renderInfoCollection">The corresponding pagination info for the given report definition.</param>
        /// <param name="options">The FileReport options.</param>
        /// <returns>The maximum progress value that will be reported during the file report creation including the pagination</returns>
        int ComputeMaxProgressValue(IChromeleonReportDefinition reportDefinition,
                                            ReportDefinitionRenderInfo[] renderInfoCollection,
                                            FileReportCreationOptions options);
    }
}
