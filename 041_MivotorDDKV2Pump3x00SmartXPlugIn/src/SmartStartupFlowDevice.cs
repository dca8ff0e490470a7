/*
 * Sets up a pump's flow entries in the startup settings tree and the purge tasks that go with
 * them. The constructor registers the device under the flow category and builds a
 * PumpFlowDeviceComponent. That component gets final, purge and zero flow defaults, picked from
 * whether the pump is a micropump or linked to an EG. It also gets purge-task factories chosen by
 * driver ID, handed over as delegates rather than called here. The two Vanquish factories assign
 * m_PumpPurgeCategory and m_SolventSettings, and the lambdas they build call Enabler, which reads
 * that category. Dual gradient pumps also get a selection handler, and one driver ID gets a
 * pressure slope delay task.
 */
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.SmartX;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.SmartX.Components;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.SmartX.StartupComponents;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.SmartX.Tasks;
using Mivotor.Chromeleon.DDK.V2.Symbols;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using Mivotor.DDK.V2.Pump3x00.SmartXPlugIn.Properties;
using System.Collections.Generic;


namespace Mivotor.DDK.V2.Pump3x00.SmartXPlugIn
{
    internal class SmartStartupFlowDevice
    {
        /// <summary>
        /// Candidate defaults; GetDefaultFinalFlow, GetPurgeFlow and GetZeroFlow each return one of
        /// these depending on the micropump and EG flags.
        /// </summary>
        private const double DefaultFinalFlowAnalyticalPump = 1.0;
        private const double DefaultFinalFlowMicroPump = 0.25;
        private const double DefaultPurgeFlowMicroPump = 1.0;
        private const double DefaultPurgeFlowAnalyticalPump = 5.0;
        private const double DefaultPurgeFlowEGPump = 2.0;
        private const double DefaultPurgeZeroFlow = 0.0;
        private const double DefaultPurgeZeroFlowEG = 0.1;

        /// <summary>
        /// Both flags are computed once in the constructor, before any of the default getters run.
        /// </summary>
        private readonly bool m_IsMicroPump;
        private readonly bool m_IsLinkedToEG;
        /// <summary>
        /// Set in the constructor from GetZeroFlow and later passed into PumpManualPurgeComponent
        /// by the UltiMate factory.
        /// </summary>
        private double DefaultZeroFlow;
        /// <summary>
        /// Overwritten each time a Vanquish factory runs, so it refers to the most recently created
        /// stage delay.
        /// </summary>
        private StageDelayTask m_stageDelayTask;
        /// <summary>
        /// Assigned only by the Vanquish factories and read by Enabler.
        /// </summary>
        private ISmartXCategoryNode m_PumpPurgeCategory;
        private PurgeSolventSettings m_SolventSettings;

        private ISmartStartup SmartX { get; set; }
        /// <summary>
        /// The initializer is replaced in the constructor by the result of GetPurgeFlow, so an
        /// EG-linked or micro pump ends up with a different value.
        /// </summary>
        private double DefaultPurgeFlow = DefaultPurgeFlowAnalyticalPump;
        private ISymbol DeviceSymbol { get; set; }


        /// <summary>
        /// Order matters here: DeviceNode must be registered before the component is constructed,
        /// because the component receives it. The factories and defaults are assigned to the
        /// component before CreateComponents is called.
        /// </summary>
        public SmartStartupFlowDevice(ISmartXPlugIn plugIn, ISymbol symbol)
        {
            DeviceSymbol = symbol;
            SmartX = plugIn.SmartStartup;
            m_IsMicroPump = PlugInCommon.IsMicropump(plugIn, symbol);
            m_IsLinkedToEG = PlugInCommon.GetLinkedEG(plugIn, symbol) != null; // method has link to EG

            DeviceNode = SmartX.Settings.RegisterDevice(DeviceCategory.Flow, symbol);

            PumpFlowDeviceComponent component = new PumpFlowDeviceComponent(plugIn.SmartStartup, symbol, DeviceNode);

            // IsUltiMate is the negation of IsVanquish, so exactly one of these two branches runs
            // for any driver ID. Any ID outside the three Vanquish ones, including an unknown one,
            // takes this branch, which sets no ManualPurgeTasks.
            if (IsUltiMate(plugIn.DriverID))
            {
                component.GetAutoPurgeSamplers = PumpAutoPurgeComponentUltiMate.GetAutoPurgeSamplers;
                component.IsAutoPurgeSamplerPredicate = PlugInCommon.IsAutoPurgeSamplerUltiMate;
                component.AutoPurgeTasks = CreatePurgeComponentsUltiMate;
            }

            if (IsVanquish(plugIn.DriverID))
            {
                component.GetAutoPurgeSamplers = PumpAutoPurgeComponentVanquish.GetAutoPurgeSamplers;
                component.IsAutoPurgeSamplerPredicate = PlugInCommon.IsAutoPurgeSamplerVanquish;
                component.AutoPurgeTasks = CreateAutoPurgeComponentsVanquish;
                component.ManualPurgeTasks = CreateManualPurgeComponentsVanquish;
            }

            component.DefaultFinalFlow = GetDefaultFinalFlow();
            // The chained assignment stores the value both on the component and in the field that
            // the UltiMate factory reads later.
            component.DefaultPurgeFlow = DefaultPurgeFlow = GetPurgeFlow();
            component.DefaultZeroFlow = DefaultZeroFlow = GetZeroFlow();

            component.CreateComponents();

            // Subscribing the DEVICE OnUpdate event to keep device selected if any of the flow category is selected.
            if (PlugInCommon.IsDualGradientPump(plugIn.Symbol))
            {
                // The dual gradient check is made on plugIn.Symbol, not on the device symbol
                // passed to the constructor.
                DeviceNode.OnUpdateSelected += DeviceNode_OnUpdateSelected;
            }

            if (plugIn.DriverID == "Mivotor.PumpISO3100BM")
            {
                // Only this one exact driver ID gets the pressure slope delay step.
                CreatePressureSlopeEqComponent(component);
            }
        }

