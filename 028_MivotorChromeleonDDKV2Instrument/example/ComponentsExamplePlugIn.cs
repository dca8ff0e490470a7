// Example of part 028 (the method editor's component library): an editor plug-in for the GC of
// ComponentsExample.symbols whose pages are made of the part's grids and controllers, so the Host's
// `editor ComponentsExample` starts every job the way a device plug-in does.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Mivotor.Chromeleon.DDK.V2.Driver;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.Grid;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents.GcComponents;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents.Grid;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents.Grid.PeakDetectionGrid;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents.PumpComponents;
using Mivotor.Chromeleon.DDK.V2.Symbols;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;

namespace ComponentsExample
{
    /// <summary>
    /// The ID the Host's editor command uses to find this plug-in.
    /// </summary>
    [DriverID("ComponentsExample")]
    public class ComponentsExamplePlugIn : IInitEditorPlugIn
    {
        public void Initialize(IEditorPlugIn plugIn)
        {
            // The plug-in's symbol must be a device, or the cast throws.
            var gc = (IDevice)plugIn.Symbol;
            IDeviceModel model = plugIn.DeviceModels.Add(gc, DeviceIcon.Generic);
            // The GC's method template: the run stops at 20 min, then the post-run stage follows.
            IEditMethod method = model.Component.EditMethod;
            method.Stages.GetStage(SeparationMethodStage.StopRun, true).Time = MethodTime.FromMinutes(20);
            method.Stages.GetStage(SeparationMethodStage.PostRun, true).Time = MethodTime.FromMinutes(20);
            // ... and sets the inlet's split ratio (the method page edits it as an expression).
            method.CreateStepLink(gc.Child("SplitRatio"), model.Component, SeparationMethodStage.InitDataSourceV1).PropertySymbolValue.BindingValue = "10";
            // ... and the carrier gas (Helium; the options page edits it).
            method.CreateStepLink(gc.Child("CarrierGas"), model.Component, SeparationMethodStage.InitDataSourceV1).PropertySymbolValue.BindingValue = "Helium";
            // Making the GC the injector is what gives the method the Inject step that MethodPage
            // looks up.
            IInjectorDevice injector = plugIn.System.InjectorSubsystem.InjectorDevices.Add(gc);
            new InjectCommandHandler(injector, model.Component, "Volume=1.0");

            IDetector detector = new BasicDetectorComponent(model, true).Detector;
            foreach (ISymbol channel in gc.ChildrenOfType(SymbolType.Channel))
                detector.Channels.Add(channel).InitiallyActivated = channel.Name == "FID";
            IEditorDeviceView view = model.EditorDeviceViews.Add(EditorViewOrder.Primary);
            // The first entry must stay the pump gradient page, because its visibility is later
            // set through pages[0].
            var pages = new List<IPage>
            {
                model.CreatePage(new PumpPage(), "Pump gradient", gc),
                model.CreatePage(WithDriver(new GcOvenPage(gc)), "Oven", gc),
                model.CreatePage(new MethodPage(gc), "Method", gc),
                model.CreatePage(new RunTimeRangePage(), "Run time ranges", gc),
                model.CreatePage(new PeakDetectionPage(gc), "Peak detection", gc),
                model.CreatePage(new TimeTablePage(gc), "Time table", gc),
                model.CreatePage(new ChannelPage(detector), "Channels", gc),
                model.CreatePage(WithDriver(new UserControl { Controls = { new GcTimedEventsPage(gc, new List<string> { "Valve", "SplitRatio" }) { Dock = DockStyle.Fill } } }), "Timed events", gc),
                model.CreatePage(new OptionsPage(gc), "Options", gc),
            };
            // A general page per pump, titled by the pump's part where pumps run in tandem or as an inverse gradient;
            // the gradient page is for a pump on its own.
            var solution = new PumpSystemSolutionSupport(plugIn);
            // Pump pages come after the fixed pages, in the order the pump system solution gives
            // the pumps.
            foreach (IDevice pump in solution.AdjustFlowUnitDeviceOrder(plugIn.System.PumpSubsystem.Pumps.Select(p => p.DeviceSymbol).ToList()))
            {
                var general = new PumpGeneralPage(pump);
                pages.Add(model.CreatePage(general, "Pump " + pump.Name, pump));
                // pages.Last() is the page just added. The eluent names are passed as a function,
                // so they are read when needed rather than now.
                new PumpGeneralPageSystemSolutionSupport(solution, pages.Last(), () => general.EluentNames);
            }
            // pages[0] is the PumpPage; the solution decides whether a single-pump gradient page
            // is shown.
            pages[0].Visible = solution.ShowGradientPage();
            // Every page goes both into the wizard and into the primary view, in the same order.
            foreach (IPage page in pages)
            {
                model.WizardPages.Add(page, WizardPageOrder.Primary);
                view.Pages.Add(page);
            }
        }

