// Host command `import`: the data import tool. Logs a user on, finds the import plug-in in bin/,
// makes the import task(s) for the given file(s) or folder as the framework does, optionally shows
// the task's settings in a property grid, runs each task and prints what was imported and committed.
//   mono bin/Host.exe import [options] <file-or-folder> [more files]
//     --set Name=Value        task setting (e.g. MethodFolder=/data/ISO.M)
//     --privileges a,b        privileges of the logged-on user (default ImportNonChromeleonData; "none")
//     --plugin ClassName      import plug-in class (default: the only one in bin/)
//     --settings              show the task settings window before importing
//     --task-xml              print each task as kept by data contract, read back
//     --write-samples DIR     write the sample ChemStation data set to DIR and stop
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using Brimerel.DataImport.Utilities;
using Brimerel.DataImporter;
using Brimerel.ImportFramework.ImportedResultsFramework;
using Mivotor.Chromeleon.Common.UserManagement.Logon;
using Mivotor.Chromeleon.Data;

namespace Host
{
    public static class ImportCommand
    {
        public static int Run(string[] args)
        {
            var sources = new List<string>();
            var settings = new List<string[]>();
            string privileges = "ImportNonChromeleonData", pluginName = null;
            bool showSettings = false, taskXml = false;
            for (int i = 0; i < args.Length; i++)
            {
                switch (args[i])
                {
                    case "--set": settings.Add(args[++i].Split(new[] { '=' }, 2)); break;
                    case "--privileges": privileges = args[++i]; break;
                    case "--plugin": pluginName = args[++i]; break;
                    case "--settings": showSettings = true; break;
                    case "--task-xml": taskXml = true; break;
                    case "--write-samples":
                        var writer = Assembly.LoadFrom(Path.Combine(Program.BinFolder, "Brimerel.DataImport.CsDataReader.dll"))
                            .GetType("Brimerel.DataImport.CsDataReader.CsTestFileWriter");
                        Console.Write(writer.GetMethod("WriteSampleSet").Invoke(null, new object[] { Path.GetFullPath(args[++i]) }));
                        return 0;
                    default: sources.Add(Path.GetFullPath(args[i])); break;
                }
            }
            if (sources.Count == 0)
            {
                Console.Error.WriteLine("usage: Host.exe import [--set Name=Value] [--privileges a,b] [--settings] [--task-xml] <file-or-folder>...");
                return 2;
            }

            LogonData.Logon(Environment.UserName, privileges == "none" ? new string[0] : privileges.Split(','));
            Console.WriteLine("user {0} logged on, privileges: {1}", LogonData.UserName, privileges);
            ImportHelper.ImportEvent += (s, e) => Console.WriteLine("  [import event] " + e);

            var pluginType = FindPlugin(pluginName);
            if (pluginType == null)
            {
                Console.Error.WriteLine("No import plug-in{0} in {1}.", pluginName == null ? "" : " " + pluginName, Program.BinFolder);
                return 1;
            }
            var plugin = (ImportPluginBase)Activator.CreateInstance(pluginType, true);
            var info = new ImportPluginInfo(pluginType.Name, pluginType);
            var destination = new Uri("chromeleon://localhost/Imported");
            Console.WriteLine("plug-in {0} ({1})", pluginType.FullName, pluginType.Assembly.GetName().Name);

            List<ImportTask> tasks;
            if (sources.Count == 1 && Directory.Exists(sources[0]) && plugin.SupportsPluginSpecificFolderHandling)
                tasks = plugin.PluginSpecificFolderHandling(new List<FolderNodeInfo>
                    { new FolderNodeInfo { Source = new DirectoryInfo(sources[0]), Destination = destination, SearchSubfolders = true } }, info);
            else
                tasks = new List<ImportTask> { sources.Count == 1 ? plugin.CreateImportTask(info, destination, sources[0]) : plugin.CreateImportTask(info, destination, sources) };
            Console.WriteLine("{0} import task(s)", tasks.Count);

            var root = new Folder("Imported");
            foreach (var task in tasks)
            {
                foreach (var s in settings)
                {
                    var property = task.GetType().GetProperty(s[0]);
                    if (property == null)
                        throw new ArgumentException("The task has no setting " + s[0]);
                    property.SetValue(task, Convert.ChangeType(s[1], property.PropertyType, CultureInfo.InvariantCulture));
                }
                Console.WriteLine("task '{0}' ({1}): {2}", task.Name, task.GetType().Name, string.Join(", ", task.Sources.Select(Relative)));
                if (showSettings && ShowSettings(task) != DialogResult.OK)
                {
                    Console.WriteLine("  cancelled");
                    continue;
                }
                if (taskXml)
                    PrintTaskXml(plugin, task);
                bool requiresLock;
                int committedBefore = ImportedData.Committed.Count;
                var item = plugin.RunImport(task, root, out requiresLock);
                Console.WriteLine("  result: {0}", item == null ? "nothing" : item.ToString());
                if (item != null)
                    Print(item, "    ");
                Console.WriteLine("  committed: {0} injection(s){1}", ImportedData.Committed.Count - committedBefore,
                    string.Concat(ImportedData.Committed.Skip(committedBefore).Select(x => " '" + x.Name + "'")));
            }
            return 0;
        }

