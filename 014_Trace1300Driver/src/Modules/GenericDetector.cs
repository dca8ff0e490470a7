using System;
using Trace1300.Driver.MethodParameters;
using Mivotor.Chromeleon.Symbols;
using GcUtils;
using GcUtils.ConfigurationHelper;
using GcUtils.Defines;
using GcUtils.Modules;
using CmHelpers;
using Trace1300.Driver.Properties;
using Trace1300Utils;

namespace Trace1300.Driver.Modules
{
    /// <summary>
    /// Module for a detector with no type-specific parameters. It only sets the signal factor and
    /// reports no firmware or serial number.
    /// </summary>
    internal class GenericDetector: TraceBaseDetectorModule
    {
        private readonly GenericDetectorConfig m_GenericConfig;

        internal GenericDetector (DetectorConfig detCfg, GcMain gcMain, TimedEventsMethodModule eventsModule)
            : base (detCfg, gcMain, eventsModule, string.Format (PropertyHelpText.HID_DetectorDevice, PropertyHelpText.HID_FID))
        {
            m_GenericConfig = DetectorConfig as GenericDetectorConfig;

            // if this is null, we've been coded improperly or something seriously is wrong at a lower level.
            if (m_GenericConfig == null)
            {
                throw new ArgumentException("DetectorConfig should be of type GenericDetectorConfig");
            }
        }

        public override void Init (IDriverInfo driver, IDevice owner)
        {
            base.Init (driver, owner);
            // This guard is the only null check on SignalConfig before GetSignalFactor is called
            // here.
            if (Channel!=null&&DetectorConfig!=null&&DetectorConfig.SignalConfig!=null)  Channel.SignalFactorProperty.Update (GetSignalFactor ());
        }

        protected override double GetSignalFactor ()
        {
            // SignalConfig must be set, since there is no fallback here. For example, Digits = 2
            // gives 10^-1 = 0.1.
            return Math.Pow (10, -(DetectorConfig.SignalConfig.Digits-1));
        }

        protected override TextParam GetFirmwareParam ()
        {
            // no firmware parameter for the generic detector - exit out with null
            return null;
        }

        protected override TextParam GetSerialNumberParam ()
        {
            // no serial parameter for the generic detector - exit out with null
            return null;
        }
    }
}
