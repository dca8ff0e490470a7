// Stand-in for the GC helper library's defines (namespace GcUtils.Defines): the enums a GC driver
// and its configuration share. Written from the callers (parts 012 and 014).
using System;

namespace GcUtils.Defines
{
    /// <summary>Where a module sits on the GC; bit flags so that a shared module can name two sides.</summary>
    [Flags]
    public enum Location
    {
        None = 0,
        Front = 0x01,
        Back = 0x02,
        AuxRight = 0x04,
        AuxLeft = 0x08,
        ProcessFront = 0x10,
        ProcessBack = 0x20,
        Global = 0x40,
        NotPresent = 0x80,
        /// <summary>No instrument narrows the location: every module's side matches.</summary>
        InstrumentOffline = Front | Back | AuxRight | AuxLeft | ProcessFront | ProcessBack,
        Position1 = 0x100,
        Position2 = 0x200,
        Position3 = 0x400,
        Position4 = 0x800
    }

    public enum OnOff { Off = 0, On = 1, OnByTime = 2, OnByEvent = 3 }

    public enum CarrierMode { Constant_flow = 0, Constant_velocity = 1, Constant_pressure = 2, Pressure_off = 3,
        ConstantFlowRamp, PressureRamp, OpWarmUp, Ready }

    public enum DetectorType { None, FID, ECD, NPD, TCD, FPD, PDD, GDI, Generic, DigitalUsbDetector, Methanizer, DID, PID, MS, Unknown }

    public enum InletType { None, SSL, PTV, Packed, Capillary, ValveOven, Invalid }

    public enum GasType { GasType_NOT_USED, GasType_HELIUM, GasType_HYDROGEN, GasType_NITROGEN, GasType_ARGON, GasType_AIR,
        GasType_AIR18, GasType_ARGON_METHANE, GasType_UNKNOWN }

    public enum CryoGasType { CryoGasType_NONE, CryoGasType_CO2, CryoGasType_LN2, Unknown }

    public enum CryoCoolStage { Normal, Fast }

    public enum EdgeSignal { EdgeSignal_RISE, EdgeSignal_FALL }

    public enum LevelSignal { LevelSignal_UNAVAILABLE, LevelSignal_HIGH, LevelSignal_LOW }

    public enum AdcFullScale { ADCFull0, ADCFull1, ADCFull2, ADCFull3 }

    public enum PostCycleTemperatureMode { Off, Standby, Initial }

    public enum DoorStatus { DoorClosed, DoorOpen }

    /// <summary>How the driver talks to the GC: not at all, simulated, recording a demo file, normal.</summary>
    public enum OperationMode { Off, Normal, Simulation, Record, Read, Write }
}

namespace GcUtils.Defines
{
    /// <summary>Ids of the small attributes a GC driver puts on its symbols (see IAttributeDefinition).</summary>
    public static class AttributeDefines
    {
        public const int GcSide = 1;
        public const int DeviceType = 2;
    }

    /// <summary>The side of the GC a symbol belongs to (a GcSide attribute value).</summary>
    public enum GcSideEnum { Front = 'F', Back = 'B' }

    /// <summary>The kind of GC module a device is (a DeviceType attribute value).</summary>
    public enum GcDeviceTypeEnum { Detector = 'D', Inlet = 'I', AuxPressure = 'P', AuxHeater = 'H' }
}

namespace GcUtils.Defines
{
    public static class GcConstants
    {
        /// <summary>Number of detector data channels of a GC (front, back, aux right, aux left).</summary>
        public const int DataChannelCount = 4;
    }
}
