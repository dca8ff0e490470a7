// Host command `driver <DriverID> [config-file]`: the instrument controller for one driver. Creates
// the driver class, gives it its configuration (the file, else the driver's own default), calls
// Init with the in-process IDDK and Connect, prints the symbol tree, then reads lines from standard
// input and prints each result, audit message and error:
//   <Device>.<Property> = <value>     set a property (manual)
//   <Device>.<Command> [Name=value..] run a command (manual), e.g. UV_VIS.AcqOn, Sampler.Inject Position=3
//                                     (an inject runs on while the next lines are read)
//   get <Device>[.<Property>]         print a value or a device
//   tree | data                       print the symbol tree | the channels' data counts
//   send <text>                       a configuration query through IDriverSendReceive
//   port <name> [<text>]              a call of the driver's generic port (e.g. an autosampler pass-through)
//   broadcast <name>                  send a broadcast to every device
//   wait <seconds>                    let time pass (status polling, data acquisition)
//   program [sample] [emergency] [manual] ... end
//                                     lines "<minutes> <Device>.<Property> = <value>",
//                                     "<minutes> <Device>.<Property> = ramp <from> <to> <duration>",
//                                     "<minutes> <Device>.<Command> [Name=value..]",
//                                     "<minutes> broadcast <name>" and, for the batch preflight,
//                                     "sample <number> <type> [<inject volume>]": preflight, then run
//   sequence start | sequence end     tell the devices that a sequence starts / ends
//   disconnect                        ask the driver (preflight disconnect), then disconnect
//   quit
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using Mivotor.Chromeleon.DDK;
using Mivotor.Chromeleon.DDK.InProcess;
using Mivotor.Chromeleon.Symbols;

namespace Host
{
    public static class DriverCommand
    {
        public static int Run(string[] args) => Execute(args, Console.In, Console.Out);

        public static int Execute(string[] args, TextReader input, TextWriter output)
        {
            if (args.Length < 1)
            {
                output.WriteLine("Usage: Host.exe driver <DriverID> [config-file]");
                return 2;
            }
            Type type = Program.FindStartClass(args[0], "IDriver");
            if (type == null)
            {
                output.WriteLine("No driver with DriverID '{0}' in {1}.", args[0], Program.BinFolder);
                return 2;
            }
            IDriver driver = (IDriver)Activator.CreateInstance(type);
            if (args.Length > 1)
                driver.Configuration = File.ReadAllText(args[1]);
            else
                driver.Configuration = driver.Configuration;

            Ddk ddk = new Ddk { AuditWriter = output };
            string step = "Init";
            try
            {
                driver.Init(ddk);
                (driver as IPortProvidingDriver)?.InitPorts(ddk);
                step = "Connect";
                driver.Connect();
            }
            catch (Exception ex)
            {
                output.WriteLine("{0} failed: {1}: {2}", step, ex.GetType().Name, ex.Message);
                driver.Exit();
                return 1;
            }
            if (ddk.DisconnectRequested)
            {
                output.WriteLine("Connect failed: the driver disconnected itself.");
                driver.Exit();
                return 1;
            }
            output.WriteLine("Connected {0} ({1}).", args[0], type.FullName);
            PrintTree(ddk, output);

            string line;
            while ((line = input.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("#"))
                    continue;
                if (line == "quit" || line == "exit")
                    break;
                if (line == "disconnect")
                {
                    output.WriteLine("> " + line);
                    if (ddk.PreflightDisconnect())
                        break;
                    output.WriteLine("The driver refuses to be disconnected now.");
                    continue;
                }
                output.WriteLine("> " + line);
                try
                {
                    Handle(line, driver, ddk, input, output);
                }
                catch (Exception ex) when (ex is ArgumentException || ex is FormatException || ex is InvalidOperationException)
                {
                    output.WriteLine("error: " + ex.Message);
                }
                if (ddk.DisconnectRequested)
                {
                    output.WriteLine("The driver disconnected itself.");
                    driver.Exit();
                    return 1;
                }
            }
            if (!ddk.DisconnectRequested)
                driver.Disconnect();
            driver.Exit();
            output.WriteLine("Disconnected.");
            return 0;
        }

