using System;
using System.Collections.Generic;
using CmHelpers;
using Mivotor.Chromeleon.Symbols;
using Mivotor.Chromeleon.DDK;
using GcUtils.ConfigurationHelper;
using Trace1300Utils;
using Trace1300.Driver.Utils;
using Trace1300.Driver.Properties;

namespace Trace1300.Driver.Modules
{
    /// <summary>
    /// Scales raw detector readings, drops points to ignore, buffers until acquisition starts and
    /// passes timed points to the channel.
    /// </summary>
    internal abstract class BaseDetectorModule : TraceModule
    { 
        private IChannel m_Channel = null;
        private readonly DetectorConfig m_DetectorConfig; 
        private IDevice m_Owner = null;
        private bool m_IsAcquiring = false;
        /// <summary>
        /// Points handed to the channel since acquisition on. Used for timestamps and for the
        /// shortfall check in OnDataFinished.
        /// </summary>
        private uint m_NumDataPointsStored = 0;
        /// <summary>
        /// The rate used for manual acquisition, mapped to factor 10 and divisor 1.
        /// </summary>
        protected const int ManualDcr = 10;
        private readonly bool m_UseInt64Interface;

        protected abstract double GetSignalFactor();
        protected abstract double? GetDataCollectionRate();
        protected int ExpectedNumberOfDataPoints { get; set; }
        protected int NumberOfDataPointsToIgnore { get; set; }
        protected long AcqOnRetentionTimeNs { get; set; }
        protected abstract void StopGettingData();
        protected abstract void StartGettingData(bool isManual);

        /// <summary>
        /// Buffers held while the channel is idle, oldest first, one list per interface.
        /// </summary>
        private readonly List<Mivotor.Chromeleon.Symbols.DataPointInt64[]> m_PendingData64 = new List<Mivotor.Chromeleon.Symbols.DataPointInt64[]>();
        private readonly List<int[]> m_PendingData = new List<int[]>();

        internal BaseDetectorModule(DetectorConfig cfg, Trace1300Config gcCfg, string helpText)
            : base(cfg, gcCfg, helpText)
        {
            //dectorconfig can be null only for testing, normally it should not be null
            if (cfg != null)
                m_DetectorConfig = cfg;
            //trace1300config can be null only for testing. normally it should not be null
            if (gcCfg != null)
                m_UseInt64Interface = gcCfg.UseInt64DataInterface;
        }

        /// <summary>
        /// Creates the signal type based on config. (Int32 Interface)
        /// </summary>
        private ITypeDouble CreateSignalTypeForInt32SignalConfig(IDDK ddk)
        {
            ITypeDouble type;
            if (m_DetectorConfig != null && m_DetectorConfig.SignalConfig != null)
            {
                // NaN limits are replaced by the float range and written back into the config
                // object, so later readers of this config see the replacement instead of NaN.
                if (double.IsNaN(m_DetectorConfig.SignalConfig.LowerLimit))
                    m_DetectorConfig.SignalConfig.LowerLimit = float.MinValue;
                if (double.IsNaN(m_DetectorConfig.SignalConfig.UpperLimit))
                    m_DetectorConfig.SignalConfig.UpperLimit = float.MaxValue; 
                double unitConversionFactor = 1;
                if (UnitConversionEx.PhysUnitIsConvertible(m_DetectorConfig.SignalConfig.DeviceUnit, m_DetectorConfig.SignalConfig.UserDefinedUnit))
                    unitConversionFactor = UnitConversionEx.PhysUnitConvert(m_DetectorConfig.SignalConfig.DeviceUnit, m_DetectorConfig.SignalConfig.UserDefinedUnit, 1);
                double minValue = m_DetectorConfig.SignalConfig.LowerLimit * m_DetectorConfig.SignalConfig.Factor 
                                  * unitConversionFactor + m_DetectorConfig.SignalConfig.Offset;
                double maxValue = m_DetectorConfig.SignalConfig.UpperLimit * m_DetectorConfig.SignalConfig.Factor 
                                  * unitConversionFactor + m_DetectorConfig.SignalConfig.Offset;
                // A negative factor turns the lower limit into the larger value, so the two are
                // swapped.
                if (minValue > maxValue)
                {
                    double temp = minValue;
                    minValue = maxValue;
                    maxValue = temp;
                }
                // Narrows the range to what an int raw value times the signal factor can reach.
                double max = (double)int.MaxValue * GetSignalFactor();
                double min = (double)int.MinValue * GetSignalFactor();
                if (minValue < min)
                    minValue = min;
                if (maxValue > max)
                    maxValue = max;
                type = ddk.CreateDouble(minValue, maxValue, m_DetectorConfig.SignalConfig.Digits);
                type.Unit = UnitConversionEx.PhysUnitName(m_DetectorConfig.SignalConfig.UserDefinedUnit);
            }
            else
                type = ddk.CreateDouble(float.MinValue, float.MaxValue, 4);
            return type;
        }

