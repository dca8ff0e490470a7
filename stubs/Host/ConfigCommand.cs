// Host command `config <DriverID> [config-file] [--debug] [--instruments=A,B] [--attached=mask] [--ports=Driver\Port,...]`:
// the configuration program for one device.
// Creates the configuration plug-in carrying that DriverID, gives it the configuration (the file, else
// the default configuration of the driver with that id when one is built, else an empty one), attaches
// a plug-in for shared instruments to instruments (--attached, bit mask, default 1: instrument 1; the
// installation's instruments: --instruments, names of instrument 1, 2, ...; default one, Instrument1;
// the ports other drivers offer: --ports), opens its dialog (--debug: in debug mode) and, on OK, prints
// the configuration XML, the report, ConnectInfo and InstrumentInfo (per instrument) it returns.
// The dialog's send/receive requests go to the driver with that DriverID when one is built (created,
// configured and initialized, then its OnSendReceive), else to the stand-in of that driver's answers
// (a class marked [DriverStandIn(id)]); each request and reply is printed.
// When standard input is redirected it reads lines and does them in the dialog as a user would:
//   show                    print the controls shown (the selected tab page): text, selection, state
//   <control> = <text>      go to the control and type the text, pick (or type) the item, set the check box / radio button
//   <grid>[<row>,<column>] = <text>   edit a grid cell (column by name) as a user types it
//   click <control>         click a button (focus moves to it first)
//   tab <page>              select a tab page
//   focus <control>         move the focus to the control (the one left raises Leave)
//   F1                      press the help key
//   key <key>               press a key the dialog previews (e.g. F5)
//   doubleclick <grid>[<row>,<column>]   double-click a grid cell
//   <propertygrid>[<property>] = <text>  type a value into a property grid; reset <propertygrid>[<property>]
//   wait <milliseconds>     let the dialog run on (timers, background work)
//   quit                    cancel the dialog, by its Cancel button if it has one (also at the end of the input)
// Message boxes that a step opens are printed and closed with their first button.
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Mivotor.Chromeleon.DDK;
using Mivotor.Chromeleon.DDK.InProcess;

namespace Host
{
    public static class ConfigCommand
    {
        public static int Run(string[] args)
        {
            string[] plain = args.Where(a => !a.StartsWith("--")).ToArray();
            if (plain.Length < 1)
            {
                Console.Error.WriteLine("Usage: Host.exe config <DriverID> [config-file] [--debug] [--instruments=A,B] [--ports=Driver\\Port,...]");
                return 2;
            }
            string id = plain[0];
            Type type = Program.FindStartClass(id, "IConfigurationPlugin");
            if (type == null)
            {
                Console.Error.WriteLine("No configuration plug-in with DriverID '{0}' in {1}.", id, Program.BinFolder);
                return 2;
            }
            var plugin = (IConfigurationPlugin)Activator.CreateInstance(type);
            Console.WriteLine("Configuration plug-in {0} ({1})", type.FullName, type.Assembly.GetName().Name);
            PrintIcon(type);
            using (var exchange = new DriverExchange(id, args.Contains("--debug"), Console.Out) { Ports = Option(args, "--ports=", "") })
            {
                exchange.Configuration = plain.Length > 1 ? File.ReadAllText(plain[1]) : exchange.DefaultConfiguration();
                plugin.Configuration = exchange.Configuration;
                var shared = plugin as IConfigurationPluginSharedInstruments;
                if (shared != null)
                {
                    shared.InstrumentConfiguration = new Instruments(Option(args, "--instruments=", "Instrument1").Split(','));
                    shared.AttachedTo = long.Parse(Option(args, "--attached=", "1"));
                }

                Application.EnableVisualStyles();
                Thread script = null;
                if (Console.IsInputRedirected)
                {
                    script = new Thread(() => new DialogScript(Console.Out).Run(Console.In)) { IsBackground = true };
                    script.Start();
                }
                bool accepted = plugin.ShowConfigurationDialog(exchange);
                script?.Join(3000);
                if (!accepted)
                {
                    Console.WriteLine("Dialog cancelled: the configuration stays as it was.");
                    return 1;
                }
                Console.WriteLine("Dialog accepted.");
                Console.WriteLine("Configuration:");
                Console.WriteLine(plugin.Configuration);
                Console.WriteLine("Report:");
                Console.WriteLine(plugin.ConfigurationReport);
                var descriptors = plugin as IConfigurationDescriptors;
                if (descriptors != null)
                {
                    Console.WriteLine("ConnectInfo: " + descriptors.ConnectInfo);
                    for (int i = 0; i < Option(args, "--instruments=", "Instrument1").Split(',').Length; i++)
                        Console.WriteLine("InstrumentInfo(InstrumentID{0}): {1}", i + 1, descriptors.InstrumentInfo((InstrumentID)(1 << i)));
                }
                if (shared != null)
                    Console.WriteLine("AttachedTo: " + shared.AttachedTo);
            }
            return 0;
        }

