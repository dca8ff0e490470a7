/*
 * Exposes one pump's low-level connection object as a higher-level API. Nearly every member
 * forwards directly to that single LowLevelCommWrapper, which the constructor creates and which is
 * never replaced. The class keeps only a little state of its own: ramp parameters and
 * digital-input wait selections that are sent along with flow and gradient commands, plus
 * peripheral wrappers (DigIns, DigOuts, PurgeValve, Buzzer) built over the same low-level object.
 * Initialize resets that state at construction and again on every attach. SetGradientTable writes
 * a table line by line and then appends one or two terminal lines, and Dispose detaches.
 */
using System;
// ReSharper disable UnusedMethodReturnValue.Global
namespace Evnolio.Rheos.Driver
{
    public class CommWrapper : IDisposable
    {
        #region IDisposable
        /// <summary>
        /// Disposing only sets Attached to false. Because the value is false, Initialize does not
        /// run, and the LowLevelCommWrapper instance stays referenced.
        /// </summary>
        public void Dispose()
        {
            Detach();
        }
        #endregion

        /// <summary>
        /// The setter is private and only the constructor assigns it, so the instance never
        /// changes. Every wrapper built in Initialize receives this same object, so all of them
        /// share its state.
        /// </summary>
        public LowLevelCommWrapper LowLevelCommWrapper { get; private set; }

        #region construction
        public CommWrapper()
        {
            // The low-level object must exist before Initialize runs, because Initialize passes it
            // to the peripheral wrappers.
            LowLevelCommWrapper = new LowLevelCommWrapper();
            // This runs before any connection is opened, so DigIns, DigOuts, PurgeValve and Buzzer
            // are non-null from construction and the ramp settings start at zero.
            Initialize();
        }
        #endregion

        #region connection / attaching / detaching
        /// <summary>
        /// CommType and Id are held only by the low-level object; this class keeps no copy of them.
        /// </summary>
        public CommType CommType
        {
            get { return LowLevelCommWrapper.CommType; }
            set { LowLevelCommWrapper.CommType = value; }
        }

        public String Id
        {
            get { return LowLevelCommWrapper.Id; }
            set { LowLevelCommWrapper.Id = value; }
        }

        /// <remarks>
        /// Opens / closes connection to physical pump.
        /// </remarks>
        public bool Attached
        {
            get { return LowLevelCommWrapper.Attached; }
            set 
            {
                // The low-level attach or detach runs first. If it throws, the exception
                // propagates and Initialize is skipped, leaving the previous ramp values and
                // peripheral objects in place.
                LowLevelCommWrapper.Attached = value;

                // Only attaching resets local state; detaching leaves the ramp settings and
                // peripheral objects as they were. Each attach replaces DigIns, DigOuts,
                // PurgeValve and Buzzer with new instances, so references a caller took earlier
                // are no longer the ones these properties return.
                if (value)
                {
                    Initialize();
                }
            }
        }

        public void Attach()
        {
            Attached = true;
        }

        public void Detach()
        {
            Attached = false;
        }
        
        #endregion

        #region init
        /// <summary>
        /// Resets every locally held value that the FlowRate setter and StartGradient send with
        /// their commands. After an attach, a flow change therefore sends zero for every ramp
        /// argument and passes 0 through NumberToBitMask for the wait selection, until the caller
        /// sets them again. HomeBeforeStartGradient is not reset here and keeps its value across
        /// attaches.
        /// </summary>
        private void Initialize()
        {
            RampAccelerationTime = 0;
            RampDecelerationTime = 0;
            RampHoldFlowRate = 0.0;
            RampHoldTime = 0;
            RampWaitForDigIn = 0;
            GradientWaitForDigIn = 0;

            DigIns   = new DigInCollection(LowLevelCommWrapper);
            DigOuts  = new DigOutCollection(LowLevelCommWrapper);
            PurgeValve = new PurgeValve(LowLevelCommWrapper);
            Buzzer = new Buzzer(LowLevelCommWrapper);
        }
        #endregion init

        #region control
        /// <summary>
        /// Identity and version values are read from the low-level object on each access; nothing
        /// is cached in this class.
        /// </summary>
        public String SerialNumber
        {
            get
            {
                return LowLevelCommWrapper.SerialNumber;
            }
        }