        /// <summary>
        /// Creates the signal type based on config. (Int64 Interface)
        /// </summary>
        private ITypeDouble CreateSignalTypeForInt64SignalConfig(IDDK ddk)
        {
            ITypeDouble type;
            var trace1300config = m_DetectorConfig as Trace1300DetectorConfig;
            var signalConfig = trace1300config != null ? trace1300config.Int64SignalConfig : null;
            if (signalConfig != null)
            {
                // NaN limits are replaced by the long range and written back into the config
                // object.
                if (double.IsNaN(signalConfig.LowerLimit))
                    signalConfig.LowerLimit = long.MinValue;
                if (double.IsNaN(signalConfig.UpperLimit))
                    signalConfig.UpperLimit = long.MaxValue;

                double unitConversionFactor = 1;
                if (UnitConversionEx.PhysUnitIsConvertible(signalConfig.DeviceUnit, signalConfig.UserDefinedUnit))
                    unitConversionFactor = UnitConversionEx.PhysUnitConvert(signalConfig.DeviceUnit, signalConfig.UserDefinedUnit, 1);
                double minValue = signalConfig.LowerLimit * signalConfig.Factor * unitConversionFactor + signalConfig.Offset;
                double maxValue = signalConfig.UpperLimit * signalConfig.Factor * unitConversionFactor + signalConfig.Offset;
                //since we can have negative factor thea "minValue" could be the MaxValue,
                //so we swap these two values
                if (minValue > maxValue)
                {
                    double temp = minValue;
                    minValue = maxValue;
                    maxValue = temp;
                }

                // Narrows the range to what a long raw value times the signal factor can reach.
                double max = (double)long.MaxValue * GetSignalFactor(); 
                double min = (double)long.MinValue * GetSignalFactor(); 
                if (minValue < min)
                    minValue = min;
                if (maxValue > max)
                    maxValue = max;

                type = ddk.CreateDouble(minValue, maxValue, signalConfig.Digits);
                type.Unit = UnitConversionEx.PhysUnitName(signalConfig.UserDefinedUnit);
            }
            else
            {
                type = ddk.CreateDouble(long.MinValue, long.MaxValue, 8);
            }
            return type;
        }

        /// <summary>
        /// Returns the Sf value or 1, if not defined.
        /// </summary>
        /// <returns></returns>
        private double GetClientScalingFactor()
        {
            //since this value is initialized once, so we have to use the interface to the client dll
            if (Channel == null || !Channel.SignalFactorProperty.Value.HasValue)
                return 1;
            //the division here is because the factor is not signed, signedness is determined by 
            //signalsymbol->scalefactor
            return 1.0 / Channel.SignalFactorProperty.Value.Value;
        }

