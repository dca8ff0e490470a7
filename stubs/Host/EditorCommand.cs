// Host command `editor <DriverID> [symbols-file] [--mode=<EditMode>]`: the instrument method editor.
// Reads the device's symbol tree from the symbols file (default bin/symbols/<DriverID>.symbols; format
// at the top of stubs/Mivotor.Chromeleon.Common/SymbolFileLoader.cs), wraps it with part 020's
// SymbolFactory, creates the editor plug-in carrying that DriverID, calls its Initialize, and shows
// its wizard pages and editor views in a window. When standard input is redirected it reads lines:
//   page <n>               show page n of the list (leaves the old page, enters the new one)
//   <SymbolPath> = <text>  type <text> into the control bound to that symbol on the shown page
//   click <ControlName>    click a plain control of the shown page (check box, radio button, button); a button also by its text
//   show                   print every bound control of the shown page (text, enabled, error)
//   grid R,C = <text> | grid select R[-R2] | grid show   drive the page's grid (see EditorGrid.cs)
//   method                 print the method as it stands
//   set <ControlName> = <text>  pick an item of a plain combo box or list box (by text or number), type into an editable combo box or a
//                          plain text box; for a checked list box: the items to check (comma-separated, or none); for a
//                          tab control: the tab to show (by text or number)
//   duration <Stage> <min> give a stage of the method a length in minutes (as the method's other pages would)
//   injector <n>|none      select the n-th injector of the system (or none); prints the pages' state
//   validate [<button>]    validate every page now; a message box a page shows is printed and answered with that button (default OK)
//   answer <button>        the message box the next step shows is printed and answered with that button (e.g. Yes, No)
//   (in a dialog)          a step that opens a dialog (e.g. a calculator) ends when it closes; meanwhile `click`, `set` and `show`
//                          act in the dialog (show: its controls' names and texts), and `close` closes it as its close box does
//   quit                   close the window (also at the end of the input)
// On close it validates the pages, ends the wizard (unless an editor view page was shown: the method
// was then edited, not created) and prints the method's steps. Wizard pages are entered in context
// Wizard (a new method), editor view pages in context Method (the method as it stands).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Mivotor.Chromeleon.Common.Symbols.InMemory;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Hosting;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client.Implementation;

namespace Host
{
    public static class EditorCommand
    {
        public static int Run(string[] args)
        {
            string mode = args.Where(a => a.StartsWith("--mode=")).Select(a => a.Substring(7)).LastOrDefault() ?? "Method";
            string[] plain = args.Where(a => !a.StartsWith("--")).ToArray();
            if (plain.Length < 1 || !Enum.TryParse(mode, true, out EditMode editMode))
            {
                Console.Error.WriteLine("Usage: Host.exe editor <DriverID> [symbols-file] [--mode=" + string.Join("|", Enum.GetNames(typeof(EditMode))) + "]");
                return 2;
            }
            Type type = FindPlugIn(plain, "IInitEditorPlugIn", "editor", out string id, out string file);
            if (type == null)
                return 1;
            SymbolTable coTable;
            try { coTable = SymbolFileLoader.Load(file); }
            catch (FormatException ex)
            {
                Console.Error.WriteLine("Symbols file error: " + ex.Message);
                return 1;
            }
            // A plug-in's user32 calls reach the WinForms windows (stubs/User32).
            User32StandIn.User32Windows.Register();
            using (var factory = new SymbolFactory())
            {
                var table = (ISymbolTable)factory.GetSymbol(coTable);
                // A plug-in for the whole system gets the symbol table itself (the instrument line carries the DriverID).
                ISymbol device = table.GetAttribute("DriverID") == id ? table : FindDevice(table, id, file);
                if (device == null)
                    return 1;
                Console.WriteLine("Editor plug-in {0} for device {1} ({2} mode)", type.FullName, device == table ? table.Name : device.Path, editMode);
                var session = new EditorSession((IInitEditorPlugIn)Activator.CreateInstance(type), id, device, table, editMode);
                session.Method.ChromeleonTypes.WrapSymbol = factory.GetSymbol;
                session.Start();
                foreach (string warning in session.Warnings)
                    Console.WriteLine("Warning: " + warning);
                Application.EnableVisualStyles();
                using (var window = new EditorWindow(session, id))
                {
                    if (Console.IsInputRedirected)
                        new Thread(() => ReadCommands(window, session)) { IsBackground = true }.Start();
                    Application.Run(window);
                }
                foreach (string failure in Answering("OK", () => session.Validate(PageEventContext.PressedOk)))
                    Console.WriteLine("Page not valid: " + failure);
                session.Finish();
                Console.Write(session.Describe());
            }
            return 0;
        }