        static string Relative(string path) => path.StartsWith(Environment.CurrentDirectory) ? path.Substring(Environment.CurrentDirectory.Length + 1) : path;

        static Type FindPlugin(string name)
        {
            var found = new List<Type>();
            foreach (var file in Directory.GetFiles(Program.BinFolder, "*.dll"))
            {
                Type[] types;
                try { types = Assembly.LoadFrom(file).GetTypes(); }
                catch (ReflectionTypeLoadException ex) { types = ex.Types.Where(t => t != null).ToArray(); }
                catch (Exception) { continue; }
                found.AddRange(types.Where(t => !t.IsAbstract && typeof(ImportPluginBase).IsAssignableFrom(t)
                    && (name == null || t.Name == name || t.FullName == name)));
            }
            return found.Count == 1 ? found[0] : null;
        }

        static DialogResult ShowSettings(ImportTask task)
        {
            using (var form = new Form { Text = "Import settings - " + task.Name, Width = 520, Height = 360, StartPosition = FormStartPosition.CenterScreen })
            {
                var grid = new PropertyGrid { Dock = DockStyle.Fill, SelectedObject = task, PropertySort = PropertySort.Categorized };
                var ok = new Button { Text = "Import", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
                form.Controls.Add(grid);
                form.Controls.Add(ok);
                form.AcceptButton = ok;
                if (Environment.GetEnvironmentVariable("HOST_AUTOCLOSE") is string ms)
                {
                    var timer = new Timer { Interval = int.Parse(ms) };
                    timer.Tick += (s, e) => { timer.Stop(); form.DialogResult = DialogResult.OK; form.Close(); };
                    timer.Start();
                }
                return form.ShowDialog();
            }
        }

        static void PrintTaskXml(ImportPluginBase plugin, ImportTask task)
        {
            var serializer = new DataContractSerializer(typeof(ImportTask), plugin.GetKnownTypes());
            var text = new StringBuilder();
            using (var w = XmlWriter.Create(text, new XmlWriterSettings { Indent = true, OmitXmlDeclaration = true }))
                serializer.WriteObject(w, task);
            Console.WriteLine("  task as kept:\n      " + text.ToString().Replace("\n", "\n      "));
            using (var r = XmlReader.Create(new StringReader(text.ToString())))
            {
                var back = (ImportTask)serializer.ReadObject(r);
                var setting = back.GetType().GetProperty("MethodFolder");
                Console.WriteLine("  read back: {0} '{1}'{2}", back.GetType().Name, back.Name,
                    setting == null ? "" : ", MethodFolder = " + (setting.GetValue(back) ?? "(none)"));
            }
        }

        static string V(object value)
        {
            var property = value?.GetType().GetProperty("Value");
            var v = property != null ? property.GetValue(value) : value;
            if (v is DateTime d) return d.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            if (v is double x) return x.ToString("0.####", CultureInfo.InvariantCulture);
            return v is IFormattable f ? f.ToString(null, CultureInfo.InvariantCulture) : v?.ToString() ?? "-";
        }

        static void Print(IDataItem item, string indent)
        {
            if (item is ISequence seq)
            {
                Console.WriteLine("{0}sequence '{1}': imported {2}, displaying imported results {3}, {4} injection(s), {5} processing method(s)",
                    indent, seq.Name, seq.Imported, seq.DisplayingImportedResults, seq.Injections.Count, seq.ProcessingMethods.Count);
                if (seq.Injections.CustomFields.Count > 0)
                    Console.WriteLine("{0}  injection custom fields: {1}", indent, string.Join(", ", seq.Injections.CustomFields.Select(f => f.ShortName + " '" + f.DisplayName + "'")));
                foreach (var m in seq.ProcessingMethods)
                    Print(m, indent + "  ");
                foreach (var inj in seq.Injections)
                    Print(inj, indent + "  ");
            }
            else if (item is IInjection inj)
            {
                Console.WriteLine("{0}injection '{1}': position {2}, inject time {3}, volume {4}, dilution {5}, type {6}, level {7}, status {8}, method {9}",
                    indent, inj.Name, V(inj.Position), V(inj.InjectTime), V(inj.InjectVolume), V(inj.DilutionFactor),
                    inj.Type.Value.HasValue ? ((SampleType)(int)inj.Type.Value).ToString() : "-", V(inj.ConcentrationLevel),
                    inj.Status.Value.HasValue ? ((Mivotor.InstrumentServerInterfaces.StatusValues)(int)inj.Status.Value).ToString() : "-",
                    inj.ProcessingMethod?.Name ?? "-");
                if (!string.IsNullOrEmpty(inj.Comment?.Value))
                    Console.WriteLine("{0}  comment: {1}", indent, inj.Comment.Value);
                var fields = inj.CustomFieldValues.Where(v => v.Value != null).Select(v => v.CustomField.ShortName + "=" + V(v.Value)).ToList();
                if (fields.Count > 0)
                    Console.WriteLine("{0}  custom fields: {1}", indent, string.Join(", ", fields));
                foreach (var s in inj.Signals)
                    Console.WriteLine("{0}  signal '{1}': {2} points, {3} to {4} {5}, largest {6} {7}, detector {8}, user {9}", indent, s.Name, s.Points.Count,
                        V(s.Points.FirstOrDefault()?.X), V(s.Points.LastOrDefault()?.X), s.Metadata.TimeUnit,
                        V(s.Points.Count > 0 ? s.Points.Max(p => p.Y) : (double?)null), s.Metadata.SignalUnit, s.Metadata.DetectorDevice, s.Metadata.User);
                foreach (var f in inj.SpectralFields)
                    Console.WriteLine("{0}  spectral field '{1}': {2} spectra at {3} min, {4}", indent, f.Name, f.Spectra.Count,
                        string.Join("/", f.Spectra.Select(x => V(x.Metadata.Time))),
                        string.Join("; ", f.Spectra.Select(x => string.Join(" ", x.Points.Select(p => V(p.X) + "nm:" + V(p.Y))))));
                foreach (var trail in AuditTrail.Of(inj))
                    foreach (var m in trail.Messages)
                        Console.WriteLine("{0}  audit {1:yyyy-MM-dd HH:mm:ss} {2}: {3}", indent, m.Time, m.Device, m.Message);
            }
            else if (item is ProcessingMethod pm)
            {
                Console.WriteLine("{0}processing method '{1}'{2}: {3} detection setting(s), {4} component(s)", indent, pm.Name,
                    string.IsNullOrEmpty(pm.Title.Value) ? "" : " (" + pm.Title.Value + ")", pm.DetectionSettings.Count, pm.Components.Count);
                foreach (var d in pm.DetectionSettings)
                    Console.WriteLine("{0}  at {1} min {2}{3} = {4}", indent, V(d.RetentionTime), d.ParameterName,
                        string.IsNullOrEmpty(d.Channel.Value) ? "" : " (" + d.Channel.Value + ")", V(d.ParameterValue));
                foreach (var c in pm.Components)
                    Console.WriteLine("{0}  component '{1}' {2} at {3} min, window {4} ({5}, {6}), channel {7}, '{8}'{9}", indent, c.Name, c.ComponentType,
                        V(c.Retention.Time), V(c.Window.Width), c.Window.Interpretation, c.Window.ComponentMatch, V(c.Channel), V(c.Comment),
                        string.Concat(c.CustomFieldValues.Where(v => v.Value != null).Select(v => ", " + v.CustomField.ShortName + "=" + V(v.Value))));
            }
            else if (item is SpectraLibrary lib)
            {
                Console.WriteLine("{0}spectra library '{1}': {2} spectra", indent, lib.Name, lib.Spectra.Count);
                foreach (LibrarySpectrum s in lib.Spectra)
                    Console.WriteLine("{0}  '{1}' ({2}): {3} points {4}..{5} {6}, retention {7} min, by {8} at {9:yyyy-MM-dd HH:mm}", indent, s.Name,
                        s.CreationData.Comment, s.Points.Count, V(s.Points.First().X), V(s.Points.Last().X), s.CreationData.ScanAxisUnit,
                        V(s.CreationData.RetentionTime), s.ExtractUser, s.AcquisitionDate);
            }
        }
    }
}