        static Control WithDriver(Control page)
        {
            page.Controls.Add(new PageDriver());
            return page;
        }
    }

    /// <summary>The pump's gradient table and the equilibration stage button.</summary>
    public class PumpPage : UserControl, IInitPage
    {
        readonly PumpGradientGridControl m_Grid = new PumpGradientGridControl { Name = "PumpGrid", Location = new Point(0, 30), Size = new Size(620, 300) };
        readonly Button m_EqStage = new Button { Name = "EqStage", Location = new Point(0, 0), Size = new Size(140, 24) };
        /// <summary>
        /// Insert and Delete start disabled and follow the grid's CanInsertRow and CanDeleteRows
        /// from then on.
        /// </summary>
        readonly Button m_Insert = new Button { Name = "InsertRow", Text = "Insert row", Location = new Point(150, 0), Size = new Size(100, 24), Enabled = false };
        readonly Button m_Delete = new Button { Name = "DeleteRows", Text = "Delete rows", Location = new Point(260, 0), Size = new Size(100, 24), Enabled = false };

        public PumpPage()
        {
            Size = new Size(640, 340);
            // A new separation method starts with the default gradient (equilibration, gradient, isocratic).
            m_Grid.CreateDefaultGradient = true;
            m_Insert.Click += (s, e) => m_Grid.InsertRow();
            m_Delete.Click += (s, e) => m_Grid.DeleteRows();
            m_Grid.CanInsertRowChanged += (s, e) => m_Insert.Enabled = m_Grid.CanInsertRow;
            m_Grid.CanDeleteRowsChanged += (s, e) => m_Delete.Enabled = m_Grid.CanDeleteRows;
            Controls.Add(m_Insert);
            Controls.Add(m_Delete);
            Controls.Add(m_EqStage);
            Controls.Add(m_Grid);
            Controls.Add(new PageDriver());
        }

        public void Initialize(IPage page, IEditMethod editMethod)
        {
            // Only the first pump drives the gradient grid; without a pump the grid is left
            // uninitialised.
            IPumpDescription pump = page.Component.SystemComponent.PumpSubsystem.Pumps.FirstOrDefault();
            if (pump != null)
                m_Grid.Init(page.Component, pump);
            var eqStage = new EqStageController(page.Component, m_EqStage);
            // The grid is redrawn whenever the equilibration stage button changes the stage.
            eqStage.EqStageChanged += (s, e) => m_Grid.UpdateGrid();
            eqStage.Update();
        }
    }

    /// <summary>Run time, an Autozero command at the start, the split ratio as an expression.</summary>
    public class MethodPage : UserControl, IInitPage
    {
        readonly IDevice m_Device;
        readonly TextBox m_RunTime = new TextBox { Name = "RunTime", Location = new Point(120, 5), Size = new Size(80, 20) };
        readonly Label m_RunTimeRange = new Label { Name = "RunTimeRange", Location = new Point(210, 8), AutoSize = true };
        readonly CheckBox m_Autozero = new CheckBox { Name = "Autozero", Text = "Autozero at start", Location = new Point(5, 35), AutoSize = true };
        readonly TextBox m_SplitRatio = new TextBox { Name = "SplitRatio", Location = new Point(120, 65), Size = new Size(80, 20) };
        readonly Button m_EditInject = new Button { Name = "EditInject", Text = "Inject parameters", Location = new Point(5, 95), Size = new Size(130, 24) };
        readonly CommandStepPropertyGrid m_InjectParameters = new CommandStepPropertyGrid { Name = "InjectParameters", Location = new Point(5, 125), Size = new Size(320, 180) };
        readonly Button m_InjectForm = new Button { Name = "InjectForm", Text = "Inject parameter form", Location = new Point(145, 95), Size = new Size(150, 24) };
        /// <summary>
        /// Set in Initialize; InjectStep reads it, so the two buttons rely on Initialize having
        /// run.
        /// </summary>
        IEditMethod m_Method;