        /// <summary>The plug-in and symbols file of DriverID plain[0]; null (said why) where one is missing.</summary>
        internal static Type FindPlugIn(string[] plain, string interfaceName, string kind, out string id, out string file)
        {
            id = plain[0];
            file = plain.Length > 1 ? plain[1] : Path.Combine(Program.BinFolder, "symbols", id + ".symbols");
            Type type = Program.FindStartClass(id, interfaceName);
            if (type == null)
                Console.Error.WriteLine("No {0} plug-in with DriverID '{1}' in {2}.", kind, id, Program.BinFolder);
            else if (!File.Exists(file))
                Console.Error.WriteLine("No symbols file '{0}' for DriverID '{1}'.", file, id);
            else
                return type;
            return null;
        }

        /// <summary>The device with the DriverID, else the only one; null (said so) where none.</summary>
        internal static ISymbol FindDevice(ISymbolTable table, string id, string file)
        {
            List<ISymbol> devices = table.Children.Where(s => s is IDevice).ToList();
            ISymbol device = devices.FirstOrDefault(d => d.GetAttribute("DriverID") == id) ?? (devices.Count == 1 ? devices[0] : null);
            if (device == null)
                Console.Error.WriteLine("'{0}' has no device with @DriverID={1}.", file, id);
            return device;
        }

        /// <summary>Input lines up to "quit", trimmed, but blank ones and # comments.</summary>
        internal static IEnumerable<string> CommandLines()
        {
            string line;
            while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
                if (line.Trim().Length > 0 && !line.Trim().StartsWith("#"))
                    yield return line.Trim();
        }

        static void ReadCommands(EditorWindow window, EditorSession session)
        {
            window.Shown.WaitOne();
            var running = new List<ManualResetEvent>();
            foreach (string command in CommandLines())
            {
                WaitForIdle(window);
                string answer = s_Answer;
                s_Answer = null;
                Form dialog = Dialog(window);
                var done = new ManualResetEvent(false);
                window.BeginInvoke((Action)(() =>
                {
                    try { Console.WriteLine(answer == null ? Execute(window, session, command) : Answering(answer, () => Execute(window, session, command))); }
                    finally { done.Set(); }
                }));
                // A step that opens a dialog ends when the dialog closes: meanwhile the next steps act in the dialog.
                while (!done.WaitOne(50) && Dialog(window) == dialog) { }
                running.Add(done);
            }
            WaitForIdle(window);
            // Dialogs left open are closed, and the window only once every step has ended: a dialog's own loop that is still running ignores the window's close.
            foreach (ManualResetEvent step in running)
                while (!step.WaitOne(50))
                    if (Dialog(window) is Form dialog)
                        dialog.Invoke((Action)dialog.Close);
            window.Invoke((Action)window.Close);
        }

        /// <summary>The button that answers the next step's message boxes (`answer`), if any.</summary>
        static string s_Answer;

        /// <summary>The dialog open over the editor window (not a message box), if any.</summary>
        static Form Dialog(EditorWindow window)
        {
            try { return Application.OpenForms.Cast<Form>().LastOrDefault(f => f != window && f.Visible && f.Modal && f.GetType().Name != "MessageBoxForm"); }
            catch (InvalidOperationException) { return null; }
        }

