using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Mivotor.Chromeleon.Common.Symbols.InMemory;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Hosting;
using Mivotor.Chromeleon.DDK.V2.Symbols;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client.Implementation;
using Mivotor.Chromeleon.Help;
using Mivotor.DDK.V2.CalreNix.EditorPlugIn;
using Xunit;

namespace CalreNixEditorTests
{
    public class CalreNixEditorTests
    {
        /// <summary>
        /// Driver IDs select which symbols file and page are opened.
        /// </summary>
        const string XL = PlugIn.XLSeriesDriverID, L215 = PlugIn.LiquidHandler215DriverID;

        // The editor as the Host's `editor <DriverID>` starts it, on the symbols file the part ships;
        // the injection cycle is 5 minutes long (wash times up to 4.9 min).
        static EditorSession Open(string id, PageEventContext context = PageEventContext.Wizard, Action<EditMethod> method = null)
        {
            string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "symbols", id + ".symbols");
            var table = (ISymbolTable)new SymbolFactory().GetSymbol(SymbolFileLoader.Load(file));
            // The first device among the table's children is the one edited.
            ISymbol device = table.Children.First(s => s is IDevice);
            var session = new EditorSession(new PlugIn(), id, device, table, EditMode.Method);
            ((MethodStage)session.Method.Stages.GetStage(SeparationMethodStage.InjectionCycle, true)).Duration = MethodTime.FromMinutes(5);
            session.Start();
            method?.Invoke(session.Method);
            session.Enter(Page(session), context);
            return session;
        }

        /// <summary>
        /// Page 0 is the options page.
        /// </summary>
        static Page Page(EditorSession session) => session.Pages[0].Value;

        static T Control<T>(EditorSession session, string name) where T : Control => (T)Page(session).Control.Controls.Find(name, true).Single();

        static ISymbolBoundControl Field(EditorSession session, string path) =>
            EditorSession.BoundControls(Page(session).Control).First(c => c.SymbolPath == path && !(c is Label));

        static bool Enabled(EditorSession session, string path) => ((Control)Field(session, path)).Enabled;

        /// <summary>
        /// Matching on "." plus the path keeps "AirGap" from matching a longer name that only ends
        /// in those letters. The result is null when no step exists, or when there is no initial
        /// stage at all.
        /// </summary>
        static string Initial(EditorSession session, string path) =>
            session.Method.Stages.GetFirstTimeStepOfStage(SeparationMethodStage.Initial, false)?.SymbolSteps.OfType<IPropertyStep>()
                .Where(s => s.Symbol.Path.EndsWith("." + path)).Select(s => s.SymbolValue.BindingValue).FirstOrDefault();

        /// <summary>
        /// Entries read "minutes step", joined by "; ". A missing stage gives an empty string.
        /// </summary>
        static string Steps(EditorSession session, SeparationMethodStage stage) =>
            string.Join("; ", session.Method.Stages.GetStage(stage)?.TimeSteps.SelectMany(t => t.SymbolSteps.Select(s => t.Time.Minutes + " " + s)) ?? Enumerable.Empty<string>());

        /// <summary>
        /// Entering the second page leaves the options page, which writes the wash cycle back into
        /// the method.
        /// </summary>
        static void Leave(EditorSession session) => session.Enter(session.Pages[1].Value, PageEventContext.Wizard);

        /// <summary>
        /// Index 0 writes no wash cycle, 1 a wash before inject, and 2 a wash in the injection
        /// cycle at the wash time. The time text is changed only when one is given.
        /// </summary>
        static void WashCycle(EditorSession session, int index, string time = null)
        {
            Control<ComboBox>(session, "m_ComboBoxWashCycle").SelectedIndex = index;
            if (time != null)
                Control<TextBox>(session, "m_TextBoxWashTime").Text = time;
        }

        /// <summary>Writes the steps of a stored method into the session's method.</summary>
        static void Add(EditMethod method, SeparationMethodStage stage, double minutes, string path, string waitCondition = null)
        {
            ISymbol symbol = method.SymbolTable.Child(path);
            // A waitCondition is written into the first parameter, so the path must name a command
            // step.
            ISymbolStep step = method.CreateStep(symbol, null);
            if (waitCondition != null)
                ((ICommandStep)step).Parameters[0].BindingValue = waitCondition;
            // Steps at the same minute share one time step and keep the order in which they are
            // added.
            method.Stages.GetStage(stage, true).TimeSteps.GetOrCreateTimeStep(MethodTime.FromMinutes(minutes)).SymbolSteps.Add(step);
        }