        static string Option(string[] args, string prefix, string otherwise) =>
            args.Where(a => a.StartsWith(prefix)).Select(a => a.Substring(prefix.Length)).DefaultIfEmpty(otherwise).Last();

        /// <summary>The installation's instruments: names of instrument 1, 2, ...</summary>
        sealed class Instruments : IInstrumentInfo
        {
            readonly string[] m_Names;

            public Instruments(string[] names) { m_Names = names; }

            public string GetInstrumentName(InstrumentID instrument)
            {
                for (int i = 0; i < m_Names.Length; i++)
                    if ((long)instrument == 1L << i)
                        return m_Names[i];
                return "";
            }
        }

        /// <summary>The plug-in's CustomIcon: the bitmap resource of that name in its assembly.</summary>
        static void PrintIcon(Type type)
        {
            var icon = type.GetCustomAttributes(typeof(CustomIconAttribute), false).Cast<CustomIconAttribute>().FirstOrDefault();
            if (icon == null)
                return;
            string resource = type.Assembly.GetManifestResourceNames().FirstOrDefault(n => n == icon.Name || n.EndsWith("." + icon.Name));
            if (resource == null)
            {
                Console.WriteLine("Icon {0}: not in the plug-in's resources.", icon.Name);
                return;
            }
            using (Stream stream = type.Assembly.GetManifestResourceStream(resource))
            using (var bitmap = new System.Drawing.Bitmap(stream))
                Console.WriteLine("Icon {0}: {1}x{2} bitmap.", icon.Name, bitmap.Width, bitmap.Height);
        }

        /// <summary>The exchange the configuration program hands to the dialog: debug mode and the driver.</summary>
        sealed class DriverExchange : IConfigSendReceive, IDisposable
        {
            readonly string m_Id;
            readonly TextWriter m_Output;
            IDriver m_Driver;
            IDriverSendReceive m_Target;
            Ddk m_Ddk;

            public DriverExchange(string id, bool debugMode, TextWriter output)
            {
                m_Id = id;
                DebugMode = debugMode;
                m_Output = output;
            }

            public string Configuration { get; set; }

            public bool DebugMode { get; }

            public IWin32Window ParentWindow => null;

            /// <summary>The ports the installation's other drivers offer, "Driver\Port" comma separated.</summary>
            public string Ports { get; set; }

            public void GetPortNames(PortTypes type, ref string portNames)
            {
                var list = new System.Xml.Linq.XElement("PortNames");
                foreach (string port in Ports.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    string[] parts = port.Split('\\');
                    list.Add(new System.Xml.Linq.XElement("Driver", new System.Xml.Linq.XAttribute("name", parts[0]),
                        new System.Xml.Linq.XElement("Port", new System.Xml.Linq.XAttribute("name", parts.Length > 1 ? parts[1] : ""))));
                }
                portNames = list.ToString(System.Xml.Linq.SaveOptions.DisableFormatting);
                m_Output.WriteLine("ports: " + portNames);
            }

            Type DriverType()
            {
                Type type = Program.FindStartClass(m_Id, "IDriver");
                return type != null && typeof(IDriverSendReceive).IsAssignableFrom(type) ? type : null;
            }

            public string DefaultConfiguration()
            {
                Type driver = Program.FindStartClass(m_Id, "IDriver");
                return driver == null ? "" : ((IDriver)Activator.CreateInstance(driver)).Configuration;
            }

            public void SendReceive(string input, out string output) => SendReceiveEx(input, out output);

