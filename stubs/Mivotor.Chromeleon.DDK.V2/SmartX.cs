// Stand-in for the method editor's SmartX API (Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.SmartX):
// the interfaces SmartX plug-ins (smart startup / shutdown / standby) program against. Declared from
// the member list of the plug-in parts (shared/parts/DDKV2-host-api.md §6); the host that implements
// them belongs to the Host's `smartx` command.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Mivotor.Chromeleon.DDK.V2.Symbols;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.SmartX
{
    public interface IInitSmartXPlugIn { void Initialize(ISmartXPlugIn plugIn); }

    public interface ISmartXPlugIn : IPlugInBase
    {
        ISmartStartup SmartStartup { get; }
        ISmartShutdown SmartShutdown { get; }
        ISmartStandby SmartStandby { get; }
        IBaseMethod BaseMethod { get; }
        event EventHandler<SmartXMethodChangedArgs> BaseMethodChanged;
        IEnumerable<IDevice> GetAllDevices();
    }

    /// <summary>The method a SmartX sequence starts from.</summary>
    public interface IBaseMethod
    {
        ISymbolTable SymbolTable { get; }
        IEnumerable<ISymbolStep> GetAllSymbolSteps();
        /// <summary>The value of the property's last step at the method's start, or null.</summary>
        double? GetLastInitialPropertyStepValue(INumericProperty property);
    }

    public class SmartXMethodChangedArgs : EventArgs
    {
        public SmartXMethodChangedArgs(IBaseMethod method) { Method = method; }
        public IBaseMethod Method { get; }
    }

    public enum DeviceCategory { Autosampler, EDICD1, ED, Pump, Flow, FluidHandling, Startup }

    public enum SmartStartupStage
    {
        AcquireAccess, ReleaseAccess, RestoreMethodStages, AcquisitionStart, AcquisitionStop, Equilibration,
        PreEquilibration, Waveform, DuringDeviceInstall, DuringInstrumentMethodCreation, Method, MethodStage,
        TSK_PressureAutoZero,
    }

    public enum SmartShutdownStage { During }

    public enum SystemTaskId { CommonWait, Suspend }

    [Flags]
    public enum StartupScope { Device = 1, Method = 2, Sequence = 4, Startup = 8, Active = 16, StartTime = 32 }

    public interface ISmartXComponent
    {
        ISmartXSettings Settings { get; }
        IStartupTaskCollection Tasks { get; }
        ISmartXPlugIn PlugIn { get; }
    }

    public interface ISmartStartup : ISmartXComponent { }
    public interface ISmartShutdown : ISmartXComponent { }
    public interface ISmartStandby : ISmartXComponent { }

    /// <summary>A step-writing unit of a SmartX sequence.</summary>
    public interface ISmartXTask
    {
        bool CanCreateSteps { get; }
        void OnCreateSteps(SmartXCreateStepsArgs args);
        void OnDefineStages(SmartXDefineStageArgs args);
    }

    public interface IStartupTaskCollection : IEnumerable<ISmartXTask>
    {
        void Add(ISmartXTask task, DeviceCategory category);
        void Add(ISmartXTask task, DeviceCategory category, StartupScope scope);
    }

    public class SettingsID
    {
        public SettingsID(ISymbol symbol, string name) { Symbol = symbol; Name = name; }
        public ISymbol Symbol { get; }
        public string Name { get; }
        public override string ToString() => (Symbol?.Path ?? "") + "/" + Name;
    }

    public interface ISmartXSettingsNode
    {
        IList<ISmartXSettingsNode> Children { get; }
        bool CanCreateSteps { get; }
    }

    public class SmartXUpdateValueArgs : EventArgs
    {
        public bool Handled { get; set; }
    }

    public interface ISmartXDeviceNode : ISmartXSettingsNode
    {
        bool Selected { get; set; }
        void UpdateDefaultSelected(bool selected);
        event EventHandler<SmartXUpdateValueArgs> OnUpdateSelected;
    }

    public interface ISmartXCategoryNode : ISmartXSettingsNode
    {
        void SetSelectable(bool selectable);
        bool IsAdvancedSetting { get; set; }
        bool Selected { get; set; }
        event EventHandler SelectedChanged;
        bool Enabled { get; set; }
    }

    public interface ISmartXValueNode : ISmartXSettingsNode
    {
        ISymbolValue Value { get; }
        double? ValueAsDouble { get; }
    }

    public interface ISmartXPropertyNode : ISmartXValueNode
    {
        bool Enabled { get; set; }
        bool UseMethodValue { get; set; }
        bool UseOnlineValue { get; set; }
        bool IsAdvancedSetting { get; set; }
        double? DefaultValue { get; set; }
        string HelpText { get; set; }
    }

    public interface ISmartXSettings
    {
        ISmartXDeviceNode RegisterDevice(DeviceCategory category, ISymbol device);
        ISmartXCategoryNode CreateCategoryNode(SettingsID id, string caption);
        ISmartXPropertyNode CreatePropertyNode(IProperty property, string caption);
        ISmartXPropertyNode CreatePropertyNode(IProperty property, string caption, double defaultValue);
    }

    /// <summary>The method a SmartX task writes its steps into.</summary>
    public interface IEditSmartXMethod
    {
        ISymbolTable SymbolTable { get; }
        IStage GetStartupStage(SmartStartupStage stage);
        IStep CreateStep(ISymbol symbol);
        IPropertyStep AddPropertyStep(ITimeStep timeStep, INumericProperty property, double value);
        ICommandStep AddCommandStep(ITimeStep timeStep, ICommand command);
        ICommandStep AddCommandStep(ITimeStep timeStep, ICommand command, string parameter);
        void AddIfBlock(ITimeStep timeStep, string condition, ISymbolStep[] thenSteps, ISymbolStep[] elseSteps);
    }

    public class SmartXCreateStepsArgs : EventArgs
    {
        public SmartXCreateStepsArgs(IEditSmartXMethod method, IStage stage) { Method = method; Stage = stage; }
        public IEditSmartXMethod Method { get; }
        public IStage Stage { get; }
    }

    public interface ISystemTask { SystemTaskId Id { get; } }

    public interface ICommonWaitTask : ISystemTask
    {
        void AddCompareClause(INumericProperty property);
        void AddCompareClause(string expression);
    }

    public interface ISystemTaskCollection : IEnumerable<ISystemTask>
    {
        ISystemTask Find(SystemTaskId id);
    }

    public abstract class SmartXDefineStageArgs : EventArgs
    {
        public abstract ISystemTaskCollection SystemTasks { get; }
        public abstract void RegisterStage(SmartStartupStage stage, MethodTime time);
    }
}

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.SmartX.Components
{
    /// <summary>Writes a property node's value as a step in a stage, while the enabler holds.</summary>
    public class SimplePropertyTask : ISmartXTask
    {
        readonly Func<bool> m_Enabler;

        public SimplePropertyTask(ISmartXPropertyNode node, string stage) : this(node, stage, null) { }

        public SimplePropertyTask(ISmartXPropertyNode node, string stage, Func<bool> enabler)
        {
            Node = node ?? throw new ArgumentNullException(nameof(node));
            Stage = (SmartStartupStage)Enum.Parse(typeof(SmartStartupStage), stage);
            m_Enabler = enabler;
        }

        public ISmartXPropertyNode Node { get; }
        public SmartStartupStage Stage { get; }
        public bool CanCreateSteps => Node.Enabled && Node.ValueAsDouble.HasValue && (m_Enabler == null || m_Enabler());

        public void OnCreateSteps(SmartXCreateStepsArgs args)
        {
            if (Node.Value.Symbol is INumericProperty property && Node.ValueAsDouble.HasValue)
                args.Method.AddPropertyStep(args.Method.GetStartupStage(Stage).TimeSteps[0], property, Node.ValueAsDouble.Value);
        }

        public void OnDefineStages(SmartXDefineStageArgs args) => args.RegisterStage(Stage, MethodTime.Zero);
    }
}

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.SmartX.StartupComponents
{
    /// <summary>Base of a device's smart startup part: its category, settings and tasks.</summary>
    public abstract class StartupComponentBase
    {
        protected StartupComponentBase(ISmartXPlugIn plugIn, DeviceCategory category)
        {
            PlugIn = plugIn;
            DeviceCategory = category;
        }

        public ISmartXPlugIn PlugIn { get; }
        public DeviceCategory DeviceCategory { get; }
        public StartupScope StartupScope { get; set; } = StartupScope.Startup;
        public ISmartXSettings Settings => PlugIn.SmartStartup.Settings;
        public IStartupTaskCollection Tasks => PlugIn.SmartStartup.Tasks;
    }
}

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.SmartX.ShutdownComponents
{
    /// <summary>Base of a device's smart shutdown / standby part.</summary>
    public abstract class ShutdownStandbyComponentBase
    {
        protected ShutdownStandbyComponentBase(ISmartXPlugIn plugIn) { PlugIn = plugIn; }
        public ISmartXPlugIn PlugIn { get; }
        public ISmartXSettings ShutdownSettings => PlugIn.SmartShutdown.Settings;
        public ISmartXSettings StandbySettings => PlugIn.SmartStandby.Settings;
        public SmartShutdownStage SmartShutdownStage => SmartShutdownStage.During;
    }
}

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.SmartX.Tasks
{
    /// <summary>Waits the given time after a stage starts before the next steps run.</summary>
    public class StageDelayTask : ISmartXTask
    {
        readonly Func<bool> m_Enabler;

        public StageDelayTask(ISymbolTable table, SmartStartupStage stage, MethodTime delay, Func<bool> enabler)
        {
            Table = table;
            Stage = stage;
            Delay = delay;
            m_Enabler = enabler;
        }

        public ISymbolTable Table { get; }
        public SmartStartupStage Stage { get; }
        public MethodTime Delay { get; }
        public bool CanCreateSteps => m_Enabler == null || m_Enabler();

        public void OnCreateSteps(SmartXCreateStepsArgs args)
        {
            if (Table.Child("Delay") is ICommand delay)
                args.Method.AddCommandStep(args.Method.GetStartupStage(Stage).TimeSteps[0], delay,
                    (Delay.Minutes * 60).ToString(System.Globalization.CultureInfo.InvariantCulture));
        }

        public void OnDefineStages(SmartXDefineStageArgs args) => args.RegisterStage(Stage, MethodTime.Zero);
    }
}
