using System;
using System.Threading;
using Xunit;

namespace Evnolio.Rheos.Driver.Tests
{
    /// <summary>Each job of the library, run from its start (the example program) against the pump
    /// stand-in on a pty pair.</summary>
    public class PumpJobTests
    {
        [Fact]
        public void Enumerates_attaches_identifies_and_detaches_a_pump()
        {
            string port = "/dev/ttyUSB" + new Random().Next(50, 99);
            using (PumpRig rig = new PumpRig(port, enumerate: true))
            {
                Assert.Contains("pump(s) on Serial: ", rig.Opening);
                Assert.Contains(port, rig.Opening);
                Assert.Contains("attached Serial " + port + ": serial number 4711, board 123456, name PUMP-1, firmware 33.65a", rig.Opening);
                Assert.Contains("pump type LPG-3400XRS, NPG True, XRS True", rig.Opening);
                Assert.Equal("1 pump(s) on Simulation: 12345", rig.Do("ids Simulation"));
                Assert.Equal("3.65", rig.Get("FirmwareInfo.FirmwareVersion"));
                Assert.Equal("XRS", rig.Get("HardwareInfo.ControllerType"));
                Assert.StartsWith("error 22:", rig.Do("set CommType Usb"));
                Assert.Equal("detached", rig.Do("detach"));
                Assert.StartsWith("error 5:", rig.Do("get SerialNumber"));
                Assert.Equal("error: No such file or directory", rig.Do("attach Serial /tmp/p034-none"));
            }
        }

        [Fact]
        public void Identity_setters_keep_values_and_refuse_bad_ones()
        {
            using (PumpRig rig = new PumpRig())
            {
                Assert.Equal("PumpName = PUMP-7", rig.Do("set PumpName PUMP-7"));
                Assert.StartsWith("error 1: The command was understood but not executed.", rig.Do("set PumpName A-NAME-LONGER-THAN-16"));
                Assert.Equal("PUMP-7", rig.Get("PumpName"));
                Assert.Equal("LPG-3400XRS", rig.Get("PumpType"));
            }
        }

        [Fact]
        public void Flow_is_set_with_ramps_paused_stopped_and_checked_against_limits()
        {
            using (PumpRig rig = new PumpRig())
            {
                Assert.Equal("1", rig.Get("MinSupportedFlowRate"));
                Assert.Equal("2000", rig.Get("MaxSupportedFlowRate"));
                Assert.StartsWith("error 1:", rig.Do("set FlowRate 2500"));
                Assert.StartsWith("error 11: The value is out of range.", rig.Do("set FlowRate -5"));

                rig.Do("set RampAccelerationTime 2");
                Assert.Equal("FlowRate = 1000", rig.Do("set FlowRate 1000"));
                Assert.True(double.Parse(rig.Get("InstantFlowRate")) < 1000);
                Thread.Sleep(2100);
                Assert.Equal("1000", rig.Get("InstantFlowRate"));

                rig.Do("call PausePump");
                Assert.Equal("0", rig.Get("InstantFlowRate"));
                Assert.Equal("Isocratic | Paused", rig.Get("Status"));
                rig.Do("call ResumePump");
                Assert.Equal("1000", rig.Get("InstantFlowRate"));
                rig.Do("call Stop");
                Assert.Equal("0", rig.Get("FlowRate"));

                rig.Do("set RampAccelerationTime 0");
                rig.Do("set RampWaitForDigIn 2");
                rig.Do("set FlowRate 300");
                Assert.Equal("0", rig.Get("InstantFlowRate"));
                rig.Pump.SetDigitalInput(2, true);
                Assert.Equal("300", rig.Get("InstantFlowRate"));
            }
        }