        // --- one test per job ---

        [Fact]
        public void XLSeriesPage_EditsItsPropertiesIntoTheMethod()
        {
            EditorSession session = Open(XL);
            Assert.IsType<OptionsXLSeries>(Page(session).Control);
            // One page for the wizard and one for the editor view.
            Assert.Equal(new[] { "Wizard: Options", "Editor view Primary: Options" }, session.Pages.Select(p => p.Key));
            Assert.Equal(HelpTopicId.MethodEditorXL215OptionsGeneralOptions, Page(session).TopicId);
            Assert.Empty(session.Warnings);
            Field(session, "AirGap").EnterText("12");
            Field(session, "XSpeed").EnterText("Slow");
            Field(session, "RinseLocation").EnterText("Drain");
            Field(session, "OuterWashVolume").EnterText("2500");
            Assert.Equal("12", Initial(session, "AirGap"));
            Assert.Equal("Slow", Initial(session, "XSpeed"));
            Assert.Equal("Drain", Initial(session, "RinseLocation"));
            Assert.Equal("2500", Initial(session, "OuterWashVolume"));
            Assert.Equal("[0..50 µl]", Control<Label>(session, "m_RangeLabelAirGap").Text);
        }

        [Fact]
        public void LiquidHandler215Page_EditsItsPropertiesIntoTheMethod()
        {
            EditorSession session = Open(L215);
            Assert.IsType<Options215LiquidHandler>(Page(session).Control);
            Assert.Equal(HelpTopicId.Injectors_Options_215, Page(session).TopicId);
            Assert.Empty(session.Warnings);
            Field(session, "SyringeSpeed.Nominal").EnterText("7.5");
            Field(session, "WashVolume").EnterText("3000");
            Field(session, "ZSpeed").EnterText("Fast");
            Assert.Equal("7.5", Initial(session, "SyringeSpeed.Nominal"));
            Assert.Equal("3000", Initial(session, "WashVolume"));
            Assert.Equal("Fast", Initial(session, "ZSpeed"));
        }

        [Fact]
        public void InjectMode_EnablesItsGroups()
        {
            EditorSession session = Open(XL);
            Assert.True(Enabled(session, "SampleFactor"));
            Assert.False(Enabled(session, "PushVolume"));
            Assert.False(Enabled(session, "InjectionFlushVolume"));
            Field(session, "InjectMode").EnterText("PartialLoop");
            Assert.False(Enabled(session, "SampleFactor"));
            // Leaving the sample factor's mode also removes its value from the initial stage.
            Assert.Null(Initial(session, "SampleFactor"));
            Assert.True(Enabled(session, "PushVolume"));
            Field(session, "InjectMode").EnterText("Centered");
            Assert.True(Enabled(session, "InjectionFlushVolume"));
            Assert.False(Enabled(session, "PushVolume"));
            Field(session, "InjectMode").EnterText("TotalLoopOverfill");
            Assert.True(Enabled(session, "SampleFactor"));
            Assert.True(Enabled(session, "PushVolume"));
            Field(session, "InjectMode").EnterText("Custom");
            Assert.False(Enabled(session, "SampleHeight"));
            Assert.False(Control<Panel>(session, "m_PanelInjectParam").Visible);
            Assert.True(Control<Label>(session, "m_LabelCustomModeWarning").Visible);
        }

        [Fact]
        public void SampleFactorBelowIntoLoopFactor_FailsWithItsMessage()
        {
            EditorSession session = Open(L215);
            Field(session, "SampleFactor").EnterText("1.5");
            const string message = "The sample factor must be greater than or equal to the into-loop factor.";
            // The constraint message appears in the field's description and, prefixed with the
            // page name, in validation.
            Assert.Contains("constraint: " + message, Field(session, "SampleFactor").Describe());
            Assert.Equal(new[] { "Options: " + message }, session.Validate(PageEventContext.PressedOk));
            // Equal factors pass, since the rule is greater than or equal.
            Field(session, "IntoLoopFactor").EnterText("1.5");
            Assert.Empty(session.Validate(PageEventContext.PressedOk));
        }

