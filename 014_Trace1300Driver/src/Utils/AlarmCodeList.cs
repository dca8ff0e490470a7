/*
 * Turns an integer alarm code reported by an instrument module into an English message and a
 * localized message. The low byte of the code picks the alarm and the second byte picks the
 * device. When the second byte is zero, the alarm is looked up in a table of complete messages.
 * Otherwise a device-independent alarm text is inserted into that device's format string. Three
 * dictionaries are filled once by the type initializer and only read after that. GetText and
 * GetLocalizedText build the result from GetDeviceEntry and GetTextEntry, and RunSelfTest sends
 * every code the enumerations can form through both builders.
 */
using System;
using System.Collections.Generic;
using CM.Common;
using AM = Trace1300.Driver.Properties.AlarmMessages;


namespace Trace1300.Driver.Utils
{
    /// <summary>
    /// This static class mantains formatted texts for the errors.
    /// </summary>
    internal static class AlarmCodeList
    {
        /// <summary>
        /// Mantains the device status format text.
        /// </summary>
        private static readonly Dictionary<DeviceID, AlarmCodeItem> s_DeviceIdFormats;
        /// <summary>
        /// Mantains the error text of the SSR DDK status code.
        /// </summary>
        private static readonly Dictionary<AlarmCode, AlarmCodeItem> s_AlarmCodeText;
        /// <summary>
        /// Mantains the new SSR DDLite status code format text.
        /// </summary>
        private static readonly Dictionary<AlarmCodeLower, AlarmCodeItem> s_AlarmCodeEnlText;