            public void SendReceiveEx(string input, out string output)
            {
                m_Output.WriteLine("send: " + input);
                output = string.Empty;
                if (m_Target == null)
                {
                    m_Ddk = new Ddk { AuditWriter = m_Output };
                    Type driver = DriverType();
                    if (driver != null)
                    {
                        m_Driver = (IDriver)Activator.CreateInstance(driver);
                        m_Driver.Configuration = Configuration;
                        m_Driver.Init(m_Ddk);
                        m_Target = (IDriverSendReceive)m_Driver;
                    }
                    else
                    {
                        Type standIn = AppDomain.CurrentDomain.GetAssemblies().SelectMany(LoadableTypes).FirstOrDefault(t =>
                            typeof(IDriverSendReceive).IsAssignableFrom(t) &&
                            t.GetCustomAttributes(typeof(DriverStandInAttribute), false).Cast<DriverStandInAttribute>().Any(a => a.DriverID == m_Id));
                        if (standIn == null)
                        {
                            m_Output.WriteLine("reply: none (no driver '{0}' and no stand-in of its answers in {1})", m_Id, Program.BinFolder);
                            return;
                        }
                        m_Target = (IDriverSendReceive)Activator.CreateInstance(standIn);
                    }
                }
                m_Target.OnSendReceive(m_Ddk, input, out output);
                m_Output.WriteLine("reply: " + output);
            }

            static Type[] LoadableTypes(Assembly assembly)
            {
                try { return assembly.GetTypes(); }
                catch (ReflectionTypeLoadException ex) { return ex.Types.Where(t => t != null).ToArray(); }
                catch (Exception) { return new Type[0]; }
            }

            public void Dispose()
            {
                m_Driver?.Exit();
            }
        }

        /// <summary>Does the lines of standard input in the open dialog, on its thread.</summary>
        sealed class DialogScript
        {
            readonly TextWriter m_Output;
            Form m_Dialog;

            public DialogScript(TextWriter output) { m_Output = output; }

            /// <summary>Does the lines in the open dialog; lines left when it closes go to the next dialog the plug-in opens.</summary>
            public void Run(TextReader input)
            {
                string line = null;
                do
                {
                    Form previous = m_Dialog;
                    while ((m_Dialog = OpenForms().FirstOrDefault(f => f.Visible && !IsMessageBox(f) && f != previous)) == null)
                        Thread.Sleep(50);
                    Thread.Sleep(200);
                    if (line != null)
                        Perform(line);
                    while (Open() && (line = NextLine(input)) != null && line != "quit")
                        Perform(line);
                }
                while (!Open() && line != null && (line = NextLine(input)) != null && line != "quit");
                if (Open())
                    Do(Cancel);
            }

            /// <summary>As the user cancels: the dialog's Cancel button (it takes the focus), else the dialog result.</summary>
            void Cancel()
            {
                if (m_Dialog.CancelButton is Control cancel && cancel.Visible && cancel.Enabled)
                {
                    Reach(cancel);
                    m_Dialog.CancelButton.PerformClick();
                }
                if (Open())
                    m_Dialog.DialogResult = DialogResult.Cancel;
            }

            void Perform(string line)
            {
                if (line.StartsWith("wait "))
                    Thread.Sleep(int.Parse(line.Substring(5)));
                else
                    Do(() => Step(line));
            }

            /// <summary>The next line that is not empty or a comment, printed; null at the end of the input.</summary>
            string NextLine(TextReader input)
            {
                string line;
                while ((line = input.ReadLine()?.Trim()) != null && (line.Length == 0 || line.StartsWith("#")))
                    continue;
                if (line != null)
                    m_Output.WriteLine("> " + line);
                return line;
            }

            /// <summary>The dialog is shown and no step has closed it (Mono marks a closing form).</summary>
            bool Open() => !m_Dialog.IsDisposed && m_Dialog.Visible &&
                !(bool)(typeof(Form).GetField("closing", BindingFlags.NonPublic | BindingFlags.Instance)?.GetValue(m_Dialog) ?? false);

            static Form[] OpenForms()
            {
                try { return Application.OpenForms.Cast<Form>().ToArray(); }
                catch (InvalidOperationException) { return new Form[0]; }
            }

            static bool IsMessageBox(Form form) => form.GetType().Name == "MessageBoxForm";