        public String BoardNumber
        {
            get
            {
                return LowLevelCommWrapper.BoardNumber;
            }
        }

        public String PumpName
        {
            get
            {
                return LowLevelCommWrapper.PumpName;
            }
            set
            {
                LowLevelCommWrapper.PumpName = value;
            }
        }

        public FirmwareInfo FirmwareInfo
        {
            get
            {
                return LowLevelCommWrapper.FirmwareInfo;
            }
        }

        public HardwareInfo HardwareInfo
        {
            get
            {
                return LowLevelCommWrapper.HardwareInfo;
            }
        }

        public PumpType PumpType
        {
            get
            {
                return LowLevelCommWrapper.PumpType;
            }
        }
        #endregion control

        #region basic flow control
        public double FlowRate
        {
            get
            { 
                // Reads the Programmed value. InstantFlowRate and AverageFlowRate read the other
                // FlowRateType values through the same low-level call.
                return LowLevelCommWrapper.GetFlowRate(FlowRateType.Programmed);
            }
            set
            {
                // Each assignment sends the ramp properties as they are at that moment, so set
                // them before assigning the flow rate. RampWaitForDigIn is stored as a number and
                // converted by ConvertUtil.NumberToBitMask only here. Note the argument order:
                // hold time comes before deceleration time.
                LowLevelCommWrapper.SetFlowRate(value, RampAccelerationTime, RampHoldTime, RampDecelerationTime,
                    RampHoldFlowRate, ConvertUtil.NumberToBitMask(RampWaitForDigIn));
            }
        }

        public void Stop()
        {
            // Sends zero flow with every ramp and wait argument zero. The Ramp properties are
            // ignored but not changed, so a later FlowRate assignment still uses them.
            LowLevelCommWrapper.SetFlowRate(0, 0, 0, 0, 0, 0);
        }

        public double InstantFlowRate
        {
            get
            { 
                return LowLevelCommWrapper.GetFlowRate(FlowRateType.Instant);
            }
        }     

        public Double AverageFlowRate
        {
            get
            {
                return LowLevelCommWrapper.GetFlowRate(FlowRateType.Average);
            }
        }        

        /// <summary>
        /// The ramp properties are held only in this object and never sent on their own. They take
        /// effect on the next FlowRate assignment and are reset to zero by Initialize on every
        /// attach.
        /// </summary>
        public UInt16 RampAccelerationTime { get; set; }

        public UInt16 RampHoldTime { get; set; }

        public UInt16 RampDecelerationTime { get; set; }

        public double RampHoldFlowRate { get; set; }

        public byte RampWaitForDigIn { get; set; }

        public void PausePump()
        {
            LowLevelCommWrapper.PausePump();
        }

        public void ResumePump()
        {
            LowLevelCommWrapper.ResumePump();
        }

        public void GetAccelDecel(out UInt16 FlowrateSlope_Min, out UInt16 FlowrateSlope_Max, out UInt16 FlowrateSlope_MaxFlowUp, out UInt16 FlowrateSlope_MaxFlowDown)
        {
            LowLevelCommWrapper.GetAccelDecel(out FlowrateSlope_Min, out FlowrateSlope_Max, out FlowrateSlope_MaxFlowUp, out FlowrateSlope_MaxFlowDown);
        }

        public void SetAccelDecel(UInt16 FlowrateSlope_Min, UInt16 FlowrateSlope_Max, UInt16 FlowrateSlope_MaxFlowUp, UInt16 FlowrateSlope_MaxFlowDown)
        {
            LowLevelCommWrapper.SetAccelDecel(FlowrateSlope_Min, FlowrateSlope_Max, FlowrateSlope_MaxFlowUp, FlowrateSlope_MaxFlowDown);
        }

        public double Pressure
        {
            get
            {
                return LowLevelCommWrapper.Pressure;
            }
        }

        public UInt16 PressureSdSamplingDuration
        {
            get
            {
                return LowLevelCommWrapper.PressureSDSamplingDuration;
            }
            set
            {
                LowLevelCommWrapper.PressureSDSamplingDuration = value;
            }
        }

        public void GetPressureInfo(out Double pressure, out Double averagePressure, out Double pressureSd)
        {
            LowLevelCommWrapper.GetPressureInfo(out pressure, out averagePressure, out pressureSd);
        }