        /// <summary>Waits until the window has handled its pending work (controls refilled on idle), as a user sees it before acting.</summary>
        static void WaitForIdle(EditorWindow window)
        {
            var idle = new ManualResetEvent(false);
            EventHandler handler = null;
            handler = (s, e) => { Application.Idle -= handler; idle.Set(); };
            window.Invoke((Action)(() => Application.Idle += handler));
            idle.WaitOne(2000);
        }

        static string Execute(EditorWindow window, EditorSession session, string command)
        {
            if (command.StartsWith("page "))
            {
                if (!int.TryParse(command.Substring(5), out int n) || n < 1 || n > session.Pages.Count)
                    return "No page '" + command.Substring(5) + "': 1.." + session.Pages.Count + ".";
                window.ShowPage(n - 1);
                return "Page " + n + ": " + session.Pages[n - 1].Key + (session.Pages[n - 1].Value.Visible ? "" : " (hidden)");
            }
            if (command == "method")
                return session.Describe();
            if (command.StartsWith("duration "))
                return SetDuration(session, command.Substring(9).Trim());
            if (command.StartsWith("injector "))
                return SelectInjector(session, command.Substring(9).Trim());
            if (command == "validate" || command.StartsWith("validate "))
            {
                IList<string> failures = Answering(command.Length > 9 ? command.Substring(9).Trim() : "OK", () => session.Validate(PageEventContext.Verify));
                return failures.Count == 0 ? "  All pages valid." : string.Join(Environment.NewLine, failures.Select(f => "  Page not valid: " + f));
            }
            if (command.StartsWith("answer "))
                return "  The next message box is answered with " + (s_Answer = command.Substring(7).Trim()) + ".";
            Form dialog = Dialog(window);
            if (dialog != null)
            {
                if (command == "show")
                    return "  Dialog \"" + dialog.Text + "\"" + string.Concat(Descendants(dialog).Where(c => c.Visible && c.Controls.Count == 0).Select(c => Environment.NewLine + "  " + (c.Name != "" ? c.Name + ": " : "")
                        + (c is ListView list ? string.Join("; ", list.Items.Cast<ListViewItem>().Select(i => string.Join(" ", i.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(t => t.Text)))) : c.Text)));
                if (command.StartsWith("set ") && command.Contains("="))
                    return SetPlain(dialog, dialog.Text, command.Substring(4, command.IndexOf('=') - 4).Trim(), command.Substring(command.IndexOf('=') + 1).Trim());
                if (command.StartsWith("click "))
                    return Click(dialog, dialog.Text, command.Substring(6).Trim());
                if (command == "close")
                {
                    dialog.Close();   // as its close box
                    return "  Dialog \"" + dialog.Text + "\" closed";
                }
                return "In dialog '" + dialog.Text + "': click <control> | set <control> = <text> | show | close.";
            }
            Page page = session.CurrentPage;
            if (page == null)
                return "No page shown (use: page <n>).";
            List<ISymbolBoundControl> controls = EditorSession.BoundControls(page.Control).ToList();
            if (command == "show")
                return string.Join(Environment.NewLine, controls.Select(c => "  " + c.Describe() + (((Control)c).Visible ? "" : " (hidden)")));
            if (command.StartsWith("set ") && command.Contains("="))
                return SetPlain(page.Control, page.Caption, command.Substring(4, command.IndexOf('=') - 4).Trim(), command.Substring(command.IndexOf('=') + 1).Trim());
            if (command.StartsWith("click "))
                return Click(page.Control, page.Caption, command.Substring(6).Trim());
            if (command.StartsWith("grid "))
                return EditorGrid.Execute(page, command.Substring(5).Trim());
            int eq = command.IndexOf('=');
            if (eq < 0)
                return "Unknown command '" + command + "' (page <n> | <SymbolPath> = <text> | click <ControlName> | set <ControlName> = <text> | duration <Stage> <min> | show | method | injector <n>|none | validate [<button>] | answer <button> | grid ... | quit).";
            string path = command.Substring(0, eq).Trim();
            ISymbolBoundControl control = controls.FirstOrDefault(c => string.Equals(c.SymbolPath, path, StringComparison.OrdinalIgnoreCase) && !(c is Label));
            if (control == null)
                return "No control for '" + path + "' on page '" + page.Caption + "'.";
            if (!((Control)control).Enabled)
                return "  " + control.Describe() + "  (the control is disabled: input ignored)";
            control.EnterText(command.Substring(eq + 1).Trim());
            return "  " + control.Describe();
        }