        /// <summary>
        /// Returns the user defined scaling factor.
        /// </summary>
        /// <param name="signalCfg">signal config</param>
        /// <returns></returns>
        private double GetUserDefinedScalingFactor(SignalConfig signalCfg)
        {
            // Returns 1 for a null config. Without convertible units only Factor applies.
            double userScalingFactor = 1;
            if (signalCfg != null)
            {
                //if the units are not convertible, UnitConversionFactor stays at 1
                if (UnitConversionEx.PhysUnitIsConvertible(signalCfg.DeviceUnit, signalCfg.UserDefinedUnit))
                    userScalingFactor = UnitConversionEx.PhysUnitConvert(signalCfg.DeviceUnit, signalCfg.UserDefinedUnit, 1) * signalCfg.Factor;
                else
                    userScalingFactor = signalCfg.Factor;
            }
            return userScalingFactor; 
        }

        /// <summary>
        /// Spends the ignore budget across packets. Example: a budget of 250 with 100-point packets
        /// ignores all of the first two packets, then the first 50 points of the third.
        /// </summary>
        private int CalculatePointsToIgnore(int packetSize)
        {
            //c) rpmCheck or manual acq may have finished and we might still be called via
            //PollForData for a "trailing" data packet to read that we must ignore
            //We might need to be a bit intelligent here if we send manual acq end
            //while the data packet contains data points from autorun. Then data
            //might be ignored that time - well, I cannot assume that they 
            //will send adjacent packets...
            int numPtsToIgnore = 0;
            if (NumberOfDataPointsToIgnore > 0)
            {
                if (NumberOfDataPointsToIgnore >= packetSize)
                {
                    numPtsToIgnore = packetSize;
                    NumberOfDataPointsToIgnore -= packetSize;
                    Channel.AuditMessage(AuditLevel.TraceA, $"@@@@ Ignoring {packetSize} datapoint64s (full packet).");    
                }
                else
                {
                    numPtsToIgnore = NumberOfDataPointsToIgnore;
                    NumberOfDataPointsToIgnore = 0;
                    Channel.AuditMessage(AuditLevel.TraceA, $"@@@@ Ignoring {numPtsToIgnore} datapoint64s (part packet).");    
                }
            }
            return numPtsToIgnore;
        }

        /// <summary>
        /// Scale the raw data from float to its final type.
        /// </summary>
        /// <typeparam name="T">The destination type.</typeparam>
        /// <param name="signalCfg">Signal config used for scaling.</param>
        /// <param name="dataPoints"></param>
        /// <param name="numIgnored">Number of ignored points at the beginning of the data.</param>
        /// <param name="maxValue">Max value that the casting accepts.</param>
        /// <param name="minValue">Min value that the casting accepts.</param>
        /// <param name="assignAction">Action that assigns the value to the array.</param>
        private T[] ScaleRawDataPoints<T>(SignalConfig signalCfg, float[] dataPoints, int numIgnored, double maxValue,
            double minValue, AssignAction<T[], double> assignAction)
        {
            double userScalingFactor = GetUserDefinedScalingFactor(signalCfg);
            double clientScalingFactor = GetClientScalingFactor();

            // numIgnored never exceeds the packet size, so the length is zero or more.
            var retArray = new T[dataPoints.Length - numIgnored];
            for (int arrayIndex = 0; arrayIndex < retArray.Length; arrayIndex++)
            {
                // The raw value gets the user factor and unit conversion, then the offset, then
                // the client factor. Example: raw 2.5, factor 4, conversion 1, offset 1 and client
                // factor 1 give (10 + 1) * 1 = 11. The result is clamped to the bounds the caller
                // passes.
                double destValue = (dataPoints[arrayIndex + numIgnored] * userScalingFactor + (signalCfg != null ? signalCfg.Offset : 0)) * clientScalingFactor;
                if (destValue > maxValue)
                    destValue = maxValue;
                else if (destValue < minValue)
                    destValue = minValue;

                assignAction(retArray, arrayIndex, destValue);
            }
            return retArray;
        }

        private delegate void AssignAction<T, V>(T arg1, int arg2, V arg3);

