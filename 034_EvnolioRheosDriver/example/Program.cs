// Example start of part 034 (Evnolio.Rheos.Driver), the pump communication library: finds the
// pumps of a comm type with CommWrapperIdCollection, attaches a CommWrapper to one and drives it
// with lines from standard input.
//   socat pty,raw,echo=0,link=/dev/ttyUSB40 pty,raw,echo=0,link=/tmp/rheos-pump &
//   mono bin/RheosPumpSim.exe /tmp/rheos-pump &          (the pump stand-in, stubs/Devices/RheosPump)
//   LD_PRELOAD=bin/libptymodem.so mono bin/RheosDriverExample.exe [Serial|Usb|Tcp|Simulation] [id]
// (a /dev/ttyUSB link is what SerialPort.GetPortNames lists; without root give the pty as id).
// Without an id it attaches the first pump found. Lines:
//   ids <comm type>                   list the pumps found
//   attach <comm type> <id> | detach
//   get <path>                        get Pressure, get DigIns[2].Active, get LowLevelCommWrapper.Locked
//   set <path> <value>                set FlowRate 500, set DisplayPressureUnits Psi, set PressureLimits 10,400
//   call <path> [args]                call Stop, call GetPressureInfo, call LowLevelCommWrapper.SendRequest FF0100033F534E20
//   gradient <finalizing mode> <time,A,B,C,D,flow,PCA,CCF,digIns,digOuts> ...   load a gradient table
//   line <n> <time,A,B,C,D,flow,PCA,CCF,digIns,digOuts>                      write one line, read it back
//   unlock | lock                     the access lock, with codes made from the seeds as the pump driver does
//   quit
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Evnolio.Rheos.Driver;

namespace RheosDriverExample
{
    public static class Program
    {
        static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;
        static CommWrapper pump = new CommWrapper();

        public static int Main(string[] args)
        {
            CommTypeCode type = args.Length > 0 ? (CommTypeCode)Enum.Parse(typeof(CommTypeCode), args[0], true) : CommTypeCode.Serial;
            string id = args.Length > 1 ? args[1] : null;
            if (id == null)
            {
                string[] ids = ListIds(type);
                if (ids.Length == 0)
                {
                    Console.WriteLine("no pump found");
                    return 1;
                }
                id = ids[0];
            }
            Do("attach " + type + " " + id);
            string line;
            while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
            {
                if (line.Trim().Length > 0) Do(line.Trim());
            }
            pump.Detach();
            return 0;
        }

        static string[] ListIds(CommTypeCode type)
        {
            string[] ids = new CommWrapperIdCollection(new CommType(type)).Cast<string>().ToArray();
            Console.WriteLine("{0} pump(s) on {1}: {2}", ids.Length, type, string.Join(" ", ids));
            return ids;
        }

