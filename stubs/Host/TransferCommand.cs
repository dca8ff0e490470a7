// Host command `transfer <source-DriverID> <target-DriverID> <source-symbols> <target-symbols>`: the
// method editor's instrument method transfer wizard. The source device's property values (from its
// symbols file) are the method to transfer; the target plug-in (the one carrying target-DriverID, an
// ISupportPlugInInfo) is asked through its transfer events (see Hosting.TransferSession in
// stubs/Mivotor.Chromeleon.DDK.V2/MethodTransfer.cs): can it translate, which target device fits each
// source device, its own device page (shown in a window), the actions it collects, each symbol's
// translation; then the actions run on the new method, which is printed. When standard input is
// redirected it reads lines for the device page:
//   show                          print the page's state (panels, radio buttons, combo boxes)
//   click <ControlName>           check a radio button / toggle a check box
//   set <ControlName> = <item>    pick an item of a combo box
//   next                          leave the page with Next (the page collects its actions)
//   quit                          close the window (leaves the page with Next if that was not done)
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Mivotor.Chromeleon.Common.Symbols.InMemory;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Hosting;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodTransfer;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client.Implementation;

namespace Host
{
    public static class TransferCommand
    {
        public static int Run(string[] args)
        {
            if (args.Length != 4)
            {
                Console.Error.WriteLine("Usage: Host.exe transfer <source-DriverID> <target-DriverID> <source-symbols> <target-symbols>");
                return 2;
            }
            Type type = Program.FindStartClass(args[1], "IInitEditorPlugIn");
            if (type == null)
            {
                Console.Error.WriteLine("No editor plug-in with DriverID '{0}' in {1}.", args[1], Program.BinFolder);
                return 1;
            }
            if (!typeof(ISupportPlugInInfo).IsAssignableFrom(type))
            {
                Console.Error.WriteLine("The editor plug-in {0} takes part in no method transfer.", type.FullName);
                return 1;
            }
            // One symbol factory per instrument: a factory keeps one wrapper per symbol path.
            using (var sourceFactory = new SymbolFactory())
            using (var factory = new SymbolFactory())
            {
                IDevice source = Device(sourceFactory, args[2], args[0], out ISymbolTable sourceTable);
                IDevice target = Device(factory, args[3], args[1], out ISymbolTable targetTable);
                if (source == null || target == null)
                    return 1;
                var plugIn = (IInitEditorPlugIn)Activator.CreateInstance(type);
                var session = new TransferSession(plugIn, args[0], source, sourceTable, args[1], target, targetTable);
                session.Target.Method.ChromeleonTypes.WrapSymbol = factory.GetSymbol;
                Console.WriteLine("Transfer of {0} ({1}) to {2} ({3}) by {4}", source.Path, args[0], target.Path, args[1], type.FullName);
                Console.Write(session.SourceMethod.Describe().Replace("Method (", "Source method ("));

                TranslationCapability capability = session.QueryCapability();
                Console.WriteLine("Translation capability: " + capability);
                if (capability == TranslationCapability.None)
                {
                    Console.WriteLine("The plug-in cannot translate methods of " + args[0] + ".");
                    return 1;
                }
                foreach (QueryTargetDeviceEventArgs answer in session.QueryTargetDevices())
                    Console.WriteLine("Target of {0}: {1}{2}{3}{4}", answer.SourceDevice.Path, answer.MatchLevel,
                        string.IsNullOrEmpty(answer.DefaultTargetDevicePath) ? "" : " -> " + answer.DefaultTargetDevicePath,
                        answer.MatchingTargetDevicePaths.Count == 0 ? "" : " (matching: " + string.Join(", ", answer.MatchingTargetDevicePaths) + ")",
                        string.IsNullOrEmpty(answer.IncompatibilityWarning) ? "" : Environment.NewLine + "  Warning: " + answer.IncompatibilityWarning);

                Control page = session.CreateDevicePage();
                if (page == null)
                    Console.WriteLine("No device page.");
                else if (!page.Visible)
                    Console.Write(session.DescribePage());
                else
                    ShowPage(session, page);

                session.Collect();
                foreach (IMethodTransferAction action in session.CollectedActions)
                    Console.WriteLine("Collected action: " + action.Description);
                Console.WriteLine("Symbol translation:");
                foreach (string line in session.Translate())
                    Console.WriteLine("  " + line);
                Console.WriteLine("Actions:");
                foreach (string line in session.Execute())
                    Console.WriteLine("  " + line);
                Console.Write(session.Target.Method.Describe().Replace("Method (", "New method ("));
            }
            return 0;
        }

