// Stand-in for the GC helper library's module classes (namespace GcUtils.Modules): the driver
// information a module sees, the module contract, and the controlled-value modules (temperature,
// pressure, flow) that create a Nominal/Value struct, an on/off controller, an upper limit and a
// ramp handler on a device. Written from the callers (part 014).
using System;
using System.Collections.Generic;
using System.Globalization;
using CmHelpers;
using CmHelpers.ConstraintController;
using GcUtils.ConfigurationHelper;
using GcUtils.Defines;
using GcUtils.GcRampHelper;
using Mivotor.Chromeleon.DDK;
using Mivotor.Chromeleon.Symbols;

namespace GcUtils.Modules
{
    /// <summary>What a GC module needs from its driver.</summary>
    public interface IDriverInfo
    {
        IDDK DDK { get; }
        IDevice DDKMainDevice { get; }
        bool IsDemoModeActive { get; }
        void DumpWithTime(string line, params object[] args);
    }

    /// <summary>A module of a GC driver: its symbols, checks, connection and readiness.</summary>
    public interface IGcModule
    {
        IEnumerable<IGcModule> ChildModules { get; }
        IList<IConstraintController> ConstraintControllers { get; }
        IDevice DDKDevice { get; }
        bool IsAcquiring { get; }
        Location Location { get; }
        void Init(IDriverInfo driver, IDevice owner);
        bool Connect();
        bool Disconnect();
        void ExecuteRunTimeChecks(IRunContext runContext);
        void ExecuteSemanticCheck(IRunContext runContext);
        string NotReadyCause();
        bool ReadyForInject();
    }

    /// <summary>
    /// A controlled quantity on a device: struct Name (Nominal, Value), NameCtrl (Off/On) and
    /// MaxName (upper limit), with a ramp handler on the nominal value.
    /// </summary>
    public abstract class ControlledValueModule : IGcModule
    {
        private readonly PropertyConfig m_Config;
        private readonly bool m_HasController;
        private readonly bool m_IsDemo;
        private readonly RampAttributes m_RampAttributes;
        private readonly List<IConstraintController> m_ConstraintControllers = new List<IConstraintController>();
        private readonly List<IGcModule> m_ChildModules = new List<IGcModule>();
        private IDevice m_Owner;

        protected ControlledValueModule(PropertyConfig config, bool hasController, bool isDemo, RampAttributes rampAttributes)
        {
            m_Config = config;
            m_HasController = hasController;
            m_IsDemo = isDemo;
            m_RampAttributes = rampAttributes;
        }

        /// <summary>Struct name, controller name and upper-limit name of the quantity.</summary>
        protected abstract string StructName { get; }
        protected abstract string ControllerName { get; }
        protected abstract string UpperLimitName { get; }

        protected IDoubleProperty Nominal { get; private set; }
        protected IDoubleProperty Value { get; private set; }
        public IIntProperty ControllerProperty { get; private set; }
        public IDoubleProperty UpperLimitProperty { get; private set; }
        public RampHandler RampHandler { get; private set; }
        public bool IsDemoMode => m_IsDemo;

        public IEnumerable<IGcModule> ChildModules => m_ChildModules;
        public IList<IConstraintController> ConstraintControllers => m_ConstraintControllers;
        public IDevice DDKDevice => m_Owner;
        public bool IsAcquiring => false;
        public Location Location => Location.None;

        public virtual void Init(IDriverInfo driver, IDevice owner)
        {
            m_Owner = owner;
            if (driver == null || driver.DDK == null || owner == null || m_Config == null)
                return;
            IDDK ddk = driver.DDK;
            string unit = UnitConversionEx.PhysUnitLatin(m_Config.UserDefinedUnit);
            int digits = Math.Max(0, m_Config.Digits);

            IStruct s = owner.CreateStruct(StructName, StructName);
            ITypeDouble nominalType = ddk.CreateDouble(m_Config.LowerLimit, m_Config.UpperLimit, digits);
            nominalType.Unit = unit;
            Nominal = s.CreateProperty("Nominal", "Set value of " + StructName, nominalType);
            Nominal.Writeable = true;
            Nominal.RampSyntax = m_RampAttributes != null;
            ITypeDouble valueType = ddk.CreateDouble(double.MinValue, double.MaxValue, digits);
            valueType.Unit = unit;
            Value = s.CreateProperty("Value", "Actual value of " + StructName, valueType);
            s.DefaultGetProperty = Value;

            if (m_HasController)
            {
                ITypeInt onOff = ddk.CreateInt(0, 1);
                onOff.AddNamedValue(OnOff.Off.ToString(), (int)OnOff.Off);
                onOff.AddNamedValue(OnOff.On.ToString(), (int)OnOff.On);
                ControllerProperty = owner.CreateProperty(ControllerName, "Switches the " + StructName + " control on or off.", onOff);
                ControllerProperty.Writeable = true;
            }

            ITypeDouble limitType = ddk.CreateDouble(m_Config.LowerLimit, m_Config.UpperLimit, digits);
            limitType.Unit = unit;
            UpperLimitProperty = owner.CreateProperty(UpperLimitName, "Upper limit of " + StructName, limitType);
            RampHandler = new RampHandler(Nominal, m_RampAttributes);
        }

