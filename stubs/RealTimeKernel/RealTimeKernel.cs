// Stand-in for the data system's real-time kernel, as the hardware monitoring pipe sees it. It
// connects to the service's "HardwareMonitoring" pipe, reports its status and the configured driver
// instances, grants and releases exclusive configuration access, and handles AddDriver: the driver
// instance joins the named instrument (or a new one), is answered with AddDriverResponse, and the
// new list of driver instances is sent. Every message received is printed.
//   mono bin/RealTimeKernelStandIn.exe <instruments-file> [--active] [--icm-busy] [--fail-first-add CODE]
// Instruments file, one driver instance a line: <instrument>|<DriverID>|<ModuleID>|<AutoconfigID or empty>
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml;
using Mivotor.Chromeleon.Instruments.Server.Bridge;

namespace RealTimeKernelStandIn
{
    public class DriverInstance
    {
        public string Instrument, DriverID, ModuleID, AutoconfigID, Name;
        public override string ToString() => $"{Instrument}: {DriverID} module {ModuleID} autoconfig '{AutoconfigID}' ({Name})";
    }

    public class RealTimeKernel
    {
        private readonly TextWriter _out;
        private bool _exclusiveAccess;
        private int _newInstrumentCount;

        public RealTimeKernel(IEnumerable<string> instrumentLines, TextWriter output)
        {
            _out = output;
            foreach (string line in instrumentLines)
            {
                if (line.Trim().Length == 0 || line.StartsWith("#")) continue;
                string[] f = line.Split('|');
                DriverInstances.Add(new DriverInstance { Instrument = f[0], DriverID = f[1], ModuleID = f[2], AutoconfigID = f.Length > 3 ? f[3] : "" });
            }
        }

        public List<DriverInstance> DriverInstances { get; } = new List<DriverInstance>();

        /// <summary>RTKIsActive as reported: while true the service must not reconfigure.</summary>
        public bool IsActive { get; set; }

        /// <summary>The configuration program holds exclusive access itself.</summary>
        public bool IcmBusy { get; set; }

        /// <summary>When not 0, the next AddDriver is refused with this error code.</summary>
        public int FailNextAddWith { get; set; }

        public List<InstrumentServerMessage> Received { get; } = new List<InstrumentServerMessage>();

        /// <summary>Connects (retrying until the service's pipe listens) and serves until cancelled.</summary>
        public void Run(CancellationToken token)
        {
            while (!token.IsCancellationRequested)
            {
                var pipe = new InstrumentServerPipe("HardwareMonitoring", true);
                try
                {
                    pipe.Connect();
                }
                catch (Exception)
                {
                    token.WaitHandle.WaitOne(200);
                    continue;
                }
                _out.WriteLine("kernel: connected to the hardware monitoring pipe");
                try
                {
                    SendStatus(pipe);
                    SendDriverInstances(pipe);
                    while (!token.IsCancellationRequested)
                    {
                        InstrumentServerMessage message = pipe.Receive();
                        if (message == null)
                        {
                            token.WaitHandle.WaitOne(10);
                            continue;
                        }
                        lock (Received) Received.Add(message);
                        _out.WriteLine("kernel: received " + message);
                        Handle(pipe, message);
                    }
                }
                catch (PipeException ex)
                {
                    _out.WriteLine("kernel: " + ex.Message);
                }
                finally
                {
                    pipe.Close();
                }
            }
        }

        private void SendStatus(InstrumentServerPipe pipe)
        {
            var status = new InstrumentServerMessage("RTKStatus");
            status.SetParameter("RTKIsActive", IsActive ? "1" : "0");
            status.SetParameter("ICMHasExclusiveConfigurationAccess", IcmBusy ? "1" : "0");
            pipe.Send(status);
        }

        private void SendDriverInstances(InstrumentServerPipe pipe)
        {
            var byDriver = DriverInstances.GroupBy(d => d.DriverID + "\u0001" + d.ModuleID).ToList();
            if (byDriver.Count == 0)
            {
                pipe.Send(new InstrumentServerMessage("NoDriverInstanceInfo"));
                return;
            }
            for (int i = 0; i < byDriver.Count; i++)
            {
                var first = byDriver[i].First();
                var info = new InstrumentServerMessage(i == byDriver.Count - 1 ? "LastDriverInstanceInfo" : "NextDriverInstanceInfo");
                info.SetParameter("DriverID", first.DriverID);
                info.SetParameter("ModuleID", first.ModuleID);
                info.SetParameter("AutoconfigIDs", string.Join("\n", byDriver[i].Select(d => d.AutoconfigID)));
                info.SetParameter("InstrumentNames", string.Join("\n", byDriver[i].Select(d => d.Instrument)));
                info.SetParameter("FullyInitialized", "1");
                pipe.Send(info);
            }
        }