            /// <summary>Runs the step on the dialog's thread; prints and closes each message box it opens meanwhile.</summary>
            void Do(Action step)
            {
                var done = new ManualResetEvent(false);
                m_Dialog.BeginInvoke(new Action(() =>
                {
                    try { step(); }
                    catch (Exception ex) when (ex is ArgumentException || ex is InvalidOperationException)
                    {
                        m_Output.WriteLine("error: " + ex.Message);
                    }
                    finally { done.Set(); }
                }));
                while (!done.WaitOne(100))
                {
                    Form box = OpenForms().FirstOrDefault(f => IsMessageBox(f) && f.Visible);
                    if (box == null)
                        continue;
                    box.Invoke(new Action(() =>
                    {
                        FieldInfo text = box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                        m_Output.WriteLine("message box \"{0}\": {1}", box.Text, text?.GetValue(box));
                        Button first = Controls(box).OfType<Button>().OrderBy(b => b.Left).FirstOrDefault();
                        if (first != null)
                            first.PerformClick();
                        else
                            box.Close();
                    }));
                }
            }

            void Step(string line)
            {
                string[] words = line.Split(new[] { ' ' }, 2);
                string rest = words.Length > 1 ? words[1].Trim() : "";
                int equals = line.IndexOf('=');
                if (words[0] == "show")
                    Show();
                else if (words[0] == "click")
                {
                    var button = Find(rest) as IButtonControl;
                    if (button == null)
                        throw new ArgumentException(rest + " is not a button.");
                    Reach((Control)button);
                    button.PerformClick();
                    // As on .NET, a click that sets DialogResult and then back to None keeps the dialog
                    // open (Mono starts closing it as soon as the value is set).
                    if (m_Dialog.DialogResult == DialogResult.None)
                        foreach (string flag in new[] { "closing", "close_raised" })
                            typeof(Form).GetField(flag, BindingFlags.NonPublic | BindingFlags.Instance)?.SetValue(m_Dialog, false);
                }
                else if (words[0] == "tab")
                {
                    var page = Find(rest) as TabPage;
                    if (page == null)
                        throw new ArgumentException(rest + " is not a tab page.");
                    ((TabControl)page.Parent).SelectedTab = page;
                }
                else if (words[0] == "focus")
                    Reach(Find(rest));
                else if (words[0] == "F1")
                {
                    // The focused control gets the request first; an unhandled one goes on to its parent.
                    var help = new HelpEventArgs(Cursor.Position);
                    for (Control target = m_Dialog.ActiveControl ?? m_Dialog; target != null && !help.Handled; target = target.Parent)
                        typeof(Control).GetMethod("OnHelpRequested", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(target, new object[] { help });
                }
                else if (words[0] == "key")
                    typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance)
                        .Invoke(m_Dialog, new object[] { new KeyEventArgs((Keys)Enum.Parse(typeof(Keys), rest)) });
                else if (words[0] == "doubleclick")
                {
                    DataGridView grid = Cell(rest, out int row, out string column);
                    typeof(DataGridView).GetMethod("OnCellDoubleClick", BindingFlags.NonPublic | BindingFlags.Instance)
                        .Invoke(grid, new object[] { new DataGridViewCellEventArgs(grid.Columns[column].Index, row) });
                }
                else if (words[0] == "reset")
                    GridItem(rest, out PropertyGrid properties).ResetValue(properties.SelectedObject);
                else if (equals > line.IndexOf('[') && line.IndexOf('[') > 0 && Find(line.Substring(0, line.IndexOf('['))) is PropertyGrid)
                {
                    PropertyDescriptor item = GridItem(line.Substring(0, equals).Trim(), out PropertyGrid properties);
                    if (ReadOnly(item))
                        throw new InvalidOperationException(item.Name + " is read-only.");
                    item.SetValue(properties.SelectedObject, item.Converter.ConvertFromInvariantString(line.Substring(equals + 1).Trim()));
                    properties.Refresh();
                }
                else if (equals > 0 && line.Substring(0, equals).Trim().EndsWith("]"))
                    SetCell(line.Substring(0, equals).Trim(), line.Substring(equals + 1).Trim());
                else if (equals > 0)
                    Set(Find(line.Substring(0, equals).Trim()), line.Substring(equals + 1).Trim());
                else
                    throw new ArgumentException("Unknown step: " + line);
            }