        static IDevice Device(SymbolFactory factory, string file, string id, out ISymbolTable table)
        {
            table = null;
            if (!File.Exists(file))
            {
                Console.Error.WriteLine("No symbols file '{0}'.", file);
                return null;
            }
            try { table = (ISymbolTable)factory.GetSymbol(SymbolFileLoader.Load(file)); }
            catch (FormatException ex)
            {
                Console.Error.WriteLine("Symbols file error: " + ex.Message);
                return null;
            }
            List<IDevice> devices = table.Children.OfType<IDevice>().ToList();
            IDevice device = devices.FirstOrDefault(d => d.GetAttribute("DriverID") == id) ?? (devices.Count == 1 ? devices[0] : null);
            if (device == null)
                Console.Error.WriteLine("'{0}' has no device with @DriverID={1}.", file, id);
            return device;
        }

        /// <summary>Shows the device page in a window with a Next button; leaving it (Next or closing) collects the page's actions.</summary>
        static void ShowPage(TransferSession session, Control page)
        {
            Application.EnableVisualStyles();
            bool left = false;
            using (var window = new Form { Text = "Instrument method transfer - " + session.Title, Size = new System.Drawing.Size(640, 400) })
            {
                var next = new Button { Text = "Next", Dock = DockStyle.Bottom, Name = "Next" };
                var description = new Label { Text = session.Description, Dock = DockStyle.Top, Height = 48 };
                page.Dock = DockStyle.Fill;
                window.Controls.Add(page);
                window.Controls.Add(description);
                window.Controls.Add(next);
                Func<string> leave = () =>
                {
                    string error = session.Next();
                    left |= error == null;
                    return error == null ? session.DescribePage() : "Page not valid: " + error;
                };
                next.Click += (s, e) => { Console.Write(leave()); window.Close(); };
                var shown = new ManualResetEvent(false);
                window.Shown += (s, e) => shown.Set();
                if (Console.IsInputRedirected)
                    new Thread(() =>
                    {
                        shown.WaitOne();
                        string line;
                        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
                        {
                            string command = line.Trim();
                            if (command.Length == 0 || command.StartsWith("#"))
                                continue;
                            window.Invoke((Action)(() => Console.WriteLine(command == "next" ? leave() : Execute(page, command))));
                        }
                        window.Invoke((Action)window.Close);
                    }) { IsBackground = true }.Start();
                Application.Run(window);
                if (!left)
                    Console.Write(leave());
            }
        }

        static string Execute(Control page, string command)
        {
            if (command == "show")
                return Describe(page);
            bool set = command.StartsWith("set ") && command.Contains("=");
            if (!set && !command.StartsWith("click "))
                return "Unknown command '" + command + "' (show | click <ControlName> | set <ControlName> = <item> | next | quit).";
            string name = set ? command.Substring(4, command.IndexOf('=') - 4).Trim() : command.Substring(6).Trim();
            Control target = page.Controls.Find(name, true).FirstOrDefault();
            if (target == null)
                return "No control named '" + name + "'.";
            if (!target.Enabled || !target.Visible)
                return "  " + name + " is disabled or hidden: input ignored";
            if (set && target is ComboBox combo)
            {
                string text = command.Substring(command.IndexOf('=') + 1).Trim();
                object item = combo.Items.Cast<object>().FirstOrDefault(i => string.Equals(i.ToString(), text, StringComparison.OrdinalIgnoreCase));
                if (item == null)
                    return "No item '" + text + "' in " + name + ": " + string.Join(", ", combo.Items.Cast<object>()) + ".";
                combo.SelectedItem = item;
            }
            else if (!set && target is RadioButton radio)
                radio.Checked = true;
            else if (!set && target is CheckBox box)
                box.Checked = !box.Checked;
            else
                return "'" + name + "' is a " + target.GetType().Name + ": use click for radio buttons and check boxes, set for combo boxes.";
            return Describe(page);
        }

        /// <summary>Every visible radio button, check box and combo box of the page with its state.</summary>
        static string Describe(Control page)
        {
            var text = new StringBuilder();
            foreach (Control control in All(page).Where(c => c.Visible && (c is RadioButton || c is CheckBox || c is ComboBox)))
            {
                string state = control is RadioButton r ? (r.Checked ? "(x)" : "( )") : control is CheckBox c ? (c.Checked ? "[x]" : "[ ]")
                    : "= '" + ((ComboBox)control).SelectedItem + "' of " + string.Join(", ", ((ComboBox)control).Items.Cast<object>());
                text.AppendLine("  " + control.Name + " " + (control is ComboBox ? "" : "'" + control.Text + "' ") + state + (control.Enabled ? "" : " (disabled)"));
            }
            return text.ToString().TrimEnd();
        }

        static IEnumerable<Control> All(Control parent) =>
            parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));
    }
}
