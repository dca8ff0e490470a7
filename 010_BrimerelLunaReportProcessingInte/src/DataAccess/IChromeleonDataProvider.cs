/*
 * Declares the queries that fill a Chromeleon report: injections, channels, components, peaks and
 * peak groups, plus the data behind instrument method, audit trail, system suitability and data
 * audit trail tables. Most members take an IChromeleonReportDataContext first, which carries the
 * current sequence, injection, channel, component and peak. Injections, channels, components and
 * peaks each have a GetSorted member that reorders a given list by the formula in
 * invariantSortFormula. Each also has a void Set member that ties a chosen set to a linkSourceId.
 */
namespace Brimerel.Luna.ReportProcessing.Interfaces.Chromeleon.DataAccess
{
	using System;
	using System.Collections.Generic;
	using Brimerel.Luna.ReportLayout.Interfaces.Chromeleon.Model;
	using Brimerel.Luna.ReportLayout.Interfaces.Chromeleon.Model.BatchReportSetting.AutoRepeatArea;
	using Brimerel.Luna.ReportLayout.Interfaces.Extensions;
	using Brimerel.Luna.ReportLayout.Interfaces.Chromeleon.Model.ReportTables.AuditTrail;
	using Brimerel.Luna.ReportLayout.Interfaces.Chromeleon.Model.ReportTables.DataAuditTrail;
	using Brimerel.Luna.ReportLayout.Interfaces.Chromeleon.Model.ReportTables.Sst;
	using Brimerel.Luna.ReportProcessing.Interfaces.DataAccess;
	using Brimerel.Luna.ReportProcessing.Interfaces.DataContext;
	using Brimerel.Luna.ReportProcessing.Interfaces.Chromeleon.DataContext;

	public interface IChromeleonDataProvider : IDataProvider
    {
        #region Injections

        IEnumerable<IReportChannel> GetChannelsFromAllInjections(IChromeleonReportDataContext dataContext);

        IEnumerable<string> GetDetectorDevices(IChromeleonReportDataContext dataContext);

        /// <summary>
        /// Returns ReportInjectionChannels items, each an injection with its channels, for the
        /// given injection filter; smartLinkSettings defaults to null.
        /// </summary>
        IEnumerable<ReportInjectionChannels> GetInjectionChannels(IChromeleonReportDataContext dataContext, IInjectionFilterSettings injectionFilter, IChromatogramSmartLinkSettings smartLinkSettings = null);

        IEnumerable<IReportInjection> GetInjections(IChromeleonReportDataContext dataContext, IInjectionFilterSettings injectionFilter);

        /// <summary>
        /// The first and last injection lookups take only the context, with no filter.
        /// </summary>
        IReportInjection GetFirstInjection(IChromeleonReportDataContext dataContext);

        IReportInjection GetLastInjection(IChromeleonReportDataContext dataContext);

        bool IsLastInjectionInGroupOfStandards(IChromeleonReportDataContext dataContext);

        /// <summary>
        /// The ByComponent, ByPeak and ByChannel variants take the same injection filter plus one
        /// entity to narrow by.
        /// </summary>
        IEnumerable<IReportInjection> GetInjectionsByComponent(IChromeleonReportDataContext dataContext, IInjectionFilterSettings injectionFilter, IReportComponent component);

        IEnumerable<IReportInjection> GetInjectionsByPeak(IChromeleonReportDataContext dataContext, IInjectionFilterSettings injectionFilter, IReportPeak peak);

        IEnumerable<IReportInjection> GetInjectionsByChannel(IChromeleonReportDataContext dataContext, IInjectionFilterSettings injectionFilter, IReportChannel channel);

        IEnumerable<IReportInjection> GetSortedInjections(IChromeleonReportDataContext dataContext, IEnumerable<IReportInjection> injections, string invariantSortFormula);

        /// <summary>
        /// Injections are looked up by a string id, unlike peak groups, which use a Guid.
        /// </summary>
        IReportInjection GetInjectionById(IChromeleonReportDataContext dataContext, string id);

        /// <summary>
        /// Takes injections; the overload in the Channels region takes channels instead, with the
        /// same linkSourceId.
        /// </summary>
        void SetChromatogramOverlays(IChromeleonReportDataContext dataContext, IEnumerable<IReportInjection> injections, string linkSourceId);

        #endregion

        #region Channels

        IEnumerable<IReportChannel> GetEvaluationChannels(IChromeleonReportDataContext dataContext);

        /// <summary>
        /// detectors defaults to null and channelsOfSameDetector to false, so a call with just
        /// context and injections passes neither option.
        /// </summary>
        IEnumerable<IReportChannel> GetChannels(IChromeleonReportDataContext dataContext, IEnumerable<IReportInjection> injections, IEnumerable<string> detectors = null, bool channelsOfSameDetector = false);

        IEnumerable<IReportChannel> GetChannelsByComponent(IChromeleonReportDataContext dataContext, IReportComponent component);

        IEnumerable<IReportChannel> GetChannelsByPeak(IChromeleonReportDataContext dataContext, IReportPeak peak);