        public double MaxSupportedPressure
        {
            get
            {
                return LowLevelCommWrapper.MaxSupportedPressure;
            }
        }

        public PressureLimits PressureLimits
        {
            get
            {
                double pmin, pmax, dummy;
                // The low-level call returns four values. Only the first (minimum) and fourth
                // (maximum) are kept; the middle two both land in dummy and are discarded.
                LowLevelCommWrapper.GetPressureLimits(out pmin, out dummy, out dummy, out pmax);
                var limits = new PressureLimits(pmin, pmax);

                return limits;
            }
            set
            {
                // Fills four slots from two values: Minimum goes into the first two and Maximum
                // into the last two, so the first and fourth slots the getter reads hold exactly
                // what was set.
                LowLevelCommWrapper.SetPressureLimits(value.Minimum, value.Minimum, value.Maximum, value.Maximum);                
            }
        }

        public Status Status
        {
            get
            {
                return LowLevelCommWrapper.Status;
            }
        }

        public Error Error
        {
            get
            {
                return LowLevelCommWrapper.Error;
            }
        }

        public void ClearError()
        {
            LowLevelCommWrapper.ClearError();
        }

        /// <summary>
        /// Total RunTime of the pump.
        /// </summary>
        public TimeSpan RunTime 
        {
            get
            {
                return LowLevelCommWrapper.RunTime;
            }
        }

        public RunTimeData RunTimeData
        {
            get
            {
                Status status;
                Double flowRateInstantEx, pressureInstant;
                TimeSpan runTime;
                SolventProportions solventProportions;
                byte currentlyHoldingMethodNr;
                byte currentlyHoldingMethodIsAGradient;

                // A single compound request fills all seven values, so the returned RunTimeData
                // comes from one read instead of several separate property reads.
                LowLevelCommWrapper.GetCompoundData1(out status, out flowRateInstantEx, out pressureInstant, out runTime,
                  out solventProportions, out currentlyHoldingMethodNr, out currentlyHoldingMethodIsAGradient);

                return new RunTimeData(status, flowRateInstantEx, pressureInstant, runTime,
                  solventProportions, currentlyHoldingMethodNr, currentlyHoldingMethodIsAGradient);
            }
        }

        public ExtendedRunTimeData ExtendedRunTimeData
        {
            get
            {
                return LowLevelCommWrapper.ExtendedRunTimeData;
            }
        }

        public double PCA
        {
            get
            {
                return LowLevelCommWrapper.PCA;
            }
            set
            {
                LowLevelCommWrapper.PCA = value;
            }
        }

        public double CCF
        {
            get
            {
                return LowLevelCommWrapper.CCF;
            }
            set
            {
                LowLevelCommWrapper.CCF = value;
            }
        }
        
        public double Compressibility
        {
            get
            {
                return LowLevelCommWrapper.Compressibility;
            }
        }

        public void GetSealFriction(out double bufferPiston1, out double bufferPiston2, out double workPiston1, out double workPiston2)
        {
            LowLevelCommWrapper.GetSealFriction(out bufferPiston1, out bufferPiston2, out workPiston1, out workPiston2);
        }

        public double MaxSupportedFlowRate
        {
            get
            {
                return LowLevelCommWrapper.MaxSupportedFlowRate;
            }
        }
        public double MinSupportedFlowRate
        {
            get
            {
                return LowLevelCommWrapper.MinSupportedFlowRate;
            }
        }
        public double MaxSupportedFlowRateRamp
        {
            get
            {
                return LowLevelCommWrapper.MaxSupportedFlowRateRamp;
            }
        }

        public double MinSupportedFlowRateRamp
        {
            get
            {
                return LowLevelCommWrapper.MinSupportedFlowRateRamp;
            }
        }
        public double MaxFlowRateRampUp
        {
            get
            {
                return LowLevelCommWrapper.MaxFlowRateRampUp;
            }
            set
            {
                LowLevelCommWrapper.MaxFlowRateRampUp = value;
            }
        }
        public double MaxFlowRateRampDown
        {
            get
            {
                return LowLevelCommWrapper.MaxFlowRateRampDown;
            }
            set
            {
                LowLevelCommWrapper.MaxFlowRateRampDown = value;
            }
        }           
        #endregion basic flow control