        /// <summary>
        /// If the channel is not yet acquiring, we can't send data to the client
        /// (will block in UpdateData...), so we must cache it.
        /// </summary>
        /// <typeparam name="T">The data type.</typeparam>
        /// <param name="newData">The new data that should be saved.</param>
        /// <param name="queuedData">The array of queued data.</param>
        /// <param name="saveAction"></param>
        private void SaveOrQueueRawData<T>(T[] newData, List<T[]> queuedData, Action<T[]> saveAction)
        {
            // While idle, data is queued rather than sent. Once acquisition runs, queued buffers
            // are sent oldest first, ahead of the new data, so points stay in time order.
            if (ChannelAcquisitionState == AcquisitionState.Idle)
            {
                Channel.AuditMessage(AuditLevel.TraceA, $"@@@@ SaveOrQueueRawData: Buffering data buffer of {newData.Length} datapoints.");    
                queuedData.Add(newData);
            }
            else
            {
                while (queuedData.Count > 0)
                {
                    //OK, acq has started in the meantime - save off the buffered data points first
                    var buf = queuedData[0];
                    Channel.AuditMessage(AuditLevel.TraceA, $"@@@@ SaveOrQueueRawData: unbuffering data buffer of {buf.Length} datapoints.");
                    saveAction(buf);
                    // Removed only after saveAction returns, so a buffer whose send throws stays
                    // at the head of the queue.
                    queuedData.RemoveAt(0);
                    m_NumDataPointsStored += (uint)buf.Length;
                }
                saveAction(newData);
                m_NumDataPointsStored += (uint)newData.Length;
            }
        }

        /// <summary>
        /// In every listed case tsFactor / tsDivisor equals 100 / dcr, e.g. dcr 15 gives 20/3 and
        /// dcr 240 gives 5/12. An unlisted dcr leaves both at -1, logs an error and leaves both
        /// channel properties unchanged.
        /// </summary>
        protected void SetTimeStepAndDivisor(int dcr)
        {
            int tsFactor = -1;
            int tsDivisor = -1;
            switch(dcr)
            {
                case 1:
                    tsFactor = 100;
                    tsDivisor = 1;
                    break;
                case 2:
                    tsFactor = 50;
                    tsDivisor = 1;
                    break;
                case 5:
                    tsFactor = 20;
                    tsDivisor = 1;
                    break;
                case ManualDcr:
                    tsFactor = 10;
                    tsDivisor = 1;
                    break;
                case 15:
                    tsFactor = 20;
                    tsDivisor = 3;
                    break;
                case 25:
                    tsFactor = 4;
                    tsDivisor = 1;
                    break;
                case 30:
                    tsFactor = 10;
                    tsDivisor = 3;
                    break;
                case 50:
                    tsFactor = 2;
                    tsDivisor = 1;
                    break;
                case 60:
                    tsFactor = 5;
                    tsDivisor = 3;
                    break;
                case 100:
                    tsFactor = 1;
                    tsDivisor = 1;
                    break;
                case 120:
                    tsFactor = 5;
                    tsDivisor = 6;
                    break;
                case 200:
                    tsFactor = 1;
                    tsDivisor = 2;
                    break;
                case 240:
                    tsFactor = 5;
                    tsDivisor = 12;
                    break;
                case 300:
                    tsFactor = 1;
                    tsDivisor = 3;
                    break;
                case 600:
                    tsFactor = 1;
                    tsDivisor = 6;
                    break;
                default:
                    if (m_Owner != null)
                    {
                        m_Owner.AuditMessage(AuditLevel.Error, String.Format(ErrorMessages.UnknownDcr, dcr));
                    }
                    break; 
            }
            if (m_Channel != null)
            {
                if(tsDivisor>0)
                    m_Channel.TimeStepDivisorProperty.Update(m_UseInt64Interface ? 1 : tsDivisor);
                if(tsFactor>0)
                    m_Channel.TimeStepFactorProperty.Update(m_UseInt64Interface?1:tsFactor);
                Driver?.DumpWithTime($"AcqTrace: {m_Channel.Name} TimeStepDivisorProperty:{m_Channel.TimeStepDivisorProperty.Value}, TimeStepFactorProperty:{m_Channel.TimeStepFactorProperty.Value}");
            }
        }

