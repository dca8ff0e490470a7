/*
 * Defines the alarm codes the instrument firmware reports, and a field attribute that pairs each
 * code with its message text. AlarmCode packs a module and a fault into one value from 0x00 to
 * 0xEB. Each module unit gets a block of up to eight values, and the high nibble selects the
 * module group. Where a pair of units exists, the second block sits eight above the first.
 * AlarmCodeLower lists fault kinds without a module, numbered 0 to 51 with no gaps. The text is
 * stored as attribute metadata, so it can only be read back by reflection over the enum field.
 */
using System.ComponentModel;
using System;

namespace Trace1300.Driver.Utils
{
    /// <summary>
    /// Limited to fields and to one instance per field, so each enum member carries at most one
    /// message and a lookup never has to choose among several.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    public class UsageDescriptionAttribute : Attribute
    {
        /// <summary>
        /// Sets the Description message that is the instruments firmware message that is associated with the alarm code value.
        /// </summary>
        /// <param name="message"></param>
        public UsageDescriptionAttribute(string message)
        {
            // The text is kept exactly as passed, with no check for null or empty; the setter is
            // private, so the message cannot change after construction.
            Message = message;
        }

        /// <summary>
        /// Returns the firmware message as enumerated from the field.
        /// </summary>
        public string Message { get; private set; }
    }

    //These are the instrument messages that come back from...
    //app\include\alarmCodes.h
    internal enum AlarmCode
    {
        /// <summary>
        /// Unknown is -1, outside the range of every other member, and has no UsageDescription, so
        /// a message lookup on it finds no attribute.
        /// </summary>
        Unknown = -1,

        /// <summary>
        /// None also has no UsageDescription; code that reads messages must handle a missing
        /// attribute for both None and Unknown.
        /// </summary>
        None = 0x00,

        /// <summary>
        /// The FID front block uses offsets 0 to 5 (0x10-0x15). 0x16 and 0x17 are unassigned, so
        /// casting either byte gives an unnamed value whose ToString is just the number, for
        /// example "22".
        /// </summary>
        [UsageDescription("FIDFront_Unconnected")]
        FIDFront_Unconnected = 0x10,
        /// <summary>
        /// The same offset means different faults in different blocks: offset 1 is OverTemp here
        /// (0x11), PLDError for ECD (0x21) and BeadFail for NPD (0x31), so the low bits alone do
        /// not identify the fault.
        /// </summary>
        [UsageDescription("FIDFront_OverTemp")]
        FIDFront_OverTemp = 0x11,
        [UsageDescription("FIDFront_TempSensorOpen")]
        FIDFront_TempSensorOpen = 0x12,
        [UsageDescription("FIDFront_TempSensorShort")]
        FIDFront_TempSensorShort = 0x13,
        [UsageDescription("FIDFront_HeaterFail")]
        FIDFront_HeaterFail = 0x14,
        [UsageDescription("FIDFront_Reset")]
        FIDFront_Reset = 0x15,

        /// <summary>
        /// The back block is the front block plus 8: FIDFront_Unconnected 0x10 + 8 =
        /// FIDBack_Unconnected 0x18, and FIDFront_Reset 0x15 + 8 = FIDBack_Reset 0x1D.
        /// </summary>
        [UsageDescription("FIDBack_Unconnected")]
        FIDBack_Unconnected = 0x18,
        [UsageDescription("FIDBack_OverTemp")]
        FIDBack_OverTemp = 0x19,
        [UsageDescription("FIDBack_TempSensorOpen")]
        FIDBack_TempSensorOpen = 0x1A,
        [UsageDescription("FIDBack_TempSensorShort")]
        FIDBack_TempSensorShort = 0x1B,
        [UsageDescription("FIDBack_HeaterFail")]
        FIDBack_HeaterFail = 0x1C,
        [UsageDescription("FIDBack_Reset")]
        FIDBack_Reset = 0x1D,