        IEnumerable<IReportChannel> GetSortedChannels(IChromeleonReportDataContext dataContext, IEnumerable<IReportChannel> channels, string invariantSortFormula);

        void SetChromatogramOverlays(IChromeleonReportDataContext dataContext, IEnumerable<IReportChannel> channels, string linkSourceId);

        IReportChannel GetChannelByName(IChromeleonReportDataContext dataContext, string name);

        #endregion

        #region Components

        IEnumerable<IReportComponent> GetComponents(IChromeleonReportDataContext dataContext);

        /// <summary>
        /// Unlike the overload above, this one narrows by injection, channel and auto-repeat
        /// settings and returns an IList, so callers can count and index the result.
        /// </summary>
        IList<IReportComponent> GetComponents(IChromeleonReportDataContext dataContext, IReportInjection injection, IReportChannel channel, IAutoRepeatComponentSettings autoRepeatComponentSettings);

        bool RequiresComponent(IChromeleonReportDataContext dataContext, string formula);

        IEnumerable<IReportComponent> GetSortedComponents(IChromeleonReportDataContext dataContext, IEnumerable<IReportComponent> components, string invariantSortFormula);

        /// <summary>
        /// Takes components; the overload in the Peaks region takes peaks, both with a
        /// linkSourceId.
        /// </summary>
        void SetMultiplePeakSelection(IChromeleonReportDataContext dataContext, IEnumerable<IReportComponent> components, string linkSourceId);

        #endregion

        #region Peaks

        /// <summary>
        /// Both peak queries take auto-repeat peak settings, while GetMultiplePeaks below takes
        /// smart link settings instead.
        /// </summary>
        IEnumerable<IReportPeak> GetPeaksForCurrentChromatogram(IChromeleonReportDataContext dataContext, IAutoRepeatPeakSettings autoRepeatPeakSettings);

        IEnumerable<IReportPeak> GetPeaksOfInjection(IChromeleonReportDataContext dataContext, IAutoRepeatPeakSettings autoRepeatPeakSettings);

        IEnumerable<IReportPeak> GetMultiplePeaks(IChromeleonReportDataContext dataContext, IChromatogramSmartLinkSettings smartLinkSettings);

        IEnumerable<IReportPeak> GetSortedPeaks(IChromeleonReportDataContext dataContext, IEnumerable<IReportPeak> peaks, string invariantSortFormula);

        void SetMultiplePeakSelection(IChromeleonReportDataContext dataContext, IEnumerable<IReportPeak> peaks, string linkSourceId);

        /// <summary>
        /// Takes an int, the same type as IReportPeak.Number.
        /// </summary>
        IReportPeak GetPeakByNumber(IChromeleonReportDataContext dataContext, int peakNumber);

        #endregion

        #region Other

        IReportPeakGroup GetPeakGroupById(IChromeleonReportDataContext dataContext, Guid id);

        #endregion

        #region Report tables

        /// <summary>
        /// The four instrument method tables and GetDetectionSettingsData take the base
        /// IReportDataContext, not the Chromeleon one, and return ExtendedDataTable.
        /// </summary>
        ExtendedDataTable GetInstrumentMethodScriptData(IReportDataContext dataContext);
        ExtendedDataTable GetInstrumentMethodOverviewData(IReportDataContext dataContext);
        ExtendedDataTable GetInstrumentMethodExtendedData(IReportDataContext dataContext);
        ExtendedDataTable GetInstrumentMethodSmartData(IReportDataContext dataContext);

        ExtendedDataTable GetAuditTrailData(IChromeleonReportDataContext dataContext, IAuditTrailReportTableProperties tableProperties);

        /// <summary>
        /// Both suitability queries take the same table settings; one returns the tests, the other
        /// a summary with the same item type.
        /// </summary>
        IEnumerable<IReportSystemSuitabilityTest> GetSystemSuitabilityTests(IChromeleonReportDataContext dataContext, ISstReportTableProperties settings);
        IEnumerable<IReportSystemSuitabilityTest> GetSystemSuitabilityTestsSummary(IChromeleonReportDataContext dataContext, ISstReportTableProperties settings);

        /////////////////////////////////////////////////////////DATA AUDIT TRAIL - START/////////////////////////////////////////////////////////
        ExtendedDataTable GetDetectionSettingsData(IReportDataContext dataContext);

        IEnumerable<IReportDataAuditTrailEntry> GetDataAuditTrailEntries(IChromeleonReportDataContext dataContext, IDataAuditTrailReportTableProperties settings);
        /// <summary>
        /// Takes an entry instead of a context, so details are read for each entry returned by
        /// GetDataAuditTrailEntries.
        /// </summary>
        IEnumerable<IReportDataAuditTrailDetail> GetDataAuditTrailDetails(IReportDataAuditTrailEntry dataAuditTrailEntry);

        /////////////////////////////////////////////////////////DATA AUDIT TRAIL - END/////////////////////////////////////////////////////////

        #endregion
    }
}
