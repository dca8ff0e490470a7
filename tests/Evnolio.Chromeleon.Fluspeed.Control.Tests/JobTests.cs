using System;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Threading;
using Xunit;

namespace Evnolio.Chromeleon.Fluspeed.Control.Tests
{
    /// <summary>Each job of the pump driver, run through the Host's driver command against the pump stand-in.</summary>
    public class JobTests
    {
        [Fact]
        public void Init_builds_the_symbol_tree_with_one_device_per_enabled_input()
        {
            using (HostRig rig = new HostRig())
            {
                Assert.Contains("Connected Brimerel.PumpLPG3400XRS", rig.Opening);
                foreach (string device in new[] { "PumpModule (device)", "Pump (device of PumpModule)", "Pump_Pressure (channel of Pump)",
                    "Pump_LeftBlock (device of Pump)", "PumpModule_Service (device of PumpModule)", "PumpModule_Wellness (device of PumpModule)",
                    "Inject (device of PumpModule)", "Start (device of PumpModule)" })
                    Assert.Contains(device, rig.Opening);
                // An input that is not enabled must get no device.
                Assert.DoesNotContain("Unused (device", rig.Opening);
                Assert.Equal("Acetonitrile", rig.Get("Pump.%B_Equate"));
            }
        }

        [Fact]
        public void Connect_wakes_the_pump_and_programs_outputs_inputs_and_display_units()
        {
            HostRig first = new HostRig();
            using (first)
            {
                first.Do("PumpModule.Standby = Standby");
                Assert.True(first.WaitFor("PumpModule.Standby", "1 (Standby)"));
            }
            using (HostRig rig = new HostRig(c => c.Replace("<PressureUnits>bar<", "<PressureUnits>psi<")))
            {
                // a fresh pump stand-in starts awake: the standby was left on the other one
                Assert.DoesNotContain("woke up", rig.Opening);
                Assert.Equal("0 01", Request(rig, "?DP"));   // display units psi
                Assert.Equal("0 01", Request(rig, "?PO02")); // output 2 function 1
                Assert.Equal("0 0D", Request(rig, "?PO04")); // output 3 function 13
                Assert.Equal("0 03", Request(rig, "?PI02")); // input 2 function 3
                Assert.EndsWith("psi", rig.Get("Pump.Pressure.UpperLimit"));
            }
        }

        static string Request(HostRig rig, string request)
        {
            rig.Do("PumpModule_Service.SendRequest Request=" + request);
            return rig.Get("PumpModule_Service.Response");
        }

        [Fact]
        public void Connect_with_an_unknown_display_unit_warns_and_goes_on()
        {
            using (HostRig rig = new HostRig(c => c.Replace("<PressureUnits>bar<", "<PressureUnits>kPa<")))
            {
                // An unknown unit only raises a warning; the connection still completes.
                Assert.Contains("audit [Warning] PumpModule: Unknown pressure unit kPa.", rig.Opening);
                Assert.Contains("Connected", rig.Opening);
            }
        }

        [Fact]
        public void Polling_follows_leak_alarm_ready_and_inputs()
        {
            using (HostRig rig = new HostRig())
            {
                Assert.True(rig.WaitFor("PumpModule.Ready", "1 (Ready)"), rig.Get("PumpModule.Ready"));
                rig.Pump.SetDigitalInput(1, true);
                Assert.True(rig.WaitFor("Inject.State", "1 (On)"), rig.Get("Inject.State"));
                Assert.Equal("0 (Off)", rig.Get("Start.State"));
                rig.Pump.SetLeak(true);
                Assert.True(rig.WaitFor("PumpModule.Leak", "1 (Leak)"), rig.Get("PumpModule.Leak"));
                Assert.Equal("1 (On)", rig.Get("PumpModule.Alarm"));
                Assert.Equal("0 (NotReady)", rig.Get("PumpModule.Ready"));
                rig.Pump.SetLeak(false);
                rig.Do("PumpModule.AlarmOff");
                Assert.True(rig.WaitFor("PumpModule.Ready", "1 (Ready)"), rig.Get("PumpModule.Ready"));
                Assert.Equal("0 (Off)", rig.Get("PumpModule.Alarm"));
            }
        }