        [Fact]
        public void Pressure_follows_flow_and_its_limits_stop_the_pump()
        {
            using (PumpRig rig = new PumpRig())
            {
                Assert.Equal("1.2", rig.Get("Pressure"));
                Assert.StartsWith("LowLevelCommWrapper.AutoZeroSensorOffsets: sensorOffset = 48, pressureOffset = 1.2", rig.Do("call LowLevelCommWrapper.AutoZeroSensorOffsets AuxPressure"));
                Assert.Equal("0", rig.Get("Pressure"));
                Assert.Equal("1000", rig.Get("MaxSupportedPressure"));
                Assert.StartsWith("error 1:", rig.Do("set PressureLimits 300,5"));
                Assert.Equal("PressureLimits = Minimum: 5, Maximum: 300", rig.Do("set PressureLimits 5,300"));
                Assert.Equal("DisplayPressureUnits = psi", rig.Do("set DisplayPressureUnits Psi"));

                rig.Do("set FlowRate 1000");
                Assert.Equal("200", rig.Get("Pressure"));
                Assert.StartsWith("error 14:", rig.Do("call LowLevelCommWrapper.AutoZeroSensorOffsets AuxPressure"));
                Assert.StartsWith("GetPressureInfo: pressure = 200, averagePressure = ", rig.Do("call GetPressureInfo"));

                rig.Pump.SetRestriction(0.4);
                Assert.Equal("Error", rig.Get("Status"));
                Assert.Equal("High pressure error", rig.Get("Error"));
                Assert.Equal("0", rig.Get("FlowRate"));
                rig.Do("call ClearError");
                Assert.Equal("No error", rig.Get("Error"));
            }
        }

        [Fact]
        public void Gradient_table_runs_pauses_and_waits_for_an_input()
        {
            using (PumpRig rig = new PumpRig())
            {
                Assert.StartsWith("error 11: The value is out of range. Description: A gradient table needs at least two lines.",
                    rig.Do("gradient LastLine 0,100,0,0,0,500,100,100,0,0"));
                Assert.Equal("gradient table of 2 line(s) loaded, finalizing mode Stop",
                    rig.Do("gradient Stop 0,100,0,0,0,500,100,100,0,1 4,0,100,0,0,800,100,100,0,2"));
                Assert.Contains("loopTo = 65535", rig.Do("call LowLevelCommWrapper.GetGradientLine 3"));
                Assert.StartsWith("error 1:", rig.Do("line 5 10,60,60,0,0,200,100,100,0,0"));

                rig.Do("call StartGradient");
                Assert.Equal("Gradient", rig.Get("Status"));
                Assert.Equal("True", rig.Get("DigOuts[1].Active"));
                rig.Do("call PauseGradient");
                Assert.Equal("Gradient | Paused", rig.Get("Status"));
                rig.Do("call ResumeGradient");
                Thread.Sleep(4200);
                Assert.Equal("A: 0, B: 100, C: 0, D: 0", rig.Get("SolventProportions"));
                Assert.Equal("0", rig.Get("InstantFlowRate"));

                rig.Do("set GradientWaitForDigIn 3");
                rig.Do("call StartGradient");
                Assert.Equal("00:00:00", rig.Get("RunTime"));
                rig.Pump.SetDigitalInput(3, true);
                Thread.Sleep(300);
                Assert.NotEqual("00:00:00", rig.Get("RunTime"));
            }
        }

        [Fact]
        public void Status_and_errors_come_with_texts_and_clear()
        {
            using (PumpRig rig = new PumpRig())
            {
                Assert.StartsWith("ExtendedRunTimeData = {Status=, Error=No error, Purge=False, StandbyStatus=No standby, LeakSensorStatus=No leak",
                    rig.Do("get ExtendedRunTimeData"));
                rig.Pump.SetLeak(true);
                Assert.Equal("Leak", rig.Get("LeakSensorStatus"));
                Assert.Equal("Leak detected", rig.Get("Error"));
                Assert.Equal("Error", rig.Get("Error.Severity"));
                rig.Do("call ClearError");
                Assert.Equal("Leak detected", rig.Get("Error"));
                rig.Pump.SetLeak(false);
                rig.Do("call ClearError");
                Assert.Equal("None", rig.Get("Error.Severity"));

                rig.Do("call LowLevelCommWrapper.SetPressureLimits 0 0 50 300");
                rig.Do("set FlowRate 300");
                Assert.Equal("High pressure warning", rig.Get("Error"));
                Assert.Equal("Isocratic | Warning", rig.Get("Status"));
                Assert.StartsWith("RunTimeData = {Status=Isocratic | Warning, FlowRate=300, Pressure=61.2", rig.Do("get RunTimeData"));
            }
        }