        static void Handle(string line, IDriver driver, Ddk ddk, TextReader input, TextWriter output)
        {
            string word = line.Split(' ')[0];
            string rest = line.Substring(word.Length).Trim();
            switch (word)
            {
                case "tree":
                    PrintTree(ddk, output);
                    return;
                case "data":
                    foreach (Channel channel in ddk.Channels)
                        PrintData(channel, output);
                    return;
                case "get":
                    Symbol symbol = Lookup(ddk, rest);
                    if (symbol is Device device)
                        PrintDevice(device, output);
                    else
                        output.WriteLine(Describe(symbol));
                    return;
                case "send":
                    IDriverSendReceive sendReceive = driver as IDriverSendReceive;
                    if (sendReceive == null)
                        throw new InvalidOperationException("The driver takes no configuration queries.");
                    string reply;
                    sendReceive.OnSendReceive(ddk, rest, out reply);
                    output.WriteLine("reply: \"{0}\"", reply);
                    return;
                case "port":
                    CallPort(ddk, rest, output);
                    return;
                case "broadcast":
                    ddk.SendBroadcast((Broadcast)Enum.Parse(typeof(Broadcast), rest, true));
                    return;
                case "wait":
                    Thread.Sleep(TimeSpan.FromSeconds(double.Parse(rest, CultureInfo.InvariantCulture)));
                    return;
                case "program":
                    RunProgram(ddk, rest, input, output);
                    return;
                case "sequence":
                    if (rest == "start")
                        ddk.SequenceStart(new RunContext { IsSample = true });
                    else if (rest == "end")
                        ddk.SequenceEnd(new RunContext { IsSample = true });
                    else
                        throw new ArgumentException("sequence start | sequence end");
                    output.WriteLine("ok");
                    return;
            }

            Command command = ddk.Find(word) as Command;
            if (command != null)
            {
                var parameters = ParseParameters(rest);
                if (command == (command.Owner as Device)?.InjectHandler?.InjectCommand)
                {
                    // An inject runs on its own thread, so that typed lines (an abort broadcast) go on meanwhile.
                    new Thread(() => { try { ddk.RunCommand(command, RunContext.Manual(), parameters); output.WriteLine("ok"); }
                        catch (ArgumentException ex) { output.WriteLine("error: " + ex.Message); } }) { IsBackground = true }.Start();
                    return;
                }
                ddk.RunCommand(command, RunContext.Manual(), parameters);
                output.WriteLine("ok");
                return;
            }
            int equals = line.IndexOf('=');
            if (equals > 0)
            {
                Property property = Lookup(ddk, line.Substring(0, equals)) as Property;
                if (property == null)
                    throw new ArgumentException(line.Substring(0, equals).Trim() + " is not a property.");
                if (!ddk.SetManual(property, property.Type.Parse(line.Substring(equals + 1).Trim())))
                    output.WriteLine("Preflight refused the value.");
                output.WriteLine(Describe(property));
                return;
            }
            throw new ArgumentException(Lookup(ddk, word).Path + " is neither a property to set nor a command.");
        }

        /// <summary>Reads program lines up to "end", runs the preflight and, when it passes, the program.</summary>
        static void RunProgram(Ddk ddk, string flags, TextReader input, TextWriter output)
        {
            string[] flag = flags.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            RunContext context = new RunContext { IsReadyCheck = true, IsSample = flag.Contains("sample"),
                IsEmergency = flag.Contains("emergency"), IsManual = flag.Contains("manual") };
            string line;
            while ((line = input.ReadLine()) != null && line.Trim() != "end")
            {
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("#"))
                    continue;
                string[] parts = line.Split(new[] { ' ' }, 2);
                if (parts[0] == "sample")
                {
                    string[] sample = parts[1].Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    context.Samples.Add(new SamplePreflight(int.Parse(sample[0], CultureInfo.InvariantCulture),
                        (SampleType)Enum.Parse(typeof(SampleType), sample[1], true),
                        sample.Length > 2 ? double.Parse(sample[2], CultureInfo.InvariantCulture) : (double?)null, context));
                    continue;
                }
                double minutes = double.Parse(parts[0], CultureInfo.InvariantCulture);
                string step = parts.Length > 1 ? parts[1] : "";
                int equals = step.IndexOf('=');
                string name = step.Split(' ')[0];
                if (step.StartsWith("broadcast "))
                    context.ProgramSteps.Add(new BroadcastStep(minutes, (Broadcast)Enum.Parse(typeof(Broadcast), step.Substring(10).Trim(), true)));
                else if (ddk.Find(name) is Command stepCommand)
                    context.ProgramSteps.Add(new CommandStep(minutes, stepCommand, ParseParameters(step.Substring(name.Length))));
                else if (equals > 0)
                {
                    Property property = Lookup(ddk, step.Substring(0, equals)) as Property;
                    if (property == null)
                        throw new ArgumentException(step.Substring(0, equals).Trim() + " is not a property.");
                    string text = step.Substring(equals + 1).Trim();
                    string[] ramp = text.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    if (ramp.Length == 4 && ramp[0] == "ramp")
                    {
                        context.ProgramSteps.Add(new RampStep(minutes, property, ParseUnchecked(property, ramp[1]), ParseUnchecked(property, ramp[2]),
                            double.Parse(ramp[3], CultureInfo.InvariantCulture)));
                        continue;
                    }
                    object value;
                    try { value = property.Type.Parse(text); }
                    catch (ArgumentOutOfRangeException) { value = ParseUnchecked(property, text); }
                    context.ProgramSteps.Add(new PropertyAssignmentStep(minutes, property, value));
                }
                else
                    throw new ArgumentException(Lookup(ddk, step).Path + " is not a command.");
            }
            output.WriteLine("Program of {0} step(s): preflight.", context.ProgramSteps.Count);
            int errors = ddk.Preflight(context);
            if (errors > 0)
            {
                output.WriteLine("Preflight found {0} error(s); the program does not run.", errors);
                return;
            }
            context.IsReadyCheck = false;
            output.WriteLine("Preflight passed; running.");
            ddk.Run(context);
            output.WriteLine("Program done.");
            foreach (Channel channel in ddk.Channels)
                PrintData(channel, output);
        }