        /// <summary>
        /// ECD blocks hold seven values, 0x20-0x26 and 0x28-0x2E. 0x27 and 0x2F are unassigned.
        /// </summary>
        [UsageDescription("ECDFront_Unconnected")]
        ECDFront_Unconnected = 0x20,
        /// <summary>
        /// Inserting PLDError at offset 1 moves OverTemp, the sensor faults and HeaterFail up by
        /// one relative to the FID layout, so OverTemp is 0x22 here rather than 0x21.
        /// </summary>
        [UsageDescription("ECDFront_PLDError")]
        ECDFront_PLDError = 0x21,
        [UsageDescription("ECDFront_OverTemp")]
        ECDFront_OverTemp = 0x22,
        [UsageDescription("ECDFront_TempSensorOpen")]
        ECDFront_TempSensorOpen = 0x23,
        [UsageDescription("ECDFront_TempSensorShort")]
        ECDFront_TempSensorShort = 0x24,
        [UsageDescription("ECDFront_HeaterFail")]
        ECDFront_HeaterFail = 0x25,
        /// <summary>
        /// Because of that shift, Reset lands on offset 6 (0x26) instead of offset 5 as in the FID
        /// block (0x15).
        /// </summary>
        [UsageDescription("ECDFront_Reset")]
        ECDFront_Reset = 0x26,

        [UsageDescription("ECDBack_Unconnected")]
        ECDBack_Unconnected = 0x28,
        [UsageDescription("ECDBack_PLDError")]
        ECDBack_PLDError = 0x29,
        [UsageDescription("ECDBack_OverTemp")]
        ECDBack_OverTemp = 0x2A,
        [UsageDescription("ECDBack_TempSensorOpen")]
        ECDBack_TempSensorOpen = 0x2B,
        [UsageDescription("ECDBack_TempSensorShort")]
        ECDBack_TempSensorShort = 0x2C,
        [UsageDescription("ECDBack_HeaterFail")]
        ECDBack_HeaterFail = 0x2D,
        [UsageDescription("ECDBack_Reset")]
        ECDBack_Reset = 0x2E,

        /// <summary>
        /// NPD blocks fill all eight offsets. BeadFail at offset 1 shifts the temperature faults up
        /// by one, and BiasFail takes offset 7 (0x37 front, 0x3F back).
        /// </summary>
        [UsageDescription("NPDFront_Unconnected")]
        NPDFront_Unconnected = 0x30,
        [UsageDescription("NPDFront_BeadFail")]
        NPDFront_BeadFail = 0x31,
        [UsageDescription("NPDFront_OverTemp")]
        NPDFront_OverTemp = 0x32,
        [UsageDescription("NPDFront_TempSensorOpen")]
        NPDFront_TempSensorOpen = 0x33,
        [UsageDescription("NPDFront_TempSensorShort")]
        NPDFront_TempSensorShort = 0x34,
        [UsageDescription("NPDFront_HeaterFail")]
        NPDFront_HeaterFail = 0x35,
        [UsageDescription("NPDFront_Reset")]
        NPDFront_Reset = 0x36,
        /// <summary>
        /// BiasFail occupies offset 7, the last slot, so NPD leaves no unassigned value between
        /// 0x30 and 0x3F.
        /// </summary>
        [UsageDescription("NPDFront_BiasFail")]
        NPDFront_BiasFail = 0x37,

        [UsageDescription("NPDBack_Unconnected")]
        NPDBack_Unconnected = 0x38,
        [UsageDescription("NPDBack_BeadFail")]
        NPDBack_BeadFail = 0x39,
        [UsageDescription("NPDBack_OverTemp")]
        NPDBack_OverTemp = 0x3A,
        [UsageDescription("NPDBack_TempSensorOpen")]
        NPDBack_TempSensorOpen = 0x3B,
        [UsageDescription("NPDBack_TempSensorShort")]
        NPDBack_TempSensorShort = 0x3C,
        [UsageDescription("NPDBack_HeaterFail")]
        NPDBack_HeaterFail = 0x3D,
        [UsageDescription("NPDBack_Reset")]
        NPDBack_Reset = 0x3E,
        /// <summary>
        /// 0x3F closes the NPD back block, and TCD starts at the next group, 0x40.
        /// </summary>
        [UsageDescription("NPDBack_BiasFail")]
        NPDBack_BiasFail = 0x3F,

        /// <summary>
        /// TCD blocks repeat the FID layout exactly, offsets 0 to 5 with the same six fault kinds.
        /// 0x40-0x45 mirrors 0x10-0x15, and 0x48-0x4D mirrors 0x18-0x1D.
        /// </summary>
        [UsageDescription("TCDFront_Unconnected")]
        TCDFront_Unconnected = 0x40,
        [UsageDescription("TCDFront_OverTemp")]
        TCDFront_OverTemp = 0x41,
        [UsageDescription("TCDFront_TempSensorOpen")]
        TCDFront_TempSensorOpen = 0x42,
        [UsageDescription("TCDFront_TempSensorShort")]
        TCDFront_TempSensorShort = 0x43,
        [UsageDescription("TCDFront_HeaterFail")]
        TCDFront_HeaterFail = 0x44,
        [UsageDescription("TCDFront_Reset")]
        TCDFront_Reset = 0x45,