        protected virtual bool IsManualAcquisition(IRunContext context)
        {
            // Manual means execution or pre-execution check, flagged manual, and not a sample. A
            // null context is never manual.
            return (context != null && (context.IsExecution || context.IsPreExecCheck) && context.IsManual && !context.IsSample);
        }

        protected virtual void SendDataToDdkEx(RawData data)
        {
            if (data == null || !data.HasData || !data.FirstSampleIndexOfDataPackage.HasValue || Channel==null)
            {
                return;
            }

            int numPtsToIgnore = CalculatePointsToIgnore(data.NumberOfDataPoints);
            // Still above zero only after a whole packet was consumed by the ignore budget, so
            // nothing is sent. If the budget exactly matched the packet size it is now 0, and an
            // empty array goes on, which still flushes any queued buffers.
            if (NumberOfDataPointsToIgnore > 0)
                return;

            var deltaT = GetDataCollectionRate();
            // Converts the collection rate into a point spacing in nanoseconds, e.g. 100 gives 1e9
            // / 100 = 10,000,000 ns. A missing rate, or one of 0.5 or less, falls back to a
            // spacing of 1 ns.
            long deltaTInNs = (deltaT.HasValue && deltaT.Value > 0.5) ? Convert.ToInt64((1.0 / deltaT.Value) * 1e9) : 1;

            long numPendingPoints = 0;
            foreach (var pending in m_PendingData64)
                numPendingPoints += pending.Length;

            Mivotor.Chromeleon.Symbols.DataPointInt64[] dataPointsCopy = ScaleRawDataPoints(GetInt64SignalConfig(), 
                data.RawSignalValues, numPtsToIgnore, long.MaxValue, long.MinValue, 
                (Mivotor.Chromeleon.Symbols.DataPointInt64[] buffer, int index, double value) =>
                {
                    //add 1 at the end because the driver's internal dcr is not yet applied
                    long newTime = AcqOnRetentionTimeNs + deltaTInNs * (m_NumDataPointsStored + numPendingPoints + index + 1);
                    // The timestamp uses the stored count plus the queued points from before this
                    // packet, plus the index, plus 1. Example: AcqOnRetentionTimeNs 0, deltaTInNs 10,000,000 and 200
                    // points already stored put index 0 at 2,010,000,000 ns.
                    buffer[index] = new Mivotor.Chromeleon.Symbols.DataPointInt64(newTime, Convert.ToInt64(value));
                });
            SaveOrQueueRawData(dataPointsCopy, m_PendingData64, (Mivotor.Chromeleon.Symbols.DataPointInt64[] buffer) => 
            {
                Channel.UpdateDataEx(buffer);
            });
            
            Driver?.DumpWithTime("AcqTrace: Channel:{0}, Number of datapoint64s stored: {1}", Channel.Name, m_NumDataPointsStored);
        }


        protected virtual void SendDataToDdk(float[] data)
        {
            if (data == null ||data.Length==0|| Channel==null)
            {
                return;
            }

            int numPtsToIgnore = CalculatePointsToIgnore(data.Length);
            if (NumberOfDataPointsToIgnore > 0)
                return;

            var dataPoints = ScaleRawDataPoints(m_DetectorConfig.SignalConfig, data, numPtsToIgnore, 
                int.MaxValue, int.MinValue,
                (int[] buffer, int index, double value) => 
                    buffer[index] = Convert.ToInt32(value));
            
            SaveOrQueueRawData(dataPoints, m_PendingData, (int[] buffer) => 
            {
                Channel.UpdateData(0, buffer);
            });
            Driver?.DumpWithTime("AcqTrace: Channel:{0}, Number of data points stored: {1}", Channel.Name, m_NumDataPointsStored);
        }