        /// <summary>Clicks a plain control of the page (or dialog) by its Name (Parent.Name where names repeat): toggles a check box, checks a radio button, presses a button.</summary>
        static string Click(Control root, string caption, string name)
        {
            Control target = root;
            foreach (string part in name.Split('.'))
                target = part.Length > 0 ? target?.Controls.Find(part, true).FirstOrDefault() : null;
            // A button made without a Name is found by its text (without the & of its access key).
            target = target ?? Descendants(root).OfType<ButtonBase>().FirstOrDefault(b => string.Equals(b.Text.Replace("&", ""), name, StringComparison.OrdinalIgnoreCase));
            if (target == null)
                return "No control named '" + name + "' on page '" + caption + "'.";
            if (!target.Enabled)
                return "  " + name + " is disabled: click ignored";
            if (target is CheckBox)
                Raise(target, "OnClick");   // as a user's click: the box toggles, then its Click runs
            else if (target is RadioButton radio)
                radio.PerformClick();
            else if (target is Button button)
                button.PerformClick();
            else
                return "'" + name + "' is a " + target.GetType().Name + ", not a check box, radio button or button.";
            string state = target is CheckBox c ? (c.Checked ? "checked" : "unchecked") : target is RadioButton r ? (r.Checked ? "checked" : "unchecked") : "pressed";
            return "  " + name + " '" + target.Text + "': " + state;
        }

        /// <summary>Sets a plain combo box (item text or number) or text box of the page (or dialog) by its Name.</summary>
        static string SetPlain(Control root, string caption, string name, string text)
        {
            Control target = root.Controls.Find(name, true).FirstOrDefault();
            if (target == null)
                return "No control named '" + name + "' on page '" + caption + "'.";
            if (!target.Enabled || !target.Visible)
                return "  " + name + " is disabled or hidden: input ignored";
            if (target is ComboBox combo)
            {
                int index = combo.Items.Cast<object>().Select(i => i.ToString()).ToList().FindIndex(i => string.Equals(i, text, StringComparison.OrdinalIgnoreCase));
                if (index < 0 && combo.DropDownStyle != ComboBoxStyle.DropDownList && !int.TryParse(text, out _))
                {
                    // Typed into an editable combo box and left, as a user would.
                    combo.Text = text;
                    Raise(combo, "OnValidated");
                }
                else
                {
                    if (index < 0 && (!int.TryParse(text, out index) || index < 0 || index >= combo.Items.Count))
                        return "No item '" + text + "' in " + name + ": " + string.Join(", ", combo.Items.Cast<object>()) + ".";
                    combo.SelectedIndex = index;
                    Raise(combo, "OnSelectionChangeCommitted");
                    Leave(combo);
                }
            }
            else if (target is CheckedListBox checks)
            {
                // The named items (comma-separated, or none) end up checked, the others unchecked, as clicks would leave them; then the focus leaves the list.
                target.Focus();
                string[] names = text == "none" ? new string[0] : text.Split(',').Select(t => t.Trim()).ToArray();
                for (int i = 0; i < checks.Items.Count; i++)
                    checks.SetItemChecked(i, names.Contains(checks.GetItemText(checks.Items[i]), StringComparer.OrdinalIgnoreCase));
                Leave(checks);
            }
            else if (target is ListBox list)
            {
                int index = list.Items.Cast<object>().Select(i => i.ToString()).ToList().FindIndex(i => string.Equals(i, text, StringComparison.OrdinalIgnoreCase));
                if (index < 0 && (!int.TryParse(text, out index) || --index < 0 || index >= list.Items.Count))
                    return "No item '" + text + "' in " + name + ": " + string.Join(", ", list.Items.Cast<object>()) + ".";
                target.Focus();
                list.SelectedIndex = index;
                return "  " + name + " = '" + list.SelectedItem + "'";
            }
            else if (target is TabControl tabs)
            {
                int index = tabs.TabPages.Cast<TabPage>().Select(t => t.Text).ToList().FindIndex(t => string.Equals(t, text, StringComparison.OrdinalIgnoreCase));
                if (index < 0 && (!int.TryParse(text, out index) || --index < 0 || index >= tabs.TabCount))
                    return "No tab '" + text + "' in " + name + ": " + string.Join(", ", tabs.TabPages.Cast<TabPage>().Select(t => t.Text)) + ".";
                tabs.SelectedIndex = index;
                return "  " + name + " shows tab '" + tabs.SelectedTab.Text + "'";
            }
            else if (target is TextBox box)
            {
                box.Text = text;
                string refused = Leave(box);
                if (refused != null)
                    return "  " + name + " = '" + box.Text + "'  error: " + refused;
            }
            else
                return "'" + name + "' is a " + target.GetType().Name + ", not a combo box, list box, tab control or text box.";
            // The error a page shows for the control with an ErrorProvider of its own, if any.
            string error = root.GetType().GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public)
                .Where(f => typeof(ErrorProvider).IsAssignableFrom(f.FieldType)).Select(f => ((ErrorProvider)f.GetValue(root))?.GetError(target))
                .FirstOrDefault(e => !string.IsNullOrEmpty(e));
            string shown = target is CheckedListBox ticked ? " checked: " + string.Join(", ", ticked.CheckedItems.Cast<object>().Select(ticked.GetItemText)) : " = '" + target.Text + "'";
            return "  " + name + shown + (error != null ? "  error: " + error : "");
        }

