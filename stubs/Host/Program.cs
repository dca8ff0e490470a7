// Stand-in of the chromatography data system program (instrument controller, method editor,
// configuration program) that loads the parts from bin/. It is not the real program: it does the
// host's part, no more. `mono bin/Host.exe` lists the start classes; `mono bin/Host.exe <command> ...`
// runs the class Host.<Command>Command (each command lives in its own file beside this one).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace Host
{
    public static class Program
    {
        /// <summary>The folder that holds Host.exe and every part built.</summary>
        public static string BinFolder => Path.GetDirectoryName(typeof(Program).Assembly.Location);

        // Interface name a start class implements -> the command that starts it.
        static readonly string[][] Commands =
        {
            new[] { "IDriver", "driver" },
            new[] { "IInitEditorPlugIn", "editor" },
            new[] { "IInitSmartXPlugIn", "smartx" },
            new[] { "IConfigurationPlugin", "config" },
        };

        [STAThread]
        public static int Main(string[] args)
        {
            AppDomain.CurrentDomain.AssemblyResolve += (s, e) => ResolveFromBin(e.Name);
            if (args.Length == 0)
            {
                ListStartClasses(Console.Out);
                return 0;
            }
            string name = char.ToUpperInvariant(args[0][0]) + args[0].Substring(1).ToLowerInvariant();
            Type command = typeof(Program).Assembly.GetType("Host." + name + "Command");
            MethodInfo run = command?.GetMethod("Run", BindingFlags.Public | BindingFlags.Static);
            if (run == null)
            {
                Console.Error.WriteLine("Unknown command '{0}'. Run Host.exe without arguments for the list.", args[0]);
                return 2;
            }
            try
            {
                object result = run.Invoke(null, new object[] { args.Skip(1).ToArray() });
                return result is int code ? code : 0;
            }
            catch (TargetInvocationException ex)
            {
                Console.Error.WriteLine("Error: " + ex.InnerException);
                return 1;
            }
        }

        static Assembly ResolveFromBin(string fullName)
        {
            string file = Path.Combine(BinFolder, new AssemblyName(fullName).Name + ".dll");
            return File.Exists(file) ? Assembly.LoadFrom(file) : null;
        }

        /// <summary>Every class in bin/*.dll that carries a DriverIDAttribute, with its ids.</summary>
        public static IEnumerable<KeyValuePair<Type, string[]>> StartClasses()
        {
            foreach (string file in Directory.GetFiles(BinFolder, "*.dll").OrderBy(f => f))
            {
                Type[] types;
                try { types = Assembly.LoadFrom(file).GetTypes(); }
                catch (ReflectionTypeLoadException ex) { types = ex.Types.Where(t => t != null).ToArray(); }
                catch (Exception) { continue; }
                foreach (Type type in types)
                {
                    string[] ids;
                    try
                    {
                        ids = type.GetCustomAttributesData()
                            .Where(a => a.AttributeType.Name == "DriverIDAttribute" && a.ConstructorArguments.Count > 0)
                            .Select(a => Convert.ToString(a.ConstructorArguments[0].Value)).ToArray();
                    }
                    catch (Exception) { continue; }
                    if (ids.Length > 0)
                        yield return new KeyValuePair<Type, string[]>(type, ids);
                }
            }
        }

        /// <summary>The command that starts a class, from the interfaces it implements.</summary>
        public static string CommandOf(Type type)
        {
            string[] names;
            try { names = type.GetInterfaces().Select(i => i.Name).ToArray(); }
            catch (Exception) { return "?"; }
            return Commands.Where(c => names.Contains(c[0])).Select(c => c[1]).FirstOrDefault() ?? "?";
        }

        /// <summary>Looks a start class up by DriverID and the interface it must implement.</summary>
        public static Type FindStartClass(string driverId, string interfaceName)
        {
            return StartClasses()
                .Where(p => p.Value.Contains(driverId) && p.Key.GetInterfaces().Any(i => i.Name == interfaceName))
                .Select(p => p.Key).FirstOrDefault();
        }

        static void ListStartClasses(TextWriter output)
        {
            output.WriteLine("Start classes in {0}:", BinFolder);
            int count = 0;
            foreach (var entry in StartClasses())
            {
                string command = CommandOf(entry.Key);
                foreach (string id in entry.Value)
                {
                    output.WriteLine("  {0,-45} {1}  ({2})", id, entry.Key.FullName, entry.Key.Assembly.GetName().Name);
                    output.WriteLine("      start: mono bin/Host.exe {0} \"{1}\"", command, id);
                    count++;
                }
            }
            output.WriteLine("{0} start class(es).", count);
        }
    }
}