        protected override IChannel CreateChannelDevice(IDDK ddk, IDevice owner, string helpText)
        {
            // The configured interface decides which signal config defines the channel's range.
            ITypeDouble type = m_UseInt64Interface ? CreateSignalTypeForInt64SignalConfig(ddk) : CreateSignalTypeForInt32SignalConfig(ddk);

            m_Channel = SymbolFactory.CreateChannel(ddk, DetectorConfig, GcCfg, null, type, helpText);
            //please note that at this point we have to use the ChannelProperty's value because the old (float) interface
            // uses ChannelCfg in the clientDll. So we have to update the exported property in any case.
            m_Channel.SignalFactorProperty.Update(1d);
            if (m_Channel != null)
            {
                Driver?.DumpWithTime($"AcqTrace: {DetectorConfig.ModuleName}  SignalFactorProperty:{m_Channel.SignalFactorProperty.Value}");
                // These factors are set only by the driver itself, so clients cannot write them.
                m_Channel.SignalFactorProperty.Writeable = false;
                m_Channel.TimeStepFactorProperty.Writeable = false;
                m_Channel.TimeStepDivisorProperty.Writeable = false;

                m_Channel.AcquisitionOnCommand.OnCommand += OnAcquisitionOn;
                m_Channel.AcquisitionOnCommand.OnPreflightCommand += OnPreflightAcquisitionOn;
                m_Channel.AcquisitionOffCommand.OnCommand += OnAcquisitionOff;

                m_Channel.OnDataFinished += OnDataFinished;
                m_Channel.OnBroadcast += OnBroadcast;
                m_Channel.OnPreflightBegin += OnPreflightBegin;

                m_Channel.StepProperty.AuditLevel = AuditLevel.TraceA;
                m_Channel.AverageProperty.AuditLevel = AuditLevel.TraceA;
                m_Channel.AverageProperty.Update(0);
                m_Channel.MaxAutoStepProperty.AuditLevel = AuditLevel.TraceA;
            }

            if (owner != null)
            {
                m_Channel.SetOwner(owner);
            }
            m_Owner = owner;
            return m_Channel;
        }

        internal IChannel Channel { get { return m_Channel; } }

        internal DetectorConfig DetectorConfig { get { return m_DetectorConfig; } }

        /// <summary>
        /// Reports Idle when there is no channel or no state value, so SaveOrQueueRawData buffers
        /// in that case.
        /// </summary>
        internal AcquisitionState ChannelAcquisitionState
        {
            get
            {
                if (m_Channel != null)
                {
                    if (m_Channel.AcquisitionStateProperty.Value.HasValue)
                    {
                        return (Mivotor.Chromeleon.Symbols.AcquisitionState)m_Channel.AcquisitionStateProperty.Value.Value;
                    }
                }
                return AcquisitionState.Idle;
            }
        }

        //Don't use the acquiring state of the symbol since the symbol is throttled by the client dll
        //and hides (=lies to the driver) if the channel is still acquiring.
        protected void SetChannelAcquiringFlag(bool isAcquiring)
        {
            m_IsAcquiring = isAcquiring;
        }

        internal bool IsRunningManualAcquisition { get; private set; }

        internal virtual void SetDcrForManualAcquisition() { }

        /// <summary>
        /// Falls back to the Int32 signal config when the detector config is not a
        /// Trace1300DetectorConfig.
        /// </summary>
        private SignalConfig GetInt64SignalConfig()
        {
            var trace1300Config = m_DetectorConfig as Trace1300DetectorConfig;
            return (trace1300Config != null) ? trace1300Config.Int64SignalConfig : m_DetectorConfig.SignalConfig;
        }

        protected bool UseInt64Interface
        {
            get { return m_UseInt64Interface; }
        }