        static void Do(string line)
        {
            string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            try
            {
                switch (words[0])
                {
                    case "ids":
                        ListIds((CommTypeCode)Enum.Parse(typeof(CommTypeCode), words[1], true));
                        break;
                    case "attach":
                        pump.CommType = new CommType((CommTypeCode)Enum.Parse(typeof(CommTypeCode), words[1], true));
                        pump.Id = words[2];
                        pump.Attach();
                        Console.WriteLine("attached {0} {1}: serial number {2}, board {3}, name {4}, firmware {5}, hardware {6}, pump type {7}, NPG {8}, XRS {9}",
                            pump.CommType, pump.Id, pump.SerialNumber, pump.BoardNumber, pump.PumpName, pump.FirmwareInfo,
                            Format(pump.HardwareInfo), pump.PumpType, pump.LowLevelCommWrapper.IsNpg, pump.LowLevelCommWrapper.IsXrs);
                        break;
                    case "detach":
                        pump.Detach();
                        Console.WriteLine("detached");
                        break;
                    case "get":
                        Console.WriteLine("{0} = {1}", words[1], Format(Resolve(words[1])));
                        break;
                    case "set":
                        {
                            object owner;
                            string member = Parent(words[1], out owner);
                            PropertyInfo property = owner.GetType().GetProperty(member);
                            property.SetValue(owner, Parse(string.Join(" ", words.Skip(2)), property.PropertyType), null);
                            Console.WriteLine("{0} = {1}", words[1], Format(property.GetValue(owner, null)));
                            break;
                        }
                    case "call":
                        Call(words[1], words.Skip(2).ToArray());
                        break;
                    case "gradient":
                        {
                            GradientTable table = new GradientTable { FinalizingMode = (FinalizingMode)Enum.Parse(typeof(FinalizingMode), words[1], true) };
                            table.AddRange(words.Skip(2).Select(Line));
                            pump.SetGradientTable(table);
                            Console.WriteLine("gradient table of {0} line(s) loaded, finalizing mode {1}", table.Count, table.FinalizingMode);
                            break;
                        }
                    case "line":
                        pump.SetGradientLine(int.Parse(words[1]), Line(words[2]));
                        Console.WriteLine("line {0} = {1}", words[1], Format(pump.GetGradientLine(int.Parse(words[1]))));
                        break;
                    case "unlock":
                        {
                            uint s1, s2, s3, s4;
                            pump.LowLevelCommWrapper.GetUnlockSeeds(out s1, out s2, out s3, out s4);
                            bool unlocked = words.Length == 5
                                ? pump.LowLevelCommWrapper.Unlock(uint.Parse(words[1]), uint.Parse(words[2]), uint.Parse(words[3]), uint.Parse(words[4]))
                                : pump.LowLevelCommWrapper.Unlock(Code(s1, s2, s3, s4), Code(s4, s1, s2, s3), Code(s3, s4, s1, s2), Code(s2, s3, s4, s1));
                            Console.WriteLine("seeds {0} {1} {2} {3}: {4}", s1, s2, s3, s4, unlocked ? "unlocked" : "still locked");
                            break;
                        }
                    case "lock":
                        pump.LowLevelCommWrapper.Lock();
                        Console.WriteLine("locked");
                        break;
                    default:
                        Console.WriteLine("unknown line '{0}'", line);
                        break;
                }
            }
            catch (Exception ex)
            {
                while (ex is TargetInvocationException && ex.InnerException != null) ex = ex.InnerException;
                CommWrapperException commError = ex as CommWrapperException;
                Console.WriteLine(commError != null ? "error {0}: {1}" : "error: {1}", commError != null ? commError.Code : 0, ex.Message);
            }
        }

        /// <summary>A gradient line from "time,A,B,C,D,flow,PCA,CCF,digIns,digOuts".</summary>
        static GradientLine Line(string text)
        {
            double[] v = text.Split(',').Select(x => double.Parse(x, Invariant)).ToArray();
            return new GradientLine((ushort)v[0], new SolventProportions(v[1], v[2], v[3], v[4]), v[5], v[6], v[7], (byte)v[8], (byte)v[9]);
        }

        /// <summary>The unlock code the pump driver derives from four seeds (one byte of each).</summary>
        static uint Code(uint a, uint b, uint c, uint d)
        {
            return (a & 0xFF) | (b & 0xFF00) | ((c & 0xFF) << 16) | ((d & 0xFF00) << 16);
        }

        static void Call(string path, string[] texts)
        {
            object owner;
            string name = Parent(path, out owner);
            MethodInfo method = owner.GetType().GetMethods()
                .First(m => m.Name == name && m.GetParameters().Count(p => !p.IsOut) == texts.Length);
            ParameterInfo[] parameters = method.GetParameters();
            object[] values = new object[parameters.Length];
            for (int i = 0, t = 0; i < parameters.Length; i++)
            {
                if (!parameters[i].IsOut) values[i] = Parse(texts[t++], parameters[i].ParameterType);
            }
            object result = method.Invoke(owner, values);
            string outs = string.Join(", ", parameters.Where(p => p.IsOut).Select(p => p.Name + " = " + Format(values[p.Position])));
            Console.WriteLine("{0}: {1}", path, method.ReturnType == typeof(void) ? (outs.Length > 0 ? outs : "done") : Format(result));
        }

