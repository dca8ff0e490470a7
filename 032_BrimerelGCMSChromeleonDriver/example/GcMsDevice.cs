// The example GC-MS device of part 032: its properties, commands and send-property handlers are
// marked with the library's attributes; names, help texts, units and named values come from
// Properties/Resources.resx. The simulated instrument takes every value it is sent and reports it
// back with UpdateProperty.
using System;
using System.Globalization;
using Mivotor.Chromeleon.DDK;
using Mivotor.Chromeleon.Symbols;

namespace Brimerel.GCMS.Chromeleon.Driver.Example
{
    [Device("GcMsName", "GcMsHelp")]
    public class GcMsDevice : DeviceBase<ExampleDriver>
    {
        /// <summary>The fastest flow change a ramp may ask for, in ml/min per minute.</summary>
        const double MaxFlowRate = 2.0;

        bool m_Connected;

        public GcMsDevice(string name, IDDK ddk, ExampleDriver driver)
            : base(name, ddk, driver)
        {
            PreflightSetRamp += CheckFlowRamp;
            SetRamp += RunFlowRamp;
        }

        [StringProperty(StandardPropertyID.DeviceModelNumber, false, 20)]
        public string ModelNo => GetStringProperty("ModelNo");

        [BoolProperty("ReadyHelp", false, "ReadyFalse", "ReadyTrue", AuditLevel = AuditLevel.Status)]
        public bool? Ready => GetBoolProperty("Ready");

        [BoolProperty("VacuumHelp", true, "VacuumOff", "VacuumOn")]
        public bool? Vacuum => GetBoolProperty("Vacuum");

        [DoubleProperty("OvenTemperatureHelp", true, 30, 350, 1, UnitResource = "UnitCelsius", AuditLevel = AuditLevel.Message)]
        public double? OvenTemperature => GetDoubleProperty("OvenTemperature");

        [DoubleProperty("FlowHelp", true, 0, 10, 2, UnitResource = "UnitFlow", RampSyntax = true)]
        public double? Flow => GetDoubleProperty("Flow");

        [IntProperty("InjectionModeHelp", true, 0, 2, "ModeSplit", "ModeSplitless", "ModePulsed")]
        public int? InjectionMode => GetIntProperty("InjectionMode");

        [IntProperty("ScanRateHelp", true, 1, 20, UnitResource = "UnitHz", LegalValues = new[] { 1, 2, 5, 10, 20 })]
        public int? ScanRate => GetIntProperty("ScanRate");

        [StringProperty("CommentHelp", true, 30, AuditLevel = AuditLevel.NeverAudit)]
        public string Comment => GetStringProperty("Comment");

        [StringProperty("LastRunHelp", false, 80)]
        public string LastRun => GetStringProperty("LastRun");

        [StringProperty("TuneFileHelp", false, 40)]
        public string TuneFile => GetStringProperty("TuneFile");

        /// <summary>The instrument answers on connect with its model, state and current settings.</summary>
        public void Connected(bool connected)
        {
            m_Connected = connected;
            if (connected)
            {
                UpdateProperty("ModelNo", "GCMS-EX1");
                UpdateProperty("Vacuum", false);
                UpdateProperty("OvenTemperature", 40.0);
                UpdateProperty("Flow", 1.0);
                UpdateProperty("InjectionMode", 0);
                UpdateProperty("ScanRate", 10);
            }
            UpdateProperty("Ready", connected && Vacuum == true);
        }

        [SendProperty("Vacuum")]
        public void SendVacuum(bool on)
        {
            UpdateProperty("Vacuum", on);
            UpdateProperty("Ready", m_Connected && on);
        }

        [SendProperty("OvenTemperature")]
        public void SendOvenTemperature(double value)
        {
            UpdateProperty("OvenTemperature", value);
        }

        [SendProperty("InjectionMode")]
        public void SendInjectionMode(IRunContext context, int mode)
        {
            UpdateProperty("InjectionMode", mode);
        }