        private void Handle(InstrumentServerPipe pipe, InstrumentServerMessage message)
        {
            switch (message.Type)
            {
                case "RequestExclusiveAccess":
                    var granted = new InstrumentServerMessage("RequestExclusiveAccessResponse");
                    _exclusiveAccess = !IcmBusy;
                    granted.SetParameter("ExclusiveAccessIsGranted", _exclusiveAccess ? "1" : "0");
                    if (!_exclusiveAccess) granted.SetParameter("ErrorMessage", "The instrument configuration is open.");
                    pipe.Send(granted);
                    break;
                case "ReleaseExclusiveAccess":
                    var released = new InstrumentServerMessage("ReleaseExclusiveAccessResponse");
                    released.SetParameter("ExclusiveAccessIsReleased", _exclusiveAccess ? "1" : "0");
                    if (!_exclusiveAccess) released.SetParameter("ErrorMessage", "No exclusive access was held.");
                    _exclusiveAccess = false;
                    pipe.Send(released);
                    break;
                case "AddDriver":
                    AddDriver(pipe, message);
                    break;
                default:
                    var error = new InstrumentServerMessage("Error");
                    error.SetParameter("Error", "Unknown message " + message.Type);
                    pipe.Send(error);
                    break;
            }
        }

        private void AddDriver(InstrumentServerPipe pipe, InstrumentServerMessage message)
        {
            var response = new InstrumentServerMessage("AddDriverResponse");
            int error = 0;
            string moduleID = "", autoconfigID = "";
            if (!_exclusiveAccess) error = 3;
            else if (FailNextAddWith != 0)
            {
                error = FailNextAddWith;
                FailNextAddWith = 0;
            }
            else if (message.ParameterValue("Configuration") != null)
            {
                try
                {
                    var doc = new XmlDocument { XmlResolver = null };
                    doc.LoadXml(message.ParameterValue("Configuration"));
                    var driver = doc.SelectSingleNode("/Configuration/Driver") as XmlElement;
                    moduleID = driver?.GetAttribute("ModuleID") ?? "";
                    autoconfigID = driver?.GetAttribute("AutoconfigID") ?? "";
                }
                catch (XmlException)
                {
                    error = 4;
                }
            }
            else if (message.Payload != null)
            {
                // Native configuration: "ModuleID=...;AutoconfigID=..." in the payload.
                foreach (string pair in System.Text.Encoding.UTF8.GetString(message.Payload).Split(';'))
                {
                    if (pair.StartsWith("ModuleID=")) moduleID = pair.Substring(9);
                    if (pair.StartsWith("AutoconfigID=")) autoconfigID = pair.Substring(13);
                }
            }
            if (error == 0)
            {
                string instrument = string.IsNullOrEmpty(message.Instrument) ? NewInstrumentName() : message.Instrument;
                var added = new DriverInstance
                {
                    Instrument = instrument, DriverID = message.ParameterValue("DriverID"), ModuleID = moduleID,
                    AutoconfigID = autoconfigID, Name = message.ParameterValue("DriverInstanceName")
                };
                DriverInstances.Add(added);
                _out.WriteLine("kernel: added " + added);
            }
            response.SetParameter("AddDriverResult", error == 0 ? "1" : "0");
            if (error != 0)
            {
                response.SetParameter("Error", error);
                _out.WriteLine("kernel: refused AddDriver with error " + error);
            }
            pipe.Send(response);
            if (error == 0) SendDriverInstances(pipe);
        }

        private string NewInstrumentName()
        {
            string name;
            do name = "Instrument" + (++_newInstrumentCount);
            while (DriverInstances.Any(d => d.Instrument == name));
            return name;
        }

        public static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.Error.WriteLine("usage: RealTimeKernelStandIn <instruments-file> [--active] [--icm-busy] [--fail-first-add CODE]");
                return 2;
            }
            var kernel = new RealTimeKernel(File.ReadAllLines(args[0]), Console.Out)
            {
                IsActive = args.Contains("--active"),
                IcmBusy = args.Contains("--icm-busy")
            };
            int fail = Array.IndexOf(args, "--fail-first-add");
            if (fail > 0) kernel.FailNextAddWith = int.Parse(args[fail + 1]);
            var cts = new CancellationTokenSource();
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; cts.Cancel(); };
            kernel.Run(cts.Token);
            return 0;
        }
    }
}