        [Fact]
        public void Pump_control_sets_flow_composition_limits_and_refuses_bad_values()
        {
            using (HostRig rig = new HostRig())
            {
                rig.Do("Pump.Flow.Nominal = 500", "Pump.%B = 30", "Pump.%C = 20");
                Assert.True(rig.WaitFor("Pump.Flow.Value", "500 µl/min"), rig.Get("Pump.Flow.Value"));
                // %A is the remainder: 100 − 30 − 20 = 50.
                Assert.True(rig.WaitFor("Pump.%A", "50 %"), rig.Get("Pump.%A"));
                rig.Do("Pump.Pressure.UpperLimit = 400", "Pump.Pressure.LowerLimit = 5");
                Assert.Contains("LowerLimit = 5 bar; UpperLimit = 400 bar", rig.Do("get Pump.Pressure"));
                Assert.Contains("Only the linear curve (5) is supported.", rig.Do("Pump.Curve = 3"));
                rig.Do("Pump.MixOffset = 1.5", "Pump.MaximumFlowRampDown = Infinite", "Pump.PurgeTime = 60");
                Assert.Equal("1.5 µl", rig.Get("Pump.MixOffset"));
                // The test expects "Infinite" to be printed as 655.35 ml/min².
                Assert.Equal("655.35 ml/min²", rig.Get("Pump.MaximumFlowRampDown"));
                Assert.Equal("60 s", rig.Get("Pump.PurgeTime"));
                // 20000 lies outside 0..10000 and is refused.
                Assert.Contains("error: 20000 is out of range 0..10000.", rig.Do("Pump.Flow.Nominal = 20000"));
            }
        }

        [Fact]
        public void A_program_ramp_becomes_a_gradient_table_started_on_sync()
        {
            using (HostRig rig = new HostRig())
            {
                string run = rig.Do("program", "0 Pump.Flow.Nominal = 1000", "0 Pump.%B = 10", "0.02 Pump.%B = ramp 10 60 0.05", "end");
                Assert.Contains("Preflight passed; running.", run);
                // %A is 100 − %B on each line: 100 − 10 = 90 at the start and 100 − 60 = 40 at the
                // end of the ramp.
                Assert.Contains("Start line: Time: 0, Flow Rate: 1, A: 90, B: 10, C: 0, D: 0", run);
                Assert.Contains("End line: Time: 5, Flow Rate: 1, A: 40, B: 60, C: 0, D: 0", run);
                Assert.True(rig.WaitFor("Pump.%B", "60 %"), rig.Get("Pump.%B"));
            }
        }

        [Fact]
        public void Preflight_reports_crossed_limits_long_ramps_and_a_batch_in_standby()
        {
            using (HostRig rig = new HostRig())
            {
                string run = rig.Do("program", "0 Pump.Pressure.UpperLimit = 100", "0 Pump.Pressure.LowerLimit = 200",
                    "0.1 Pump.Flow.Nominal = ramp 1000 2000 700", "end");
                Assert.Contains("The upper pressure limit 100 is smaller than the lower pressure limit 200 bar.", run);
                Assert.Contains("The ramp duration 700 min is longer than 655.35 min.", run);
                Assert.Contains("Preflight found 2 error(s)", run);
                rig.Do("PumpModule.Standby = Standby");
                Assert.True(rig.WaitFor("PumpModule.Standby", "1 (Standby)"), rig.Get("PumpModule.Standby"));
                Assert.Contains("The batch cannot start while the pump module is in standby.", rig.Do("program sample", "0 Pump.Flow.Nominal = 800", "sample 1 Unknown", "end"));
                // Setting NoStandby at time 0 in the program itself lets the batch pass preflight.
                Assert.Contains("Preflight passed", rig.Do("program sample", "0 PumpModule.Standby = NoStandby", "sample 1 Unknown", "end"));
            }
        }