        [UsageDescription("TCDBack_Unconnected")]
        TCDBack_Unconnected = 0x48,
        [UsageDescription("TCDBack_OverTemp")]
        TCDBack_OverTemp = 0x49,
        [UsageDescription("TCDBack_TempSensorOpen")]
        TCDBack_TempSensorOpen = 0x4A,
        [UsageDescription("TCDBack_TempSensorShort")]
        TCDBack_TempSensorShort = 0x4B,
        [UsageDescription("TCDBack_HeaterFail")]
        TCDBack_HeaterFail = 0x4C,
        [UsageDescription("TCDBack_Reset")]
        TCDBack_Reset = 0x4D,

        /// <summary>
        /// FPD blocks use all eight offsets. Offsets 0 to 5 follow the FID order, and offsets 6 and
        /// 7 add cell temperature sensor faults.
        /// </summary>
        [UsageDescription("FPDFront_Unconnected")]
        FPDFront_Unconnected = 0x50,
        [UsageDescription("FPDFront_OverTemp")]
        FPDFront_OverTemp = 0x51,
        [UsageDescription("FPDFront_TempSensorOpen")]
        FPDFront_TempSensorOpen = 0x52,
        [UsageDescription("FPDFront_TempSensorShort")]
        FPDFront_TempSensorShort = 0x53,
        [UsageDescription("FPDFront_HeaterFail")]
        FPDFront_HeaterFail = 0x54,
        [UsageDescription("FPDFront_ResetDetected")]
        FPDFront_ResetDetected = 0x55,
        /// <summary>
        /// The reset member here is named ResetDetected rather than Reset. Code that switches on
        /// member names has to list both spellings.
        /// </summary>
        [UsageDescription("FPDFront_OpenCellTempSensor")]
        FPDFront_OpenCellTempSensor = 0x56,
        [UsageDescription("FPDFront_ShortCellTempSensor")]
        FPDFront_ShortCellTempSensor = 0x57,

        [UsageDescription("FPDBack_Unconnected")]
        FPDBack_Unconnected = 0x58,
        [UsageDescription("FPDBack_OverTemp")]
        FPDBack_OverTemp = 0x59,
        [UsageDescription("FPDBack_TempSensorOpen")]
        FPDBack_TempSensorOpen = 0x5A,
        [UsageDescription("FPDBack_TempSensorShort")]
        FPDBack_TempSensorShort = 0x5B,
        [UsageDescription("FPDBack_HeaterFail")]
        FPDBack_HeaterFail = 0x5C,
        [UsageDescription("FPDBack_ResetDetected")]
        FPDBack_ResetDetected = 0x5D,
        [UsageDescription("FPDBack_OpenCellTempSensor")]
        FPDBack_OpenCellTempSensor = 0x5E,
        [UsageDescription("FPDBack_ShortCellTempSensor")]
        FPDBack_ShortCellTempSensor = 0x5F,

        /// <summary>
        /// The Aux detector pair is named Right (0x60) and Left (0x68) rather than front and back,
        /// with the same step of 8 between them.
        /// </summary>
        [UsageDescription("AuxRight_Unconnected")]
        AuxRight_Unconnected = 0x60,
        [UsageDescription("AuxRight_BeadFail")]
        AuxRight_BeadFail = 0x61,
        [UsageDescription("AuxRight_OverTemp")]
        AuxRight_OverTemp = 0x62,
        [UsageDescription("AuxRight_TempSensorOpen")]
        AuxRight_TempSensorOpen = 0x63,
        [UsageDescription("AuxRight_TempSensorShort")]
        AuxRight_TempSensorShort = 0x64,
        [UsageDescription("AuxRight_HeaterFail")]
        AuxRight_HeaterFail = 0x65,
        [UsageDescription("AuxRight_ResetDetected")]
        AuxRight_ResetDetected = 0x66,
        /// <summary>
        /// HighVoltageShorted at offset 7 appears only in the two Aux detector blocks (0x67 and
        /// 0x6F).
        /// </summary>
        [UsageDescription("AuxRight_HighVoltageShorted")]
        AuxRight_HighVoltageShorted = 0x67,

