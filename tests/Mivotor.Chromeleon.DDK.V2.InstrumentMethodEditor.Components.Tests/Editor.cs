using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ComponentsExample;
using Mivotor.Chromeleon.Common.Symbols.InMemory;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Hosting;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client.Implementation;

namespace ComponentsTests
{
    /// <summary>The editor as `Host.exe editor ComponentsExample` starts it, driven as the Host's standard input does.</summary>
    public sealed class Editor : IDisposable
    {
        readonly Form m_Window = new Form { Size = new System.Drawing.Size(700, 500) };

        public Editor(EditMode mode = EditMode.Direct)
        {
            string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "symbols", "ComponentsExample.symbols");
            var factory = new SymbolFactory();
            var table = (ISymbolTable)factory.GetSymbol(SymbolFileLoader.Load(file));
            Session = new EditorSession(new ComponentsExamplePlugIn(), "ComponentsExample", table.Child("GC"), table, mode);
            Session.Method.ChromeleonTypes.WrapSymbol = factory.GetSymbol;
            Session.Start();
            m_Window.Show();
        }

        public EditorSession Session { get; }

        /// <summary>Shows page n (1-based) as the Host's `page n` does and lets the grids fill.</summary>
        public Editor Page(int n)
        {
            Page page = Session.Pages[n - 1].Value;
            m_Window.Controls.Clear();
            page.Control.Dock = DockStyle.Fill;
            m_Window.Controls.Add(page.Control);
            Session.Enter(page);
            Idle();
            return this;
        }

        /// <summary>Chooses the ramp page's mode by its text, as the Host's `set m_SelectedGradientComboBox = text` does.</summary>
        public Editor Mode(string text)
        {
            ComboBox mode = Find<ComboBox>("m_SelectedGradientComboBox");
            mode.SelectedIndex = mode.Items.Cast<object>().Select(o => o.ToString()).ToList().IndexOf(text);
            Idle();
            return this;
        }

        /// <summary>What the Host's `ui = text` does on the shown page.</summary>
        public string Ui(string text)
        {
            var driver = (ISymbolBoundControl)Session.CurrentPage.Control.Controls.Find("ui", true).Single();
            driver.EnterText(text);
            Idle();
            return driver.Describe();
        }

        public string Show() => ((ISymbolBoundControl)Session.CurrentPage.Control.Controls.Find("ui", true).Single()).Describe();

        public T Find<T>(string name) where T : Control => (T)Session.CurrentPage.Control.Controls.Find(name, true).Single();

        /// <summary>Presses a button of the shown page, as the Host's `click` does.</summary>
        public void Click(string name)
        {
            Find<Button>(name).PerformClick();
            Idle();
        }

        /// <summary>The steps of one stage as "time path = value" lines.</summary>
        public string[] Steps(SeparationMethodStage stage) =>
            Session.Method.Stages.GetStage(stage)?.TimeSteps.SelectMany(t => t.SymbolSteps.Select(s => t.Time + " " + s)).ToArray() ?? new string[0];

        /// <summary>Lets the grids refill as on the window's idle time (Mono's DoEvents raises no Idle).</summary>
        public static void Idle()
        {
            Application.DoEvents();
            typeof(Application).GetMethod("RaiseIdle", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public)
                .Invoke(null, new object[] { EventArgs.Empty });
            Application.DoEvents();
        }

        public string Method => Session.Method.Describe();

        public void Dispose()
        {
            m_Window.Dispose();
        }
    }
}