        [Fact]
        public void PageEntry_ParsesTheWashCycle()
        {
            EditorSession session = Open(XL, PageEventContext.Method, m =>
            {
                Add(m, SeparationMethodStage.Preinjection, 0, "XLSampler.Home");
                Add(m, SeparationMethodStage.InjectionCycle, 3.5, "XLSampler.Wash");
                Add(m, SeparationMethodStage.InjectionCycle, 3.5, "XLSampler.NeedleUp");
                Add(m, SeparationMethodStage.InjectionCycle, 3.5, "XLSampler.Home");
            });
            // Wash, NeedleUp and Home at 3.5 minutes in the injection cycle read back as index 2.
            Assert.Equal(2, Control<ComboBox>(session, "m_ComboBoxWashCycle").SelectedIndex);
            // ToString follows the current culture, as the text box does. The range label is
            // normalised to '.' below.
            Assert.Equal(3.5.ToString(), Control<TextBox>(session, "m_TextBoxWashTime").Text);
            Assert.Equal("[0.0..4.9 min]", Control<Label>(session, "m_RangeLabelWashTime").Text.Replace(',', '.'));
            Assert.True(Control<Panel>(session, "m_PanelInjectParam").Visible);
        }

        [Fact]
        public void PageLeave_WritesTheWashCycleBack_AndItReadsBack()
        {
            EditorSession session = Open(XL, PageEventContext.Method);
            WashCycle(session, 2, 2.5.ToString());
            Leave(session);
            // Home stays in preinjection; the wash steps go to the injection cycle at 2.5 minutes.
            Assert.Equal("0 XLSampler.Home", Steps(session, SeparationMethodStage.Preinjection));
            Assert.Equal("2.5 XLSampler.Wash; 2.5 XLSampler.NeedleUp; 2.5 XLSampler.Home", Steps(session, SeparationMethodStage.InjectionCycle));

            session.Enter(Page(session), PageEventContext.Method);
            WashCycle(session, 1);
            Leave(session);
            // A wash before inject writes everything at minute 0 in preinjection and empties the
            // injection cycle.
            Assert.Equal("0 XLSampler.Home; 0 Wait Condition=XLSampler.Ready; 0 XLSampler.Wash; 0 XLSampler.NeedleUp", Steps(session, SeparationMethodStage.Preinjection));
            Assert.Equal("", Steps(session, SeparationMethodStage.InjectionCycle));

            session.Enter(Page(session), PageEventContext.Method);
            Assert.Equal(1, Control<ComboBox>(session, "m_ComboBoxWashCycle").SelectedIndex);
            // A method the page wrote itself reads back without the modified warning.
            Assert.False(Control<Label>(session, "m_LabelModifiedWarning").Visible);
            WashCycle(session, 0);
            Leave(session);
            Assert.Equal("0 XLSampler.Home", Steps(session, SeparationMethodStage.Preinjection));
        }

        [Fact]
        public void WizardFinish_WritesTheChosenWashCycle()
        {
            EditorSession session = Open(L215);
            WashCycle(session, 2, 1.5.ToString());
            session.Finish();
            Assert.Equal("0 LiquidHandler.Home", Steps(session, SeparationMethodStage.Preinjection));
            Assert.Equal("1.5 LiquidHandler.Wash; 1.5 LiquidHandler.NeedleUp; 1.5 LiquidHandler.Home", Steps(session, SeparationMethodStage.InjectionCycle));
        }

        // --- rules and error paths ---

        [Fact]
        public void WashTime_NotANumberOrOutOfRange_FailsTheValidation()
        {
            EditorSession session = Open(XL);
            WashCycle(session, 2, "abc");
            // Non-numeric text fails before the range check.
            Assert.Equal(new[] { "Options: Please enter a number." }, session.Validate(PageEventContext.PressedOk));
            WashCycle(session, 2, 7.ToString());
            // 7 is above the 4.9-minute maximum.
            Assert.Equal(new[] { "Options: The value is out of range." }, session.Validate(PageEventContext.PressedOk));
            WashCycle(session, 2, 4.9.ToString());
            // The upper bound of 4.9 is inclusive.
            Assert.Empty(session.Validate(PageEventContext.PressedOk));
        }

