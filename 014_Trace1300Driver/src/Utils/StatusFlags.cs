namespace Trace1300.Driver.Utils
{
    /// <summary>Byte index of a group in the GC's not-ready status bytes (Main_StatusBytes).</summary>
    internal enum StatusGroupIndex : byte
    {
        Priority = 0,
        Oven = 1,
        FrontInlet = 2,
        BackInlet = 3,
        FrontDetector = 4,
        BackDetector = 5,
        AuxiliaryTemperature = 6,
        AuxiliaryHeater = 7,
        AuxiliaryPressure = 8,
        AuxiliaryDetector = 10
    }

    /// <summary>Bit numbers of the ready flags within their status byte (a cleared bit means not ready).</summary>
    internal enum PriorityReadyFlag : byte { InhibitReady = 0, Equilibration = 1, PrepRun = 2, ReadyDelay = 3, PrepRunTimeout = 4 }

    internal enum OvenReadyFlag : byte { DoorClosed = 0, Temperature = 1, H2SensorNotReady = 2 }

    internal enum InletReadyFlag : byte { Temperature = 0, Pressure = 1, SplitFlow = 2 }

    internal enum DetectorReadyFlag : byte { Temperature = 0, Gas1 = 1, Gas2 = 2, Gas3 = 3, Ready = 4, FpdCellTemperature = 5 }

    internal enum AuxiliaryTemperatureReadyFlag : byte { Aux1 = 0, Aux2 = 1 }

    internal enum AuxiliaryHeaterReadyFlag : byte { Heater1 = 0, Heater2 = 1 }

    internal enum AuxiliaryPressureReadyFlag : byte { Aux1 = 0, Aux2 = 1, Aux3 = 2, Aux4 = 3, Aux5 = 4, Aux6 = 5 }

    /// <summary>The right and the left aux detector use the same bits (the right one's byte is decoded).</summary>
    internal enum AuxiliaryDetectorReadyFlag : byte
    {
        Right = 0, RightGas1 = 1, RightGas2 = 2, RightGas3 = 3, RightReady = 4, RightFpdCell = 5,
        Left = 0, LeftGas1 = 1, LeftGas2 = 2, LeftGas3 = 3, LeftReady = 4, LeftFpdCell = 5
    }

    /// <summary>Detail code of a GC error reply to a parameter download.</summary>
    internal enum Trace1300DeviceError : byte
    {
        InvalidConfigurationSetting = 0x01,
        InvalidMethodNumber = 0x02,
        InletTypesDoNotMatch = 0x03,
        ParameterCannotBeChangedDuringRun = 0x04,
        UnknownCommand = 0x05,
        MethodFormatMismatch = 0x06,
        MaxNumberOfTimeEventsExceeded = 0x07,
        UnknownRunTimeEventType = 0x08,
        MaxNumberOfValvesExceeded = 0x09,
        MaxNumberOfExternalEventsExceeded = 0x0A,
        UnknownParameterId = 0x0B,
        ParameterValueOutOfRange = 0x0C,
        GroupIdError = 0x0D,
        DataBufferLengthExceeded = 0x0E
    }

    /// <summary>Whether the column evaluation / leak check has completed.</summary>
    internal enum ColumnEvalLeakCheckCompleteStatus { Unknown = -1, ColumnEvalOrLeakCheckNotComplete = 0, ColumnEvalOrLeakCheckComplete = 1 }
}