        /// <summary>Hands the text to a generic port of the driver, as a client of the port does, and prints the reply.</summary>
        static void CallPort(Ddk ddk, string rest, TextWriter output)
        {
            string[] call = rest.Split(new[] { ' ' }, 2);
            object port;
            if (!ddk.Ports.TryGetValue(call[0], out port) || !(port is GenericPort))
                throw new ArgumentException("No generic port " + call[0] + ".");
            output.WriteLine("reply: \"{0}\"", ((GenericPort)port).PortCall(call.Length > 1 ? call[1] : ""));
        }

        /// <summary>An out-of-range value still goes into the program, so that preflight reports it.</summary>
        static object ParseUnchecked(Property property, string text)
        {
            if (property is IntProperty)
                return int.Parse(text.Trim(), CultureInfo.InvariantCulture);
            if (property is DoubleProperty)
                return double.Parse(text.Trim(), CultureInfo.InvariantCulture);
            return text;
        }

        /// <summary>"Name=value Name=value" as typed parameter values (whole numbers as int, other numbers as double, else text).</summary>
        static System.Collections.Generic.Dictionary<string, object> ParseParameters(string text)
        {
            var values = new System.Collections.Generic.Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            foreach (string pair in text.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] nv = pair.Split(new[] { '=' }, 2);
                if (nv.Length != 2)
                    throw new ArgumentException("Parameters are given as Name=value: " + pair);
                int i;
                double d;
                values[nv[0]] = int.TryParse(nv[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out i) ? (object)i
                    : double.TryParse(nv[1], NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? (object)d : nv[1];
            }
            return values;
        }

        static Symbol Lookup(Ddk ddk, string path)
        {
            Symbol symbol = ddk.Find(path);
            if (symbol == null)
                throw new ArgumentException("No symbol " + path.Trim() + ".");
            return symbol;
        }

        static string Describe(Symbol symbol)
        {
            if (symbol is Property property)
                return string.Format("{0} = {1}{2}", property.Path, property.Text, property.Writeable ? "" : "  (read-only)");
            if (symbol is Struct structure)
                return symbol.Path + " {" + string.Join("; ", structure.Children.Select(c => Describe(c).Substring(symbol.Path.Length + 1))) + "}";
            return symbol.Path + " (command)";
        }

        static void PrintTree(Ddk ddk, TextWriter output)
        {
            foreach (Device device in ddk.Devices.Where(d => !d.ExcludeFromSymbolTable))
                PrintDevice(device, output);
            foreach (var port in ddk.Ports)
                output.WriteLine("{0} ({1} port)", port.Key, ((IPort)port.Value).FriendlyTypeName);
        }

        static void PrintDevice(Device device, TextWriter output)
        {
            output.WriteLine("{0} ({1}{2})", device.Name, device is Channel ? "channel" : "device",
                device.Owner == null ? "" : " of " + device.Owner.Name);
            foreach (Symbol child in device.Children)
                output.WriteLine("  " + Describe(child).Substring(device.Path.Length + 1));
            foreach (var attribute in device.Attributes)
                output.WriteLine("  attribute {0} = {1}", attribute.Key, attribute.Value);
        }

        static void PrintData(Channel channel, TextWriter output)
        {
            int[] data = channel.Data;
            output.WriteLine("{0}: acquisition {1}, {2} data point(s){3}", channel.Name, channel.Acquiring ? "on" : "off", data.Length,
                data.Length == 0 ? "" : string.Format(", min {0}, max {1}", data.Min(), data.Max()));
        }
    }
}