        [UsageDescription("AuxLeft_Unconnected")]
        AuxLeft_Unconnected = 0x68,
        [UsageDescription("AuxLeft_BeadFail")]
        AuxLeft_BeadFail = 0x69,
        [UsageDescription("AuxLeft_OverTemp")]
        AuxLeft_OverTemp = 0x6A,
        [UsageDescription("AuxLeft_TempSensorOpen")]
        AuxLeft_TempSensorOpen = 0x6B,
        [UsageDescription("AuxLeft_TempSensorShort")]
        AuxLeft_TempSensorShort = 0x6C,
        [UsageDescription("AuxLeft_HeaterFail")]
        AuxLeft_HeaterFail = 0x6D,
        [UsageDescription("AuxLeft_ResetDetected")]
        AuxLeft_ResetDetected = 0x6E,
        [UsageDescription("AuxLeft_HighVoltageShorted")]
        AuxLeft_HighVoltageShorted = 0x6F,

        /// <summary>
        /// SSL blocks, 0x70-0x77 and 0x78-0x7F, follow the FID order for offsets 0 to 5 and then
        /// add two faults.
        /// </summary>
        [UsageDescription("SSLFront_Unconnected")]
        SSLFront_Unconnected = 0x70,
        [UsageDescription("SSLFront_OverTemp")]
        SSLFront_OverTemp = 0x71,
        [UsageDescription("SSLFront_TempSensorOpen")]
        SSLFront_TempSensorOpen = 0x72,
        [UsageDescription("SSLFront_TempSensorShort")]
        SSLFront_TempSensorShort = 0x73,
        [UsageDescription("SSLFront_HeaterFail")]
        SSLFront_HeaterFail = 0x74,
        [UsageDescription("SSLFront_Reset")]
        SSLFront_Reset = 0x75,
        /// <summary>
        /// CarrierLoss takes offset 6 here. The PTV blocks use the same offset for it (0x86 and
        /// 0x8E).
        /// </summary>
        [UsageDescription("SSLFront_CarrierLoss")]
        SSLFront_CarrierLoss = 0x76,
        /// <summary>
        /// Offset 7 is HCHeValveFailure for SSL, while PTV uses offset 7 for LowManifoldTemp, so
        /// only offsets 0 to 6 match between the two layouts.
        /// </summary>
        [UsageDescription("SSLFront_HCHeValveFailure")]
        SSLFront_HCHeValveFailure = 0x77,

        [UsageDescription("SSLBack_Unconnected")]
        SSLBack_Unconnected = 0x78,
        [UsageDescription("SSLBack_OverTemp")]
        SSLBack_OverTemp = 0x79,
        [UsageDescription("SSLBack_TempSensorOpen")]
        SSLBack_TempSensorOpen = 0x7A,
        [UsageDescription("SSLBack_TempSensorShort")]
        SSLBack_TempSensorShort = 0x7B,
        [UsageDescription("SSLBack_HeaterFail")]
        SSLBack_HeaterFail = 0x7C,
        [UsageDescription("SSLBack_Reset")]
        SSLBack_Reset = 0x7D,
        [UsageDescription("SSLBack_CarrierLoss")]
        SSLBack_CarrierLoss = 0x7E,
        [UsageDescription("SSLBack_HCHeValveFailure")]
        SSLBack_HCHeValveFailure = 0x7F,

        /// <summary>
        /// PTV blocks, 0x80-0x87 and 0x88-0x8F, are the last front/back pair. No member exists
        /// between 0x90 and 0xAF.
        /// </summary>
        [UsageDescription("PTVFront_Unconnected")]
        PTVFront_Unconnected = 0x80,
        [UsageDescription("PTVFront_OverTemp")]
        PTVFront_OverTemp = 0x81,
        [UsageDescription("PTVFront_TempSensorOpen")]
        PTVFront_TempSensorOpen = 0x82,
        [UsageDescription("PTVFront_TempSensorShort")]
        PTVFront_TempSensorShort = 0x83,
        [UsageDescription("PTVFront_HeaterFail")]
        PTVFront_HeaterFail = 0x84,
        [UsageDescription("PTVFront_Reset")]
        PTVFront_Reset = 0x85,
        [UsageDescription("PTVFront_CarrierLoss")]
        PTVFront_CarrierLoss = 0x86,
        /// <summary>
        /// LowManifoldTemp at 0x87, and at 0x8F for the back unit, has no equivalent in any other
        /// detector or inlet block.
        /// </summary>
        [UsageDescription("PTVFront_LowManifoldTemp")]
        PTVFront_LowManifoldTemp = 0x87,