        #region configuration
        public TimeSpan OperatingTime
        {
            get
            {
                return LowLevelCommWrapper.OperatingTime;
            }
            set
            {
                LowLevelCommWrapper.OperatingTime = value;
            }
        }

        public TimeSpan StandbyTime
        {
            get
            {
                return LowLevelCommWrapper.StandbyTime;
            }
            set
            {
                LowLevelCommWrapper.StandbyTime = value;
            }
        }

        public TimeSpan PowerOnTime
        {
            get
            {
                return LowLevelCommWrapper.PowerOnTime;
            }
            set
            {
                LowLevelCommWrapper.PowerOnTime = value;
            }
        }

        public SolventProportions SolventProportions
        {
            get
            {
                return LowLevelCommWrapper.SolventProportions;
            }
            set
            {
                LowLevelCommWrapper.SolventProportions = value;
            }
        }

        public InletValveInfo InletValveInfo
        {
            get
            {
                return LowLevelCommWrapper.InletValveInfo;
            }
        }

        /// <summary>
        /// DigIns and DigOuts are recreated by Initialize on every attach, and both collections
        /// wrap the shared LowLevelCommWrapper.
        /// </summary>
        public DigInCollection DigIns { get; private set; }

        public DigOutCollection DigOuts { get; private set; }
        #endregion configuration

        #region gradient tables
        public void SetGradientTable(GradientTable gradientTable)
        {
            // A table with fewer than two lines is rejected with an InvalidArgument
            // CommWrapperException before anything is written.
            if (gradientTable.Count < 2)
            {
                throw new CommWrapperException(ErrorType.InvalidArgument, Resources.GradientTableTooShort);
            }

            // After the loop, index equals the number of lines written and lastTime holds the last
            // line's time. Both values position the terminal lines below.
            int index = 0;
            ushort lastTime = 0;

            foreach (var gradientLine in gradientTable)
            {
                // Regular lines always pass zero in the last three arguments; only the final
                // terminal line puts a non-zero value there.
                LowLevelCommWrapper.SetGradientLine(index, gradientLine.Time, gradientLine.SolventProportions,
                    gradientLine.FlowRate, gradientLine.PCA, gradientLine.CCF,
                    gradientLine.DigInStates, gradientLine.DigOutStates, 0, 0, 0);
                
                lastTime = gradientLine.Time;
                index++;
            }

            // Remark: the magic pseudo-gradient-line have to have magic time,
            // therefore commands have to be called in correct order (e.g. set flow rate before jumping time),
            // otherwise they can ignore settings
            switch (gradientTable.FinalizingMode)// add "magic" line
            {
                case FinalizingMode.FirstLine:
                    GradientLine terminalGradientLineF = gradientTable[0];
                    LowLevelCommWrapper.SetGradientLine(index, lastTime,
                        terminalGradientLineF.SolventProportions,
                        terminalGradientLineF.FlowRate, terminalGradientLineF.PCA, terminalGradientLineF.CCF,
                        0, 0, 0, 0, 0);
                    lastTime++;
                    index++;
                    break;

                // Appends a line at the last time that keeps the last line's proportions but has
                // zero flow and DefaultValues PCA and CCF, then advances index and time by one as
                // in the FirstLine case.
                case FinalizingMode.Stop:
                    GradientLine terminalGradientLineS = gradientTable[gradientTable.Count - 1];
                    LowLevelCommWrapper.SetGradientLine(index, lastTime,
                        terminalGradientLineS.SolventProportions,
                        0, DefaultValues.PCA, DefaultValues.CCF, 0, 0, 0, 0, 0);
                    lastTime++;
                    index++;
                    break;
            }

            // Jump to the beginning => RunTime does not increase => wait till last line of gradient is finished
            GradientLine terminalGradientLine = gradientTable[gradientTable.Count - 1];
            LowLevelCommWrapper.SetGradientLine(index, lastTime,
                terminalGradientLine.SolventProportions,
                0, terminalGradientLine.PCA, terminalGradientLine.CCF, 0, 0,
                UInt16.MaxValue, 0, 0);
        }