        /// <summary>
        /// True for every driver ID that IsVanquish rejects, so it is not a positive match on
        /// UltiMate IDs.
        /// </summary>
        private bool IsUltiMate(string driverID)
        {
            return !IsVanquish(driverID);
        }

        /// <summary>
        /// Exact, case-sensitive comparison against three IDs; any other spelling falls through to
        /// the UltiMate path.
        /// </summary>
        private bool IsVanquish(string driverID)
        {
            return driverID == "Brimerel.Vanquish.QuaternaryPump" ||
                driverID == "Brimerel.Vanquish.DualPump" ||
                driverID == "Brimerel.Vanquish.IsocraticPump";
        }

        /// <summary>
        /// Recomputes the device's default selection from whether the base method actually uses
        /// this flow device. For example, with no flow step for this pump, the node's default
        /// becomes unselected. The event is then marked handled.
        /// </summary>
        private void DeviceNode_OnUpdateSelected(object sender, SmartXUpdateValueArgs e)
        {
            var hasFlowStep = PlugInCommon.IsFlowDeviceUsed(DeviceSymbol, SmartX.PlugIn.BaseMethod);

            DeviceNode.UpdateDefaultSelected(hasFlowStep);

            // Handling event
            e.Handled = true;
        }

        /// <summary>
        /// Assigned once in the constructor and read by the handler, the factories and Enabler.
        /// </summary>
        internal ISmartXDeviceNode DeviceNode { get; private set; }

        /// <summary>
        /// Adds the task only when a pressure channel exists and PressureSlopeDelayTask accepts it;
        /// otherwise nothing is added. Its scope is Method only.
        /// </summary>
        private void CreatePressureSlopeEqComponent(PumpFlowDeviceComponent component)
        {
            if (component.PressureChannel != null && PressureSlopeDelayTask.CanUseTask(component.PressureChannel))
            {
                var pressureSlopeDelayTask = new PressureSlopeDelayTask(DeviceNode, component.PressureChannel);

                SmartX.Tasks.Add(pressureSlopeDelayTask, DeviceCategory.Flow, StartupScope.Method);
            }
        }

        /// <summary>
        /// EG link is checked first, so a micropump linked to an EG gets 2.0, not 1.0.
        /// </summary>
        private double GetPurgeFlow()
        {
            if (m_IsLinkedToEG)
                return DefaultPurgeFlowEGPump;

            if (m_IsMicroPump)
                return DefaultPurgeFlowMicroPump;

            return DefaultPurgeFlowAnalyticalPump;
        }

        /// <summary>
        /// Gives 0.1 for an EG-linked pump and 0.0 otherwise; the micropump flag plays no part.
        /// </summary>
        private double GetZeroFlow()
        {
            if (m_IsLinkedToEG)
                return DefaultPurgeZeroFlowEG;

            return DefaultPurgeZeroFlow;
        }

        /// <summary>
        /// Depends only on the micropump flag; an EG link does not change the final flow.
        /// </summary>
        private double GetDefaultFinalFlow()
        {
            if (m_IsMicroPump)
                return DefaultFinalFlowMicroPump;

            return DefaultFinalFlowAnalyticalPump;
        }