        public MethodPage(IDevice device)
        {
            m_Device = device;
            Size = new Size(640, 340);
            Controls.Add(new Label { Text = "Run time:", Location = new Point(5, 8), AutoSize = true });
            Controls.Add(m_RunTime);
            Controls.Add(m_RunTimeRange);
            Controls.Add(m_Autozero);
            Controls.Add(new Label { Text = "Split ratio:", Location = new Point(5, 68), AutoSize = true });
            Controls.Add(m_SplitRatio);
            Controls.Add(m_EditInject);
            Controls.Add(m_InjectParameters);
            Controls.Add(m_InjectForm);
            Controls.Add(new PageDriver());
            // Shows the parameters of the method's Inject step (there is one while the GC is the selected injector).
            m_EditInject.Click += (s, e) =>
            {
                if (InjectStep != null)
                    m_InjectParameters.Parameters = InjectStep.Parameters;
            };
            // ... or in the parameter pop-up, over the page (where the Host's steps reach it) until it is closed.
            m_InjectForm.Click += (s, e) =>
            {
                if (InjectStep == null)
                    return;
                // TopLevel must be false for a Form to be added to a control's Controls. Each
                // click adds another form.
                var form = new CommandStepParameterForm { TopLevel = false, CommandStep = InjectStep, Location = new Point(330, 95) };
                Controls.Add(form);
                form.BringToFront();
                form.Show();
            };
        }

        /// <summary>
        /// Looked up afresh on every use: the first command step named "Inject" in any time step,
        /// or null when there is none.
        /// </summary>
        ICommandStep InjectStep => m_Method.Stages.GetAllTimeSteps().SelectMany(t => t.SymbolSteps).OfType<ICommandStep>().FirstOrDefault(c => c.Symbol.Name == "Inject");

        public void Initialize(IPage page, IEditMethod editMethod)
        {
            m_Method = editMethod;
            new MethodRuntimeController(page.Component, m_RunTime, m_RunTimeRange);
            new CommandStepController(page.Component, m_Autozero, m_Device.Child("Autozero") as ICommand);
            new PropertyValueExpressionController(page.Component, m_SplitRatio, m_Device.Child("SplitRatio"));
        }
    }

    /// <summary>A list of run time ranges (start / end).</summary>
    public class RunTimeRangePage : UserControl, IInitPage
    {
        readonly RunTimeRangeGridControl m_Ranges = new RunTimeRangeGridControl { Name = "Ranges", Location = new Point(0, 0), Size = new Size(500, 250) };

        public RunTimeRangePage()
        {
            Size = new Size(640, 340);
            Controls.Add(m_Ranges);
            Controls.Add(new PageDriver());
        }

        public void Initialize(IPage page, IEditMethod editMethod) => m_Ranges.Initialize(page.Component);
    }

    /// <summary>Peak detection settings per detection channel.</summary>
    public class PeakDetectionPage : UserControl, IInitPage, IFractionCollectionLogic
    {
        readonly IDevice m_Device;
        readonly PeakDetectionGrid m_Grid = new PeakDetectionGrid { Name = "PeakGrid", Location = new Point(0, 0), Size = new Size(600, 200) };

        public PeakDetectionPage(IDevice device)
        {
            m_Device = device;
            Size = new Size(640, 340);
            Controls.Add(m_Grid);
            Controls.Add(new PageDriver());
        }

        /// <summary>
        /// The grid shows the two listed properties for each detection channel, and this page
        /// answers its fraction collection questions.
        /// </summary>
        public void Initialize(IPage page, IEditMethod editMethod) =>
            m_Grid.Init(page.Component, m_Device, this, new List<PeakDetectionGridRowInfo>
            {
                new PeakDetectionGridRowInfo("PeakWidth", "Peak width", false),
                new PeakDetectionGridRowInfo("Threshold", "Threshold", false),
            }, false);