        [Fact]
        public void Module_commands_and_properties_reach_the_pump()
        {
            using (HostRig rig = new HostRig())
            {
                rig.Do("PumpModule.Brightness = 60", "PumpModule.Contrast = 40", "PumpModule.RearSealWashPump = 1", "PumpModule.Degasser = 1");
                Assert.Equal("60 %", rig.Get("PumpModule.Brightness"));
                Assert.Equal("40 %", rig.Get("PumpModule.Contrast"));
                Assert.Contains("error: 300 is out of range 0..100.", rig.Do("PumpModule.Contrast = 300"));
                Assert.True(rig.WaitFor("PumpModule.RearSealWashPump", "1 (Active)"), rig.Get("PumpModule.RearSealWashPump"));
                // Allows 40 s because the vacuum takes about 15 s to build up.
                Assert.True(rig.WaitFor("PumpModule.DegasserVacuum", "1 (Ok)", 40), rig.Get("PumpModule.DegasserVacuum")); // the vacuum builds up in about 15 s
                Assert.Equal("1 (On)", rig.Get("PumpModule.Degasser"));
                rig.Do("PumpModule.LeakSensorMode = Disabled");
                Assert.Equal("0 (Disabled)", rig.Get("PumpModule.LeakSensorMode"));
                rig.Pump.SetLeak(true);
                // The fixed sleep gives polling time to see the leak. The alarm then stays off
                // only because the sensor is disabled.
                Thread.Sleep(1500);
                Assert.Equal("0 (Off)", rig.Get("PumpModule.Alarm"));   // a disabled sensor finds no leak
                rig.Do("PumpModule.LeakSensorMode = Enabled");
                Assert.True(rig.WaitFor("PumpModule.Alarm", "1 (On)"), rig.Get("PumpModule.Alarm"));
                rig.Pump.SetLeak(false);
                rig.Do("PumpModule.ClearDisplayError");
                Assert.True(rig.WaitFor("PumpModule.Alarm", "0 (Off)"), rig.Get("PumpModule.Alarm"));
                rig.Do("PumpModule.Standby = Standby");
                // A "wait" collects the event messages the Host prints while polling.
                Assert.Contains("The pump module went to standby.", Wait(rig, 4));
                rig.Do("PumpModule.Standby = NoStandby");
                Assert.Contains("The pump module woke up from standby.", Wait(rig, 4));
            }
        }

        static string Wait(HostRig rig, int seconds) => rig.Do("wait " + seconds);

        [Fact]
        public void Service_request_sends_a_typed_frame_and_shows_the_answer()
        {
            using (HostRig rig = new HostRig())
            {
                Assert.Equal("0 12 67", Request(rig, "?SN"));                 // serial number 4711
                Assert.Equal("0 (UnderstoodAndExecuted)", rig.Get("PumpModule_Service.ResponseCode"));
                // An unknown mnemonic gives an empty response and code 3.
                Assert.Equal("", Request(rig, "?QQ"));
                Assert.Equal("3 (NotUnderstood)", rig.Get("PumpModule_Service.ResponseCode"));
                Assert.Contains("A request starts with a 2-letter mnemonic", rig.Do("PumpModule_Service.SendRequest Request=1234"));
            }
        }

        [Fact]
        public void Wellness_commands_record_dates_operator_and_intervals()
        {
            using (HostRig rig = new HostRig())
            {
                rig.Do("PumpModule_Wellness.Qualification.VerifyPeriod = 365", "PumpModule_Wellness.QualificationDone",
                    "PumpModule_Wellness.ServiceDone", "Pump_LeftBlock.PistonsChanged", "Pump_LeftBlock.CheckValveServiceDone");
                string wellness = rig.Do("get PumpModule_Wellness");
                // Uses the local date in MM/dd/yyyy form, so a run that crosses midnight can fail.
                string today = DateTime.Now.ToString("MM/dd/yyyy");
                Assert.Contains("VerifyPeriod = 365 days; VerificationTime = " + today, wellness);
                Assert.Contains("Verifier = " + Environment.UserName, wellness);
                Assert.Contains("PistonChangeDate = " + today, rig.Do("get Pump_LeftBlock"));
            }
        }