        /// <summary>
        /// Returns an empty list. Its work is building two child categories, manual screw purge and
        /// sampler purge, under the purge category, and attaching a component to each. It then
        /// makes the two a single-selection pair and, if a pre-purge composition task was given,
        /// rebinds its enable check to these categories.
        /// </summary>
        private List<ISmartStartupTask> CreatePurgeComponentsUltiMate(ISmartXCategoryNode pumpPurgeCategory, ISmartStartup startup, IList<IDevice> availableSamplers,
            PrePurgeSolventCompositionTask prePurgeSolventCompositionTask, PurgeSolventSettings purgeSolventSettings, PumpSolventState solventState)
        {
            List<ISmartStartupTask> tasks = new List<ISmartStartupTask>();

            // PurgePumpManual
            ISmartXCategoryNode manualPurgeCategory = startup.Settings.CreateCategoryNode(DeviceSymbol, "PurgePumpManual",
                    Resources.StartupSettingsPurgeViaValveScrew, Resources.StartupSettingsPurgeViaValveScrewHelpText);
            manualPurgeCategory.IsAdvancedSetting = false;
            pumpPurgeCategory.Children.Add(manualPurgeCategory);
            // Receives the purge and zero flow defaults that the constructor stored in the fields.
            new PumpManualPurgeComponent(SmartX, DeviceSymbol, purgeSolventSettings, solventState, manualPurgeCategory,
                DefaultPurgeFlow, DefaultZeroFlow);

            // PurgePumpViaSampler
            ISmartXCategoryNode autoPurgeCategory = startup.Settings.CreateCategoryNode(DeviceSymbol, "PurgePumpViaSampler",
                    Resources.StartupSettingsPurgeViaSampler, Resources.StartupSettingsPurgeViaSamplerHelpText);
            autoPurgeCategory.IsAdvancedSetting = false;
            pumpPurgeCategory.Children.Add(autoPurgeCategory);
            // setPurgeFlow is passed as true, together with the device purge flow default.
            new PumpAutoPurgeComponentUltiMate(SmartX, DeviceSymbol, purgeSolventSettings, autoPurgeCategory, solventState, availableSamplers,
                DefaultPurgeFlow, setPurgeFlow: true);

            // Sampler mode is listed first and is also passed as the group's second argument.
            var purgeModes = new List<ISmartXSettingsNode>() { autoPurgeCategory, manualPurgeCategory };
            startup.Settings.CreateSingleSelectionGroup(purgeModes, autoPurgeCategory);

            // reevaluate autopurge solvent composition task
            if (prePurgeSolventCompositionTask != null)
                prePurgeSolventCompositionTask.IsPurgeEnabledFunc = () => autoPurgeCategory.CanCreateSteps || manualPurgeCategory.CanCreateSteps;

            // No tasks are added in this method, so the caller always gets an empty list back.
            return tasks;
        }