        /// <summary>Raises a control's event the way a user's action does (e.g. OnValidated when the focus leaves it).</summary>
        static void Raise(Control control, string method) =>
            control.GetType().GetMethod(method, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public)
                .Invoke(control, new object[] { EventArgs.Empty });

        /// <summary>
        /// Validates a text box, combo box or list as the focus leaving it does (Validating, then Validated unless cancelled);
        /// returns the message of a PageValidationException a handler throws (the editor shows it), else null.
        /// </summary>
        static string Leave(Control box)
        {
            var flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;
            var leaving = new System.ComponentModel.CancelEventArgs();
            try
            {
                typeof(Control).GetMethod("OnValidating", flags).Invoke(box, new object[] { leaving });
                if (!leaving.Cancel)
                    typeof(Control).GetMethod("OnValidated", flags).Invoke(box, new object[] { EventArgs.Empty });
                return leaving.Cancel ? "input refused" : null;
            }
            catch (System.Reflection.TargetInvocationException ex) when (ex.InnerException is PageValidationException)
            {
                return ex.InnerException.Message;
            }
        }

        /// <summary>Runs an action that may show message boxes: each one is printed and answered with the named button (e.g. OK, Cancel), as a user would.</summary>
        static T Answering<T>(string button, Func<T> action)
        {
            bool done = false;
            var answerer = new Thread(() =>
            {
                while (!Volatile.Read(ref done))
                {
                    Form box = null;
                    try { box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "MessageBoxForm" && f.Visible); }
                    catch (InvalidOperationException) { }
                    if (box == null)
                    {
                        Thread.Sleep(50);
                        continue;
                    }
                    Thread.Sleep(200);
                    box.Invoke((Action)(() =>
                    {
                        object text = box.GetType().GetField("msgbox_text", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)?.GetValue(box);
                        Console.WriteLine("  Message box \"{0}\": {1}  -> {2}", box.Text, text, button);
                        List<Button> buttons = Descendants(box).OfType<Button>().OrderBy(b => b.Left).ToList();
                        Button answer = buttons.FirstOrDefault(b => string.Equals(b.Text.Replace("&", ""), button, StringComparison.OrdinalIgnoreCase)) ?? buttons.FirstOrDefault();
                        if (answer != null)
                            answer.PerformClick();
                        else
                            box.Close();
                    }));
                }
            }) { IsBackground = true };
            answerer.Start();
            try { return action(); }
            finally { Volatile.Write(ref done, true); }
        }

        static IEnumerable<Control> Descendants(Control parent) =>
            parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(Descendants(c)));

        static string SetDuration(EditorSession session, string arguments)
        {
            string[] parts = arguments.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length != 2 || !Enum.TryParse(parts[0], true, out SeparationMethodStage stage)
                || !double.TryParse(parts[1], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double minutes) || minutes < 0)
                return "Usage: duration <Stage> <minutes>, e.g. duration InjectionCycle 5";
            var found = (MethodStage)session.Method.Stages.GetStage(stage, true);
            found.Duration = Mivotor.Chromeleon.DDK.V2.Symbols.MethodTime.FromMinutes(minutes);
            return "  Stage " + stage + ": " + found.Duration.Minutes + " min";
        }

        static string SelectInjector(EditorSession session, string which)
        {
            var injectors = (Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Extensions.IInjectorDeviceCollectionExtensions)session.PlugIn.System.InjectorSubsystem.InjectorDevices;
            int count = session.PlugIn.System.InjectorSubsystem.InjectorDevices.Count;
            int index = -1;
            if (which != "none" && (!int.TryParse(which, out index) || --index < 0 || index >= count))
                return "No injector '" + which + "': 1.." + count + " or none.";
            injectors.SelectedInjectorIndex = index;
            return string.Join(Environment.NewLine, session.Pages.Select(p => "  " + p.Key + (p.Value.Visible ? " (visible)" : " (hidden)")
                + (p.Value.DeviceModel.Component.Enabled ? "" : ", device disabled")));
        }
    }

    /// <summary>The editor window: the page list on the left, the chosen page on the right.</summary>
    public class EditorWindow : Form
    {
        readonly EditorSession m_Session;
        readonly ListBox m_List = new ListBox { Dock = DockStyle.Left, Width = 260, IntegralHeight = false };
        readonly Panel m_Host = new Panel { Dock = DockStyle.Fill, AutoScroll = true };
        readonly Label m_Status = new Label { Dock = DockStyle.Bottom, Height = 22, TextAlign = System.Drawing.ContentAlignment.MiddleLeft };

        public EditorWindow(EditorSession session, string driverId)
        {
            m_Session = session;
            Text = "Instrument method editor - " + driverId + " (" + session.Method.Mode + " mode)";
            Size = new System.Drawing.Size(940, 420);
            foreach (var page in session.Pages)
                m_List.Items.Add(page.Key + (page.Value.Visible ? "" : " (hidden)"));
            m_List.SelectedIndexChanged += (s, e) => ShowPage(m_List.SelectedIndex);
            Controls.Add(m_Host);
            Controls.Add(m_List);
            Controls.Add(m_Status);
            Load += (s, e) => { if (m_List.Items.Count > 0) m_List.SelectedIndex = 0; };
            base.Shown += (s, e) => Shown.Set();
            // The pages belong to the session, not to the window: the shown one is taken off before the window is disposed, so on close it is validated whole, as the others.
            // A control of the shown page that refuses to be left does not keep the window open: the pages' checks are printed after it closes.
            FormClosing += (s, e) => { m_Host.Controls.Clear(); e.Cancel = false; };
        }

        public new ManualResetEvent Shown { get; } = new ManualResetEvent(false);

        public void ShowPage(int index)
        {
            if (index < 0)
                return;
            if (m_List.SelectedIndex != index)
            {
                m_List.SelectedIndex = index;
                return;
            }
            Page page = m_Session.Pages[index].Value;
            m_Host.Controls.Clear();
            page.Control.Location = new System.Drawing.Point(8, 8);
            m_Host.Controls.Add(page.Control);
            // A wizard page works on a new method; an editor view page on the method as it stands.
            m_Session.Enter(page, m_Session.Pages[index].Key.StartsWith("Wizard") ? PageEventContext.Wizard : PageEventContext.Method);
            m_Status.Text = " " + page.Caption + (page.TopicId != 0 ? "   Help topic: " + page.TopicId : "") + (page.Description != null ? "   " + page.Description : "");
        }
    }
}
