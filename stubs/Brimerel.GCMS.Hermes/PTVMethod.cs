// Stand-in for the GC-MS library's PTV inlet method (Brimerel.GCMS.Hermes.PTVMethod): the inlet's
// phases (inject, evaporation, transfer, cleaning) and the temperature program they make.
using System;
using System.Collections.Generic;
using Brimerel.GCMS.Data.PhysicalQuantity;
using Brimerel.GCMS.GC;

namespace Brimerel.GCMS.Hermes
{
    public class PTVMethod
    {
        public PTVMode SplitMode { get; set; }
        public bool TemperatureEnable { get; set; }
        public Temperature Temperature { get; set; }
        public bool SplitFlowEnable { get; set; }
        public VolumeFlow SplitFlow { get; set; }
        public TimeSpan SplitlessTime { get; set; }
        public Pressure SurgePressure { get; set; }
        public TimeSpan SurgeDuration { get; set; }
        public VolumeFlow PurgeFlow { get; set; }
        public bool ConstantSeptumPurge { get; set; }
        public TimeSpan StopPurgeTime { get; set; }
        public bool UseEvaporationPhase { get; set; }
        public bool UseCleaningPhase { get; set; }
        public bool UseRampedPressure { get; set; }
        public TimeSpan TransferTemperatureDelay { get; set; }
        public PTVPostCycleTempMode PostCycleTemperatureMode { get; set; }
        public Pressure InjectPressure { get; set; }
        public TimeSpan InjectTime { get; set; }
        public VolumeFlow InjectFlow { get; set; }
        public bool InjectBackflush { get; set; }
        public Pressure EvapPressure { get; set; }
        public TemperatureRate EvapRate { get; set; }
        public Temperature EvapTemperature { get; set; }
        public TimeSpan EvapTime { get; set; }
        public VolumeFlow EvapFlow { get; set; }
        public Pressure TransferPressure { get; set; }
        public TemperatureRate TransferRate { get; set; }
        public Temperature TransferTemperature { get; set; }
        public TimeSpan TransferTime { get; set; }
        public TemperatureRate CleanRate { get; set; }
        public Temperature CleanTemperature { get; set; }
        public TimeSpan CleanTime { get; set; }
        public VolumeFlow CleanFlow { get; set; }
        public bool CleanBackflush { get; set; }

        /// <summary>One point of the inlet temperature program: minutes after the injection, °C, phase.</summary>
        public struct ProgramPoint
        {
            public double Minutes, Celsius;
            public string Phase;
        }

        /// <summary>
        /// The inlet temperature program: the injection at the initial temperature for the inject time,
        /// then (if used) the evaporation phase, the transfer, and (if used) the cleaning phase, each a
        /// ramp at its rate to its temperature, held for its time.
        /// </summary>
        public IList<ProgramPoint> TemperatureProgram()
        {
            var points = new List<ProgramPoint>();
            double t = 0, temp = Temperature.Celsius;
            points.Add(new ProgramPoint { Minutes = t, Celsius = temp, Phase = "Inject" });
            t += InjectTime.TotalMinutes;
            points.Add(new ProgramPoint { Minutes = t, Celsius = temp, Phase = "Inject" });
            void Phase(string name, TemperatureRate rate, Temperature target, TimeSpan hold)
            {
                if (rate.CelsiusPerSecond > 0)
                    t += Math.Abs(target.Celsius - temp) / rate.CelsiusPerSecond / 60.0;
                temp = target.Celsius;
                points.Add(new ProgramPoint { Minutes = t, Celsius = temp, Phase = name });
                t += hold.TotalMinutes;
                points.Add(new ProgramPoint { Minutes = t, Celsius = temp, Phase = name });
            }
            if (UseEvaporationPhase)
                Phase("Evaporation", EvapRate, EvapTemperature, EvapTime);
            t += TransferTemperatureDelay.TotalMinutes;
            Phase("Transfer", TransferRate, TransferTemperature, TransferTime);
            if (UseCleaningPhase)
                Phase("Cleaning", CleanRate, CleanTemperature, CleanTime);
            return points;
        }
    }
}