        public void SetGradientLine(int lineNumber, GradientLine gradientLine)
        {
            // Writes a single line with the last three arguments zero, so it cannot produce the
            // terminal line that SetGradientTable adds. Overwriting a line inside a written table
            // leaves the terminal lines as they are.
            LowLevelCommWrapper.SetGradientLine(lineNumber, gradientLine.Time, gradientLine.SolventProportions,
                gradientLine.FlowRate, gradientLine.PCA, gradientLine.CCF, gradientLine.DigInStates, gradientLine.DigOutStates, 0, 0, 0);
        }

        public GradientLine GetGradientLine(int lineNumber)
        {
            byte digInStates, digOutStates, dummy;
            UInt16 time, dummy16;
            double flowRate, pca, ccf;
            SolventProportions solventProportions;
            // The last three outputs are read and thrown away (both UInt16 values go into
            // dummy16), so a terminal line read back looks like an ordinary GradientLine.
            LowLevelCommWrapper.GetGradientLine(lineNumber, out time, out solventProportions,
                out flowRate, out pca, out ccf, out digInStates, out digOutStates, out dummy16, out dummy16, out dummy);

            var gradientLine = new GradientLine(time, solventProportions, flowRate, pca, ccf, digInStates, digOutStates);
            return gradientLine;
        }

        public void StartGradient()
        {
            // Homes first only when HomeBeforeStartGradient is set. Either way, the first argument
            // is 0 and GradientWaitForDigIn is passed through NumberToBitMask.
            if (HomeBeforeStartGradient)
            {
                LowLevelCommWrapper.HomeAndStartGradient(0, ConvertUtil.NumberToBitMask(GradientWaitForDigIn));
            }
            else
            {
                LowLevelCommWrapper.StartGradient(0, ConvertUtil.NumberToBitMask(GradientWaitForDigIn));
            }
        }
        
        /// <summary>
        /// Reset to zero by Initialize on each attach, unlike HomeBeforeStartGradient, which keeps
        /// its value.
        /// </summary>
        public Byte GradientWaitForDigIn { get; set; }

        public bool HomeBeforeStartGradient { get; set; }

        public void PauseGradient()
        {
            LowLevelCommWrapper.PauseGradient();
        }

        public void ResumeGradient()
        {
            LowLevelCommWrapper.ResumeGradient();
        }
        #endregion gradient tables

        #region display and ui peripherals
        /// <summary>
        /// PurgeValve and Buzzer are recreated by Initialize on every attach over the shared
        /// LowLevelCommWrapper.
        /// </summary>
        public PurgeValve PurgeValve { get; private set; }
       
        public Buzzer Buzzer { get; private set; }

        public byte Brightness
        {
            get
            {
                return LowLevelCommWrapper.Brightness;
            }
            set
            {
                LowLevelCommWrapper.Brightness = value;
            }
        }

        public byte Contrast
        {
            get
            {
                return LowLevelCommWrapper.Contrast;
            }
            set
            {
                LowLevelCommWrapper.Contrast = value;
            }
        }

        public PressureUnits DisplayPressureUnits
        {
            get
            {
                return LowLevelCommWrapper.DisplayPressureUnits;
            }
            set
            {
                LowLevelCommWrapper.DisplayPressureUnits = value;
            }
        }

        public LeakSensorStatus LeakSensorStatus
        {
            get
            {
                return LowLevelCommWrapper.LeakSensorStatus;
            }
        }

        public LeakSensorMode LeakSensorMode
        {
            get
            {
                return LowLevelCommWrapper.LeakSensorMode;
            }
            set
            {
                LowLevelCommWrapper.LeakSensorMode = value;
            }
        }

        public DegasserInfo DegasserInfo
        {
            get
            {
                return LowLevelCommWrapper.DegasserInfo;
            }
        }

        public DegasserMotorStatus DegasserMotorStatus
        {
            get
            {
                return LowLevelCommWrapper.DegasserMotorStatus;
            }
            set
            {
                LowLevelCommWrapper.DegasserMotorStatus = value;
            }
        }
        #endregion display and ui peripherals

        #region standby
        public StandbyStatus StandbyStatus
        {
            get
            {
                return LowLevelCommWrapper.StandbyStatus;
            }
            set
            {
                LowLevelCommWrapper.StandbyStatus = value;
            }
        }
        #endregion