        /// <summary>
        /// Initializes the <see cref="AlarmCodeList"/> class.
        /// </summary>
        static AlarmCodeList()
        {
            // DDKAlarmCodeText
            s_AlarmCodeText = new Dictionary<AlarmCode, AlarmCodeItem>
            {
                { AlarmCode.Unknown, new AlarmCodeItem("Unknown", AM.Unknown) },
                { AlarmCode.None, new AlarmCodeItem("None", AM.None) },       

                //FID Front Errors
                { AlarmCode.FIDFront_Unconnected, new AlarmCodeItem("FID Front: Unconnected", string.Format(AM.FIDFront, AM.Unconnected)) },
                { AlarmCode.FIDFront_OverTemp, new AlarmCodeItem("FID Front: Temperature over limit", string.Format(AM.FIDFront, AM.OverTemp)) },
                { AlarmCode.FIDFront_TempSensorOpen, new AlarmCodeItem("FID Front: Opened temperature sensor", string.Format(AM.FIDFront, AM.TempSensorOpen)) },
                { AlarmCode.FIDFront_TempSensorShort, new AlarmCodeItem("FID Front: Shorted temperature sensor", string.Format(AM.FIDFront, AM.TempSensorShort)) },
                { AlarmCode.FIDFront_HeaterFail, new AlarmCodeItem("FID Front: Heater failure", string.Format(AM.FIDFront, AM.HeaterFail)) },
                { AlarmCode.FIDFront_Reset, new AlarmCodeItem("FID Front: Reset detected", string.Format(AM.FIDFront, AM.Reset)) },

                //FID Back Errors
                { AlarmCode.FIDBack_Unconnected, new AlarmCodeItem("FID Back: Unconnected", string.Format(AM.FIDBack, AM.Unconnected)) },
                { AlarmCode.FIDBack_OverTemp, new AlarmCodeItem("FID Back: Temperature over limit", string.Format(AM.FIDBack, AM.OverTemp)) },
                { AlarmCode.FIDBack_TempSensorOpen, new AlarmCodeItem("FID Back: Opened temperature sensor", string.Format(AM.FIDBack, AM.TempSensorOpen)) },
                { AlarmCode.FIDBack_TempSensorShort, new AlarmCodeItem("FID Back: Shorted temperature sensor", string.Format(AM.FIDBack, AM.TempSensorShort)) },
                { AlarmCode.FIDBack_HeaterFail, new AlarmCodeItem("FID Back: Heater failure", string.Format(AM.FIDBack, AM.HeaterFail)) },
                { AlarmCode.FIDBack_Reset, new AlarmCodeItem("FID Back: Reset detected", string.Format(AM.FIDBack, AM.Reset)) },

                //ECD Front Errors
                { AlarmCode.ECDFront_Unconnected, new AlarmCodeItem("ECD Front: Unconnected", string.Format(AM.ECDFront, AM.Unconnected)) },
                { AlarmCode.ECDFront_PLDError, new AlarmCodeItem("ECD Front: PLD error", string.Format(AM.ECDFront, AM.PLDError)) },
                { AlarmCode.ECDFront_OverTemp, new AlarmCodeItem("ECD Front: Temperature over limit", string.Format(AM.ECDFront, AM.OverTemp)) },
                { AlarmCode.ECDFront_TempSensorOpen, new AlarmCodeItem("ECD Front: Opened temperature sensor", string.Format(AM.ECDFront, AM.TempSensorOpen)) },
                { AlarmCode.ECDFront_TempSensorShort, new AlarmCodeItem("ECD Front: Shorted temperature sensor", string.Format(AM.ECDFront, AM.TempSensorShort)) },
                { AlarmCode.ECDFront_HeaterFail, new AlarmCodeItem("ECD Front: Heater failure", string.Format(AM.ECDFront, AM.HeaterFail)) },
                { AlarmCode.ECDFront_Reset, new AlarmCodeItem("ECD Front: Reset detected", string.Format(AM.ECDFront, AM.Reset)) },

                //ECD Back Errors
                { AlarmCode.ECDBack_Unconnected, new AlarmCodeItem("ECD Back: Unconnected", string.Format(AM.ECDBack, AM.Unconnected)) },
                { AlarmCode.ECDBack_PLDError, new AlarmCodeItem("ECD Back: PLD error", string.Format(AM.ECDBack, AM.PLDError)) },
                { AlarmCode.ECDBack_OverTemp, new AlarmCodeItem("ECD Back: Temperature over limit", string.Format(AM.ECDBack, AM.OverTemp)) },
                { AlarmCode.ECDBack_TempSensorOpen, new AlarmCodeItem("ECD Back: Opened temperature sensor", string.Format(AM.ECDBack, AM.TempSensorOpen)) },
                { AlarmCode.ECDBack_TempSensorShort, new AlarmCodeItem("ECD Back: Shorted temperature sensor", string.Format(AM.ECDBack, AM.TempSensorShort)) },
                { AlarmCode.ECDBack_HeaterFail, new AlarmCodeItem("ECD Back: Heater failure", string.Format(AM.ECDBack, AM.HeaterFail)) },
                { AlarmCode.ECDBack_Reset, new AlarmCodeItem("ECD Back: Reset detected", string.Format(AM.ECDBack, AM.Reset)) },

                //NPD Front Errors
                { AlarmCode.NPDFront_Unconnected, new AlarmCodeItem("NPD Front: Unconnected", string.Format(AM.NPDFront, AM.Unconnected)) },
                { AlarmCode.NPDFront_BeadFail, new AlarmCodeItem("NPD Front: Bead failure", string.Format(AM.NPDFront, AM.BeadFail)) },
                { AlarmCode.NPDFront_OverTemp, new AlarmCodeItem("NPD Front: Temperature over limit", string.Format(AM.NPDFront, AM.OverTemp)) },
                { AlarmCode.NPDFront_TempSensorOpen, new AlarmCodeItem("NPD Front: Opened temperature sensor", string.Format(AM.NPDFront, AM.TempSensorOpen)) },
                { AlarmCode.NPDFront_TempSensorShort, new AlarmCodeItem("NPD Front: Shorted temperature sensor", string.Format(AM.NPDFront, AM.TempSensorShort)) },
                { AlarmCode.NPDFront_HeaterFail, new AlarmCodeItem("NPD Front: Heater failure", string.Format(AM.NPDFront, AM.HeaterFail)) },
                { AlarmCode.NPDFront_Reset, new AlarmCodeItem("NPD Front: Reset detected", string.Format(AM.NPDFront, AM.Reset)) },
                { AlarmCode.NPDFront_BiasFail, new AlarmCodeItem("NPD Front: Bias failure", string.Format(AM.NPDFront, AM.BiasFail)) },
                
                //NPD Back Errors
                { AlarmCode.NPDBack_Unconnected, new AlarmCodeItem("NPD Back: Unconnected", string.Format(AM.NPDBack, AM.Unconnected)) },
                { AlarmCode.NPDBack_BeadFail, new AlarmCodeItem("NPD Back: Bead failure", string.Format(AM.NPDBack, AM.BeadFail)) },
                { AlarmCode.NPDBack_OverTemp, new AlarmCodeItem("NPD Back: Temperature over limit", string.Format(AM.NPDBack, AM.OverTemp)) },
                { AlarmCode.NPDBack_TempSensorOpen, new AlarmCodeItem("NPD Back: Opened temperature sensor", string.Format(AM.NPDBack, AM.TempSensorOpen)) },
                { AlarmCode.NPDBack_TempSensorShort, new AlarmCodeItem("NPD Back: Shorted temperature sensor", string.Format(AM.NPDBack, AM.TempSensorShort)) },
                { AlarmCode.NPDBack_HeaterFail, new AlarmCodeItem("NPD Back: Heater failure", string.Format(AM.NPDBack, AM.HeaterFail)) },
                { AlarmCode.NPDBack_Reset, new AlarmCodeItem("NPD Back: Reset detected", string.Format(AM.NPDBack, AM.Reset)) },
                { AlarmCode.NPDBack_BiasFail, new AlarmCodeItem("NPD Back: Bias failure", string.Format(AM.NPDBack, AM.BiasFail)) },
                
                //TCD Front Errors
                { AlarmCode.TCDFront_Unconnected, new AlarmCodeItem("TCD Front: Unconnected", string.Format(AM.TCDFront, AM.Unconnected)) },
                { AlarmCode.TCDFront_OverTemp, new AlarmCodeItem("TCD Front: Temperature over limit", string.Format(AM.TCDFront, AM.OverTemp)) },
                { AlarmCode.TCDFront_TempSensorOpen, new AlarmCodeItem("TCD Front: Opened temperature sensor", string.Format(AM.TCDFront, AM.TempSensorOpen)) },
                { AlarmCode.TCDFront_TempSensorShort, new AlarmCodeItem("TCD Front: Shorted temperature sensor", string.Format(AM.TCDFront, AM.TempSensorShort)) },
                { AlarmCode.TCDFront_HeaterFail, new AlarmCodeItem("TCD Front: Heater failure", string.Format(AM.TCDFront, AM.HeaterFail)) },
                { AlarmCode.TCDFront_Reset, new AlarmCodeItem("TCD Front: Reset detected", string.Format(AM.TCDFront, AM.Reset)) },

                //TCD Back Errors
                { AlarmCode.TCDBack_Unconnected, new AlarmCodeItem("TCD Back: Unconnected", string.Format(AM.TCDBack, AM.Unconnected)) },
                { AlarmCode.TCDBack_OverTemp, new AlarmCodeItem("TCD Back: Temperature over limit", string.Format(AM.TCDBack, AM.OverTemp)) },
                { AlarmCode.TCDBack_TempSensorOpen, new AlarmCodeItem("TCD Back: Opened temperature sensor", string.Format(AM.TCDBack, AM.TempSensorOpen)) },
                { AlarmCode.TCDBack_TempSensorShort, new AlarmCodeItem("TCD Back: Shorted temperature sensor", string.Format(AM.TCDBack, AM.TempSensorShort)) },
                { AlarmCode.TCDBack_HeaterFail, new AlarmCodeItem("TCD Back: Heater failure", string.Format(AM.TCDBack, AM.HeaterFail)) },
                { AlarmCode.TCDBack_Reset, new AlarmCodeItem("TCD Back: Reset detected", string.Format(AM.TCDBack, AM.Reset)) },

            
                //FPD Front Errors
                { AlarmCode.FPDFront_Unconnected, new AlarmCodeItem("FPD Front: Unconnected", string.Format(AM.FPDFront, AM.Unconnected)) },
                { AlarmCode.FPDFront_OverTemp, new AlarmCodeItem("FPD Front: Temperature over limit", string.Format(AM.FPDFront, AM.OverTemp)) },
                { AlarmCode.FPDFront_TempSensorOpen, new AlarmCodeItem("FPD Front: Opened temperature sensor", string.Format(AM.FPDFront, AM.TempSensorOpen)) },
                { AlarmCode.FPDFront_TempSensorShort, new AlarmCodeItem("FPD Front: Shorted temperature sensor", string.Format(AM.FPDFront, AM.TempSensorShort)) },
                { AlarmCode.FPDFront_HeaterFail, new AlarmCodeItem("FPD Front: Heater failure", string.Format(AM.FPDFront, AM.HeaterFail)) },
                { AlarmCode.FPDFront_ResetDetected, new AlarmCodeItem("FPD Front: Reset detected", string.Format(AM.FPDFront, AM.Reset)) },
                { AlarmCode.FPDFront_OpenCellTempSensor, new AlarmCodeItem("FPD Front: Opened cell temperature sensor", string.Format(AM.FPDFront, AM.CellTempSensorOpen)) },
                { AlarmCode.FPDFront_ShortCellTempSensor, new AlarmCodeItem("FPD Front: Shorted cell temperature sensor", string.Format(AM.FPDFront, AM.CellTempSensorShort)) },
                
                //FPD Back Errors
                { AlarmCode.FPDBack_Unconnected, new AlarmCodeItem("FPD Back: Unconnected", string.Format(AM.FPDBack, AM.Unconnected)) },
                { AlarmCode.FPDBack_OverTemp, new AlarmCodeItem("FPD Back: Temperature over limit", string.Format(AM.FPDBack, AM.OverTemp)) },
                { AlarmCode.FPDBack_TempSensorOpen, new AlarmCodeItem("FPD Back: Opened temperature sensor", string.Format(AM.FPDBack, AM.TempSensorOpen)) },
                { AlarmCode.FPDBack_TempSensorShort, new AlarmCodeItem("FPD Back: Shorted temperature sensor", string.Format(AM.FPDBack, AM.TempSensorShort)) },
                { AlarmCode.FPDBack_HeaterFail, new AlarmCodeItem("FPD Back: Heater failure", string.Format(AM.FPDBack, AM.HeaterFail)) },
                { AlarmCode.FPDBack_ResetDetected, new AlarmCodeItem("FPD Back: Reset detected", string.Format(AM.FPDBack, AM.Reset)) },
                { AlarmCode.FPDBack_OpenCellTempSensor, new AlarmCodeItem("FPD Back: Opened cell temperature sensor", string.Format(AM.FPDBack, AM.CellTempSensorOpen)) },
                { AlarmCode.FPDBack_ShortCellTempSensor, new AlarmCodeItem("FPD Back: Shorted cell temperature sensor", string.Format(AM.FPDBack, AM.CellTempSensorShort)) },
                
                //AuxRight Errors
                { AlarmCode.AuxRight_Unconnected, new AlarmCodeItem("Aux Right: Unconnected", string.Format(AM.AuxRight, AM.Unconnected)) },
                { AlarmCode.AuxRight_BeadFail, new AlarmCodeItem("Aux Right: Bead failure", string.Format(AM.AuxRight, AM.BeadFail)) },
                { AlarmCode.AuxRight_OverTemp, new AlarmCodeItem("Aux Right: Temperature over limit", string.Format(AM.AuxRight, AM.OverTemp)) },
                { AlarmCode.AuxRight_TempSensorOpen, new AlarmCodeItem("Aux Right: Opened temperature sensor", string.Format(AM.AuxRight, AM.TempSensorOpen)) },
                { AlarmCode.AuxRight_TempSensorShort, new AlarmCodeItem("Aux Right: Shorted temperature sensor", string.Format(AM.AuxRight, AM.TempSensorShort)) },
                { AlarmCode.AuxRight_HeaterFail, new AlarmCodeItem("Aux Right: Heater failure", string.Format(AM.AuxRight, AM.HeaterFail)) },
                { AlarmCode.AuxRight_ResetDetected, new AlarmCodeItem("Aux Right: Reset detected", string.Format(AM.AuxRight, AM.Reset)) },
                { AlarmCode.AuxRight_HighVoltageShorted, new AlarmCodeItem("Aux Right: Bias failure", string.Format(AM.AuxRight, AM.BiasFail)) },
                
                //AuxLeft Errors
                { AlarmCode.AuxLeft_Unconnected, new AlarmCodeItem("Aux Left: Unconnected", string.Format(AM.AuxLeft, AM.Unconnected)) },
                { AlarmCode.AuxLeft_BeadFail, new AlarmCodeItem("Aux Left: Bead failure", string.Format(AM.AuxLeft, AM.BeadFail)) },
                { AlarmCode.AuxLeft_OverTemp, new AlarmCodeItem("Aux Left: Temperature over limit", string.Format(AM.AuxLeft, AM.OverTemp)) },
                { AlarmCode.AuxLeft_TempSensorOpen, new AlarmCodeItem("Aux Left: Opened temperature sensor", string.Format(AM.AuxLeft, AM.TempSensorOpen)) },
                { AlarmCode.AuxLeft_TempSensorShort, new AlarmCodeItem("Aux Left: Shorted temperature sensor", string.Format(AM.AuxLeft, AM.TempSensorShort)) },
                { AlarmCode.AuxLeft_HeaterFail, new AlarmCodeItem("Aux Left: Heater failure", string.Format(AM.AuxLeft, AM.HeaterFail)) },
                { AlarmCode.AuxLeft_ResetDetected, new AlarmCodeItem("Aux Left: Reset detected", string.Format(AM.AuxLeft, AM.Reset)) },
                { AlarmCode.AuxLeft_HighVoltageShorted, new AlarmCodeItem("Aux Left: Bias failure", string.Format(AM.AuxLeft, AM.BiasFail)) },
                
                //SSL Front Errors
                { AlarmCode.SSLFront_Unconnected, new AlarmCodeItem("SSL Front: Unconnected", string.Format(AM.SSLFront, AM.Unconnected)) },
                { AlarmCode.SSLFront_OverTemp, new AlarmCodeItem("SSL Front: Temperature over limit", string.Format(AM.SSLFront, AM.OverTemp)) },
                { AlarmCode.SSLFront_TempSensorOpen, new AlarmCodeItem("SSL Front: Opened temperature sensor", string.Format(AM.SSLFront, AM.TempSensorOpen)) },
                { AlarmCode.SSLFront_TempSensorShort, new AlarmCodeItem("SSL Front: Shorted temperature sensor", string.Format(AM.SSLFront, AM.TempSensorShort)) },
                { AlarmCode.SSLFront_HeaterFail, new AlarmCodeItem("SSL Front: Heater failure", string.Format(AM.SSLFront, AM.HeaterFail)) },
                { AlarmCode.SSLFront_Reset, new AlarmCodeItem("SSL Front: Reset detected", string.Format(AM.SSLFront, AM.Reset)) },
                { AlarmCode.SSLFront_CarrierLoss, new AlarmCodeItem("SSL Front: Loss of carrier", string.Format(AM.SSLFront, AM.CarrierLoss)) },
                { AlarmCode.SSLFront_HCHeValveFailure, new AlarmCodeItem("SSL Front: Helium conservation valve failure", string.Format(AM.SSLFront, AM.HCHeValveFailure)) },
                
                //SSL Back Errors
                { AlarmCode.SSLBack_Unconnected, new AlarmCodeItem("SSL Back: Unconnected", string.Format(AM.SSLBack, AM.Unconnected)) },
                { AlarmCode.SSLBack_OverTemp, new AlarmCodeItem("SSL Back: Temperature over limit", string.Format(AM.SSLBack, AM.OverTemp)) },
                { AlarmCode.SSLBack_TempSensorOpen, new AlarmCodeItem("SSL Back: Opened temperature sensor", string.Format(AM.SSLBack, AM.TempSensorOpen)) },
                { AlarmCode.SSLBack_TempSensorShort, new AlarmCodeItem("SSL Back: Shorted temperature sensor", string.Format(AM.SSLBack, AM.TempSensorShort)) },
                { AlarmCode.SSLBack_HeaterFail, new AlarmCodeItem("SSL Back: Heater failure", string.Format(AM.SSLBack, AM.HeaterFail)) },
                { AlarmCode.SSLBack_Reset, new AlarmCodeItem("SSL Back: Reset detected", string.Format(AM.SSLBack, AM.Reset)) },
                { AlarmCode.SSLBack_CarrierLoss, new AlarmCodeItem("SSL Back: Loss of carrier", string.Format(AM.SSLBack, AM.CarrierLoss)) },
                { AlarmCode.SSLBack_HCHeValveFailure, new AlarmCodeItem("SSL Back: Helium conservation valve failure", string.Format(AM.SSLBack, AM.HCHeValveFailure)) },
                
                //PTV Front Errors
                { AlarmCode.PTVFront_Unconnected, new AlarmCodeItem("PTV Front: Unconnected", string.Format(AM.PTVFront, AM.Unconnected)) },
                { AlarmCode.PTVFront_OverTemp, new AlarmCodeItem("PTV Front: Temperature over limit", string.Format(AM.PTVFront, AM.OverTemp)) },
                { AlarmCode.PTVFront_TempSensorOpen, new AlarmCodeItem("PTV Front: Opened temperature sensor", string.Format(AM.PTVFront, AM.TempSensorOpen)) },
                { AlarmCode.PTVFront_TempSensorShort, new AlarmCodeItem("PTV Front: Shorted temperature sensor", string.Format(AM.PTVFront, AM.TempSensorShort)) },
                { AlarmCode.PTVFront_HeaterFail, new AlarmCodeItem("PTV Front: Heater failure", string.Format(AM.PTVFront, AM.HeaterFail)) },
                { AlarmCode.PTVFront_Reset, new AlarmCodeItem("PTV Front: Reset detected", string.Format(AM.PTVFront, AM.Reset)) },
                { AlarmCode.PTVFront_CarrierLoss, new AlarmCodeItem("PTV Front: Loss of carrier", string.Format(AM.PTVFront, AM.CarrierLoss)) },
                { AlarmCode.PTVFront_LowManifoldTemp, new AlarmCodeItem("PTV Front: Manifold temperature under limit", string.Format(AM.PTVFront, AM.ManifoldUnderTemp)) },
                
                //PTV Back Errors
                { AlarmCode.PTVBack_Unconnected, new AlarmCodeItem("PTV Back: Unconnected", string.Format(AM.PTVBack, AM.Unconnected)) },
                { AlarmCode.PTVBack_OverTemp, new AlarmCodeItem("PTV Back: Temperature over limit", string.Format(AM.PTVBack, AM.OverTemp)) },
                { AlarmCode.PTVBack_TempSensorOpen, new AlarmCodeItem("PTV Back: Opened temperature sensor", string.Format(AM.PTVBack, AM.TempSensorOpen)) },
                { AlarmCode.PTVBack_TempSensorShort, new AlarmCodeItem("PTV Back: Shorted temperature sensor", string.Format(AM.PTVBack, AM.TempSensorShort)) },
                { AlarmCode.PTVBack_HeaterFail, new AlarmCodeItem("PTV Back: Heater failure", string.Format(AM.PTVBack, AM.HeaterFail)) },
                { AlarmCode.PTVBack_Reset, new AlarmCodeItem("PTV Back: Reset detected", string.Format(AM.PTVBack, AM.Reset)) },
                { AlarmCode.PTVBack_CarrierLoss, new AlarmCodeItem("PTV Back: Loss of carrier", string.Format(AM.PTVBack, AM.CarrierLoss)) },
                { AlarmCode.PTVBack_LowManifoldTemp, new AlarmCodeItem("PTV Back: Manifold temperature under limit", string.Format(AM.PTVBack, AM.ManifoldUnderTemp)) },

                //Aux-T Board
                { AlarmCode.AuxT_Unconnected, new AlarmCodeItem("Aux-T: Unconnected", string.Format(AM.AuxT, AM.Unconnected)) },
                { AlarmCode.AuxT_XL_1_OverTemp, new AlarmCodeItem("Aux-T: XL1 Temperature over limit", string.Format(AM.AuxT_XL, 1, AM.OverTemp)) },
                { AlarmCode.AuxT_XL_1_TempSensorOpen, new AlarmCodeItem("Aux-T: XL1 Opened temperature sensor", string.Format(AM.AuxT_XL, 1, AM.TempSensorOpen)) },
                { AlarmCode.AuxT_XL_1_TempSensorShort, new AlarmCodeItem("Aux-T: XL1 Shorted temperature sensor", string.Format(AM.AuxT_XL, 1, AM.TempSensorShort)) },
                { AlarmCode.AuxT_XL_2_OverTemp, new AlarmCodeItem("Aux-T: XL2 Temperature over limit", string.Format(AM.AuxT_XL, 2, AM.OverTemp)) },
                { AlarmCode.AuxT_XL_2_TempSensorOpen, new AlarmCodeItem("Aux-T: XL2 Opened temperature sensor", string.Format(AM.AuxT_XL, 2, AM.TempSensorOpen)) },
                { AlarmCode.AuxT_XL_2_TempSensorShort, new AlarmCodeItem("Aux-T: XL2 Shorted temperature sensor", string.Format(AM.AuxT_XL, 2, AM.TempSensorShort)) },
                { AlarmCode.AuxT_HeaterFail, new AlarmCodeItem("Aux-T: Heater failure", string.Format(AM.AuxT, AM.HeaterFail)) },

                { AlarmCode.AuxGas_1_Unconnected, new AlarmCodeItem("Aux-Gas 1: Unconnected", string.Format(AM.AuxGas, 1, AM.Unconnected)) },
                { AlarmCode.AuxGas_Ch_1_1_CarrierLoss, new AlarmCodeItem("Aux-Gas 1: Chan 1 Loss of carrier", string.Format(AM.AuxGas_Ch, 1, 1, AM.CarrierLoss)) },
                { AlarmCode.AuxGas_Ch_1_2_CarrierLoss, new AlarmCodeItem("Aux-Gas 1: Chan 2 Loss of carrier", string.Format(AM.AuxGas_Ch, 1, 2, AM.CarrierLoss)) },
                { AlarmCode.AuxGas_Ch_1_3_CarrierLoss, new AlarmCodeItem("Aux-Gas 1: Chan 3 Loss of carrier", string.Format(AM.AuxGas_Ch, 1, 3, AM.CarrierLoss)) },

                { AlarmCode.AuxGas_2_Unconnected, new AlarmCodeItem("Aux-Gas 2: Unconnected", string.Format(AM.AuxGas, 2, AM.Unconnected)) },
                { AlarmCode.AuxGas_Ch_2_1_CarrierLoss, new AlarmCodeItem("Aux-Gas 2: Chan 1 Loss of carrier", string.Format(AM.AuxGas_Ch, 2, 4, AM.CarrierLoss)) },
                { AlarmCode.AuxGas_Ch_2_2_CarrierLoss, new AlarmCodeItem("Aux-Gas 2: Chan 2 Loss of carrier", string.Format(AM.AuxGas_Ch, 2, 5, AM.CarrierLoss)) },
                { AlarmCode.AuxGas_Ch_2_3_CarrierLoss, new AlarmCodeItem("Aux-Gas 2: Chan 3 Loss of carrier", string.Format(AM.AuxGas_Ch, 2, 6, AM.CarrierLoss)) },

                //Valve Oven Board
                { AlarmCode.Oven_Unconnected, new AlarmCodeItem("Oven: Unconnected", string.Format(AM.Oven, AM.Unconnected)) },
                { AlarmCode.Oven_OverTemp, new AlarmCodeItem("Oven: Temperature over limit", string.Format(AM.Oven, AM.OverTemp)) },
                { AlarmCode.Oven_TempSensorOpen, new AlarmCodeItem("Oven: Opened temperature sensor", string.Format(AM.Oven, AM.TempSensorOpen)) },
                { AlarmCode.Oven_TempSensorShort, new AlarmCodeItem("Oven: Shorted temperature sensor", string.Format(AM.Oven, AM.TempSensorShort)) },
                { AlarmCode.Oven_OvenNoControl, new AlarmCodeItem("Oven: Heating out of control", string.Format(AM.Oven, AM.OvenNoControl)) },
                { AlarmCode.Oven_H2SensorAlarm, new AlarmCodeItem("Oven: Hydrogen sensor alarm", string.Format(AM.Oven, AM.H2SensorAlarm)) },
                { AlarmCode.Oven_H2SensorFault, new AlarmCodeItem("Oven: Hydrogen sensor fault", string.Format(AM.Oven, AM.H2SensorFault)) },
                { AlarmCode.Oven_Reset, new AlarmCodeItem("Oven: Reset detected", string.Format(AM.Oven, AM.Reset)) },
                { AlarmCode.Oven_OvenNotHeating, new AlarmCodeItem("Oven: Oven not heating", string.Format(AM.Oven, AM.OvenNotHeating)) },
                { AlarmCode.Oven_MaxTemperature, new AlarmCodeItem("Oven: Maximum temperature reached", string.Format(AM.Oven, AM.MaxTemperature)) },
                              
                //Main Board Main
                { AlarmCode.Main_MasterSafety, new AlarmCodeItem("Main: Master safety active", string.Format(AM.Main, AM.MasterSafety)) },
                { AlarmCode.Main_MainBusFault, new AlarmCodeItem("Main: I2C bus fault", string.Format(AM.Main, AM.MainBusFault)) },
                { AlarmCode.Main_DetBusFault, new AlarmCodeItem("Main: Detector I2C bus fault", string.Format(AM.Main, AM.DetBusFault)) },
                { AlarmCode.Main_EMIFault, new AlarmCodeItem("Main: EMI RAM fault", string.Format(AM.Main, AM.EMIFault)) },
                { AlarmCode.Main_NoPLL, new AlarmCodeItem("Main: PLL lost (overheating)", string.Format(AM.Main, AM.NoPLL)) },
                { AlarmCode.Main_ManifoldOverTemp, new AlarmCodeItem("Main: Manifold temperature over limit", string.Format(AM.Main, AM.ManifoldOverTemp)) },
                { AlarmCode.Main_No48Vac, new AlarmCodeItem("Main: 48Vac missing", string.Format(AM.Main, AM.No48Vac)) },
                { AlarmCode.Main_No24Vp, new AlarmCodeItem("Main: +24Vcc missing", string.Format(AM.Main, AM.No24Vp)) },
                { AlarmCode.Main_No15Vp, new AlarmCodeItem("Main: +15Vcc missing", string.Format(AM.Main, AM.No15Vp)) },
                { AlarmCode.Main_No15Vn, new AlarmCodeItem("Main: -15Vcc missing", string.Format(AM.Main, AM.No15Vn)) },
                { AlarmCode.Main_ACRange, new AlarmCodeItem("Main: AC out of range", string.Format(AM.Main, AM.ACRange)) },

                //Aux Oven Control Board
                { AlarmCode.ValveOven_Unconnected, new AlarmCodeItem("Aux Oven: Unconnected", string.Format(AM.ValveOven, AM.Unconnected)) },
                { AlarmCode.ValveOven_HeaterB_OverLimit, new AlarmCodeItem("Aux Oven Heater B: Temperature over limit", string.Format(AM.ValveOven_HeaterB, AM.OverTemp)) },
                { AlarmCode.ValveOven_HeaterB_TempSensorOpen, new AlarmCodeItem("Aux Oven Heater B: Opened temperature sensor", string.Format(AM.ValveOven_HeaterB, AM.TempSensorOpen)) },
                { AlarmCode.ValveOven_HeaterB_TempSensorShort, new AlarmCodeItem("Aux Oven Heater B: Shorted temperature sensor", string.Format(AM.ValveOven_HeaterB, AM.TempSensorShort)) },
                { AlarmCode.ValveOven_HeaterA_OverLimit, new AlarmCodeItem("Aux Oven Heater A: Temperature over limit", string.Format(AM.ValveOven_HeaterA, AM.OverTemp)) },
                { AlarmCode.ValveOven_HeaterA_TempSensorOpen, new AlarmCodeItem("Aux Oven Heater A: Opened temperature sensor", string.Format(AM.ValveOven_HeaterA, AM.TempSensorOpen)) },
                { AlarmCode.ValveOven_HeaterA_TempSensorShort, new AlarmCodeItem("Aux Oven Heater A: Shorted temperature sensor", string.Format(AM.ValveOven_HeaterA, AM.TempSensorShort)) },
                { AlarmCode.ValveOven_HeaterFail, new AlarmCodeItem("Aux Oven: Heater failure", string.Format(AM.ValveOven, AM.HeaterFail)) },
                


			};

            // Device format table, keyed by the value taken from the code's second byte. Each
            // entry pairs an English composite format with an AM resource format. Every entry
            // except Unknown holds one {0} slot, which GetText or GetLocalizedText fills with the
            // alarm text. The Unknown entry has no slot, so string.Format returns just the unknown
            // text and drops the alarm text. The None entry is a bare "{0}" that passes the alarm
            // text through unchanged. That suits the complete messages of s_AlarmCodeText, which
            // already carry their device prefix. Dictionary.Add throws on a duplicate key, so a
            // repeated member here or in either other table makes the type initializer fail.
            s_DeviceIdFormats = new Dictionary<DeviceID, AlarmCodeItem>()
            { 
                { DeviceID.Unknown, new AlarmCodeItem("Unknown", AM.Unknown) },
                { DeviceID.None, new AlarmCodeItem("{0}", "{0}") },
                { DeviceID.FID_Front, new AlarmCodeItem("FID Front: {0}", AM.FIDFront) },
                { DeviceID.FID_Back, new AlarmCodeItem("FID Back: {0}", AM.FIDBack) },
                { DeviceID.ECD_Front, new AlarmCodeItem("ECD Front: {0}", AM.ECDFront) },
                { DeviceID.ECD_Back, new AlarmCodeItem("ECD Back: {0}", AM.ECDBack) },
                { DeviceID.NPD_Front, new AlarmCodeItem("NPD Front: {0}", AM.NPDFront) },
                { DeviceID.NPD_Back, new AlarmCodeItem("NPD Back: {0}", AM.NPDBack) },
                { DeviceID.TCD_Front, new AlarmCodeItem("TCD Front: {0}", AM.TCDFront) },
                { DeviceID.TCD_Back, new AlarmCodeItem("TCD Back: {0}", AM.TCDBack) },
                { DeviceID.FPD_Front, new AlarmCodeItem("FPD Front: {0}", AM.FPDFront) },
                { DeviceID.FPD_Back, new AlarmCodeItem("FPD Back: {0}", AM.FPDBack) },
                { DeviceID.PDD_Front, new AlarmCodeItem("PDD Front: {0}", AM.PDDFront) },
                { DeviceID.PDD_Back, new AlarmCodeItem("PDD Back: {0}", AM.PDDBack) },
                { DeviceID.GDI_Front, new AlarmCodeItem("GDI Front: {0}", AM.GDIFront) },
                { DeviceID.GDI_Back, new AlarmCodeItem("GDI Back: {0}", AM.GDIBack) },
                { DeviceID.SSL_Front, new AlarmCodeItem("SSL Front: {0}", AM.SSLFront) },
                { DeviceID.SSL_Back, new AlarmCodeItem("SSL Back: {0}", AM.SSLBack) },
                { DeviceID.PTV_Front, new AlarmCodeItem("PTV Front: {0}", AM.PTVFront) },
                { DeviceID.PTV_Back, new AlarmCodeItem("PTV Back: {0}", AM.PTVBack) },
                { DeviceID.AuxControl, new AlarmCodeItem("Aux Control: {0}", AM.AuxControl) },
                { DeviceID.ValveOven, new AlarmCodeItem("Valve Oven: {0}", AM.ValveOven) },
                { DeviceID.AuxCarrier1, new AlarmCodeItem("Aux Carrier1: {0}", AM.AuxCarrier1) },
                { DeviceID.AuxCarrier2, new AlarmCodeItem("Aux Carrier2: {0}", AM.AuxCarrier2) },
                { DeviceID.Oven, new AlarmCodeItem("Oven: {0}", AM.Oven) },
                { DeviceID.AOI, new AlarmCodeItem("AOI: {0}", AM.AOI) },
                { DeviceID.FID_AuxRight, new AlarmCodeItem("FID Aux Right: {0}", AM.FIDAuxRight) },
                { DeviceID.FID_AuxLeft, new AlarmCodeItem("FID Aux Left: {0}", AM.FIDAuxLeft) },
                { DeviceID.ECD_AuxRight, new AlarmCodeItem("ECD Aux Right: {0}", AM.ECDAuxRight) },
                { DeviceID.ECD_AuxLeft, new AlarmCodeItem("ECD Aux Left: {0}", AM.ECDAuxLeft) },
                { DeviceID.NPD_AuxRight, new AlarmCodeItem("NPD Aux Right: {0}", AM.NPDAuxRight) },
                { DeviceID.NPD_AuxLeft, new AlarmCodeItem("NPD Aux Left: {0}", AM.NPDAuxLeft) },
                { DeviceID.TCD_AuxRight, new AlarmCodeItem("TCD Aux Right: {0}", AM.TCDAuxRight) },
                { DeviceID.TCD_AuxLeft, new AlarmCodeItem("TCD Aux Left: {0}", AM.TCDAuxLeft) },
                { DeviceID.FPD_AuxRight, new AlarmCodeItem("FPD Aux Right: {0}", AM.FPDAuxRight) },
                { DeviceID.FPD_AuxLeft, new AlarmCodeItem("FPD Aux Left: {0}", AM.FPDAuxLeft) },
                { DeviceID.PDD_AuxRight, new AlarmCodeItem("PDD Aux Right: {0}", AM.PDDAuxRight) },
                { DeviceID.PDD_AuxLeft, new AlarmCodeItem("PDD Aux Left: {0}", AM.PDDAuxLeft) },
                { DeviceID.GDI_AuxRight, new AlarmCodeItem("GDI Aux Right: {0}", AM.GDIAuxRight) },
                { DeviceID.GDI_AuxLeft, new AlarmCodeItem("GDI Aux Left: {0}", AM.GDIAuxLeft) }
            };

            // Table of device-independent alarm texts, used when the code's second byte is
            // non-zero and keyed by the low byte cast to AlarmCodeLower. Its texts carry no device
            // name and no placeholders; the device name comes from s_DeviceIdFormats. For example,
            // a code whose second byte selects FID_Back and whose low byte selects ResetDetected
            // gives "FID Back: Reset detected" from GetText. The AM strings are read once, here in
            // the type initializer, so the stored localized texts keep whatever AM returned when
            // the class was first used. A new low-byte alarm needs an AlarmCodeLower member and an
            // entry here; without the entry, GetTextEntry returns the Unknown entry.
            s_AlarmCodeEnlText = new Dictionary<AlarmCodeLower, AlarmCodeItem>()
            {
                { AlarmCodeLower.Unknown, new AlarmCodeItem("Unknown", AM.Unknown) },
                { AlarmCodeLower.Unconnected, new AlarmCodeItem("Unconnected", AM.Unconnected) },
                { AlarmCodeLower.TemperatureOverLimit, new AlarmCodeItem("Temperature over limit", AM.OverTemp) },
                { AlarmCodeLower.OpenedPT100OrTemperatureSensor, new AlarmCodeItem("Opened PT100 or Temperature sensor", AM.OpenedPT100OrTemperatureSensor) },
                { AlarmCodeLower.ShortedPT100OrTemperatureSensor, new AlarmCodeItem("Shorted PT100 or Temperature sensor", AM.ShortedPT100OrTemperatureSensor) },
                { AlarmCodeLower.OpenedCellPT100, new AlarmCodeItem("Opened Cell PT100", AM.OpenedCellPT100) },
                { AlarmCodeLower.ShortedCellPT100, new AlarmCodeItem("Shorted Cell PT100", AM.ShortedCellPT100) },
                { AlarmCodeLower.ThermalSafetyNotHeating, new AlarmCodeItem("Thermal safety: Not Heating", AM.ThermalSafetyNotHeating) },
                { AlarmCodeLower.ThermalSafetyAutoHeating, new AlarmCodeItem("Thermal safety: Auto Heating", AM.ThermalSafetyAutoHeating) },
                { AlarmCodeLower.ThermalSafetyCellNotHeating, new AlarmCodeItem("Thermal safety: Cell Not Heating", AM.ThermalSafetyCellNotHeating) },
                { AlarmCodeLower.ThermalSafetyCellAutoHeating, new AlarmCodeItem("Thermal safety: Cell Auto Heating", AM.ThermalSafetyCellAutoHeating) },
                { AlarmCodeLower.ResetDetected, new AlarmCodeItem("Reset detected", AM.Reset) },
                { AlarmCodeLower.PLDError, new AlarmCodeItem("PLD error", AM.PLDError) },
                { AlarmCodeLower.BeadCurrentOverRange, new AlarmCodeItem("Bead Current Over range", AM.BeadCurrentOverRange) },
                { AlarmCodeLower.BeadCurrentUnderRange, new AlarmCodeItem("Bead Current Under range", AM.BeadCurrentUnderRange) },
                { AlarmCodeLower.HighVoltageShorted, new AlarmCodeItem("High Voltage shorted", AM.HighVoltageShorted) },
                { AlarmCodeLower.LossOfCarrier, new AlarmCodeItem("Loss of Carrier", AM.CarrierLoss) },
                { AlarmCodeLower.ManifoldActualTemperatureUnderLimit, new AlarmCodeItem("Manifold actual temperature under limit (-10°C)", AM.ManifoldUnderTemp) },
                { AlarmCodeLower.HeaterATemperatureOverLimit, new AlarmCodeItem("Heater A Temperature over limit", AM.HeaterATemperatureOverLimit) },
                { AlarmCodeLower.HeaterAOpenedPT100, new AlarmCodeItem("Heater A Opened PT100", AM.HeaterAOpenedPT100) },
                { AlarmCodeLower.HeaterAShortedPT100, new AlarmCodeItem("Heater A Shorted PT100", AM.HeaterAShortedPT100) },
                { AlarmCodeLower.HeaterAThermalSafetyNotHeating, new AlarmCodeItem("Heater A Thermal safety: Not Heating", AM.HeaterAThermalSafetyNotHeating) },
                { AlarmCodeLower.HeaterAThermalSafetyAutoHeating, new AlarmCodeItem("Heater A Thermal safety: Auto Heating", AM.HeaterAThermalSafetyAutoHeating) },
                { AlarmCodeLower.HeaterBTemperatureOverLimit, new AlarmCodeItem("Heater B Temperature over limit", AM.HeaterBTemperatureOverLimit) },
                { AlarmCodeLower.HeaterBOpenedPT100, new AlarmCodeItem("Heater B Opened PT100", AM.HeaterBOpenedPT100) },
                { AlarmCodeLower.HeaterBShortedPT100, new AlarmCodeItem("Heater B Shorted PT100", AM.HeaterBShortedPT100) },
                { AlarmCodeLower.HeaterBThermalSafetyNotHeating, new AlarmCodeItem("Heater B Thermal safety: Not Heating", AM.HeaterBThermalSafetyNotHeating) },
                { AlarmCodeLower.HeaterBThermalSafetyAutoHeating, new AlarmCodeItem("Heater B Thermal safety: Auto Heating", AM.HeaterBThermalSafetyAutoHeating) },
                { AlarmCodeLower.ValvesOvercurrentSafety, new AlarmCodeItem("Valves Overcurrent safety", AM.ValvesOvercurrentSafety) },
                { AlarmCodeLower.Channel1LossOfCarrier, new AlarmCodeItem("Channel 1 Loss of Carrier", AM.Channel1LossOfCarrier) },
                { AlarmCodeLower.Channel2LossOfCarrier, new AlarmCodeItem("Channel 2 Loss of Carrier", AM.Channel2LossOfCarrier) },
                { AlarmCodeLower.Channel3LossOfCarrier, new AlarmCodeItem("Channel 3 Loss of Carrier", AM.Channel3LossOfCarrier) },
                { AlarmCodeLower.HydrogenSensorAlarm, new AlarmCodeItem("Hydrogen Sensor Alarm", AM.HydrogenSensorAlarm) },
                { AlarmCodeLower.HydrogenSensorFault, new AlarmCodeItem("Hydrogen Sensor Fault", AM.HydrogenSensorFault) },
                { AlarmCodeLower.MaxTemperatureReached, new AlarmCodeItem("Max Temperature reached", AM.MaxTemperature) },
                { AlarmCodeLower.MasterSafetyDetected, new AlarmCodeItem("Master Safety detected", AM.MasterSafety) },
                { AlarmCodeLower.MainI2CBusFault, new AlarmCodeItem("Main I2C Bus fault", AM.MainBusFault) },
                { AlarmCodeLower.DetectorI2CBusFault, new AlarmCodeItem("Detector I2C Bus fault", AM.DetectorI2CBusFault) },
                { AlarmCodeLower.EMIRamMemoryFault, new AlarmCodeItem("EMI Ram Memory fault", AM.EMIFault) },
                { AlarmCodeLower.MainCPUOverheating, new AlarmCodeItem("Main CPU Overheating", AM.MainCPUOverheating) },
                { AlarmCodeLower.ModuleManifoldOverheating, new AlarmCodeItem("Module Manifold Overheating", AM.ManifoldOverTemp) },
                { AlarmCodeLower.Power48VacMissing, new AlarmCodeItem("Power 48Vac missing", AM.No48Vac) },
                { AlarmCodeLower.PowerPos24VccMissing, new AlarmCodeItem("Power +24Vcc missing", AM.No24Vp) },
                { AlarmCodeLower.PowerPos15VccMissing, new AlarmCodeItem("Power +15Vcc missing", AM.No15Vp) },
                { AlarmCodeLower.PowerACMainsOutOfRange, new AlarmCodeItem("Power AC Mains out of range", AM.ACRange) },
                { AlarmCodeLower.PowerNeg15VccMissing, new AlarmCodeItem("Power -15Vcc missing", AM.No15Vn) },
                { AlarmCodeLower.GenericAlarmUndefined, new AlarmCodeItem("Generic Alarm (undefined)", AM.GenericAlarmUndefined) },
                { AlarmCodeLower.CellTemperatureOverLimit, new AlarmCodeItem("Cell Temperature over limit", AM.CellTemperatureOverLimit) },
                { AlarmCodeLower.GenericThermalSafety, new AlarmCodeItem("Generic Thermal Safety", AM.GenericThermalSafety) },
                { AlarmCodeLower.MainCPUPLLFault, new AlarmCodeItem("Main CPU PLL fault", AM.MainCPUPLLFault) },
                { AlarmCodeLower.HighVoltageFailure, new AlarmCodeItem("High Voltage failure", AM.HighVoltageFailure) },
                { AlarmCodeLower.HCHeliumValvefailure, new AlarmCodeItem("HC Helium Valve failure", AM.HCHeValveFailure) },
                { AlarmCodeLower.BoardTemperatureOverLimit, new AlarmCodeItem("Board Temperature over limit", AM.BoardTemperatureOverLimit) }
    
            };
        
        }

