// Stand-in for the method editor's SmartX API (Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.SmartX):
// the interfaces SmartX plug-ins (smart startup / shutdown / standby) program against, declared from
// what the SmartX plug-in parts call (shared/parts/DDKV2-host-api.md §6). The host that implements
// them is Hosting/SmartXHost.cs (started by the Host's `smartx` command); the ready-made components
// and tasks the plug-ins build on are in SmartXComponents.cs.
using System;
using System.Collections.Generic;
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
        /// <summary>Every device of the instrument (also devices inside devices).</summary>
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

    /// <summary>The stages of a generated program, in the order they run (ToString() is the stage id).</summary>
    public enum SmartStartupStage
    {
        AcquireAccess, DuringDeviceInstall, DuringInstrumentMethodCreation, Method, MethodStage, RestoreMethodStages,
        Waveform, AcquisitionStart, PreEquilibration, Equilibration, AcquisitionStop, ReleaseAccess, TSK_PressureAutoZero,
    }

    public enum SmartShutdownStage { During }

    public enum SystemTaskId { CommonWait, Suspend }

    [Flags]
    public enum StartupScope { Device = 1, Method = 2, Sequence = 4, Startup = 8, Active = 16, StartTime = 32 }

    /// <summary>One of the three SmartX programs: its settings tree and its tasks.</summary>
    public interface ISmartXComponent
    {
        ISmartXSettings Settings { get; }
        IStartupTaskCollection Tasks { get; }
        ISmartXPlugIn PlugIn { get; }
    }

    public interface ISmartStartup : ISmartXComponent { }
    public interface ISmartShutdown : ISmartXComponent { }
    public interface ISmartStandby : ISmartXComponent { }

    /// <summary>A step-writing unit of a SmartX program.</summary>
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
        string Caption { get; }
        IList<ISmartXSettingsNode> Children { get; }
        ISmartXSettingsNode Parent { get; }
        bool Enabled { get; set; }
        bool IsAdvancedSetting { get; set; }
        string HelpText { get; set; }
        /// <summary>True while the node and every node above it are enabled and selected.</summary>
        bool CanCreateSteps { get; }
    }

    public class SmartXUpdateValueArgs : EventArgs
    {
        public bool Handled { get; set; }
    }

    public interface ISmartXDeviceNode : ISmartXSettingsNode
    {
        ISymbol Symbol { get; }
        DeviceCategory Category { get; }
        bool Selected { get; set; }
        /// <summary>Sets the selection the device has until the user changes it.</summary>
        void UpdateDefaultSelected(bool selected);
        /// <summary>Raised when the host sets the default selection; a handler that sets Handled decides it.</summary>
        event EventHandler<SmartXUpdateValueArgs> OnUpdateSelected;
    }

    public interface ISmartXCategoryNode : ISmartXSettingsNode
    {
        void SetSelectable(bool selectable);
        bool Selectable { get; }
        bool Selected { get; set; }
        event EventHandler SelectedChanged;
    }

    public interface ISmartXValueNode : ISmartXSettingsNode
    {
        ISymbolValue Value { get; }
        double? ValueAsDouble { get; }
    }

    public interface ISmartXPropertyNode : ISmartXValueNode
    {
        IProperty Property { get; }
        bool UseMethodValue { get; set; }
        bool UseOnlineValue { get; set; }
        double? DefaultValue { get; set; }
    }

    /// <summary>A value of the settings that no symbol holds (e.g. a purge duration), typed by a numeric type.</summary>
    public interface ISmartXParameterNode : ISmartXSettingsNode
    {
        ITypeNumeric DataType { get; }
        double? ValueAsDouble { get; set; }
    }

    public interface ISmartXSettings
    {
        ISmartXDeviceNode RegisterDevice(DeviceCategory category, ISymbol device);
        ISmartXCategoryNode CreateCategoryNode(SettingsID id, string caption);
        ISmartXCategoryNode CreateCategoryNode(ISymbol symbol, string id, string caption, string helpText);
        ISmartXPropertyNode CreatePropertyNode(IProperty property, string caption);
        ISmartXPropertyNode CreatePropertyNode(IProperty property, string caption, double? defaultValue);
        ISmartXParameterNode CreateParameterNode(SettingsID id, string caption, ITypeNumeric dataType, double defaultValue);
        /// <summary>Makes the category nodes exclusive: selecting one unselects the others; `selected` is selected now.</summary>
        void CreateSingleSelectionGroup(IList<ISmartXSettingsNode> nodes, ISmartXSettingsNode selected);
    }

    /// <summary>The program a SmartX task writes its steps into.</summary>
    public interface IEditSmartXMethod
    {
        ISymbolTable SymbolTable { get; }
        /// <summary>The stage (created with a time step at its start when new).</summary>
        IStage GetStartupStage(SmartStartupStage stage);
        ISymbolStep CreateStep(ISymbol symbol);
        IPropertyStep AddPropertyStep(ITimeStep timeStep, INumericProperty property, double value);
        ICommandStep AddCommandStep(ITimeStep timeStep, ICommand command);
        ICommandStep AddCommandStep(ITimeStep timeStep, ICommand command, string parameter);
        void AddIfBlock(ITimeStep timeStep, string condition, ISymbolStep[] thenSteps, ISymbolStep[] elseSteps);
    }

    public class SmartXCreateStepsArgs : EventArgs
    {
        public SmartXCreateStepsArgs(IEditSmartXMethod method, IStage stage) { Method = method; Stage = stage; }
        public IEditSmartXMethod Method { get; }
        /// <summary>The first stage the task registered in OnDefineStages.</summary>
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
        /// <summary>The stage takes part in the program and starts `time` after the stage before it.</summary>
        public abstract void RegisterStage(SmartStartupStage stage, MethodTime time);
        /// <summary>The same for a stage given by its id (e.g. a SmartShutdownStage's name).</summary>
        public abstract void RegisterStage(string stage, MethodTime time);
    }
}