        [UsageDescription("PTVBack_Unconnected")]
        PTVBack_Unconnected = 0x88,
        [UsageDescription("PTVBack_OverTemp")]
        PTVBack_OverTemp = 0x89,
        [UsageDescription("PTVBack_TempSensorOpen")]
        PTVBack_TempSensorOpen = 0x8A,
        [UsageDescription("PTVBack_TempSensorShort")]
        PTVBack_TempSensorShort = 0x8B,
        [UsageDescription("PTVBack_HeaterFail")]
        PTVBack_HeaterFail = 0x8C,
        [UsageDescription("PTVBack_Reset")]
        PTVBack_Reset = 0x8D,
        [UsageDescription("PTVBack_CarrierLoss")]
        PTVBack_CarrierLoss = 0x8E,
        [UsageDescription("PTVBack_LowManifoldTemp")]
        PTVBack_LowManifoldTemp = 0x8F,

        /// <summary>
        /// Values jump here from 0x8F to 0xB0. The AuxT block is a single unit of eight values,
        /// with Unconnected at offset 0 and HeaterFail at offset 7 shared by its two sub-units.
        /// </summary>
        [UsageDescription("AuxT_Unconnected")]
        AuxT_Unconnected = 0xB0,
        /// <summary>
        /// Sub-unit XL_1 takes 0xB1-0xB3 and XL_2 takes 0xB4-0xB6, each in the order OverTemp,
        /// TempSensorOpen, TempSensorShort, so XL_2 = XL_1 + 3.
        /// </summary>
        [UsageDescription("AuxT_XL_1_OverTemp")]
        AuxT_XL_1_OverTemp = 0xB1,
        [UsageDescription("AuxT_XL_1_TempSensorOpen")]
        AuxT_XL_1_TempSensorOpen = 0xB2,
        [UsageDescription("AuxT_XL_1_TempSensorShort")]
        AuxT_XL_1_TempSensorShort = 0xB3,
        /// <summary>
        /// The first XL_2 entry is at 0xB4, three above XL_1's 0xB1.
        /// </summary>
        [UsageDescription("AuxT_XL_2_OverTemp")]
        AuxT_XL_2_OverTemp = 0xB4,
        [UsageDescription("AuxT_XL_2_TempSensorOpen")]
        AuxT_XL_2_TempSensorOpen = 0xB5,
        [UsageDescription("AuxT_XL_2_TempSensorShort")]
        AuxT_XL_2_TempSensorShort = 0xB6,
        /// <summary>
        /// Only one HeaterFail exists for both sub-units, so a failing heater cannot be told apart
        /// by sub-unit.
        /// </summary>
        [UsageDescription("AuxT_HeaterFail")]
        AuxT_HeaterFail = 0xB7,

        /// <summary>
        /// The ValveOven block, 0xB8-0xBF, lists heater B before heater A.
        /// </summary>
        [UsageDescription("ValveOven_Unconnected")]
        ValveOven_Unconnected = 0xB8,
        /// <summary>
        /// Heater B faults are 0xB9-0xBB and heater A faults are 0xBC-0xBE, so heater A = heater B
        /// + 3 for the same fault.
        /// </summary>
        [UsageDescription("ValveOven_HeaterB_OverLimit")]
        ValveOven_HeaterB_OverLimit = 0xB9,
        [UsageDescription("ValveOven_HeaterB_TempSensorOpen")]
        ValveOven_HeaterB_TempSensorOpen = 0xBA,
        [UsageDescription("ValveOven_HeaterB_TempSensorShort")]
        ValveOven_HeaterB_TempSensorShort = 0xBB,
        /// <summary>
        /// HeaterA_OverLimit is 0xBC, three above HeaterB_OverLimit at 0xB9.
        /// </summary>
        [UsageDescription("ValveOven_HeaterA_OverLimit")]
        ValveOven_HeaterA_OverLimit = 0xBC,
        [UsageDescription("ValveOven_HeaterA_TempSensorOpen")]
        ValveOven_HeaterA_TempSensorOpen = 0xBD,
        [UsageDescription("ValveOven_HeaterA_TempSensorShort")]
        ValveOven_HeaterA_TempSensorShort = 0xBE,
        [UsageDescription("ValveOven_HeaterFail")]
        ValveOven_HeaterFail = 0xBF,