        /// <summary>
        /// Builds the task sequence: solvent settings, purge flow, purge time, Purge On, a 5 s
        /// stage delay, then Purge Off. It assigns the fields that Enabler reads before creating
        /// any lambda that calls it, and uses SmartX and DeviceSymbol rather than the startup
        /// argument.
        /// </summary>
        private List<ISmartStartupTask> CreateAutoPurgeComponentsVanquish(ISmartXCategoryNode pumpPurgeCategory, ISmartStartup startup, IList<IDevice> availableSamplers,
            PrePurgeSolventCompositionTask prePurgeSolventCompositionTask, PurgeSolventSettings purgeSolventSettings, PumpSolventState solventState)
        {
            m_PumpPurgeCategory = pumpPurgeCategory;
            m_SolventSettings = purgeSolventSettings;

            List<ISmartStartupTask> tasks = new List<ISmartStartupTask>();

            // Purge Parameters
            INumericProperty purgeFlow = DeviceSymbol.Child("PurgeFlow") as INumericProperty;
            INumericProperty purgeDuration = DeviceSymbol.Child("PurgeTime") as INumericProperty;
            INumericProperty purgeProp = DeviceSymbol.Child("Purge") as INumericProperty;

            // The (double?)null cast selects the overload with a nullable default, so these nodes
            // start with no preset value, unlike the 3.0 and 60.0 presets in the manual variant.
            var purgeFlowNode = SmartX.Settings.CreatePropertyNode(purgeFlow, Resources.StartupSettingsPurgeFlow, (double?)null);
            purgeFlowNode.HelpText = Resources.StartupSettingsPurgeFlowHelpText;
            var cleanTimeNode = SmartX.Settings.CreatePropertyNode(purgeDuration, Resources.StartupSettingsPurgeTime, (double?)null);
            cleanTimeNode.HelpText = Resources.StartupSettingsPurgeTimeHelpText;

            m_PumpPurgeCategory.Children.Add(purgeFlowNode);
            m_PumpPurgeCategory.Children.Add(cleanTimeNode);


            //Apply solvent settings
            var solventSettingsTask = new SmartStartupTask
            {
                SmartXTask = new SolventSettingsTask(m_PumpPurgeCategory, m_SolventSettings, solventState)
            };
            // The solvent settings task is added first and has no explicit StartupScope, unlike
            // the flow, time and purge tasks that follow.
            tasks.Add(solventSettingsTask);
            // Set purge flow rate during method start
            var flowRateTask = new SmartStartupTask
            {
                SmartXTask = new SimplePropertyTask(purgeFlowNode, SmartStartupStage.Method.ToString()),
                StartupScope = StartupScope.Method | StartupScope.Startup,
            };
            tasks.Add(flowRateTask);

            // Set purge time during method start
            var cleanTimeTask = new SmartStartupTask
            {
                SmartXTask = new SimplePropertyTask(cleanTimeNode, SmartStartupStage.Method.ToString()),
                StartupScope = StartupScope.Method | StartupScope.Startup,
            };
            tasks.Add(cleanTimeTask);

            // Start cleaning pump head
            var startPurgeTask = new SmartStartupTask
            {
                SmartXTask = new AssignPropertyTask(() => Enabler(), purgeProp, "On", SmartStartupStage.Method.ToString()),
                StartupScope = StartupScope.Method | StartupScope.Startup,
            };
            tasks.Add(startPurgeTask);

            // Delays the move from the Method stage to the stage after it by this many seconds.
            double stageDelaySeconds = 5.0;

            // delay the next stage by 5 seconds
            m_stageDelayTask = new StageDelayTask(() => Enabler(), SmartStartupStage.Method, SmartStartupStage.Method + 1, MethodTime.FromSeconds(stageDelaySeconds));
            // This wrapper sets no StartupScope, unlike the Purge On and Off tasks around it.
            var stageDelayTask = new SmartStartupTask
            {
                SmartXTask = m_stageDelayTask,
            };
            tasks.Add(stageDelayTask);

            //Stop cleaning pump head.
            ICommand commandWait = ((ISymbol)SmartX.PlugIn.BaseMethod.SymbolTable).Child("Wait") as ICommand;
            // Builds command text of the form "<Purge path> = Off" from the device's Purge child.
            string stopCmd = $"{DeviceSymbol.Child("Purge").Path} = Off";
            // Runs through the method's Wait command with a 5 s offset. The offset is a literal,
            // not stageDelaySeconds, so changing the delay above does not move it.
            var stopPurgeTask = new SimpleCommandTask(() => Enabler(), SmartStartupStage.Method.ToString(), commandWait, stopCmd)
            {
                TimeOffset = MethodTime.FromSeconds(5),
            };
            var cleanFinalTask = new SmartStartupTask
            {
                SmartXTask = stopPurgeTask,
                StartupScope = StartupScope.Method | StartupScope.Startup,
            };
            tasks.Add(cleanFinalTask);

            return tasks;
        }