        /// <summary>In preflight a rate outside the legal values is refused; in the run it is sent.</summary>
        [SendProperty("ScanRate", Preflight = true)]
        public void SendScanRate(IRunContext context, int rate)
        {
            if (!context.IsExecution)
            {
                int[] legal = ((ITypeInt)GetProperty<IIntProperty>("ScanRate").DataType).LegalValues;
                if (Array.IndexOf(legal, rate) < 0)
                    Device.AuditMessage(AuditLevel.Error, string.Format("ScanRate {0} Hz is not one of {1}.", rate, string.Join(", ", legal)));
                return;
            }
            UpdateProperty("ScanRate", rate);
        }

        [SendProperty("Comment")]
        public void SendComment(string text)
        {
            UpdateProperty("Comment", text);
        }

        /// <summary>Needs a ready instrument, in preflight and again when it runs.</summary>
        [Command("StartRunHelp", Preflight = true)]
        public void StartRun(IRunContext context,
            [DoubleParam("DurationHelp", 0.1, 120, 1, UnitResource = "UnitMinutes")] double duration,
            [IntParam("ScansHelp", 1, 10000, DefaultValue = 100)] int scans,
            [StringParam("LabelHelp", 20, DefaultValue = "run")] string label)
        {
            if (GetBoolProperty("Ready") != true)
            {
                Device.AuditMessage(AuditLevel.Error, "StartRun: the GC-MS is not ready (vacuum off).");
                return;
            }
            if (!context.IsExecution)
                return;
            UpdateProperty("LastRun", string.Format(CultureInfo.InvariantCulture, "{0}: {1} min, {2} scans, oven {3} °C, {4} ml/min",
                label, duration, scans, OvenTemperature, Flow));
        }

        [Command("LoadTune", "TuneHelp", Preflight = true)]
        public void Tune(IRunContext context, [StringParam("File", "TuneFileParamHelp", 40)] string file)
        {
            if (!file.EndsWith(".tune", StringComparison.OrdinalIgnoreCase))
            {
                Device.AuditMessage(AuditLevel.Error, string.Format("LoadTune: '{0}' is not a tune file.", file));
                return;
            }
            if (context.IsExecution)
                UpdateProperty("TuneFile", file);
        }

        /// <summary>The oven may not go above the installed column's limit.</summary>
        [Command("ColumnLimitHelp")]
        public void SetColumnLimit([DoubleParam("MaxTemperatureHelp", 100, 450, 0, UnitResource = "UnitCelsius")] double maxTemperature)
        {
            SetPropertyMinMax("OvenTemperature", 30, maxTemperature);
            if (OvenTemperature > maxTemperature)
                UpdateProperty("OvenTemperature", maxTemperature);
        }

        void CheckFlowRamp(SetRampEventArgs args)
        {
            SetDoubleRampEventArgs ramp = (SetDoubleRampEventArgs)args;
            double rate = Math.Abs(ramp.EndValue.Value - ramp.StartValue.Value) / ramp.Duration.Minutes;
            if (rate > MaxFlowRate)
                Device.AuditMessage(AuditLevel.Error, string.Format(CultureInfo.InvariantCulture,
                    "Flow ramp of {0:0.##} ml/min per minute is faster than {1}.", rate, MaxFlowRate));
        }

        /// <summary>The instrument runs the ramp itself; the flow starts from the ramp's start value.</summary>
        void RunFlowRamp(SetRampEventArgs args)
        {
            SetDoubleRampEventArgs ramp = (SetDoubleRampEventArgs)args;
            Device.AuditMessage(AuditLevel.Normal, string.Format(CultureInfo.InvariantCulture,
                "Flow ramp {0} -> {1} ml/min over {2} min sent to the instrument.", ramp.StartValue, ramp.EndValue, ramp.Duration.Minutes));
            UpdateProperty("Flow", ramp.StartValue);
        }
    }
}