        /// <summary>
        /// AuxGas unit 1 uses only four of its eight offsets: Unconnected, then one CarrierLoss per
        /// channel at 0xC1-0xC3. 0xC4-0xC7 are unassigned.
        /// </summary>
        [UsageDescription("AuxGas_1_Unconnected")]
        AuxGas_1_Unconnected = 0xC0,
        [UsageDescription("AuxGas_Ch_1_1_CarrierLoss")]
        AuxGas_Ch_1_1_CarrierLoss = 0xC1,
        [UsageDescription("AuxGas_Ch_1_2_CarrierLoss")]
        AuxGas_Ch_1_2_CarrierLoss = 0xC2,
        [UsageDescription("AuxGas_Ch_1_3_CarrierLoss")]
        AuxGas_Ch_1_3_CarrierLoss = 0xC3,

        /// <summary>
        /// AuxGas unit 2 sits eight above unit 1. Channel 2_1 is 0xC9 = 0xC1 + 8, and 0xCC-0xCF are
        /// unassigned.
        /// </summary>
        [UsageDescription("AuxGas_2_Unconnected")]
        AuxGas_2_Unconnected = 0xC8,
        [UsageDescription("AuxGas_Ch_2_1_CarrierLoss")]
        AuxGas_Ch_2_1_CarrierLoss = 0xC9,
        [UsageDescription("AuxGas_Ch_2_2_CarrierLoss")]
        AuxGas_Ch_2_2_CarrierLoss = 0xCA,
        [UsageDescription("AuxGas_Ch_2_3_CarrierLoss")]
        AuxGas_Ch_2_3_CarrierLoss = 0xCB,

        /// <summary>
        /// Oven is the only group with ten members, 0xD0-0xD9, so it runs past offset 7. 0xDA-0xDF
        /// stay unassigned before the Main group.
        /// </summary>
        [UsageDescription("Oven_Unconnected")]
        Oven_Unconnected = 0xD0,
        [UsageDescription("Oven_OverTemp")]
        Oven_OverTemp = 0xD1,
        [UsageDescription("Oven_TempSensorOpen")]
        Oven_TempSensorOpen = 0xD2,
        [UsageDescription("Oven_TempSensorShort")]
        Oven_TempSensorShort = 0xD3,
        [UsageDescription("Oven_OvenNoControl")]
        Oven_OvenNoControl = 0xD4,
        /// <summary>
        /// The hydrogen sensor alarm and fault are coded inside the Oven group rather than as a
        /// separate module group.
        /// </summary>
        [UsageDescription("Oven_H2SensorAlarm")]
        Oven_H2SensorAlarm = 0xD5,
        [UsageDescription("Oven_H2SensorFault")]
        Oven_H2SensorFault = 0xD6,
        [UsageDescription("Oven_Reset")]
        Oven_Reset = 0xD7,
        [UsageDescription("Oven_OvenNotHeating")]
        Oven_OvenNotHeating = 0xD8,
        /// <summary>
        /// Oven_MaxTemperature at 0xD9 is the last Oven value.
        /// </summary>
        [UsageDescription("Oven_MaxTemperature")]
        Oven_MaxTemperature = 0xD9,

        /// <summary>
        /// The Main group starts at 0xE0 and has no front/back or left/right split.
        /// </summary>
        [UsageDescription("Main_MasterSafety")]
        Main_MasterSafety = 0xE0,
        [UsageDescription("Main_MainBusFault")]
        Main_MainBusFault = 0xE1,
        [UsageDescription("Main_DetBusFault")]
        Main_DetBusFault = 0xE2,
        [UsageDescription("Main_EMIFault")]
        Main_EMIFault = 0xE3,
        /// <summary>
        /// 0xE4 is skipped: Main_EMIFault is 0xE3 and Main_NoPLL is 0xE5, so a reported 0xE4 has no
        /// named member and no message.
        /// </summary>
        [UsageDescription("Main_NoPLL")]
        Main_NoPLL = 0xE5,
        [UsageDescription("Main_ManifoldOverTemp")]
        Main_ManifoldOverTemp = 0xE6,
        [UsageDescription("Main_No48Vac")]
        Main_No48Vac = 0xE7,
        [UsageDescription("Main_No24Vp")]
        Main_No24Vp = 0xE8,
        [UsageDescription("Main_No15Vp")]
        Main_No15Vp = 0xE9,
        [UsageDescription("Main_No15Vn")]
        Main_No15Vn = 0xEA,
        /// <summary>
        /// 0xEB is the highest AlarmCode value. Anything from 0xEC to 0xFF has no member.
        /// </summary>
        [UsageDescription("Main_ACRange")]
        Main_ACRange = 0xEB,
    }

