/*
 * Holds one reading of pump state (counters, flow, pressure, piston seal friction, digital input
 * and output bits, timers and driver status objects) and can make an independent copy of itself.
 * Clone serializes the instance into memory and reads it back, so the copy shares no mutable
 * driver objects with the original.
 */
using System;

namespace Evnolio.Chromeleon.Fluspeed.Control {
    /// <summary>
    /// Snapshot of one pump reading. Every property type, including the Evnolio.Rheos.Driver ones,
    /// must be serializable by DataContractSerializer, or Clone fails.
    /// </summary>
    [Serializable]
    internal class HardwareStatus : ICloneable {
        public bool InitialReading { get; set; }

        public DateTime DateTime { get; set; }

        public uint StrokeCount { get; set; }

        public Evnolio.Rheos.Driver.Error Error { get; set; }

        public Evnolio.Rheos.Driver.LeakSensorStatus LeakSensorStatus { get; set; }

        public double SolventCompressibility { get; set; }

        public Evnolio.Rheos.Driver.Status Status { get; set; }

        public double FlowRate { get; set; }

        public TimeSpan RunTime { get; set; }

        public Evnolio.Rheos.Driver.SolventProportions SolventProportions { get; set; }

        public double CamPosition { get; set; }

        public Evnolio.Rheos.Driver.DegasserInfo DegasserInfo { get; set; }

        public double SealFrictionBufferPiston1 { get; set; }

        public double SealFrictionBufferPiston2 { get; set; }

        public double SealFrictionWorkPiston1 { get; set; }

        public double SealFrictionWorkPiston2 { get; set; }

        public double Pressure { get; set; }

        /// <summary>
        /// One bit per digital input, least significant bit first; InputDevice compares this byte
        /// between two readings to detect input changes.
        /// </summary>
        public byte DigInStates { get; set; }

        public byte DigOutStates { get; set; }

        public bool Purge { get; set; }

        public Evnolio.Rheos.Driver.StandbyStatus StandbyStatus { get; set; }

        public Evnolio.Rheos.Driver.SealWashPumpStatus SealWashPumpStatus { get; set; }

        public TimeSpan OperatingTime { get; set; }

        public TimeSpan StandbyTime { get; set; }

        public TimeSpan PowerOnTime { get; set; }

        /// <summary>
        /// Returns an object that callers must cast back to HardwareStatus; any serialization
        /// exception is not caught here and reaches the caller.
        /// </summary>
        public object Clone() {
            using (var ms = new System.IO.MemoryStream()) {
                var serializer = new System.Runtime.Serialization.DataContractSerializer(typeof(HardwareStatus));
                serializer.WriteObject(ms, this);
                // Rewinds the stream after writing; without this ReadObject would start at the end
                // and find no data.
                ms.Position = 0;
                return serializer.ReadObject(ms);
            }
        }
    }
}
