// Stand-in for the ready-made SmartX components and tasks of the method editor
// (Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.SmartX[.Components|.StartupComponents|
// .ShutdownComponents|.Tasks]) that SmartX plug-ins build on: tasks that write a node's value, a
// property, a command or a stage delay; the flow-device component of a pump (final flow, purge with
// solvent composition, manual purge through the valve screw, auto purge through a sampler, shutdown
// and standby flow); the device wake-up task. Written from the calls of the SmartX plug-in parts.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Hosting;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.SmartX.Components;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.SmartX.StartupComponents;
using Mivotor.Chromeleon.DDK.V2.Symbols;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using Mivotor.Chromeleon.DDK.V2.Symbols.DeviceHelper;
using Mivotor.Chromeleon.DDK.V2.Symbols.TypeHelper;

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.SmartX.Components
{
    /// <summary>Writes a property node's value as a step at the start of a stage, while the node can create steps.</summary>
    public class SimplePropertyTask : ISmartXTask
    {
        readonly Func<bool> m_Enabler;

        public SimplePropertyTask(ISmartXPropertyNode node, string stage) : this(node, stage, null) { }

        public SimplePropertyTask(ISmartXPropertyNode node, string stage, Func<bool> enabler)
        {
            Node = node ?? throw new ArgumentNullException(nameof(node));
            Stage = stage;
            m_Enabler = enabler;
        }

        public ISmartXPropertyNode Node { get; }
        public string Stage { get; }
        public bool CanCreateSteps => Node.CanCreateSteps && !string.IsNullOrEmpty(Node.Value.BindingValue) && (m_Enabler == null || m_Enabler());
        public void OnDefineStages(SmartXDefineStageArgs args) => args.RegisterStage(Stage, MethodTime.Zero);
        public void OnCreateSteps(SmartXCreateStepsArgs args) => WriteNode(args, Node);

        /// <summary>The node's value as a property step in the first time step of the task's stage.</summary>
        public static void WriteNode(SmartXCreateStepsArgs args, ISmartXPropertyNode node)
        {
            var step = (IPropertyStep)args.Method.CreateStep(node.Property);
            step.ValueExpression.Parse(node.Value.BindingValue, ExpressionParseOptions.ThrowException);
            args.Stage.TimeSteps[0].SymbolSteps.Add(step);
        }
    }

    /// <summary>A choice of one of the given symbols, shown as one settings node.</summary>
    public class SymbolSelector
    {
        readonly SmartXChoiceNode m_Node;

        public SymbolSelector(ISmartXSettings settings, SettingsID id, string caption, IList<IDevice> symbols)
        {
            if (symbols == null || symbols.Count == 0)
                throw new ArgumentException("A selector needs at least one symbol.", nameof(symbols));
            m_Node = new SmartXChoiceNode(((SmartXSettings)settings).Session, caption, symbols.Cast<ISymbol>().ToList());
        }

        public ISmartXSettingsNode SettingsNode => m_Node;
        public ISymbol SelectedSymbol => m_Node.SelectedItem;

        /// <summary>With one symbol there is nothing to choose: the node is shown disabled.</summary>
        public void DisableOnSingleItem()
        {
            if (m_Node.Items.Count == 1)
                m_Node.Enabled = false;
        }
    }
}

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.SmartX.Tasks
{
    /// <summary>Lets the stage after `stage` start `delay` later (while the enabler holds).</summary>
    public class StageDelayTask : ISmartXTask
    {
        readonly Func<bool> m_Enabler;
        readonly SmartStartupStage m_Stage, m_NextStage;
        readonly MethodTime m_Delay;

        public StageDelayTask(Func<bool> enabler, SmartStartupStage stage, SmartStartupStage nextStage, MethodTime delay)
        {
            m_Enabler = enabler;
            m_Stage = stage;
            m_NextStage = nextStage;
            m_Delay = delay;
        }

        public bool CanCreateSteps => m_Enabler();

        public void OnDefineStages(SmartXDefineStageArgs args)
        {
            args.RegisterStage(m_Stage, MethodTime.Zero);
            args.RegisterStage(m_NextStage, m_Delay);
        }

        public void OnCreateSteps(SmartXCreateStepsArgs args) { }
    }

    /// <summary>Sets a property to a value (text, names allowed) at the start of a stage.</summary>
    public class AssignPropertyTask : ISmartXTask
    {
        readonly Func<bool> m_Enabler;
        readonly IProperty m_Property;
        readonly string m_Value, m_Stage;

        public AssignPropertyTask(Func<bool> enabler, IProperty property, string value, string stage)
        {
            m_Enabler = enabler;
            m_Property = property;
            m_Value = value;
            m_Stage = stage;
        }

        public bool CanCreateSteps => m_Enabler();
        public void OnDefineStages(SmartXDefineStageArgs args) => args.RegisterStage(m_Stage, MethodTime.Zero);

        public void OnCreateSteps(SmartXCreateStepsArgs args)
        {
            var step = (IPropertyStep)args.Method.CreateStep(m_Property);
            step.ValueExpression.Parse(m_Value, ExpressionParseOptions.ThrowException);
            args.Stage.TimeSteps[0].SymbolSteps.Add(step);
        }
    }

    /// <summary>Runs a command with one parameter in a stage, TimeOffset after the stage's start.</summary>
    public class SimpleCommandTask : ISmartXTask
    {
        readonly Func<bool> m_Enabler;
        readonly string m_Stage, m_Parameter;
        readonly ICommand m_Command;

        public SimpleCommandTask(Func<bool> enabler, string stage, ICommand command, string parameter)
        {
            m_Enabler = enabler;
            m_Stage = stage;
            m_Command = command;
            m_Parameter = parameter;
        }

        public MethodTime TimeOffset { get; set; } = MethodTime.Zero;
        public bool CanCreateSteps => m_Enabler();
        public void OnDefineStages(SmartXDefineStageArgs args) => args.RegisterStage(m_Stage, MethodTime.Zero);

        public void OnCreateSteps(SmartXCreateStepsArgs args) =>
            args.Method.AddCommandStep(args.Stage.TimeSteps.GetOrCreateTimeStep(TimeOffset),
                m_Command ?? throw new InvalidOperationException("The instrument has no such command (for '" + m_Parameter + "')."), m_Parameter);
    }
}

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.SmartX.StartupComponents
{
    /// <summary>Base of a device's smart startup part: the startup's settings and tasks.</summary>
    public abstract class StartupComponentBase
    {
        protected StartupComponentBase(ISmartStartup startup)
        {
            Startup = startup ?? throw new ArgumentNullException(nameof(startup));
        }

        public ISmartStartup Startup { get; }
        public ISmartXPlugIn PlugIn => Startup.PlugIn;
        public ISmartXSettings Settings => Startup.Settings;
        public IStartupTaskCollection Tasks => Startup.Tasks;
    }

    public interface ISmartStartupTask
    {
        ISmartXTask SmartXTask { get; }
        StartupScope StartupScope { get; }
    }

    /// <summary>A task with the scope it is added to the startup with.</summary>
    public class SmartStartupTask : ISmartStartupTask
    {
        public ISmartXTask SmartXTask { get; set; }
        public StartupScope StartupScope { get; set; } = StartupScope.Startup;
    }

    /// <summary>Wakes the device (its WakeUp command) when the startup begins.</summary>
    public class DeviceWakeUpTask : ISmartXTask
    {
        const string WakeUp = "WakeUp";
        readonly ISymbol m_Symbol;
        readonly Func<bool> m_Enabler;

        public DeviceWakeUpTask(ISymbol symbol, Func<bool> enabler)
        {
            m_Symbol = symbol ?? throw new ArgumentNullException(nameof(symbol));
            m_Enabler = enabler;
        }

        /// <summary>True when the device has a WakeUp command.</summary>
        public static bool CanUseTask(ISymbol symbol) => symbol?.Child(WakeUp) is ICommand;

        public bool CanCreateSteps => m_Enabler == null || m_Enabler();
        public void OnDefineStages(SmartXDefineStageArgs args) => args.RegisterStage(SmartStartupStage.AcquireAccess, MethodTime.Zero);
        public void OnCreateSteps(SmartXCreateStepsArgs args) => args.Method.AddCommandStep(args.Stage.TimeSteps[0], (ICommand)m_Symbol.Child(WakeUp));
    }

    /// <summary>
    /// The solvent composition a pump purges with: one node per solvent (a property of the pump in %),
    /// showing the base method's composition; null for a pump without solvent properties.
    /// </summary>
    public class PurgeSolventSettings
    {
        readonly List<ISmartXPropertyNode> m_Nodes;

        PurgeSolventSettings(List<ISmartXPropertyNode> nodes) { m_Nodes = nodes; }

        public static PurgeSolventSettings Create(ISmartXSettings settings, ISymbol pump, ISmartXSettingsNode parent)
        {
            var solvents = pump.Children.OfType<INumericProperty>().Where(p => p.DataType.DefaultUnit == "%" && p.Writeable).ToList();
            if (solvents.Count == 0)
                return null;
            ISmartXCategoryNode category = settings.CreateCategoryNode(pump, "PurgeSolvents", "Solvent composition for the purge", "Composition the pump purges with.");
            category.SetSelectable(false);
            parent.Children.Add(category);
            var nodes = new List<ISmartXPropertyNode>();
            foreach (INumericProperty solvent in solvents)
            {
                ISmartXPropertyNode node = settings.CreatePropertyNode(solvent, solvent.Name, 0.0);
                node.UseMethodValue = true;
                category.Children.Add(node);
                nodes.Add(node);
            }
            return new PurgeSolventSettings(nodes);
        }

        /// <summary>The composition to set before the purge starts: each solvent with its value.</summary>
        public IList<KeyValuePair<INumericProperty, double>> GetFirstSolventsToPurge() =>
            m_Nodes.Where(n => n.Enabled && n.ValueAsDouble.HasValue)
                .Select(n => new KeyValuePair<INumericProperty, double>((INumericProperty)n.Property, n.ValueAsDouble.Value)).ToList();
    }

    /// <summary>The solvent composition each program has set so far, so no composition is written twice.</summary>
    public class PumpSolventState
    {
        readonly ConditionalWeakTable<IEditSmartXMethod, Dictionary<string, double>> m_Written = new ConditionalWeakTable<IEditSmartXMethod, Dictionary<string, double>>();

        public PumpSolventState(ISymbol pump) { Pump = pump; }
        public ISymbol Pump { get; }

        public void WritePumpPurgeSolventComposition(IEditSmartXMethod method, ITimeStep timeStep, IList<KeyValuePair<INumericProperty, double>> solvents)
        {
            Dictionary<string, double> written = m_Written.GetOrCreateValue(method);
            foreach (var solvent in solvents)
            {
                if (written.TryGetValue(solvent.Key.Path, out double value) && value == solvent.Value)
                    continue;
                method.AddPropertyStep(timeStep, solvent.Key, solvent.Value);
                written[solvent.Key.Path] = solvent.Value;
            }
        }
    }

    /// <summary>Sets the purge composition before the purge, while IsPurgeEnabledFunc says a purge runs.</summary>
    public class PrePurgeSolventCompositionTask : ISmartXTask
    {
        readonly PurgeSolventSettings m_Settings;
        readonly PumpSolventState m_State;

        public PrePurgeSolventCompositionTask(PurgeSolventSettings settings, PumpSolventState state)
        {
            m_Settings = settings;
            m_State = state;
        }

        public Func<bool> IsPurgeEnabledFunc { get; set; }
        public bool CanCreateSteps => m_Settings != null && IsPurgeEnabledFunc != null && IsPurgeEnabledFunc();
        public void OnDefineStages(SmartXDefineStageArgs args) => args.RegisterStage(SmartStartupStage.Method, MethodTime.Zero);
        public void OnCreateSteps(SmartXCreateStepsArgs args) =>
            m_State.WritePumpPurgeSolventComposition(args.Method, args.Stage.TimeSteps[0], m_Settings.GetFirstSolventsToPurge());
    }

    /// <summary>Purge through the pump's valve screw: flow to zero, open the screw, purge flow for the purge time, close it.</summary>
    public class PumpManualPurgeComponent : StartupComponentBase
    {
        public PumpManualPurgeComponent(ISmartStartup startup, ISymbol pump, PurgeSolventSettings solventSettings, PumpSolventState solventState,
            ISmartXSettingsNode parentNode, double defaultPurgeFlow, double defaultZeroFlow) : base(startup)
        {
            if (pump == null)
                throw new ArgumentNullException(nameof(pump));
            if (parentNode == null)
                throw new ArgumentNullException(nameof(parentNode));
            INumericProperty flow = GenericPump.GetFlowSymbol(pump) ?? throw new ArgumentException("The pump has no Flow property.", nameof(pump));
            var purgeTime = pump.Child("PurgeTime") as INumericProperty ?? throw new ArgumentException("The pump has no PurgeTime property.", nameof(pump));
            ISmartXParameterNode purgeFlowNode = Settings.CreateParameterNode(new SettingsID(pump, "ManualPurgeFlow"), "Purge Flow", flow.DataType,
                TypeHelper.ConvertUnitOfConstant(flow.DataType, "ml/min", defaultPurgeFlow, true));
            ISmartXParameterNode purgeTimeNode = Settings.CreateParameterNode(new SettingsID(pump, "ManualPurgeTime"), "Purge Duration", purgeTime.DataType,
                TypeHelper.ConvertUnitOfConstant(purgeTime.DataType, "s", 90, true));
            parentNode.Children.Add(purgeFlowNode);
            parentNode.Children.Add(purgeTimeNode);
            double zeroFlow = TypeHelper.ConvertUnitOfConstant(flow.DataType, "ml/min", defaultZeroFlow, true);
            Tasks.Add(new ManualPurgeTask(pump, flow, purgeTime, solventSettings, solventState, () => parentNode.CanCreateSteps, purgeFlowNode, purgeTimeNode, zeroFlow),
                DeviceCategory.Pump, StartupScope.Active);
        }

        class ManualPurgeTask : ISmartXTask
        {
            readonly ISymbol m_Pump;
            readonly INumericProperty m_Flow, m_PurgeTime;
            readonly PurgeSolventSettings m_Solvents;
            readonly PumpSolventState m_State;
            readonly Func<bool> m_Enabler;
            readonly ISmartXParameterNode m_PurgeFlow, m_Duration;
            readonly double m_ZeroFlow;

            public ManualPurgeTask(ISymbol pump, INumericProperty flow, INumericProperty purgeTime, PurgeSolventSettings solvents, PumpSolventState state,
                Func<bool> enabler, ISmartXParameterNode purgeFlow, ISmartXParameterNode duration, double zeroFlow)
            {
                m_Pump = pump; m_Flow = flow; m_PurgeTime = purgeTime; m_Solvents = solvents; m_State = state;
                m_Enabler = enabler; m_PurgeFlow = purgeFlow; m_Duration = duration; m_ZeroFlow = zeroFlow;
            }

            public bool CanCreateSteps => m_Enabler() && m_PurgeFlow.ValueAsDouble.HasValue && m_Duration.ValueAsDouble.HasValue;
            public void OnDefineStages(SmartXDefineStageArgs args) => args.RegisterStage(SmartStartupStage.Method, MethodTime.Zero);

            public void OnCreateSteps(SmartXCreateStepsArgs args)
            {
                IEditSmartXMethod method = args.Method;
                ITimeStep step = args.Stage.TimeSteps[0];
                var table = (ISymbol)method.SymbolTable;
                if (m_Solvents != null)
                    m_State.WritePumpPurgeSolventComposition(method, step, m_Solvents.GetFirstSolventsToPurge());
                method.AddPropertyStep(step, m_Flow, m_ZeroFlow);
                if (table.Child("Message") is ICommand message)
                    method.AddCommandStep(step, message, "Open the purge valve screw of " + m_Pump.Name + ".");
                method.AddPropertyStep(step, m_Flow, m_PurgeFlow.ValueAsDouble.Value);
                double seconds = TypeHelper.ConvertUnitOfConstant(new SecondsType(), m_PurgeTime.DataType.DefaultUnit ?? "s", m_Duration.ValueAsDouble.Value, false);
                method.AddCommandStep(step, table.Child("Delay") as ICommand ?? throw new InvalidOperationException("The instrument has no Delay command."),
                    seconds.ToString(CultureInfo.InvariantCulture));
                method.AddPropertyStep(step, m_Flow, m_ZeroFlow);
                if (table.Child("Message") is ICommand close)
                    method.AddCommandStep(step, close, "Close the purge valve screw of " + m_Pump.Name + ".");
            }
        }
    }

    /// <summary>A numeric type in seconds, to convert a purge time into the Delay command's seconds.</summary>
    class SecondsType : ITypeNumeric
    {
        public Type DataType => typeof(double);
        public IUserInterfaceHelper UserInterfaceHelper => null;
        public IRange<double> Range => null;
        public int Digits => 3;
        public string DefaultUnit => "s";
        public IDiscreteValueCollection<double> DiscreteValues => null;
        public string FormatRange(FormatInfo formatInfo) => "";
        public double? Parse(string text, FormatInfo formatInfo, bool allowNullValue) => double.Parse(text, CultureInfo.InvariantCulture);
        public string ToString(double? value, FormatInfo formatInfo) => value?.ToString(CultureInfo.InvariantCulture);
        public ParseResult TryParse(string text, out double? result, FormatInfo formatInfo, bool allowNullValue) { result = Parse(text, formatInfo, allowNullValue); return ParseResult.OK; }
        public ParseResult Validate(string text, FormatInfo formatInfo, bool allowNullValue) => ParseResult.OK;
    }

    /// <summary>Purge through a sampler: purge composition, the sampler, purge time and flow, Purge on, wait until it ends.</summary>
    public class PumpAutoPurgeTask : ISmartXTask
    {
        /// <summary>The pump's purge symbols (PurgeTime, PurgeFlow, PurgeViaSampler may be missing).</summary>
        public class PurgeProperties
        {
            public PurgeProperties(ISymbol pump)
            {
                Pump = pump ?? throw new ArgumentNullException(nameof(pump));
                Purge = pump.Child("Purge") as INumericProperty ?? throw new ArgumentException("The pump has no Purge property.", nameof(pump));
                PurgeTime = pump.Child("PurgeTime") as INumericProperty;
                PurgeFlow = pump.Child("PurgeFlow") as INumericProperty;
                PurgeViaSampler = pump.Child("PurgeViaSampler") as IProperty;
            }

            public ISymbol Pump { get; }
            public INumericProperty Purge { get; }
            public INumericProperty PurgeTime { get; }
            public INumericProperty PurgeFlow { get; }
            public IProperty PurgeViaSampler { get; }
        }

        readonly PurgeProperties m_Properties;
        readonly SymbolSelector m_Sampler;
        readonly PurgeSolventSettings m_Solvents;
        readonly ISmartXParameterNode m_Duration, m_PurgeFlow;
        readonly PumpSolventState m_State;
        readonly Func<bool> m_Enabler;
        readonly double m_DefaultPurgeFlow;

        public PumpAutoPurgeTask(PurgeProperties properties, SymbolSelector sampler, PurgeSolventSettings solventSettings, ISmartXParameterNode duration,
            PumpSolventState solventState, Func<bool> canCreateSteps, double defaultPurgeFlow, ISmartXParameterNode purgeFlow)
        {
            m_Properties = properties;
            m_Sampler = sampler;
            m_Solvents = solventSettings;
            m_Duration = duration;
            m_State = solventState;
            m_Enabler = canCreateSteps;
            m_DefaultPurgeFlow = defaultPurgeFlow;
            m_PurgeFlow = purgeFlow;
        }

        public bool CanCreateSteps => m_Enabler() && m_Sampler.SelectedSymbol != null;
        public void OnDefineStages(SmartXDefineStageArgs args) => args.RegisterStage(SmartStartupStage.Method, MethodTime.Zero);

        public void OnCreateSteps(SmartXCreateStepsArgs args)
        {
            IEditSmartXMethod method = args.Method;
            ITimeStep step = args.Stage.TimeSteps[0];
            if (m_Solvents != null)
                m_State.WritePumpPurgeSolventComposition(method, step, m_Solvents.GetFirstSolventsToPurge());
            if (m_Properties.PurgeViaSampler != null)
            {
                var sampler = (IPropertyStep)method.CreateStep(m_Properties.PurgeViaSampler);
                sampler.ValueExpression.Parse(m_Properties.PurgeViaSampler is IStringProperty ? m_Sampler.SelectedSymbol.Name : "On", ExpressionParseOptions.ThrowException);
                step.SymbolSteps.Add(sampler);
            }
            if (m_Properties.PurgeTime != null && m_Duration.ValueAsDouble.HasValue)
                method.AddPropertyStep(step, m_Properties.PurgeTime, m_Duration.ValueAsDouble.Value);
            if (m_Properties.PurgeFlow != null)
                method.AddPropertyStep(step, m_Properties.PurgeFlow, m_PurgeFlow?.ValueAsDouble ?? m_DefaultPurgeFlow);
            var on = (IPropertyStep)method.CreateStep(m_Properties.Purge);
            on.ValueExpression.Parse("On", ExpressionParseOptions.ThrowException);
            step.SymbolSteps.Add(on);
            if (((ISymbol)method.SymbolTable).Child("Wait") is ICommand wait)
                method.AddCommandStep(step, wait, m_Properties.Purge.Path + " = Off");
        }
    }
}

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.SmartX.ShutdownComponents
{
    /// <summary>Base of a device's smart shutdown / standby part.</summary>
    public abstract class ShutdownStandbyComponentBase
    {
        protected ShutdownStandbyComponentBase(ISmartXPlugIn plugIn) { PlugIn = plugIn ?? throw new ArgumentNullException(nameof(plugIn)); }
        public ISmartXPlugIn PlugIn { get; }
        public ISmartXSettings ShutdownSettings => PlugIn.SmartShutdown.Settings;
        public ISmartXSettings StandbySettings => PlugIn.SmartStandby.Settings;
    }
}

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.SmartX
{
    /// <summary>
    /// The smart startup of one flow device of a pump (final flow, purge: composition, then through a
    /// sampler or the valve screw), or its smart shutdown (flow off) and standby (reduced flow).
    /// The plug-in sets the defaults (ml/min) and how purging works, then calls CreateComponents.
    /// </summary>
    public class PumpFlowDeviceComponent
    {
        /// <summary>Standby flow, ml/min.</summary>
        const double StandbyFlow = 0.1;

        readonly ISmartStartup m_Startup;
        readonly ISmartXPlugIn m_PlugIn;
        readonly ISymbol m_Device;
        readonly ISmartXDeviceNode m_DeviceNode, m_ShutdownNode, m_StandbyNode;

        public PumpFlowDeviceComponent(ISmartStartup startup, ISymbol device, ISmartXDeviceNode deviceNode)
        {
            m_Startup = startup ?? throw new ArgumentNullException(nameof(startup));
            m_PlugIn = startup.PlugIn;
            m_Device = device ?? throw new ArgumentNullException(nameof(device));
            m_DeviceNode = deviceNode ?? throw new ArgumentNullException(nameof(deviceNode));
            PressureChannel = FindPressureChannel();
        }

        public PumpFlowDeviceComponent(ISmartXPlugIn plugIn, ISymbol device, ISmartXDeviceNode shutdownNode, ISmartXDeviceNode standbyNode)
        {
            m_PlugIn = plugIn ?? throw new ArgumentNullException(nameof(plugIn));
            m_Device = device ?? throw new ArgumentNullException(nameof(device));
            m_ShutdownNode = shutdownNode;
            m_StandbyNode = standbyNode;
            PressureChannel = FindPressureChannel();
        }

        public Func<ISmartXPlugIn, ISymbol, Func<IDevice, bool>, IList<IDevice>> GetAutoPurgeSamplers { get; set; }
        public Func<IDevice, bool> IsAutoPurgeSamplerPredicate { get; set; }
        /// <summary>Builds the purge through a sampler (called when samplers qualify).</summary>
        public Func<ISmartXCategoryNode, ISmartStartup, IList<IDevice>, PrePurgeSolventCompositionTask, PurgeSolventSettings, PumpSolventState, List<ISmartStartupTask>> AutoPurgeTasks { get; set; }
        /// <summary>Builds the purge through the valve screw (else the component's own manual purge is used).</summary>
        public Func<ISmartXCategoryNode, ISmartStartup, ISymbol, PurgeSolventSettings, PumpSolventState, ISmartXSettingsNode, double, double, List<ISmartStartupTask>> ManualPurgeTasks { get; set; }
        public double DefaultPurgeFlow { get; set; } = 5.0;
        public double DefaultZeroFlow { get; set; }
        public double DefaultFinalFlow { get; set; } = 1.0;
        /// <summary>The pump's pressure channel (a channel below the device named ..Pressure.., or "&lt;device&gt;_Pressure"), or null.</summary>
        public ISymbol PressureChannel { get; }

        ISymbol FindPressureChannel() =>
            m_Device.Children.OfType<IChannel>().FirstOrDefault(c => c.Name.IndexOf("Pressure", StringComparison.OrdinalIgnoreCase) >= 0)
            ?? (m_PlugIn.BaseMethod?.SymbolTable as ISymbol ?? Root(m_Device)).Child(m_Device.Name + "_Pressure") as IChannel;

        static ISymbol Root(ISymbol symbol) => symbol.Parent == null ? symbol : Root(symbol.Parent);

        public void CreateComponents()
        {
            INumericProperty flow = GenericPump.GetFlowSymbol(m_Device) ?? throw new ArgumentException("Device '" + m_Device.Path + "' has no Flow property.");
            if (m_Startup != null)
                CreateStartup(flow);
            if (m_ShutdownNode != null)
                AddFlowNode(m_PlugIn.SmartShutdown, m_ShutdownNode, flow, "Flow", 0.0, SmartShutdownStage.During.ToString());
            if (m_StandbyNode != null)
                AddFlowNode(m_PlugIn.SmartStandby, m_StandbyNode, flow, "Standby Flow", StandbyFlow, SmartShutdownStage.During.ToString());
        }

        static ISmartXPropertyNode AddFlowNode(ISmartXComponent program, ISmartXDeviceNode deviceNode, INumericProperty flow, string caption, double mlPerMinute, string stage)
        {
            ISmartXPropertyNode node = program.Settings.CreatePropertyNode(flow, caption, TypeHelper.ConvertUnitOfConstant(flow.DataType, "ml/min", mlPerMinute, true));
            deviceNode.Children.Add(node);
            program.Tasks.Add(new SimplePropertyTask(node, stage), deviceNode.Category);
            return node;
        }

        void CreateStartup(INumericProperty flow)
        {
            ISmartXPropertyNode finalFlow = AddFlowNode(m_Startup, m_DeviceNode, flow, "Final Flow", DefaultFinalFlow, SmartStartupStage.Equilibration.ToString());
            finalFlow.UseMethodValue = true;
            if (!(m_Device.Child("Purge") is INumericProperty))
                return;
            ISmartXCategoryNode purge = m_Startup.Settings.CreateCategoryNode(m_Device, "Purge", "Purge", "Purges the pump before the flow is set.");
            m_DeviceNode.Children.Add(purge);
            PurgeSolventSettings solvents = PurgeSolventSettings.Create(m_Startup.Settings, m_Device, purge);
            var state = new PumpSolventState(m_Device);
            var prePurge = new PrePurgeSolventCompositionTask(solvents, state);
            m_Startup.Tasks.Add(prePurge, DeviceCategory.Pump, StartupScope.Active);
            IList<IDevice> samplers = GetAutoPurgeSamplers?.Invoke(m_PlugIn, m_Device, IsAutoPurgeSamplerPredicate ?? (d => true));
            List<ISmartStartupTask> tasks = null;
            if (samplers != null && samplers.Count > 0 && AutoPurgeTasks != null)
                tasks = AutoPurgeTasks(purge, m_Startup, samplers, prePurge, solvents, state);
            else if (ManualPurgeTasks != null)
                tasks = ManualPurgeTasks(purge, m_Startup, m_Device, solvents, state, purge, DefaultPurgeFlow, DefaultZeroFlow);
            else
                new PumpManualPurgeComponent(m_Startup, m_Device, solvents, state, purge, DefaultPurgeFlow, DefaultZeroFlow);
            foreach (ISmartStartupTask task in tasks ?? new List<ISmartStartupTask>())
                m_Startup.Tasks.Add(task.SmartXTask, m_DeviceNode.Category, task.StartupScope);
        }
    }
}