        [Fact]
        public void Pressure_channel_collects_filtered_points_while_acquisition_is_on()
        {
            using (HostRig rig = new HostRig())
            {
                rig.Do("Pump.Flow.Nominal = 1000", "Pump_Pressure.FilterFactor = 0.5", "Pump_Pressure.AcqOn", "wait 3", "Pump_Pressure.AcqOff");
                string data = rig.Do("data");
                // A 3 s acquisition is expected to yield 4 to 9 points, which allows for timing
                // jitter.
                Assert.Matches(@"Pump_Pressure: acquisition off, [4-9] data point\(s\)", data);
                Assert.Equal("0.5", rig.Get("Pump_Pressure.FilterFactor"));
            }
        }

        [Fact]
        public void SendReceive_answers_capabilities_and_enumeration()
        {
            using (HostRig rig = new HostRig())
            {
                string port = rig.Get("PumpModule.SerialNo") == "4711" ? Port(rig) : null;
                string caps = Reply(rig.Do("send " + Envelope("HardwareCapabilitiesRequest",
                    "<HardwareCapabilitiesRequest><ConnectionInfo><Id>" + port + "</Id><CommType>Serial</CommType></ConnectionInfo></HardwareCapabilitiesRequest>")));
                Assert.Contains("<Code>Success</Code>", caps);
                // The reply carries its payload as escaped XML, hence the &lt; entities.
                Assert.Contains("&lt;MaxSupportedPressure&gt;1000&lt;/MaxSupportedPressure&gt;", caps);
                Assert.Contains("&lt;PumpType&gt;Lpg3400Xrs&lt;/PumpType&gt;", caps);
                string bad = Reply(rig.Do("send " + Envelope("HardwareCapabilitiesRequest",
                    "<HardwareCapabilitiesRequest><ConnectionInfo><Id>/tmp/p003-none</Id><CommType>Serial</CommType></ConnectionInfo></HardwareCapabilitiesRequest>")));
                // A port with no device behind it must answer InternalError, not Success.
                Assert.Contains("<Code>InternalError</Code>", bad);
                Assert.Contains("<Code>Success</Code>", Reply(rig.Do("send " + Envelope("DeviceEnumerationRequest", "<DeviceEnumerationRequest />"))));
            }
        }

        /// <summary>
        /// Reads the private field "link" by name, so renaming that field breaks this test.
        /// </summary>
        static string Port(HostRig rig) => typeof(HostRig).GetField("link", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(rig) + "A";

        static string Envelope(string code, string inner)
        {
            // The inner request is escaped so it travels as text inside the envelope. The whole
            // envelope is then gzipped and Base64-encoded.
            string xml = "<SendReceiveRequest><Version>1</Version><Code>" + code + "</Code><Request>" + System.Security.SecurityElement.Escape(inner) + "</Request></SendReceiveRequest>";
            using (MemoryStream memory = new MemoryStream())
            {
                // The GZipStream must be disposed before ToArray so that its trailer is written.
                using (GZipStream zip = new GZipStream(memory, CompressionMode.Compress))
                {
                    byte[] bytes = Encoding.UTF8.GetBytes(xml);
                    zip.Write(bytes, 0, bytes.Length);
                }
                return Convert.ToBase64String(memory.ToArray());
            }
        }

        static string Reply(string printed)
        {
            // The 8 skips the characters of `reply: "`. The text runs to the next quote, which
            // Base64 never contains.
            int start = printed.IndexOf("reply: \"", StringComparison.Ordinal) + 8;
            string text = printed.Substring(start, printed.IndexOf('"', start) - start);
            using (GZipStream zip = new GZipStream(new MemoryStream(Convert.FromBase64String(text)), CompressionMode.Decompress))
            using (StreamReader reader = new StreamReader(zip, Encoding.UTF8))
                return reader.ReadToEnd();
        }
    }
}