        [Fact]
        public void Peripherals_keep_settings_and_act()
        {
            using (PumpRig rig = new PumpRig())
            {
                Assert.Equal("4", rig.Get("DigIns.Count"));
                Assert.StartsWith("error 11: The value is out of range. Description: Digital input number is out of range", rig.Do("set DigIns[9].Program Stop"));
                rig.Do("set DigIns[1].Program PauseResumeIsocraticFlowRate");
                rig.Do("set FlowRate 200");
                rig.Pump.SetDigitalInput(1, true);
                Assert.Equal("0", rig.Get("InstantFlowRate"));
                rig.Pump.SetDigitalInput(1, false);
                Assert.Equal("200", rig.Get("InstantFlowRate"));

                rig.Do("set DigOuts[3].Program PumpRunning");
                Assert.StartsWith("error 1:", rig.Do("set DigOuts[3].Active true"));
                Assert.Equal("True", rig.Get("DigOuts[3].Active"));
                rig.Do("set DigOuts[1].Duration 1");
                Assert.Equal("DigOuts[1].Active = True", rig.Do("set DigOuts[1].Active true"));
                Thread.Sleep(1100);
                Assert.Equal("False", rig.Get("DigOuts[1].Active"));

                Assert.Equal("PurgeValve.Active = True", rig.Do("set PurgeValve.Active true"));
                Assert.Equal("Brightness = 60", rig.Do("set Brightness 60"));
                Assert.StartsWith("error 1:", rig.Do("set Brightness 150"));
                Assert.Equal("LeakSensorMode = Disabled", rig.Do("set LeakSensorMode Disabled"));
                Assert.Equal("DegasserMotorStatus = On", rig.Do("set DegasserMotorStatus On"));
                Assert.StartsWith("{DegasserStatus=Motor on | Run", rig.Get("DegasserInfo"));
                Assert.Equal("StandbyStatus = Entering standby", rig.Do("set StandbyStatus Standby"));
                Assert.Equal("0", rig.Get("InstantFlowRate"));
                Assert.Equal("SealWashPumpStatus = Active", rig.Do("set SealWashPumpStatus Active"));
                Assert.StartsWith("error 1:", rig.Do("set PurgeFlowRate 5000"));
                rig.Do("set StandbyStatus NoStandby");
                Thread.Sleep(2100);
                rig.Do("set PurgeFlowRate 900");
                rig.Do("set PurgeTime 2");
                rig.Do("set Purge true");
                Assert.Equal("900", rig.Get("InstantFlowRate"));
                Thread.Sleep(2100);
                Assert.Equal("False", rig.Get("Purge"));
                Assert.Equal("0", rig.Get("InstantFlowRate")); // standby stopped the flow
            }
        }

        [Fact]
        public void Maintenance_records_are_kept()
        {
            using (PumpRig rig = new PumpRig())
            {
                rig.Do("set QualificationDateTime 2026-11-02 09:30:00");
                Assert.Equal("2026-11-02 09:30:00", rig.Get("QualificationDateTime"));
                rig.Do("set QualificationOperatorName J. Smith");
                Assert.Equal("J. Smith", rig.Get("QualificationOperatorName"));
                rig.Do("set ServiceInterval 180.00:00:00");
                Assert.Equal("180.00:00:00", rig.Get("ServiceInterval"));
                Assert.StartsWith("error 11:", rig.Do("set QualificationInterval 70000.00:00:00"));
                rig.Do("set SealChangeDateTime 2026-04-04 08:00:00");
                Assert.Equal("2026-04-04 08:00:00", rig.Get("SealChangeDateTime"));
                rig.Do("set OperatingTime 10.00:00:00");
                Assert.Equal("10.00:00:00", rig.Get("OperatingTime"));
            }
        }

