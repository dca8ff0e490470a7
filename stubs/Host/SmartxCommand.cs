// Host command `smartx <DriverID> [symbols-file] [--method=<method-file>]`: the Smart Startup / Smart
// Shutdown wizard of the method editor. Reads the instrument's symbols (default
// bin/symbols/<DriverID>.symbols) and the base method (default: the symbols file with the extension
// .method, if there is one; format at BaseMethod.Load in stubs/Mivotor.Chromeleon.DDK.V2/Hosting/
// SmartXHost.cs), creates the SmartX plug-in carrying that DriverID, calls its Initialize, tells it
// the base method, and shows the settings trees (startup, shutdown, standby) and the programs they
// give in a window. When standard input is redirected it reads lines:
//   tree                         print the three settings trees (each node with its number #n)
//   select #<n> on|off           select / unselect a device or category node
//   set #<n> = <value>           enter a value of a property, parameter or choice node
//   method <Path> = <value>      another base method: this initial value changed (or added)
//   program                      print the startup, shutdown and standby programs
//   quit                         close the window (also at the end of the input)
// On close it prints the settings trees and the three programs.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Mivotor.Chromeleon.Common.Symbols.InMemory;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Hosting;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.SmartX;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client.Implementation;

namespace Host
{
    public static class SmartxCommand
    {
        public static int Run(string[] args)
        {
            string[] plain = args.Where(a => !a.StartsWith("--")).ToArray();
            string methodFile = args.Where(a => a.StartsWith("--method=")).Select(a => a.Substring(9)).LastOrDefault();
            if (plain.Length < 1)
            {
                Console.Error.WriteLine("Usage: Host.exe smartx <DriverID> [symbols-file] [--method=<method-file>]");
                return 2;
            }
            Type type = EditorCommand.FindPlugIn(plain, "IInitSmartXPlugIn", "SmartX", out string id, out string file);
            if (type == null)
                return 1;
            if (methodFile == null && File.Exists(Path.ChangeExtension(file, ".method")))
                methodFile = Path.ChangeExtension(file, ".method");
            using (var factory = new SymbolFactory())
            {
                ISymbolTable table;
                BaseMethod method;
                try
                {
                    table = (ISymbolTable)factory.GetSymbol(SymbolFileLoader.Load(file));
                    method = methodFile == null ? new BaseMethod(table) : BaseMethod.Load(table, methodFile);
                }
                catch (Exception ex) when (ex is FormatException || ex is IOException)
                {
                    Console.Error.WriteLine("Input error: " + ex.Message);
                    return 1;
                }
                ISymbol device = EditorCommand.FindDevice(table, id, file);
                if (device == null)
                    return 1;
                Console.WriteLine("SmartX plug-in {0} for device {1}, base method {2}", type.FullName, device.Path, methodFile ?? "(empty)");
                var session = new SmartXSession((IInitSmartXPlugIn)Activator.CreateInstance(type), id, device, table, method);
                session.Start();
                Application.EnableVisualStyles();
                using (var window = new SmartXWindow(session, id))
                {
                    if (Console.IsInputRedirected)
                        new Thread(() => ReadCommands(window, session)) { IsBackground = true }.Start();
                    Application.Run(window);
                }
                Console.Write(session.DescribeTree());
                Console.Write(Programs(session));
            }
            return 0;
        }

        static string Programs(SmartXSession session) => string.Concat(session.Programs.Select(p => p.Generate().Describe()));

        static void ReadCommands(SmartXWindow window, SmartXSession session)
        {
            window.Shown.WaitOne();
            foreach (string command in EditorCommand.CommandLines())
            {
                window.Invoke((Action)(() =>
                {
                    Console.WriteLine("> " + command);
                    Console.WriteLine(Execute(session, command));
                    window.ShowSession();
                }));
            }
            window.Invoke((Action)window.Close);
        }

        /// <summary>Runs one command line; returns what it prints.</summary>
        public static string Execute(SmartXSession session, string command)
        {
            if (command == "tree")
                return session.DescribeTree();
            if (command == "program")
                return Programs(session);
            if (command.StartsWith("method "))
            {
                try { session.SetBaseMethod(((BaseMethod)session.BaseMethod).WithInitialValue(command.Substring(7))); }
                catch (FormatException ex) { return "Method: " + ex.Message; }
                return "Base method changed: " + command.Substring(7).Trim();
            }
            string[] words = command.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 3 && (words[0] == "select" || words[0] == "set"))
            {
                if (!words[1].StartsWith("#") || !int.TryParse(words[1].Substring(1), out int id) || session.FindNode(id) == null)
                    return "No node '" + words[1] + "' (see: tree).";
                SmartXNode node = session.FindNode(id);
                string error;
                if (words[0] == "select")
                {
                    if (words[2] != "on" && words[2] != "off")
                        return "Use: select #<n> on|off";
                    error = node.Select(words[2] == "on");
                }
                else
                {
                    if (!words[2].StartsWith("="))
                        return "Use: set #<n> = <value>";
                    error = node.Enter(words[2].Substring(1).Trim());
                }
                return error ?? "  #" + node.Id + " " + node.Describe();
            }
            return "Unknown command '" + command + "' (tree | select #<n> on|off | set #<n> = <value> | method <Path> = <value> | program | quit).";
        }
    }

    /// <summary>The wizard window: the settings trees on the left, the programs they give on the right.</summary>
    public class SmartXWindow : Form
    {
        readonly SmartXSession m_Session;
        readonly TreeView m_Tree = new TreeView { Dock = DockStyle.Left, Width = 560 };
        readonly TextBox m_Programs = new TextBox { Dock = DockStyle.Fill, Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, WordWrap = false, Font = new Font(FontFamily.GenericMonospace, 8) };

        public SmartXWindow(SmartXSession session, string driverId)
        {
            m_Session = session;
            Text = "Smart Startup / Shutdown - " + driverId;
            Size = new Size(1260, 760);
            Controls.Add(m_Programs);
            Controls.Add(m_Tree);
            ShowSession();
        }

        /// <summary>Set once the window is on the screen (commands wait for it).</summary>
        public new ManualResetEvent Shown { get; } = new ManualResetEvent(false);

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            Shown.Set();
        }

        public void ShowSession()
        {
            m_Tree.BeginUpdate();
            m_Tree.Nodes.Clear();
            foreach (SmartXProgram program in m_Session.Programs)
            {
                TreeNode root = m_Tree.Nodes.Add(program.Name);
                foreach (SmartXDeviceNode device in program.Settings.Devices)
                    root.Nodes.Add(Node(device));
            }
            m_Tree.ExpandAll();
            m_Tree.EndUpdate();
            m_Programs.Text = string.Concat(m_Session.Programs.Select(p => p.Generate().Describe())).Replace("\n", Environment.NewLine).Replace("\r\r", "\r");
        }

        static TreeNode Node(SmartXNode node)
        {
            var item = new TreeNode("#" + node.Id + " " + node.Describe()) { ForeColor = node.Enabled ? SystemColors.WindowText : SystemColors.GrayText };
            foreach (SmartXNode child in node.Children.OfType<SmartXNode>())
                item.Nodes.Add(Node(child));
            return item;
        }
    }
}
