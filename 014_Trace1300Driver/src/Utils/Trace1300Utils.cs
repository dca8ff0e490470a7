/*
 * Declares the numeric codes used for Trace 1300/1310 GC devices, parameter groups, error replies,
 * timed events, detector and run statuses, and front-panel keys, plus the interface a Trace 1300
 * module implements on top of IGcModule. Several enums repeat the same numbers on purpose:
 * DeviceID and GroupID share the codes of detectors, inlets, aux channels and the oven, so a
 * shared value keeps its meaning when cast from one enum to the other. The interface carries
 * parameter lists, property updates, method-parameter collection, GC status updates, demo-mode
 * cache filling and program comparison.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Mivotor.Chromeleon.Symbols;
using GcUtils.Modules;

namespace Trace1300.Driver.Utils
{
    //*************************************************

    public enum DeviceID
    {
        /// <summary>
        /// Unknown is -1, which no byte can hold; that works only because DeviceID keeps the
        /// default int base, unlike the byte-based GroupID and ErrorID.
        /// </summary>
        Unknown = -1,

        None = 0x00,
        /// <summary>
        /// Detectors come in pairs where Front is even and Back is the next odd code, so FID_Front
        /// 0x02 and FID_Back 0x03 differ only in bit 0.
        /// </summary>
        FID_Front = 0x02,  
        FID_Back = 0x03,  
        ECD_Front = 0x04,  
        ECD_Back = 0x05,  
        NPD_Front = 0x06,  
        NPD_Back = 0x07,  
        TCD_Front = 0x08,  
        TCD_Back = 0x09,  
        FPD_Front = 0x0a,  
        FPD_Back = 0x0b,
        PDD_Front = 0x0c,
        PDD_Back = 0x0d,
        GDI_Front = 0x0e,
        GDI_Back = 0x0f,
        
        /// <summary>
        /// Inlets follow the same even Front and odd Back rule, starting at 0x20.
        /// </summary>
        SSL_Front = 0x20,
        SSL_Back = 0x21,
        PTV_Front = 0x22,
        PTV_Back = 0x23,

        /// <summary>
        /// Each "GC Order" is the hex code written in decimal, for example 0x54 = 84.
        /// </summary>
        AuxControl = 0x50,      // GC Order 80
        ValveOven = 0x51,       // GC Order 81
        AuxCarrier1 = 0x54,     // GC Order 84
        AuxCarrier2 = 0x55,     // GC Order 85
        
        Oven = 0x70,
        AOI = 0x74,

        // Trace 1310 GC's (2nd column)
        
        FID_AuxRight = 0xA2,
        /// <summary>
        /// Each Aux code is the matching detector code plus 0xA0. FID_Front 0x02 becomes
        /// FID_AuxRight 0xA2, and FID_Back 0x03 becomes FID_AuxLeft 0xA3, so Right keeps the even
        /// Front slot and Left keeps the odd Back slot.
        /// </summary>
        FID_AuxLeft = 0xA3,
        ECD_AuxRight = 0xA4,
        ECD_AuxLeft = 0xA5,
        NPD_AuxRight = 0xA6,
        NPD_AuxLeft = 0xA7,
        TCD_AuxRight = 0xA8,
        TCD_AuxLeft = 0xA9,
        FPD_AuxRight = 0xAA,
        FPD_AuxLeft = 0xAB,
        PDD_AuxRight = 0xAC,
        PDD_AuxLeft = 0xAD,
        GDI_AuxRight = 0xAE,
        GDI_AuxLeft = 0xAF,

    }

    /// <summary>
    /// Backed by byte, so every group code fits in 0x00 to 0xFF. Values below 0x80 match DeviceID
    /// numerically, although 0x50 and 0x51 have different names here.
    /// </summary>
    public enum GroupID : byte
    {
        Empty = 0x00,
        FID_Front = 0x02,  
        FID_Back = 0x03,  
        ECD_Front = 0x04,  
        ECD_Back = 0x05,  
        NPD_Front = 0x06,  
        NPD_Back = 0x07,  
        TCD_Front = 0x08,  
        TCD_Back = 0x09,  
        FPD_Front = 0x0a,  
        FPD_Back = 0x0b,
        PDD_Front = 0x0c,
        PDD_Back = 0x0d,
        GDI_Front = 0x0e,
        GDI_Back = 0x0f,
        
        SSL_Front = 0x20,
        SSL_Back = 0x21,
        PTV_Front = 0x22,
        PTV_Back = 0x23,

        AuxTemperature_1 = 0x50,    // GC Order 80
        AuxTemperature_2 = 0x51,    // GC Order 81
        AuxCarrier_1 = 0x54,        // GC Order 84
        AuxCarrier_2 = 0x55,        // GC Order 85
        
        Oven = 0x70,

        /// <summary>
        /// Codes from 0x80 up name method, configuration and column groups rather than hardware;
        /// the GC Order comments again give the decimal value, for example 0x8a = 138.
        /// </summary>
        Main = 0x7f,
        InletMethod_Front = 0x80,
        InletMethod_Back = 0x81,
        DetMethod_Front = 0x82,
        DetMethod_Back = 0x83,
        OvenMethod = 0x84,
        EventsMethod = 0x85,

        Config_MainFront = 0x86,    // Global and Front
        Config_Back = 0x87,         // Only Back
        Column_Front = 0x88,
        Column_Back = 0x89,
        AuxTempMethod_1 = 0x8a,     // GC Order 138
        AuxTempMethod_2 = 0x8b,     // GC Order 139
        AuxCarrierMethod_1 = 0x8c,  // GC Order 140
        AuxCarrierMethod_2 = 0x8d,  // GC Order 141
        AuxCarrierColumn_1 = 0x8e,  // GC Order 142
        AuxCarrierColumn_2 = 0x8f,  // GC Order 143

        // Trace 1310 GC's (2nd column)
        DetMethod_AuxRight = 0x92,
        /// <summary>
        /// The aux detector method groups are DetMethod_Front 0x82 and DetMethod_Back 0x83 plus
        /// 0x10.
        /// </summary>
        DetMethod_AuxLeft = 0x93,
    }

    /// <summary>
    /// Values are implicit, so Standard = 0, Fast = 1 and Other = 2; inserting a member before
    /// Other would renumber it.
    /// </summary>
    internal enum DigitalFilter
    {
        Standard = 0,
        Fast,
        Other,
    }

    /// <summary>
    /// Codes run without gaps from 0x00 to 0x2D, so any byte above 0x2D has no named member.
    /// </summary>
    public enum ErrorID : byte
    {
        None = 0x00,
        BadChannel = 0x01,
        BadConfigurationNumber = 0x02,
        BadMethodNumber = 0x03,
        BadDetectorType = 0x04,
        BadInletType = 0x05,
        Running = 0x06,
        UnknownCommand = 0x07,
        DetectorMismatch = 0x08,
        BadDetectorGas = 0x09,
        BadCarrierGas = 0x0A,
        BadOvenCryogenics = 0x0B,
        BadDetectorTemperature = 0x0C,
        BadOvenInitialTemperature = 0x0D,
        BadOvenRampTemperature = 0x0E,
        BadOvenPostRunTemperature = 0x0F,
        BadInletTemperature = 0x10,
        BadInletEvaporationTemperature = 0x11,
        BadInletTransferTemperature = 0x12,
        BadInletCleaningTemperature = 0x13,
        BadMethodFormat = 0x14,
        BadSampleRates = 0x15,
        BadNumTimedEvents = 0x16,
        BadEventTime = 0x17,
        BadDetectorLocation = 0x18,
        BadDetectorEventType = 0x19,
        EventGainTCDOnly = 0x1A,
        EventPolarityTCDOnly = 0x1B,
        EventSourceNPDOnly = 0x1C,
        EventLampStatusPIDOnly = 0x1D,
        EventLampCurrentPIDOnly = 0x1E,
        BadEventValveNumber = 0x1F,
        BadEventValveType = 0x20,
        BadEventValvePosition = 0x21,
        BadExternalEventNum = 0x22,
        BadPTVCryogenicsEnable = 0x23,
        EventAutoAdjustNPDOnly = 0x24,
        BadPTVRamp = 0x25,

        OvenDRHMismatch = 0x26,
        BadOvenDRHBlockTemperature = 0x27,
        BadOvenDRHInitialTemperature = 0x28,
        BadOvenDRHRampTemperature = 0x29,
        BadOvenDRHTime = 0x2A,
        BadGC2DModulationTime = 0x2B,
        BadGC2DDelayTime = 0x2C,

        GC2DMismatch = 0x2D,
    }

    /// <summary>
    /// The two values are 0 and 1, so a byte flag of 0 or 1 casts directly onto this enum.
    /// </summary>
    internal enum NotInstalledPresent
    {
        NotInstalled = 0x00,
        Present = 0x01,
    }

    public enum EventMethodEventParam
    {
        DetectorAutozero = 0x10,
        TcdNegativePolarity = 0x11,
        NpdSourceCurrent = 0x13,
        FidFpdFlame = 0x14,
        PddPulseGenerator = 0x15,
        /// <summary>
        /// External event n is 0x20 + (n - 1), for example ExternalEvent5 = 0x24.
        /// </summary>
        ExternalEvent1 = 0x20,
        ExternalEvent2 = 0x21,
        ExternalEvent3 = 0x22,
        ExternalEvent4 = 0x23,
        ExternalEvent5 = 0x24,
        ExternalEvent6 = 0x25,
        ExternalEvent7 = 0x26,
        ExternalEvent8 = 0x27,
        /// <summary>
        /// For channel n, pressure control is 0x30 + 2(n - 1) and its set point is one more.
        /// Channel 2 therefore uses 0x32 and 0x33.
        /// </summary>
        Chan1PressureCtrl = 0x30,
        Chan1PressureSetPoint = 0x31,
        Chan2PressureCtrl = 0x32,
        Chan2PressureSetPoint = 0x33,
        Chan3PressureCtrl = 0x34,
        Chan3PressureSetPoint = 0x35,
        /// <summary>
        /// Flow set points take the odd codes after the pressure block: 0x39, 0x3B and 0x3D for
        /// channels 1 to 3.
        /// </summary>
        Chan1FlowSetPoint = 0x39,
        Chan2FlowSetPoint = 0x3B,
        Chan3FlowSetPoint = 0x3D,
        SwitchingValve1 = 0x40,
        SwitchingValve2 = 0x41,
        SwitchingValve3 = 0x42,
        SwitchingValve4 = 0x43,
        SwitchingValve5 = 0x44,
        SwitchingValve6 = 0x45,
        SwitchingValve7 = 0x46,
        SwitchingValve8 = 0x47,
        /// <summary>
        /// Sampling valve n is switching valve n plus 8, for example SwitchingValve3 0x42 becomes
        /// SamplingValve3 0x4A.
        /// </summary>
        SamplingValve1 = 0x48,
        SamplingValve2 = 0x49,
        SamplingValve3 = 0x4A,
        SamplingValve4 = 0x4B,
        SamplingValve5 = 0x4C,
        SamplingValve6 = 0x4D,
        SamplingValve7 = 0x4E,
        SamplingValve8 = 0x4F,
    }


    /// <summary>
    /// This enum is not marked [Flags]; 0x04 and 0x05 are distinct codes, not bit combinations.
    /// </summary>
    public enum EventMethodEventType
    {
        DetectorFront = 0x01,
        DetectorBack = 0x02,
        AuxDetectorRight = 0x04,    
        AuxDetectorLeft = 0x05,    
        ExternalEvent = 0x08,
        ValveOvenEvent = 0x09,
        AuxCarrierPrimary = 0x10,
        AuxCarrierSecondary = 0x11,
    }

    public enum FilamentStatus
    {
        Off = 0x00,
        NotReady = 0x01,
        Invalid = 0x02,
        Ready = 0x03
    }

    public enum FlameStatus
    {
        Off = 0x00,
        On = 0x01,
        Out = 0x02,
        WaitTemperature = 0x03,
        WaitGasReady = 0x04,
        WaitSignalThreshold = 0x05
    }

    /// <summary>
    /// These are sequential numbers, not the bit values of GCState. Casting GCRunState.Ready (4) to
    /// GCState yields PrepRun (0x04), so converting between the two needs an explicit mapping.
    /// </summary>
    public enum GCRunState
    {
        Startup = 0x00,
        Initialize = 0x01,
        StandBy = 0x02,
        PrepRun = 0x03,
        Ready = 0x04,
        Run = 0x05,
        PostRun = 0x06,
        Cool = 0x07,
        Error = 0x08
    }
    
    /// <summary>
    /// Each basic state owns one bit, and Startup = 0 has no bits set. Because of that,
    /// HasFlag(Startup) is true for every value.
    /// </summary>
    [Flags]
    public enum GCState : byte
    {
        Startup = 0x00,

        NotReady = 0x01,
        StandBy = 0x02,
        PrepRun = 0x04,
        Ready = 0x08,
        Run = 0x10,
        PostRun = 0x20,
        Cool = 0x40,
        Error = 0x80,

        // Maintenance Mode
        CoolingForMaintenance = (Cool + Run),   // 0x50
        /// <summary>
        /// The maintenance states add disjoint bits, so + gives the same result as |. HasFlag(Cool)
        /// is true for all of them, so they can only be told apart by comparing the whole value.
        /// </summary>
        ReadyForMaintenance = (CoolingForMaintenance + NotReady),   // 0x51
        LeakCheckPressureOn = (Cool + PostRun),  // 0x60
        LeakCheckWaiting = (LeakCheckPressureOn + NotReady), // 0x61
        ColumnEvalRunning = (Cool + PostRun + Ready),    // 0x68

        /// <summary>
        /// 0xff sets every bit, so a single-flag test such as HasFlag(Error) also succeeds when the
        /// GC is NotConnected.
        /// </summary>
        NotConnected = 0xff
    }

    public enum MaintenanceItem
    {
        ReplacedSeptumFront = 0,
        ReplacedLinerFront,
        TrimmedColumnFront,
        CleanedInletFront,
        ReplacedColumnFront,
        ReplacedPreColumnFront,
        ReplacedCarrierFilterFront,
        /// <summary>
        /// The Back items repeat the seven Front items in the same order, each at the Front index
        /// plus 7, for example ReplacedSeptumFront 0 and ReplacedSeptumBack 7.
        /// </summary>
        ReplacedSeptumBack,
        ReplacedLinerBack,
        TrimmedColumnBack,
        CleanedInletBack,
        ReplacedColumnBack,
        ReplacedPreColumnBack,
        ReplacedCarrierFilterBack,
        ReplacedMSFilament,
        CleanedMSIonSource,
        ChangedMSPumpOil,
        ChargedMSCalGasVial,
        CleanedMSAirFilter
    }

    /// <summary>
    /// The three key codes are spaced 8 apart: 87, 95 and 103.
    /// </summary>
    public enum KeyPress
    {
        Start = 87,     // 0x57
        PrepRun = 95,   // 0x5F
        Stop = 103      // 0x67
    }


    //*************************************************

    internal interface ITrace1300Module : IGcModule
    {
        /// <summary>
        /// These three lists expose the module's parameters, split into static, dynamic and
        /// writeable sets.
        /// </summary>
        List<Trace1300.Driver.MethodParameters.IParam> StaticParameters { get; }
        List<Trace1300.Driver.MethodParameters.IParam> DynamicParameters { get; }
        List<Trace1300.Driver.MethodParameters.IParam> WriteableParameters { get; }

        void ClearProperties();
        void UpdateProperties(IList<MethodParameters.IParam> parameters, UpdateSource source);

        /// <summary>
        /// The method receives a list to fill for the given run context and reports the outcome as
        /// a bool.
        /// </summary>
        bool GetMethodParameters( List<Trace1300.Driver.MethodParameters.IParam> methodParameters, TraceRunContext rc );
        void OnNewGcStatus(GcStatus update);

        bool SupportsCoolDown { get; }

        void PopulateParameterCacheforDemoMode(ParameterCache parameters);
        bool OnComparePrograms(CompareProgramEventHandlerArgs args);

    }
    //*************************************************

}
