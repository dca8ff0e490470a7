/*
 * Builds the list of signal descriptions for one injection. It looks the injection up by Url in
 * the item cache and adds a TIC diagnostics entry when the instrument has both a RawFilePath
 * symbol and a TIC online extract. It then adds one entry per injection signal. The instrument
 * passed to the constructor supplies the symbol table and the online extracts. The constructor
 * subscribes to OnlineExtracts changes, and CmInjection.Dispose removes that subscription.
 */
using System.Collections.Generic;
using System.Linq;
using Mivotor.Chromeleon.Common.DataTypes;
using Mivotor.Chromeleon.Common.Symbols.Helper;
using Mivotor.Chromeleon.Common.Symbols.Interfaces;
using Mivotor.Chromeleon.Common.Symbols.Xml;
using Mivotor.Chromeleon.Data;
using Mivotor.Chromeleon.Instruments.Client;
using log4net;
using Brimerel.Chromeleon.Ardia.InstrumentAccess.Connector.Interfaces;

namespace Brimerel.Chromeleon.Ardia.InstrumentAccess.Connector.Implementations
{
    /// <summary>
    /// Class CmInjection. This class represents an injection.
    /// </summary>
    internal partial class CmInjection : ICmInjection
    {
        private readonly IInstrument m_Instrument;

        internal CmInjection(IInstrument instrument)
        {
            m_Instrument = instrument;
            m_Instrument.OnlineExtracts.PropertyChanged += OnlineExtractsOnPropertyChanged;
        }

        /// <inheritdoc />
        public IList<ICmSignalInfo> GetSignalInfo()
        {
            // Without a Url nothing can be looked up, so the error is logged and null is returned.
            if (Url == null)
            {
                m_Log.Error("URL for the injection is null. Provide a value for the URL property.");
                return null;
            }

            try
            {
                var signalInfoList = new List<ICmSignalInfo>();

                using (var cacheScope = new CacheScope(ItemCache.Current))
                {
                    // An unknown Url returns null with a warning rather than an exception.
                    if (!ItemCache.TryGetItem<IInjection>(Url, out var injection))
                    {
                        m_Log.Warn($"No injection with the URL {Url} was found.");
                        return null;
                    }

                    var preferredChannelName = injection.Sequence.PreferredChannel;

                    // Flattens the device tree so that every device is checked for the RawFilePath
                    // child and for the signal channels.
                    var deviceList = DeviceHelper.GetAllSubDevicesRecursive(m_Instrument.SymbolTable).ToList();
                    var hasRawFilePath = deviceList.Any(d => d.Child("RawFilePath") != null);

                    var ticDiagnosticsChannel = "TIC";
                    // SingleOrDefault throws if more than one extract is named TIC in any case;
                    // that exception is logged and rethrown below.
                    var diagnostics = m_Instrument.OnlineExtracts.SingleOrDefault(o => o.Name.Equals(ticDiagnosticsChannel, System.StringComparison.OrdinalIgnoreCase));
                    // If we have a raw file then get the TIC diagnostics channel
                    if (hasRawFilePath && diagnostics != null)
                    {
                        // The TIC entry has fixed Y limits and an X range from 0 to MethodRunTime,
                        // or 0 when that is unknown. It is the default entry when the sequence's
                        // preferred channel is TIC, ignoring case.
                        var tic = new CmSignalInfo
                        {
                            Name = diagnostics.Name,
                            IsDefault = preferredChannelName != null && preferredChannelName.Equals(ticDiagnosticsChannel, System.StringComparison.OrdinalIgnoreCase),
                            IsDiagnostics = true,
                            XAxisUnit = "min",
                            XAxisMin = 0,
                            XAxisMax = MethodRunTime ?? 0,
                            YAxisUnit = "counts",
                            YAxisMin = -1000,
                            YAxisMax = 21456795,
                        };
                        signalInfoList.Add(tic);
                    }

                    // Each signal starts with the full double range on the Y axis, which is
                    // narrowed below when its channel has a numeric type with a range.
                    foreach (var signal in injection.Signals)
                    {
                        var channelPath = $"{signal.Name}.Signal";
                        // For a signal S1 the channel is S1.Signal, and the one device that has
                        // that child is searched for; more than one match throws.
                        var device = deviceList?.Where(d => d.Child(channelPath) != null).SingleOrDefault();

                        // A signal counts as diagnostics when its metadata says it is not
                        // evaluated.
                        var channelInfo = new CmSignalInfo
                        {
                            Name = signal.Name ?? string.Empty,
                            IsDefault = preferredChannelName != null && preferredChannelName.Equals(signal.Name, System.StringComparison.OrdinalIgnoreCase),
                            IsDiagnostics = !signal.Metadata.SignalIsEvaluated,
                            XAxisUnit = signal.Metadata.TimeUnit,
                            XAxisMin = 0,
                            XAxisMax = MethodRunTime ?? 0,
                            YAxisUnit = signal.Metadata.SignalUnit,
                            YAxisMin = double.MinValue,
                            YAxisMax = double.MaxValue,
                        };

                        // The online value is read at the device path plus the channel, e.g.
                        // D.S1.Signal for device D. Its range is used only if the type is numeric
                        // and the range is set.
                        if (device != null &&
                            m_Instrument.SymbolTable.TryGetOnlineSymbolValue($"{device.Path}.{channelPath}", ResolvePathOptions.Local, out IValue value) &&
                            value?.ChromeleonType is ITypeNumeric numericType && !(numericType.Range is null))
                        {
                            channelInfo.YAxisMin = numericType.Range.Minimum;
                            channelInfo.YAxisMax = numericType.Range.Maximum;
                        }

                        signalInfoList.Add(channelInfo);
                    }

                    return signalInfoList;
                }
            }
            catch (System.Exception e)
            {
                m_Log.Error(e);
                // Errors are logged here and then rethrown to the caller.
                throw;
            }
        }
    }
}