            Control Find(string name)
            {
                Control control = m_Dialog.Controls.Find(name, true).FirstOrDefault();
                if (control == null)
                    throw new ArgumentException("The dialog has no control " + name + ".");
                return control;
            }

            /// <summary>Moves the focus to a control the user can reach: shown and enabled.</summary>
            void Reach(Control control)
            {
                if (!control.Visible)
                    throw new InvalidOperationException(control.Name + " is not shown.");
                if (!control.Enabled)
                    throw new InvalidOperationException(control.Name + " is disabled.");
                Control left = m_Dialog.ActiveControl;
                m_Dialog.ActiveControl = control;
                if (left != null && m_Dialog.ActiveControl != control && !control.Contains(m_Dialog.ActiveControl))
                    throw new InvalidOperationException("The focus stays on " + left.Name + Error(left) + ".");
            }

            /// <summary>The error an error provider of the dialog shows at the control: ": text", or "".</summary>
            string Error(Control control)
            {
                string error = Controls(m_Dialog).Prepend(m_Dialog).SelectMany(c => c.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Instance)
                        .Where(f => f.FieldType == typeof(ErrorProvider)).Select(f => (ErrorProvider)f.GetValue(c)))
                    .Where(p => p != null).Select(p => p.GetError(control)).FirstOrDefault(e => !string.IsNullOrEmpty(e));
                return error == null ? "" : ": " + error;
            }

            void Set(Control control, string text)
            {
                Reach(control);
                if (control is CheckBox check)
                    check.CheckState = bool.Parse(text) ? CheckState.Checked : CheckState.Unchecked; // as a click: both change events
                else if (control is RadioButton radio)
                    radio.Checked = bool.Parse(text);
                else if (control is ComboBox combo)
                {
                    int index = combo.Items.Cast<object>().Select(i => i.ToString()).ToList().FindIndex(i => string.Equals(i, text, StringComparison.OrdinalIgnoreCase));
                    if (index >= 0)
                        combo.SelectedIndex = index;
                    else if (combo.DropDownStyle == ComboBoxStyle.DropDown)
                        combo.Text = text;
                    else
                        throw new ArgumentException(control.Name + " has no item " + text + ".");
                }
                else if (control is NumericUpDown number)
                    number.Text = text;
                else if (control is ListBox list)
                {
                    int index = list.Items.Cast<object>().Select(list.GetItemText).ToList().IndexOf(text);
                    if (index < 0)
                        throw new ArgumentException(control.Name + " has no item " + text + ".");
                    list.SelectedIndex = index;
                }
                else if (control is TextBoxBase box)
                {
                    if (box.ReadOnly)
                        throw new InvalidOperationException(control.Name + " is read-only.");
                    box.Text = text;
                }
                else
                    throw new ArgumentException(control.Name + " takes no input.");
            }

            /// <summary>"grid[row,column]": the grid, row and column name.</summary>
            DataGridView Cell(string cell, out int row, out string column)
            {
                string[] at = cell.Substring(cell.IndexOf('[') + 1).TrimEnd(']').Split(',');
                var grid = Find(cell.Substring(0, cell.IndexOf('['))) as DataGridView;
                if (grid == null || at.Length != 2 || grid.Columns[at[1].Trim()] == null)
                    throw new ArgumentException(cell + " is not a grid cell.");
                row = int.Parse(at[0]);
                column = at[1].Trim();
                return grid;
            }

            /// <summary>A property the grid shows read-only: so marked, or by its ReadOnly attribute.</summary>
            static bool ReadOnly(PropertyDescriptor property) => property.IsReadOnly || property.Attributes.Contains(ReadOnlyAttribute.Yes);

            /// <summary>"propertygrid[property]": the property of the grid's selected object.</summary>
            PropertyDescriptor GridItem(string item, out PropertyGrid properties)
            {
                properties = Find(item.Substring(0, item.IndexOf('['))) as PropertyGrid;
                PropertyDescriptor property = properties == null || properties.SelectedObject == null ? null
                    : TypeDescriptor.GetProperties(properties.SelectedObject)[item.Substring(item.IndexOf('[') + 1).TrimEnd(']')];
                if (property == null)
                    throw new ArgumentException(item + " is not a property in a property grid.");
                Reach(properties);
                return property;
            }