        /// <summary>
        /// Performs a self-test of the correctness of all the localized texts.
        /// </summary>
        public static void RunSelfTest()
        {
            // Walks every DeviceID member and treats its numeric value as the second byte of a
            // code. This pairs each device with the alarm table that GetTextEntry would reach for
            // it. Members with negative values match neither branch below and are skipped, and
            // Unknown is visited like any other member.
            foreach (object obj1 in Enum.GetValues(typeof(DeviceID)))
            {
                // Numeric value of one DeviceID member; this is the value shifted into bits 8 to
                // 15 below, not a number of devices.
                Int32 deviceCount = Convert.ToInt32(obj1);
                // A device value of zero mirrors the case in GetTextEntry where the second byte is
                // zero and the complete-message table s_AlarmCodeText is used. So here the code is
                // formed from the AlarmCode value alone, with no device bits.
                if (deviceCount == 0)
                {
                    // Each AlarmCode member is checked on its own. With no device bits set,
                    // GetDeviceEntry looks up device value 0 and GetTextEntry reads
                    // s_AlarmCodeText. An AlarmCode value above 255 would put bits into the second
                    // byte and would be read through the device and lower-code tables instead.
                    foreach (object obj2 in Enum.GetValues(typeof(AlarmCode)))
                    {
                        // Numeric value of the AlarmCode member, used unchanged as the whole code.
                        Int32 code = Convert.ToInt32(obj2);
                        // Negative values are skipped. A negative int has all upper bits set, so
                        // its second byte would be 255 and would select the lower-code table
                        // rather than s_AlarmCodeText.
                        if (code >= 0)
                        {
                            // Builds both the English and the localized text for the bare alarm
                            // code.
                            CheckSelfTestText(code);
                        }
                    }
                }
                else if (deviceCount > 0)
                {
                    // For a non-zero device value, every AlarmCodeLower member is paired with that
                    // device. This matches the branch of GetTextEntry that reads
                    // s_AlarmCodeEnlText and inserts the text into the device format.
                    foreach (object obj2 in Enum.GetValues(typeof(AlarmCodeLower)))
                    {
                        // Numeric value of the lower alarm code, which becomes the low byte of the
                        // composed code.
                        Int32 code = Convert.ToInt32(obj2);
                        // Negative lower codes are skipped; ORing one in would set every bit from
                        // 8 upward and overwrite the device byte.
                        if (code >= 0)
                        {
                            // Places the device value in the second byte beside the lower code in
                            // the low byte. For example, device value 3 and lower code 2 give 2 |
                            // (3 << 8) = 2 | 768 = 770, which GetTextEntry splits back into 2 and
                            // 3. A device value above 255 lands past bit 15 and is masked away on
                            // lookup, so the code reads as second byte zero. A lower code above
                            // 255 would mix into the device byte.
                            code = code | (deviceCount << 8);
                            // Checks the composed device and lower-code pair through both text
                            // builders.
                            CheckSelfTestText(code);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs one composed code through both text builders. Each call does a string.Format of a
        /// device format with an alarm text. A format string whose placeholders ask for more
        /// arguments than the one supplied shows up here as a FormatException thrown out of
        /// RunSelfTest.
        /// </summary>
        private static void CheckSelfTestText(int code)
        {            
            // Convert.ToInt32 on an int returns the same value, so micro equals code.
            Int32 micro = Convert.ToInt32(code);
            // Builds the English text, falling back to the unknown entries when the device value
            // or the alarm number has no table entry.
            string result = AlarmCodeList.GetText(micro);
            if (!string.IsNullOrEmpty(result))
            {
                string.Compare(result, "Unknown", StringComparison.InvariantCulture);
            }

            // Builds the localized text for the same code, which exercises the AM format strings
            // that GetText does not touch.
            result = AlarmCodeList.GetLocalizedText(micro);
            if (!string.IsNullOrEmpty(result))
            {
                string.Compare(result, AM.Unknown, StringComparison.CurrentCulture);
            }
        }

		/// <summary>
		/// Returns the entry from the table with the given status code.
		/// </summary>
		/// <param name="code">A value from the <see cref="AlarmCode"/> enumerated.</param>
		/// <returns>The specified entry its exists; otherwise, the entry describing the code unknown.</returns>
		internal static AlarmCodeItem GetTextEntry(int code)
        {
            // Low byte: the alarm number. For example, 786 = 0x0312 gives alarmCode 0x12 (18) and
            // alarmCodeLower 0x03 (3). Bits above 15 play no part in the lookup.
            int alarmCode = code & 255;
            // Second byte: the same bits GetDeviceEntry reads as the device value. Here only
            // whether it is zero matters, because that decides which alarm table is used.
            int alarmCodeLower = (code >> 8) & 255;
            
            // Filled by TryGetValue; on a miss it is filled again from the Unknown entry.
            AlarmCodeItem item;

            // With a zero second byte, the low byte is looked up among AlarmCode members, whose
            // texts already include the device name.
            if (alarmCodeLower == 0)
            {
                // Casting an int to an enum does not fail even for values no member defines. Such
                // values miss in TryGetValue, and the Unknown entry is returned instead, so the
                // Unknown key must stay in s_AlarmCodeText.
                if (!s_AlarmCodeText.TryGetValue((AlarmCode)alarmCode, out item))
                    s_AlarmCodeText.TryGetValue(AlarmCode.Unknown, out item);
            }
            else
            {
                // With a non-zero second byte, the same low byte is read as an AlarmCodeLower
                // value, giving only the alarm part of the message. On a miss the fallback comes
                // from s_AlarmCodeText. Its Unknown entry holds the same "Unknown" and AM.Unknown
                // pair as AlarmCodeLower.Unknown, so the result matches either way.
                if (!s_AlarmCodeEnlText.TryGetValue((AlarmCodeLower)alarmCode, out item))
                    s_AlarmCodeText.TryGetValue(AlarmCode.Unknown, out item);
            }

            // Non-null as long as s_AlarmCodeText keeps its Unknown entry. GetText and
            // GetLocalizedText read Text and LocalizedText from it without a check.
            return item;
        }

        /// <summary>
        /// Returns the device format entry for the device encoded in the given code.
        /// </summary>
        /// <param name="code">Alarm code holding the device identifier in its second byte.</param>
        /// <returns>Device format entry</returns>
        internal static AlarmCodeItem GetDeviceEntry(int code)
        {
            // Reads the second byte as the device value, the same bits GetTextEntry tests. After
            // masking it is always 0 to 255; for example, 786 gives 3.
            DeviceID deviceID = (DeviceID)((code >> 8) & 255);
            // Filled by TryGetValue, or by the Unknown entry on a miss.
            AlarmCodeItem item;
            // A device value with no entry, including one no DeviceID member defines, falls back
            // to the Unknown entry. That entry's format has no {0} slot, so the final message is
            // only the unknown text whatever the alarm.
            if (!s_DeviceIdFormats.TryGetValue(deviceID, out item))
                s_DeviceIdFormats.TryGetValue(DeviceID.Unknown, out item);
            // Non-null while s_DeviceIdFormats keeps its Unknown entry, which both text builders
            // rely on.
            return item;
        }

		/// <summary>
		/// Returns the entry from the table with the given code using the current language.
		/// </summary>
		/// <param name="code">UINT32 value from a uDDK/uDDLite module code.</param>
		/// <returns>The specified string entry if it exists, otherwise, a string describing the code unknown.</returns>
		internal static string GetText(int code)
        {
            // Inserts the English alarm text into the English device format. For example, a device
            // byte selecting FID_Front and a low byte selecting TemperatureOverLimit fill "FID
            // Front: {0}" to give "FID Front: Temperature over limit". With a zero second byte,
            // the complete AlarmCode text passes through only if device value 0 has an entry with
            // a bare "{0}" format. If value 0 falls back to Unknown, the result is just "Unknown".
            return string.Format(GetDeviceEntry(code).Text, GetTextEntry(code).Text);
        }

		/// <summary>
		/// Returns the localized entry from the table with the given code.
		/// </summary>
		/// <param name="code">UINT32 value from a uDDK/uDDLite module code.</param>
		/// <returns>The specified string entry if it exists, otherwise, a string describing the code unknown.</returns>
		internal static string GetLocalizedText(int code)
        {
            // Same composition using the localized strings: the device's AM format supplies the
            // slot and the alarm's AM text fills it. Both halves come from the same lookups as
            // GetText with the same code, so the English and localized results describe the same
            // pair of entries.
            return string.Format(GetDeviceEntry(code).LocalizedText, GetTextEntry(code).LocalizedText);
        }
    }
}