        #region seal wash pump
        public SealWashPumpStatus SealWashPumpStatus
        {
            get
            {
                return LowLevelCommWrapper.SealWashPumpStatus;
            }
            set
            {
                LowLevelCommWrapper.SealWashPumpStatus = value;
            }
        }
        #endregion

        #region purging
        public double PurgeFlowRate
        {
            get
            {
                return LowLevelCommWrapper.PurgeFlowRate;
            }
            set
            {
                LowLevelCommWrapper.PurgeFlowRate = value;
            }
        }
        
        public uint PurgeTime
        {
            get
            {
                return LowLevelCommWrapper.PurgeTime;
            }
            set
            {
                LowLevelCommWrapper.PurgeTime = value;
            }
        }
       
        public bool Purge
        {
            get
            {
                return LowLevelCommWrapper.Purge;
            }
            set
            {
                LowLevelCommWrapper.Purge = value;
            }
        }
        #endregion

        #region qualification and service maintenance
        /// <summary>
        /// The qualification and service settings are forwarded without caching, so every read
        /// calls the low-level getter again and every write goes straight through.
        /// </summary>
        public TimeSpan QualificationWarningPeriod
        {
            get
            {
                return LowLevelCommWrapper.QualificationWarningPeriod;
            }
            set
            {
                LowLevelCommWrapper.QualificationWarningPeriod = value;
            }
        }
        public TimeSpan QualificationGracePeriod
        {
            get
            {
                return LowLevelCommWrapper.QualificationGracePeriod;
            }
            set
            {
                LowLevelCommWrapper.QualificationGracePeriod = value;
            }
        }
        public DateTime QualificationDateTime
        {
            get
            {
                return LowLevelCommWrapper.QualificationDateTime;
            }
            set
            {
                LowLevelCommWrapper.QualificationDateTime = value;
            }
        }
        public String QualificationOperatorName
        {
            get
            {
                return LowLevelCommWrapper.QualificationOperatorName;
            }
            set
            {
                LowLevelCommWrapper.QualificationOperatorName = value;
            }
        }
        public TimeSpan QualificationInterval
        {
            get
            {
                return LowLevelCommWrapper.QualificationInterval;
            }
            set
            {
                LowLevelCommWrapper.QualificationInterval = value;
            }
        }
        public TimeSpan ServiceWarningPeriod
        {
            get
            {
                return LowLevelCommWrapper.ServiceWarningPeriod;
            }
            set
            {
                LowLevelCommWrapper.ServiceWarningPeriod = value;
            }
        }
        public DateTime ServiceDateTime
        {
            get
            {
                return LowLevelCommWrapper.ServiceDateTime;
            }
            set
            {
                LowLevelCommWrapper.ServiceDateTime = value;
            }
        }
        public TimeSpan ServiceInterval
        {
            get
            {
                return LowLevelCommWrapper.ServiceInterval;
            }
            set
            {
                LowLevelCommWrapper.ServiceInterval = value;
            }
        }
        public TimeSpan CheckValveServiceWarningPeriod
        {
            get
            {
                return LowLevelCommWrapper.CheckValveServiceWarningPeriod;
            }
            set
            {
                LowLevelCommWrapper.CheckValveServiceWarningPeriod = value;
            }
        }
        public DateTime CheckValveServiceDateTime
        {
            get
            {
                return LowLevelCommWrapper.CheckValveServiceDateTime;
            }
            set
            {
                LowLevelCommWrapper.CheckValveServiceDateTime = value;
            }
        }
        public TimeSpan CheckValveServiceInterval
        {
            get
            {
                return LowLevelCommWrapper.CheckValveServiceInterval;
            }
            set
            {
                LowLevelCommWrapper.CheckValveServiceInterval = value;
            }
        }
        public DateTime PistonChangeDateTime
        {
            get
            {
                return LowLevelCommWrapper.PistonChangeDateTime;
            }
            set
            {
                LowLevelCommWrapper.PistonChangeDateTime = value;
            }
        }
        public DateTime SealChangeDateTime
        {
            get
            {
                return LowLevelCommWrapper.SealChangeDateTime;
            }
            set
            {
                LowLevelCommWrapper.SealChangeDateTime = value;
            }
        }
        #endregion
    }
}
