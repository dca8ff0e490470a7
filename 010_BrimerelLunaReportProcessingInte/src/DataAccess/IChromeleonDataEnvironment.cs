/*
 * Declares a data environment that holds the sequence and a current injection, channel, component,
 * peak and peak group, each changed through its own Select method.
 */
namespace Brimerel.Luna.ReportProcessing.Interfaces.Chromeleon.DataAccess
{
	using Brimerel.Luna.ReportProcessing.Interfaces.DataAccess;
	using Brimerel.Luna.ReportProcessing.Interfaces.DataContext;
	using Brimerel.Luna.ReportProcessing.Interfaces.Chromeleon.DataContext;

	public interface IChromeleonDataEnvironment : IDataEnvironment
	{
		IReportInjectionList Sequence { get; }
		IReportInjection CurrentInjection { get; }

		IReportChannel CurrentChannel { get; }

		IReportComponent CurrentComponent { get; }

		IReportPeak CurrentPeak { get; }

		IReportPeakGroup CurrentPeakGroup { get; }

		void SelectInjection(IReportInjection injection);

		void SelectChannel(IReportChannel channel);

		void SelectComponent(IReportComponent component);

		void SelectPeak(IReportPeak peak);

		void SelectPeakGroup(IReportPeakGroup peakGroup);

		void Change(IChromeleonReportDataContext dataContext);

		/// <summary>
		/// The new members hide the base CreateContext and DataProvider and return Chromeleon
		/// types, so callers need no cast.
		/// </summary>
		new IChromeleonReportDataContext CreateContext();

		new IChromeleonDataProvider DataProvider { get; }
	}
}