            /// <summary>Edits a cell, "grid[row,column]", as typed: begin edit, the text (or check), end edit.</summary>
            void SetCell(string cell, string text)
            {
                DataGridView grid = Cell(cell, out int row, out string column);
                Reach(grid);
                grid.CurrentCell = grid[column, row];
                if (grid.CurrentCell.OwningColumn.Name != column || grid.CurrentCell.RowIndex != row)
                    throw new InvalidOperationException("The grid keeps the focus in the cell being edited.");
                if (grid.CurrentCell.ReadOnly)
                    throw new InvalidOperationException(cell + " is read-only.");
                grid.BeginEdit(true);
                if (grid.CurrentCell is DataGridViewCheckBoxCell box)
                {
                    box.EditingCellFormattedValue = bool.Parse(text);
                    grid.NotifyCurrentCellDirty(true);
                }
                else
                {
                    grid.EditingControl.Text = text;
                    grid.NotifyCurrentCellDirty(true);
                }
                // As on .NET, the edited cell counts as dirty until the edit is committed (Mono keeps no such state).
                FieldInfo dirty = typeof(DataGridView).GetField("isCurrentCellDirty", BindingFlags.NonPublic | BindingFlags.Instance);
                dirty?.SetValue(grid, true);
                if (!grid.EndEdit())
                    throw new InvalidOperationException("The grid keeps the edit: " + grid.Rows[row].ErrorText);
                dirty?.SetValue(grid, false);
            }

            static System.Collections.Generic.IEnumerable<Control> Controls(Control parent)
            {
                foreach (Control child in parent.Controls)
                {
                    yield return child;
                    foreach (Control grandChild in Controls(child))
                        yield return grandChild;
                }
            }

            void Show()
            {
                m_Output.WriteLine("dialog \"{0}\"", m_Dialog.Text);
                foreach (Control control in Controls(m_Dialog).Where(c => c.Visible && c.Name.Length > 0))
                {
                    string state = (control.Enabled ? "" : " disabled") + (control is TextBoxBase t && t.ReadOnly ? " read-only" : "");
                    if (control is TabControl tabs)
                        m_Output.WriteLine("  {0}: tab {1}", control.Name, tabs.SelectedTab?.Name);
                    else if (control is CheckBox check)
                        m_Output.WriteLine("  {0}: [{1}] {2}{3}", control.Name, check.Checked ? "x" : " ", check.Text, state);
                    else if (control is RadioButton radio)
                        m_Output.WriteLine("  {0}: ({1}) {2}{3}", control.Name, radio.Checked ? "x" : " ", radio.Text, state);
                    else if (control is DataGridView grid)
                        foreach (DataGridViewRow row in grid.Rows)
                            m_Output.WriteLine("  {0}[{1}]: {2}{3}{4}", control.Name, row.Index, string.Join(" | ", row.Cells.Cast<DataGridViewCell>().Select(c => c.FormattedValue)), state,
                                string.IsNullOrEmpty(row.ErrorText) ? "" : " error: " + row.ErrorText);
                    else if (control is ComboBox combo)
                        m_Output.WriteLine("  {0}: \"{1}\" of ({2}){3}", control.Name, combo.SelectedItem ?? combo.Text,
                            string.Join("|", combo.Items.Cast<object>()), state);
                    else if (control is NumericUpDown number)
                        m_Output.WriteLine("  {0}: {1}{2}", control.Name, number.Text, state);
                    else if (control is ListBox list)
                        m_Output.WriteLine("  {0}: \"{1}\" of ({2}){3}", control.Name, list.GetItemText(list.SelectedItem),
                            string.Join("|", list.Items.Cast<object>().Select(list.GetItemText)), state);
                    else if (control is PropertyGrid properties && properties.SelectedObject != null)
                        foreach (PropertyDescriptor property in TypeDescriptor.GetProperties(properties.SelectedObject))
                            m_Output.WriteLine("  {0}[{1}] = {2}{3}", control.Name, property.Name,
                                property.Converter.ConvertToInvariantString(property.GetValue(properties.SelectedObject)), ReadOnly(property) ? " read-only" : "");
                    else if (control is TextBoxBase || control is ButtonBase)
                        m_Output.WriteLine("  {0}: \"{1}\"{2}", control.Name, control.Text, state);
                }
            }
        }
    }
}