        [Fact]
        public void Low_level_parameters_raw_requests_and_the_access_lock()
        {
            using (PumpRig rig = new PumpRig())
            {
                Assert.StartsWith("error 18: The pump is locked", rig.Do("call LowLevelCommWrapper.SetHostParameter 3 77"));
                Assert.EndsWith("still locked", rig.Do("unlock 1 2 3 4"));
                Assert.EndsWith(": unlocked", rig.Do("unlock"));
                rig.Do("call LowLevelCommWrapper.SetHostParameter 3 77");
                rig.Do("call LowLevelCommWrapper.SetHostParameter 4 88"); // its neighbour keeps its own two bytes
                Assert.Equal("LowLevelCommWrapper.GetHostParameter: 77", rig.Do("call LowLevelCommWrapper.GetHostParameter 3"));
                Assert.Equal("LowLevelCommWrapper.GetHostParameter: 88", rig.Do("call LowLevelCommWrapper.GetHostParameter 4"));
                Assert.StartsWith("error 11: The value is out of range. Description: The host parameter index is out of range.", rig.Do("call LowLevelCommWrapper.GetHostParameter 128"));
                rig.Do("set LowLevelCommWrapper.CamIndexPosition 12.5");
                Assert.Equal("12.5", rig.Get("LowLevelCommWrapper.CamIndexPosition"));
                rig.Do("set LowLevelCommWrapper.MaxMotorCurrent 1234");
                Assert.Equal("1234", rig.Get("LowLevelCommWrapper.MaxMotorCurrent"));
                rig.Do("call LowLevelCommWrapper.SetSystemInt32Param 600 -123456");
                Assert.Equal("LowLevelCommWrapper.GetSystemInt32Param: -123456", rig.Do("call LowLevelCommWrapper.GetSystemInt32Param 600"));
                Assert.StartsWith("error 11:", rig.Do("set LowLevelCommWrapper.MixOffset 20"));

                // saved parameters survive a reset, unsaved ones do not; saving needs a stopped pump
                rig.Do("set LowLevelCommWrapper.MixOffset -1.5");
                rig.Do("set FlowRate 100");
                Assert.StartsWith("error 15:", rig.Do("call LowLevelCommWrapper.SaveSystemParameters"));
                rig.Do("call Stop");
                rig.Do("call LowLevelCommWrapper.SaveSystemParameters");
                rig.Do("set LowLevelCommWrapper.MixOffset 0.7");
                rig.Do("call LowLevelCommWrapper.Reset");
                Assert.Equal("-1.5", rig.Get("LowLevelCommWrapper.MixOffset"));
                rig.Do("call LowLevelCommWrapper.ResetSystemParameters");
                Assert.Equal("0", rig.Get("LowLevelCommWrapper.MixOffset"));

                Assert.Equal("LowLevelCommWrapper.SendRequest: FF00000300126776", rig.Do("call LowLevelCommWrapper.SendRequest FF0100033F534E20"));
                Assert.StartsWith("error 2:", rig.Do("call LowLevelCommWrapper.SendRequest FF0100033F534E21"));
                Assert.StartsWith("error 3: The pump did not understand the command.", rig.Do("call LowLevelCommWrapper.SendRequest FF0100023F5A66"));
                Assert.StartsWith("error 1:", rig.Do("call LowLevelCommWrapper.ConfigureSerialPort 1234 N81"));
                rig.Do("call LowLevelCommWrapper.ConfigureSerialPort 9600 N81");
                rig.Do("call LowLevelCommWrapper.WriteSerialPort 4E2105");
                Assert.Equal("LowLevelCommWrapper.ReadSerialPort: 4E2105", rig.Do("call LowLevelCommWrapper.ReadSerialPort"));

                rig.Do("lock");
                Assert.StartsWith("error 18:", rig.Do("set PurgeValve.ActivePhaseDuration 5"));
            }
        }
    }
}