        /// <summary>The upper limit starts at the configured maximum, the nominal value at the minimum.</summary>
        public void ApplyDefaultValuesToLimitProperties(PropertyConfig config)
        {
            if (config == null)
                return;
            if (UpperLimitProperty != null)
                UpperLimitProperty.Update(config.UpperLimit);
            if (Nominal != null && !Nominal.Value.HasValue)
                Nominal.Update(config.LowerLimit);
        }

        public virtual bool Connect()
        {
            foreach (IConstraintController c in m_ConstraintControllers)
                c.Activate();
            return true;
        }

        public virtual bool Disconnect()
        {
            foreach (IConstraintController c in m_ConstraintControllers)
                c.Deactivate();
            return true;
        }

        public virtual void ExecuteRunTimeChecks(IRunContext runContext) => CheckRamp(runContext);

        public virtual void ExecuteSemanticCheck(IRunContext runContext) => CheckRamp(runContext);

        /// <summary>A ramp may have no more ramps than MaxRampNo and no rate above RateMaximum.</summary>
        private void CheckRamp(IRunContext runContext)
        {
            if (RampHandler == null || m_RampAttributes == null || m_Owner == null)
                return;
            Ramp ramp = RampHandler.ExtractRampFromRunContext(runContext);
            if (ramp == null)
                return;
            if (m_RampAttributes.MaxRampNo.HasValue && ramp.RampSteps.Count - 1 > m_RampAttributes.MaxRampNo.Value)
                m_Owner.AuditMessage(AuditLevel.Error, string.Format(CultureInfo.InvariantCulture,
                    "{0}: the program has {1} ramps, at most {2} are allowed.", StructName, ramp.RampSteps.Count - 1, m_RampAttributes.MaxRampNo.Value));
            if (m_RampAttributes.RateMaximum.HasValue)
                foreach (RampStep step in ramp.RampSteps)
                    if (step.Rate > m_RampAttributes.RateMaximum.Value + (m_RampAttributes.RateEpsilon ?? 0))
                        m_Owner.AuditMessage(AuditLevel.Error, string.Format(CultureInfo.InvariantCulture,
                            "{0}: the rate {1} is above the maximum {2}.", StructName, step.Rate, m_RampAttributes.RateMaximum.Value));
        }

        /// <summary>Not ready while the controller is on and the value is away from the nominal value by more than one digit.</summary>
        public virtual string NotReadyCause()
        {
            if (ReadyForInject())
                return string.Empty;
            return string.Format(CultureInfo.InvariantCulture, "{0} not at set value ({1} of {2}).", StructName, Value.Value, Nominal.Value);
        }

        public virtual bool ReadyForInject()
        {
            if (ControllerProperty == null || Nominal == null || Value == null || m_IsDemo)
                return true;
            if (ControllerProperty.Value != (int)OnOff.On || !Nominal.Value.HasValue || !Value.Value.HasValue)
                return true;
            return Math.Abs(Nominal.Value.Value - Value.Value.Value) <= Math.Pow(10, -Math.Max(0, m_Config.Digits));
        }
    }

    public class TemperatureModule : ControlledValueModule
    {
        public TemperatureModule(PropertyConfig config, bool hasController, bool isDemo, RampAttributes rampAttributes)
            : base(config, hasController, isDemo, rampAttributes) { }
        protected override string StructName => "Temperature";
        protected override string ControllerName => "TempCtrl";
        protected override string UpperLimitName => "MaxTemperature";
        public IDoubleProperty TemperatureNominal => Nominal;
        public IDoubleProperty TemperatureValue => Value;
    }

    public class PressureModule : ControlledValueModule
    {
        public PressureModule(PropertyConfig config, bool hasController, bool isDemo, RampAttributes rampAttributes)
            : base(config, hasController, isDemo, rampAttributes) { }
        protected override string StructName => "Pressure";
        protected override string ControllerName => "PressureCtrl";
        protected override string UpperLimitName => "MaxPressure";
        public IDoubleProperty PressureNominal => Nominal;
        public IDoubleProperty PressureValue => Value;
    }

    public class FlowModule : ControlledValueModule
    {
        public FlowModule(PropertyConfig config, bool hasController, bool isDemo, RampAttributes rampAttributes)
            : base(config, hasController, isDemo, rampAttributes) { }
        protected override string StructName => "Flow";
        protected override string ControllerName => "FlowCtrl";
        protected override string UpperLimitName => "MaxFlow";
        public IDoubleProperty FlowNominal => Nominal;
        public IDoubleProperty FlowValue => Value;
    }
}