        /// <summary>
        /// Same sequence as the auto variant, with open-screw and close-screw messages around the
        /// purge. Its nodes get presets of 3.0 flow and 60.0 time. It works on the deviceSymbol and
        /// startup arguments rather than the fields.
        /// </summary>
        private List<ISmartStartupTask> CreateManualPurgeComponentsVanquish(ISmartXCategoryNode pumpPurgeCategory, ISmartStartup startup, ISymbol deviceSymbol,
            PurgeSolventSettings purgeSolventSettings, PumpSolventState solventState, ISmartXSettingsNode parentNode, double unused1, double unused2)
        {
            m_PumpPurgeCategory = pumpPurgeCategory;
            m_SolventSettings = purgeSolventSettings;

            List<ISmartStartupTask> tasks = new List<ISmartStartupTask>();

            // Purge Parameters
            INumericProperty purgeFlow = deviceSymbol.Child("PurgeFlow") as INumericProperty;
            INumericProperty purgeDuration = deviceSymbol.Child("PurgeTime") as INumericProperty;
            INumericProperty purgeProp = deviceSymbol.Child("Purge") as INumericProperty;

            double purgeFlowValue = 3.0;
            // The preset is passed straight to the node, replacing the null default used in the
            // auto variant.
            var purgeFlowNode = startup.Settings.CreatePropertyNode(purgeFlow, Resources.StartupSettingsPurgeFlow, purgeFlowValue);
            purgeFlowNode.HelpText = Resources.StartupSettingsPurgeFlowHelpText;

            double purgeTimeValue = 60.0;
            var cleanTimeNode = startup.Settings.CreatePropertyNode(purgeDuration, Resources.StartupSettingsPurgeTime, purgeTimeValue);
            cleanTimeNode.HelpText = Resources.StartupSettingsPurgeTimeHelpText;

            m_PumpPurgeCategory.Children.Add(purgeFlowNode);
            m_PumpPurgeCategory.Children.Add(cleanTimeNode);

            //Apply solvent settings
            var solventSettingsTask = new SmartStartupTask
            {
                SmartXTask = new SolventSettingsTask(m_PumpPurgeCategory, m_SolventSettings, solventState)
            };
            tasks.Add(solventSettingsTask);

            // Set purge flow rate during method start
            var flowRateTask = new SmartStartupTask
            {
                SmartXTask = new SimplePropertyTask(purgeFlowNode, SmartStartupStage.Method.ToString()),
            };
            // Unlike the auto variant, the flow and time tasks here set no StartupScope.
            tasks.Add(flowRateTask);

            // set purge time during method start
            var cleanTimeTask = new SmartStartupTask
            {
                SmartXTask = new SimplePropertyTask(cleanTimeNode, SmartStartupStage.Method.ToString()),
            };
            tasks.Add(cleanTimeTask);

            // Warn before turning On Purge
            ICommand messageCmd = ((ISymbol)startup.PlugIn.BaseMethod.SymbolTable).Child("Message") as ICommand;
            // Sends the open-screw warning through the method's Message command, gated by Enabler.
            // It is added before Purge On, so it precedes it in the list.
            var warnPurgeTask = new SimpleCommandTask(() => Enabler(), SmartStartupStage.Method.ToString(), messageCmd, Resources.PurgeOpenScrewWarning);
            var warnFinalTask = new SmartStartupTask
            {
                SmartXTask = warnPurgeTask,
                StartupScope = StartupScope.Method | StartupScope.Startup,
            };
            tasks.Add(warnFinalTask);

            // Start cleaning pump head
            var startPurgeTask = new SmartStartupTask
            {
                SmartXTask = new AssignPropertyTask(() => Enabler(), purgeProp, "On", SmartStartupStage.Method.ToString()),
                StartupScope = StartupScope.Method | StartupScope.Startup,
            };
            tasks.Add(startPurgeTask);

            // Same 5 s stage delay as the auto variant, again stored in m_stageDelayTask.
            double stageDelaySeconds = 5.0;

            // delay the next stage by 5 seconds
            m_stageDelayTask = new StageDelayTask(() => Enabler(), SmartStartupStage.Method, SmartStartupStage.Method + 1, MethodTime.FromSeconds(stageDelaySeconds));
            var stageDelayTask = new SmartStartupTask
            {
                SmartXTask = m_stageDelayTask,
            };
            tasks.Add(stageDelayTask);

            //Stop cleaning pump head.
            ICommand commandWait = ((ISymbol)startup.PlugIn.BaseMethod.SymbolTable).Child("Wait") as ICommand;
            // Same Purge Off text as the auto variant, but built from the deviceSymbol argument.
            string stopCmd = $"{deviceSymbol.Child("Purge").Path} = Off";
            var stopPurgeTask = new SimpleCommandTask(() => Enabler(), SmartStartupStage.Method.ToString(), commandWait, stopCmd)
            {
                TimeOffset = MethodTime.FromSeconds(5),
            };
            var purgeFinalTask = new SmartStartupTask
            {
                SmartXTask = stopPurgeTask,
                StartupScope = StartupScope.Method | StartupScope.Startup,
            };
            tasks.Add(purgeFinalTask);

            // Warn to close the screw
            var warnPurgeTask2 = new SimpleCommandTask(() => Enabler(), SmartStartupStage.Method.ToString(), messageCmd, Resources.PurgeCloseScrewWarning)
            {
                TimeOffset = MethodTime.FromSeconds(5),
            };
            // The close-screw warning uses the same 5 s offset as the Off command and is added
            // after it.
            var warnFinalTask2 = new SmartStartupTask
            {
                SmartXTask = warnPurgeTask2,
                StartupScope = StartupScope.Method | StartupScope.Startup,
            };
            tasks.Add(warnFinalTask2);

            return tasks;
        }

        /// <summary>
        /// True only when both the device node and the stored purge category are selected. It
        /// depends on m_PumpPurgeCategory having been assigned by one of the Vanquish factories.
        /// </summary>
        private bool Enabler() => DeviceNode.Selected && m_PumpPurgeCategory.Selected;
    }
}