        /// <summary>Walks a path like DigOuts[2].Program from the CommWrapper.</summary>
        static object Resolve(string path)
        {
            object value = pump;
            foreach (string step in path.Split('.'))
            {
                int bracket = step.IndexOf('[');
                string name = bracket < 0 ? step : step.Substring(0, bracket);
                value = value.GetType().GetProperty(name).GetValue(value, null);
                if (bracket >= 0)
                {
                    int index = int.Parse(step.Substring(bracket + 1, step.Length - bracket - 2));
                    value = value.GetType().GetProperty("Item").GetValue(value, new object[] { index });
                }
            }
            return value;
        }

        static string Parent(string path, out object owner)
        {
            int dot = path.LastIndexOf('.');
            owner = dot < 0 ? pump : Resolve(path.Substring(0, dot));
            return path.Substring(dot + 1);
        }

        /// <summary>Text to a value of the type a member takes: numbers, names of enum members or of
        /// a class's code constants (Psi, Stop), dates, times, hex bytes, or "a,b" for a constructor.</summary>
        static object Parse(string text, Type type)
        {
            if (type == typeof(string)) return text;
            if (type == typeof(byte[])) return Enumerable.Range(0, text.Length / 2).Select(i => Convert.ToByte(text.Substring(2 * i, 2), 16)).ToArray();
            if (type.IsEnum) return Enum.Parse(type, text, true);
            if (type == typeof(TimeSpan)) return TimeSpan.Parse(text, Invariant);
            if (type == typeof(DateTime)) return DateTime.Parse(text, Invariant);
            if (type == typeof(double) && text == "inf") return double.PositiveInfinity;
            if (type.IsPrimitive) return Convert.ChangeType(text, type, Invariant);
            string[] parts = text.Split(',');
            FieldInfo constant = type.GetField(text, BindingFlags.Public | BindingFlags.Static);
            foreach (ConstructorInfo constructor in type.GetConstructors())
            {
                ParameterInfo[] parameters = constructor.GetParameters();
                if (parameters.Length != parts.Length) continue;
                if (constant != null)
                {
                    if (parameters[0].ParameterType == constant.FieldType) return constructor.Invoke(new[] { constant.GetValue(null) });
                    continue;
                }
                try
                {
                    return constructor.Invoke(parameters.Select((p, i) => Parse(parts[i], p.ParameterType)).ToArray());
                }
                catch (Exception) when (parameters.Length == 1)
                {
                }
            }
            throw new FormatException(string.Format("'{0}' is no {1}", text, type.Name));
        }

        /// <summary>A value as text: its own ToString where the type has one, else its properties.</summary>
        static string Format(object value)
        {
            if (value == null) return "null";
            if (value is byte[]) return BitConverter.ToString((byte[])value).Replace("-", "");
            if (value is double) return ((double)value).ToString(Invariant);
            Type type = value.GetType();
            if (type.IsPrimitive || value is string || value is Enum || value is TimeSpan) return value.ToString();
            if (value is DateTime) return ((DateTime)value).ToString("yyyy-MM-dd HH:mm:ss", Invariant);
            if (type.GetMethod("ToString", Type.EmptyTypes).DeclaringType != typeof(object)) return value.ToString();
            if (value is IEnumerable) return "[" + string.Join(", ", ((IEnumerable)value).Cast<object>().Select(Format)) + "]";
            return "{" + string.Join(", ", type.GetProperties().Where(p => p.GetIndexParameters().Length == 0)
                .Select(p => p.Name + "=" + Format(p.GetValue(value, null)))) + "}";
        }
    }
}
