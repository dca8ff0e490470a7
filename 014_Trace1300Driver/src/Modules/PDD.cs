using System;
using Trace1300.Driver.MethodParameters;
using Mivotor.Chromeleon.Symbols;
using GcUtils;
using GcUtils.ConfigurationHelper;
using GcUtils.Modules;
using CmHelpers;
using CmHelpers.ConstraintController;
using static CmHelpers.UnitConversion;
using Trace1300Utils;
using Trace1300.Driver.Utils;
using Trace1300.Driver.Properties;

namespace Trace1300.Driver.Modules
{
    /// <summary>
    /// Module for the PDD detector. It has no flow controllers, and it holds the ready state until
    /// the pulse generator property allows download.
    /// </summary>
    internal class PDD: TraceBaseDetectorModule
    {
        private readonly PDDConfig m_PddConfig;

        internal PDD (DetectorConfig detCfg, GcMain gcMain, TimedEventsMethodModule eventsModule)
            : base (detCfg, gcMain, eventsModule, string.Format (PropertyHelpText.HID_DetectorDevice, PropertyHelpText.HID_PDD))
        {
            m_PddConfig = detCfg as PDDConfig;

            // if this is null, we've been coded improperly or something seriously is wrong at a lower level.
            if (m_PddConfig == null)
            {
                 throw new ArgumentException("DetectorConfig should be of type PDDConfig");
            }
        }

        public override void Init (IDriverInfo driver, IDevice owner)
        {
            // ugly hack to change units around for PDD in firmware, because we don't support PDD Hz Int64 out of the box with Chromeleon.
            // we've changed the units in our PDD when using Int64 in our detector interface, and now we need to modify the Chromeleon interface to match.
            // hopefully making it so we support both kinds of units without confusion.
            bool usedHack = false;
            // The Int64 config object is edited in place. A second Init therefore finds nA already
            // set, changes nothing and sends no audit message.
            if (m_PddConfig.Int64SignalConfig.DeviceUnit==PhysUnitEnum.fA)
            {
                // The device unit is switched even when the user-defined unit is something other
                // than fA. In that case the switch is silent.
                m_PddConfig.Int64SignalConfig.DeviceUnit = PhysUnitEnum.nA;

                if (m_PddConfig.Int64SignalConfig.UserDefinedUnit==PhysUnitEnum.fA)
                {
                    m_PddConfig.Int64SignalConfig.UserDefinedUnit=PhysUnitEnum.nA;

                    // only need to report this if the user defined unit was set up with fA as well.
                    usedHack = true;
                }
            }

            // The unit swap has to precede this call so the channel is built with nA rather than
            // fA.
            base.Init (driver, owner);

            if (usedHack)
            {
                 // This is sent only after base.Init, because it goes through Channel.
                 Channel.AuditMessage(AuditLevel.Info, ErrorMessages.WarnPDDSignalUnitsUpdated);
            }

            // This must run before the null check below. If PulseGeneratorOn is not created, no
            // ready controller is added.
            CreatePulseGeneratorOnProperty ();

            if (Channel!=null&&DetectorConfig!=null&&DetectorConfig.SignalConfig!=null)  Channel.SignalFactorProperty.Update (GetSignalFactor ());

            // default behavior - for PDD the pulse generator should be on before we can signal success
            // this means we can only ever have a single status value stored on the chromeleon side instead of multiple (achieving success or some failure status).
            // NOTE - we need to do this BEFORE say the base class controllers (e.g. for temperature controller for ready condition)
            // or else those controllers might trigger an instrument start even if this controller failed because the pulse generator never turned on.
            if (PulseGeneratorOn!=null)
            {
                // The pulse generator step does not fail on emergency, power failure or manual
                // execution.
                ConstraintControllers.Add (new PropertyStepsReadyForDownloadController (new IProperty[] {PulseGeneratorOn.CmProperty})
                                               { FailOnEmergency = false, FailOnPowerFailure = false, FailOnManualExecution = false, AllowSingleFormulaAssignment = true });
            }
        }

        protected override double GetSignalFactor ()
        {
            // if we're updating according to the int interface, we can get our chromeleon scaling factors from the units setup in hardware
            if (UseInt64Interface&&m_PddConfig!=null&&m_PddConfig.Int64SignalConfig!=null)
            {
                // For example, Digits = 3 gives a factor of 0.001.
                return Math.Pow (10, -(double)m_PddConfig.Int64SignalConfig.Digits);
            }

            // not much to do otherwise
            if (DetectorConfig!=null&&DetectorConfig.SignalConfig!=null)
            {
                // For example, Digits = 3 gives 10^-2 = 0.01.
                return Math.Pow (10, -(DetectorConfig.SignalConfig.Digits-1));
            }
            return 1;
        }

        protected override TextParam GetFirmwareParam ()
        {
            return new PDD_FirmwareVersion (DetectorConfig.Location);
        }

        protected override TextParam GetSerialNumberParam ()
        {
            return new PDD_SerialNumber (DetectorConfig.Location);
        }

        protected override void GetTemperatureControllerParam (out NumericParam<int> readParam, out NumericParam<int> writeParam)
        {
            readParam = new PDD_TemperatureOn (DetectorConfig.Location);
            writeParam = new DetMethod_TemperatureOn (DetectorConfig.Location);
        }

        protected override void GetTemperatureStructParams (out TemperatureParam readParamNominal, out TemperatureParam writeParamNominal, out TemperatureParam readParamValue)
        {
            readParamNominal = new PDD_TemperatureSet (DetectorConfig.Location, DetectorConfig.TemperatureConfig.UserDefinedUnit);
            writeParamNominal = new DetMethod_TemperatureSet (DetectorConfig.Location, DetectorConfig.TemperatureConfig.UserDefinedUnit);
            readParamValue = new PDD_TemperatureAct (DetectorConfig.Location, DetectorConfig.TemperatureConfig.UserDefinedUnit);
        }

        protected override void GetSignalLevelParam (out FloatParam param)
        {
            param = new PDD_SignalLevel (DetectorConfig.Location, DetectorConfig.SignalConfig.UserDefinedUnit);
        }

        protected override void GetManifoldTemperatureParam (out TemperatureParam param)
        {
            param = new PDD_ManifoldTemperatureAct (DetectorConfig.Location, DetectorConfig.TemperatureConfig.UserDefinedUnit);
        }

        protected override void GetPulseGeneratorOnParam (out NumericParam<int> readParam, out NumericParam<int> writeParam)
        {
            // One object serves as both read and write parameter, so the value read back is the
            // method parameter itself.
            writeParam = readParam = new DetMethod_PDD_PulseGeneratorOn (DetectorConfig.Location);
        }

        protected override void GetPulseGeneratorStatusParam (out EnumerationParam<PulseGenStatus> readParam)
        {
            readParam = new PDD_PulseGenStatus (DetectorConfig.Location);
        }
    }
}