        #region Event Handlers

        protected virtual void OnRetentionZeroCrossed(BroadcastEventArgs args)
        {
            //if the acq is already started by the channel, don't set it to true
            if (!IsManualAcquisition(args.RunContext))
            {
                m_IsAcquiring = true; 
            }
        }
        protected virtual void OnAcquisitionOn(CommandEventArgs args) 
        {
            m_IsAcquiring = true; 
            // Resetting the count restarts timestamps at AcqOnRetentionTimeNs. This happens before
            // the argument check, so it happens even with no run context.
            m_NumDataPointsStored = 0;

            if (args == null || args.RunContext == null)
            {
                return;
            }

            if (IsManualAcquisition(args.RunContext))
            {
                IsRunningManualAcquisition = true;
                NumberOfDataPointsToIgnore = 0;    //just to be safe (we leave acq on in manual mode but report true only when running, see OnDataFinished)
            }
        }
        protected virtual void OnAcquisitionOff(CommandEventArgs args) 
        {
            if (args == null || args.RunContext == null)
            {
                return;
            }

            //we sometimes leave acq on in manual mode
            if (IsManualAcquisition(args.RunContext))
            {
                IsRunningManualAcquisition = false;
            }
        }

        protected virtual void OnPreflightAcquisitionOn(CommandEventArgs args) { }
        protected virtual void OnPreflightBegin(PreflightEventArgs args) { }

        protected virtual void OnDataFinished(DataFinishedEventArgs args) 
        {
            // Logged before the counters are reset below.
            Driver?.DumpWithTime("AcqTrace: Channel: {0}, OnDataFinishedCalled. Delivered data points : {1}", Channel.Name, m_NumDataPointsStored);
            StopGettingData();
            m_IsAcquiring = false;
            //"padd' a bit since in some crazy cases packets are sent again, in some others (which one, 1 ...9?)we may return less
            if (ExpectedNumberOfDataPoints > 0 && m_NumDataPointsStored + 3 < ExpectedNumberOfDataPoints)
            {
                Channel.AuditMessage(AuditLevel.Error, ErrorMessages.NotEnoughDataPoints);
            }
            m_NumDataPointsStored = 0;
            //just to be sure...
            m_PendingData.Clear();
            m_PendingData64.Clear();
        }
        protected virtual void OnBroadcast(BroadcastEventArgs args) 
        {
            switch (args.Broadcast)
            {
                case Broadcast.AfterRun:
                    // Only the flag is cleared here; buffers and counts are left alone.
                    m_IsAcquiring = false;
                    break;
                case Broadcast.RetentionZeroCrossed:
                    OnRetentionZeroCrossed(args);
                    break;
                case Broadcast.StopManualAcquisition:   //sent by "end acq"
                case Broadcast.Stop:
                case Broadcast.Cancel:
                    // The stop sequence and NoMoreData run only when acquisition had started.
                    if (IsAcquiring)    //the acq has been started
                    {
                        // Zeroing the expected count keeps OnDataFinished from reporting a
                        // shortfall after a stop or cancel.
                        ExpectedNumberOfDataPoints = 0;     //yes we can, since OnDataFinished requests data and won't check if to early
                        NumberOfDataPointsToIgnore = 0;
                        StopGettingData();

                        Channel.NoMoreData();
                    }
                    // Cleared even when not acquiring, and queued buffers are dropped unsent.
                    m_IsAcquiring = false;  //manu acq could be stopped prior to send (data is sent regardless)
                    IsRunningManualAcquisition = false;
                    m_PendingData.Clear();
                    m_PendingData64.Clear();
                    break;
                default:
                    break;
            }
        }
        #endregion

        #region base class abstract interface

        /// <summary>
        /// Reads the driver's own flag rather than the channel symbol's acquisition state.
        /// </summary>
        public override bool IsAcquiring
        {
            get
            {
                return m_IsAcquiring;
            }
        }
        #endregion
    }
}