        [Fact]
        public void OutOfRangeWashTime_StillFailsAfterSwitchingTheCycleAwayAndBack()
        {
            foreach (string id in new[] { XL, L215 })
            {
                EditorSession session = Open(id);
                // Switching the cycle away and back keeps the text "7", which must still fail.
                WashCycle(session, 2, 7.ToString());
                WashCycle(session, 1);
                WashCycle(session, 2);
                Assert.Equal(new[] { "Options: The value is out of range." }, session.Validate(PageEventContext.PressedOk));
            }
        }

        [Fact]
        public void StoredWashAfterInject_LeavingThePageUntouched_KeepsTheMethod()
        {
            foreach (string device in new[] { "XLSampler", "LiquidHandler" })
            {
                EditorSession session = Open(device == "XLSampler" ? XL : L215, PageEventContext.Method, m =>
                {
                    Add(m, SeparationMethodStage.Preinjection, 0, device + ".Home");
                    // No Home after NeedleUp, as a pre-wash stores it.
                    Add(m, SeparationMethodStage.InjectionCycle, 3.5, device + ".Wash");
                    Add(m, SeparationMethodStage.InjectionCycle, 3.5, device + ".NeedleUp");
                });
                string stored = Steps(session, SeparationMethodStage.InjectionCycle);
                Leave(session);
                Assert.Equal(stored, Steps(session, SeparationMethodStage.InjectionCycle));
            }
        }

        [Fact]
        public void StoredWashBeforeInject_WithTheClosingWait_IsRead()
        {
            EditorSession session = Open(L215, PageEventContext.Method, m =>
            {
                Add(m, SeparationMethodStage.Preinjection, 0, "LiquidHandler.Home");
                Add(m, SeparationMethodStage.Preinjection, 0, "Wait", "LiquidHandler.Ready");
                Add(m, SeparationMethodStage.Preinjection, 0, "LiquidHandler.Wash");
                Add(m, SeparationMethodStage.Preinjection, 0, "LiquidHandler.NeedleUp");
                // The closing Wait is accepted and the method reads as a wash before inject.
                Add(m, SeparationMethodStage.Preinjection, 0, "Wait", "LiquidHandler.Ready");
            });
            Assert.Equal(1, Control<ComboBox>(session, "m_ComboBoxWashCycle").SelectedIndex);
            Assert.True(Control<TextBox>(session, "m_TextBoxWashVolume").Enabled);
        }

        [Fact]
        public void DeviceCommandInAnotherStage_MarksTheMethodModified()
        {
            // A device command in another stage marks the method modified, and leaving the page
            // must not rewrite that stage.
            EditorSession session = Open(XL, PageEventContext.Method, m => Add(m, SeparationMethodStage.PreWashing, 0, "XLSampler.Wash"));
            Assert.True(Control<Label>(session, "m_LabelModifiedWarning").Visible);
            Assert.False(Control<Panel>(session, "m_PanelInjectParam").Visible);
            Assert.True(Control<Panel>(session, "m_PanelOverInjectMode").Visible);
            WashCycle(session, 2, "1");
            Leave(session);
            Assert.Equal("0 XLSampler.Wash", Steps(session, SeparationMethodStage.PreWashing));
            Assert.Equal("", Steps(session, SeparationMethodStage.InjectionCycle));
        }

        [Fact]
        public void MethodWithoutInjectMode_ShowsItsWarning()
        {
            EditorSession session = Open(L215, PageEventContext.Method, m =>
                m.Stages.GetFirstTimeStepOfStage(SeparationMethodStage.Initial, false).SymbolSteps.First(s => s.Symbol.Name == "InjectMode").Remove());
            Assert.True(Control<Label>(session, "m_LabelNoInjectModeWarning").Visible);
            Assert.False(Control<Panel>(session, "m_PanelInjectParam").Visible);
        }

        [Fact]
        public void CustomMode_WritesNoWashCycleAtWizardFinish()
        {
            EditorSession session = Open(L215);
            // Custom mode writes nothing into preinjection, not even Home.
            Field(session, "InjectMode").EnterText("Custom");
            WashCycle(session, 1);
            session.Finish();
            Assert.Equal("", Steps(session, SeparationMethodStage.Preinjection));
        }
    }
}