        /// <summary>
        /// Detection channels are the device's Channel children, named by their symbol names.
        /// </summary>
        public IList<ISymbol> GetDetectionChannelSymbols() => m_Device.ChildrenOfType(Mivotor.Chromeleon.DDK.V2.Symbols.SymbolType.Channel).ToList();
        public string ChannelName(ISymbol detectionChannelSymbol) => detectionChannelSymbol.Name;
        public IList<string> GetAvailableChannels() => GetDetectionChannelSymbols().Select(s => s.Name).ToList();
        /// <summary>
        /// Offsets are in time, zero for every channel, with no volume offset.
        /// </summary>
        public OffsetMode EvaluateOffsetMode() => OffsetMode.Time;
        public double? CalculateOffsetTime(ISymbol detectionChannelSymbol) => 0;
        public double? CalculateOffsetVolume(ISymbol detectionChannelSymbol) => null;
    }

    /// <summary>A time table of the valve and the split ratio, with add / insert / remove / sort buttons (as a valve plug-in has).</summary>
    public class TimeTablePage : UserControl, IInitPage
    {
        readonly IDevice m_Device;
        readonly TimeGridControl m_Table = new TimeGridControl { Name = "TimeTable", Location = new Point(0, 30), Size = new Size(600, 250) };
        readonly Button m_Add = new Button { Name = "Add", Text = "Add", Location = new Point(0, 0) };
        readonly Button m_Insert = new Button { Name = "Insert", Text = "Insert", Location = new Point(80, 0) };
        readonly Button m_Remove = new Button { Name = "Remove", Text = "Remove", Location = new Point(160, 0) };
        readonly Button m_Sort = new Button { Name = "Sort", Text = "Sort", Location = new Point(240, 0) };

        public TimeTablePage(IDevice device)
        {
            m_Device = device;
            Size = new Size(640, 340);
            Controls.AddRange(new Control[] { m_Add, m_Insert, m_Remove, m_Sort, m_Table, new PageDriver() });
            m_Add.Click += (s, e) => m_Table.AddRow();
            m_Insert.Click += (s, e) => m_Table.InsertRowAtSelection();
            m_Remove.Click += (s, e) => m_Table.RemoveSelectedRows();
            m_Sort.Click += (s, e) => m_Table.Sort();
            // Button states are recomputed on every selection or error change.
            m_Table.SelectionChanged += (s, e) => UpdateButtons();
            m_Table.HasErrorChanged += (s, e) => UpdateButtons();
        }

        public void Initialize(IPage page, IEditMethod editMethod)
        {
            m_Table.Init(page.Component, new[]
            {
                new TimeGridColumnInfo { Property = m_Device.Child("Valve"), DisplayName = "Valve" },
                new TimeGridColumnInfo { Property = m_Device.Child("SplitRatio"), DisplayName = "Split ratio" },
            });
            // Called once after Init so the buttons match the initial table.
            UpdateButtons();
        }

        void UpdateButtons()
        {
            m_Remove.Enabled = m_Table.CanRemoveSelectedRows;
            m_Insert.Enabled = m_Table.CanInsertRowAtSelection;
            // Add and Sort are only enabled while the table's data is valid.
            m_Add.Enabled = m_Sort.Enabled = m_Table.DataValid;
        }
    }

    /// <summary>The detector's channels: activation, acquisition times, range and peak width per channel.</summary>
    public class ChannelPage : UserControl, IInitPage
    {
        readonly IDetector m_Detector;
        readonly ChannelGridControl m_Channels = new ChannelGridControl { Name = "Channels", Location = new Point(0, 0), Size = new Size(620, 200) };
        readonly Label m_LastChange = new Label { Name = "LastChange", Location = new Point(0, 210), AutoSize = true };

        public ChannelPage(IDetector detector)
        {
            m_Detector = detector;
            Size = new Size(640, 340);
            Controls.AddRange(new Control[] { m_Channels, m_LastChange, new PageDriver() });
        }

        public void Initialize(IPage page, IEditMethod editMethod)
        {
            m_Channels.Init(page.Component, m_Detector.Channels.ToList(), new List<ChannelGridColumnInfo>
            {
                new ChannelGridColumnInfo("Range", "Range", false),
                new ChannelGridColumnInfo("PeakWidth", "Peak width"),
            });
            // Adds the acquisition time columns to the channel grid.
            m_Channels.AcquisitionTimesVisible = true;
            // Reads the PeakWidth of row 0. When that row has no value, the label ends after the
            // colon.
            m_Channels.CellValueChanged += (s, e) => m_LastChange.Text = "Peak width of FID: " + m_Channels.GetSymbolValue("PeakWidth", 0)?.BindingValue;
        }
    }
}