    //Firmware 
    //app\include\alarmCodes.h - AlarmCodeLower enum...
    internal enum AlarmCodeLower
    {
        /// <summary>
        /// Unknown is again -1, outside the 0-51 range, and carries no message.
        /// </summary>
        Unknown = -1,

        /// <summary>
        /// Unlike AlarmCode, zero here is a real fault kind with a message rather than a no-alarm
        /// value. A default(AlarmCodeLower) therefore reads as Unconnected.
        /// </summary>
        [UsageDescription("Unconnected")]
        Unconnected = 0,

        [UsageDescription("TemperatureOverLimit")]
        TemperatureOverLimit = 1,
        /// <summary>
        /// The message text keeps the form "OpenedPT100_or_TemperatureSensor" while the member name
        /// drops the underscores. For values 2 and 3, the name and the attribute text therefore
        /// differ.
        /// </summary>
        [UsageDescription("OpenedPT100_or_TemperatureSensor")]
        OpenedPT100OrTemperatureSensor = 2,
        /// <summary>
        /// Same mismatch as value 2: the text has "_or_" and the member name has "Or".
        /// </summary>
        [UsageDescription("ShortedPT100_or_TemperatureSensor")]
        ShortedPT100OrTemperatureSensor = 3,

        /// <summary>
        /// The cell sensor faults 4 and 5 repeat the open/shorted pair of 2 and 3, each two higher.
        /// </summary>
        [UsageDescription("OpenedCellPT100")]
        OpenedCellPT100 = 4,
        [UsageDescription("ShortedCellPT100")]
        ShortedCellPT100 = 5,

        /// <summary>
        /// Thermal safety comes as NotHeating/AutoHeating pairs: 6 and 7 for the module, then 8 and
        /// 9 for the cell.
        /// </summary>
        [UsageDescription("ThermalSafetyNotHeating")]
        ThermalSafetyNotHeating = 6,
        [UsageDescription("ThermalSafetyAutoHeating")]
        ThermalSafetyAutoHeating = 7,

        /// <summary>
        /// The cell pair is the module pair plus 2: NotHeating 6 becomes 8, and AutoHeating 7
        /// becomes 9.
        /// </summary>
        [UsageDescription("ThermalSafetyCellNotHeating")]
        ThermalSafetyCellNotHeating = 8,
        [UsageDescription("ThermalSafetyCellAutoHeating")]
        ThermalSafetyCellAutoHeating = 9,

        /// <summary>
        /// This is the single generic reset value. AlarmCode has a separate Reset or ResetDetected
        /// member per module.
        /// </summary>
        [UsageDescription("ResetDetected")]
        ResetDetected = 10,
        [UsageDescription("PLDError")]
        PLDError = 11,

        /// <summary>
        /// Bead and high-voltage faults occupy 12 to 14. High-voltage failure appears again
        /// separately at 49.
        /// </summary>
        [UsageDescription("BeadCurrentOverRange")]
        BeadCurrentOverRange = 12,
        [UsageDescription("BeadCurrentUnderRange")]
        BeadCurrentUnderRange = 13,
        [UsageDescription("HighVoltageShorted")]
        HighVoltageShorted = 14,

        /// <summary>
        /// This is the generic carrier loss. Per-channel losses are listed separately at 28 to 30.
        /// </summary>
        [UsageDescription("LossOfCarrier")]
        LossOfCarrier = 15,

        /// <summary>
        /// Values 16 to 26 cover the manifold and two heaters. Heater A is 17-21 and heater B is
        /// 22-26, each with five faults in the same order.
        /// </summary>
        [UsageDescription("ManifoldActualTemperatureUnderLimit")]
        ManifoldActualTemperatureUnderLimit = 16,
        [UsageDescription("HeaterATemperatureOverLimit")]
        HeaterATemperatureOverLimit = 17,
        [UsageDescription("HeaterAOpenedPT100")]
        HeaterAOpenedPT100 = 18,
        [UsageDescription("HeaterAShortedPT100")]
        HeaterAShortedPT100 = 19,
        [UsageDescription("HeaterAThermalSafetyNotHeating")]
        HeaterAThermalSafetyNotHeating = 20,
        [UsageDescription("HeaterAThermalSafetyAutoHeating")]
        HeaterAThermalSafetyAutoHeating = 21,
        /// <summary>
        /// Heater B = heater A + 5 for the same fault, for example TemperatureOverLimit 17 for A
        /// and 22 for B.
        /// </summary>
        [UsageDescription("HeaterBTemperatureOverLimit")]
        HeaterBTemperatureOverLimit = 22,
        [UsageDescription("HeaterBOpenedPT100")]
        HeaterBOpenedPT100 = 23,
        [UsageDescription("HeaterBShortedPT100")]
        HeaterBShortedPT100 = 24,
        [UsageDescription("HeaterBThermalSafetyNotHeating")]
        HeaterBThermalSafetyNotHeating = 25,
        [UsageDescription("HeaterBThermalSafetyAutoHeating")]
        HeaterBThermalSafetyAutoHeating = 26,

        /// <summary>
        /// A single valve overcurrent value. It has no counterpart in AlarmCode.
        /// </summary>
        [UsageDescription("ValvesOvercurrentSafety")]
        ValvesOvercurrentSafety = 27,

        /// <summary>
        /// Channel n is 27 + n: channel 1 is 28 and channel 3 is 30.
        /// </summary>
        [UsageDescription("Channel1LossOfCarrier")]
        Channel1LossOfCarrier = 28,
        [UsageDescription("Channel2LossOfCarrier")]
        Channel2LossOfCarrier = 29,
        [UsageDescription("Channel3LossOfCarrier")]
        Channel3LossOfCarrier = 30,

        /// <summary>
        /// The hydrogen sensor alarm (31) and fault (32) sit together, matching Oven_H2SensorAlarm
        /// and Oven_H2SensorFault in AlarmCode.
        /// </summary>
        [UsageDescription("HydrogenSensorAlarm")]
        HydrogenSensorAlarm = 31,
        [UsageDescription("HydrogenSensorFault")]
        HydrogenSensorFault = 32,
        [UsageDescription("MaxTemperatureReached")]
        MaxTemperatureReached = 33,

        /// <summary>
        /// Values 34 to 44 are main-board and power faults.
        /// </summary>
        [UsageDescription("MasterSafetyDetected")]
        MasterSafetyDetected = 34,
        [UsageDescription("MainI2CBusFault")]
        MainI2CBusFault = 35,
        [UsageDescription("DetectorI2CBusFault")]
        DetectorI2CBusFault = 36,
        [UsageDescription("EMIRamMemoryFault")]
        EMIRamMemoryFault = 37,
        [UsageDescription("MainCPUOverheating")]
        MainCPUOverheating = 38,
        [UsageDescription("ModuleManifoldOverheating")]
        ModuleManifoldOverheating = 39,
        [UsageDescription("Power48VacMissing")]
        Power48VacMissing = 40,
        [UsageDescription("PowerPos24VccMissing")]
        PowerPos24VccMissing = 41,
        [UsageDescription("PowerPos15VccMissing")]
        PowerPos15VccMissing = 42,
        /// <summary>
        /// 43 sits between the positive and negative supply entries, so the power faults are not
        /// grouped by rail: 40, 41, 42, then 44.
        /// </summary>
        [UsageDescription("PowerACMainsOutOfRange")]
        PowerACMainsOutOfRange = 43,
        /// <summary>
        /// The negative 15 V entry is 44, after the AC mains entry, not next to the positive 15 V
        /// entry at 42.
        /// </summary>
        [UsageDescription("PowerNeg15VccMissing")]
        PowerNeg15VccMissing = 44,
        /// <summary>
        /// This member has its own message, which keeps it distinct from Unknown (-1), which has
        /// none.
        /// </summary>
        [UsageDescription("GenericAlarmUndefined")]
        GenericAlarmUndefined = 45,
        [UsageDescription("CellTemperatureOverLimit")]
        CellTemperatureOverLimit = 46,
        [UsageDescription("GenericThermalSafety")]
        GenericThermalSafety = 47,
        [UsageDescription("MainCPUPLLFault")]
        MainCPUPLLFault = 48,
        [UsageDescription("HighVoltageFailure")]
        HighVoltageFailure = 49,
        [UsageDescription("HCHeliumValvefailure")]
        HCHeliumValvefailure = 50,
        /// <summary>
        /// 51 is the highest value. Anything above it has no member or message.
        /// </summary>
        [UsageDescription("BoardTemperatureOverLimit")]
        BoardTemperatureOverLimit = 51
    }
}
