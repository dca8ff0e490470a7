// Stand-in for the instrument method editor's plug-in API (DDK V2, namespace
// Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor): plug-in entry, device models, pages, editor
// components, the edited method (stages, time steps, steps, step links) and the system component.
// The editor that implements these interfaces is in Hosting/; the bound controls in Components/.
// Member list: the union of what the plug-in parts call (shared/parts/DDKV2-host-api.md).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Mivotor.Chromeleon.DDK.V2.Symbols;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using Mivotor.Chromeleon.Help;

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor
{
    public interface IInitEditorPlugIn { void Initialize(IEditorPlugIn plugIn); }

    public interface IPlugInBase
    {
        string DriverID { get; }
        ISymbol Symbol { get; }
    }

    public interface IEditorPlugIn : IPlugInBase
    {
        IDeviceModelCollection DeviceModels { get; }
        ISystemComponent System { get; }
        /// <summary>The plug-in object (the IInitEditorPlugIn the editor created).</summary>
        object Instance { get; }
    }

    public enum DeviceIcon { Generic, Sampler, ColumnCompartment, FluorescenceDetector, UvDetector, Pump, Detector }

    public interface IDeviceModelCollection : IEnumerable<IDeviceModel>
    {
        IDeviceModel Add(ISymbol deviceSymbol, DeviceIcon icon);
        IDeviceModel Add(ISymbol deviceSymbol, Image image);
        IDeviceModel Add(ISymbol deviceSymbol, Icon icon);
    }

    public interface IDeviceModel
    {
        IEditorComponent Component { get; }
        IPage CreatePage(Control control, string caption, ISymbol symbol);
        string DeviceName { get; set; }
        string DeviceType { get; set; }
        IWizardPageCollection WizardPages { get; }
        IEditorDeviceViewCollection EditorDeviceViews { get; }
        IEditorPlugIn PlugIn { get; }
    }

    public enum WizardPageOrder
    {
        VeryFirst = 50, Generic = 100, Primary = 200, Center = 300, Detector = 400, General = 500, ColumnCompartment = 600,
        Suppressor = 700, EluentGenerator = 800, SystemPage = 900, Auxiliary = 1000, ECDLamp = 1100,
        ECDPower = 1200, ECDRinseDesalter = 1300, Last = 10000,
    }

    public enum EditorViewOrder
    {
        VeryFirst = 50, Default = 100, Primary = 200, Center = 300, Detector = 400, Method = 500, Devices = 600,
        ColumnCompartment = 700, Suppressor = 800, EluentGenerator = 900, ECDConductivity = 1000, ECDLamp = 1100,
        ECDPower = 1200, ECDRinseDesalter = 1300, Last = 10000,
    }

    public interface IWizardPageCollection : IEnumerable<IPage>
    {
        void Add(IPage page, WizardPageOrder order);
    }

    public interface IEditorDeviceViewCollection : IEnumerable<IEditorDeviceView>
    {
        IEditorDeviceView Add(EditorViewOrder order);
    }

    public interface IEditorDeviceView
    {
        EditorViewOrder Order { get; }
        IPageCollection Pages { get; }
    }

    public interface IPageCollection : IEnumerable<IPage>
    {
        void Add(IPage page);
    }

    /// <summary>Implemented by a page control; the editor calls it once, after the plug-in's Initialize.</summary>
    public interface IInitPage { void Initialize(IPage page, IEditMethod editMethod); }

    public interface IPage
    {
        IEditorComponent Component { get; }
        Control Control { get; }
        string Caption { get; set; }
        bool Enabled { get; set; }
        bool Visible { get; set; }
        string Description { get; set; }
        IDeviceModel DeviceModel { get; }
    }

    public enum EditMode
    {
        Method, Device, Edit, New, Modify, Page, Wizard, Editor, EditDevice, SingleMethod, SingleReport, MethodTemplate,
        Direct, EditActiveMethod, Experiment, Online, SeparationMethod, Symbolic, UpdateAll, ViewMethod,
        NEW_METHODSETUP_EDITMODE, EDIT_CONDITIONS_EDITMODE,
    }

    /// <summary>Why a page is validated (Verify, PressedOk) or entered (Wizard: a new method; Method: the method being edited),
    /// or left in a wizard (Next, Back).</summary>
    public enum PageEventContext { Verify, PressedOk, Wizard, Method, Next, Back }

    public class PageEventArgs : EventArgs
    {
        public PageEventArgs(IPage page) { Page = page; }
        public IPage Page { get; }
    }

    public class PageEnterArgs : PageEventArgs
    {
        public PageEnterArgs(IPage page) : this(page, PageEventContext.Wizard) { }
        public PageEnterArgs(IPage page, PageEventContext context) : base(page) { Context = context; }
        public PageEventContext Context { get; }
    }
    public class PageLeaveArgs : PageEventArgs
    {
        public PageLeaveArgs(IPage page) : this(page, PageEventContext.Next) { }
        public PageLeaveArgs(IPage page, PageEventContext context) : base(page) { Context = context; }
        public PageEventContext Context { get; }
    }

    public class PageValidationArgs : PageEventArgs
    {
        public PageValidationArgs(IPage page, PageEventContext context) : base(page) { Context = context; }
        public PageEventContext Context { get; }
        public bool Failed => ErrorMessage != null;
        public string ErrorMessage { get; private set; }
        /// <summary>Marks the page as not valid; the first message is kept.</summary>
        public void Fail(string message)
        {
            if (ErrorMessage == null)
                ErrorMessage = message ?? string.Empty;
        }

        /// <summary>Marks the page as not valid and names the control the user must correct.</summary>
        public void Fail(string message, Control control)
        {
            if (ErrorMessage == null)
                FailedControl = control;
            Fail(message);
        }

        public Control FailedControl { get; private set; }
    }

    /// <summary>A part of the editor bound to a symbol; its steps are in the method while it is enabled.</summary>
    public interface IEditorComponent
    {
        ISymbol Symbol { get; }
        IEditMethod EditMethod { get; }
        bool Enabled { get; set; }
        /// <summary>True while the component (and every parent) is enabled.</summary>
        bool? IsActive { get; }
        ISystemComponent SystemComponent { get; }
        IEditorComponent Parent { get; }
        IEditorComponentCollection Children { get; }
        ISymbolStep CreateStep(ISymbol symbol);
        IEditorComponent CreateComponent(ISymbol symbol);
        /// <summary>A child component under a name of its own (symbol may be null).</summary>
        IEditorComponent CreateComponent(ISymbol symbol, string name);
        /// <summary>Raised when IsActive changes (this component's or a parent's Enabled).</summary>
        event EventHandler<ActiveChangedEventArgs> IsActiveChanged;
        event EventHandler<SessionEventArgs> DeviceViewSessionEnterEvent;
        event EventHandler<SessionEventArgs> DeviceViewSessionLeaveEvent;
        event EventHandler<PageEnterArgs> PageEnterEvent;
        event EventHandler<PageLeaveArgs> PageLeaveEvent;
        event EventHandler<PageValidationArgs> PageValidationEvent;
        event EventHandler<EventArgs> WizardFinishEvent;
        /// <summary>Sets Enabled; with updateScript false the component's steps stay in the method as they are until its next change.</summary>
        void SetEnabled(bool enabled, bool updateScript);
        event EventHandler EnabledChanged;
    }

    public interface IEditorComponentCollection : IEnumerable<IEditorComponent>
    {
        void Add(IEditorComponent component);
        /// <summary>Creates and adds a child component for a symbol.</summary>
        IEditorComponent Add(ISymbol symbol);
        int Count { get; }
    }

    public enum SeparationMethodStage
    {
        PreAcquisitionParameters, Injection, PostAcquisition, StartOfRun, AfterColumnEquilibration, AutozeroRequest,
        InitialEventMethod, TimeTable, Prepare, Startup, SystemSetup, Wash, Setup, MethodEndEquilibration,
        MethodInit2Detector, MethodStartSample,
        InstrumentSetup, Initial, Equilibration, EquilibrationTable, Inject, GradientOverInject, OverlapInjectGradient,
        OverlapInjectHold, Gradient, Isocratic, Hold, FinalTime, StopRun, PostRun, CustomScript, Device,
        ID_INIT, InitDataSourceV1, PostAnalyzeV1, Custom3,
        Preinjection, InjectionCycle, PreWashing, PostWashing, Loading, NeedleUp, EndHome,
        General, DriverQuarantinedStartup,
    }

    [Flags]
    public enum ExpressionParseOptions { None = 0, Default = 0, ForceAscii = 1, RequireNumeric = 2, AllowEmpty = 4, ThrowException = 8, ValidateConstraints = 16, Expression = 32 }

    [Flags]
    public enum ExpressionFormatOptions { None = 0, IncludeUnit = 1 }

    public interface IEditMethod
    {
        EditMode Mode { get; }
        IStageCollection Stages { get; }
        ISymbolTable SymbolTable { get; }
        bool Modified { get; }
        void SetModified();
        bool IsDeviceViewSessionOpen { get; }
        ISymbolStep CreateStep(ISymbol symbol, IEditorComponent component);
        IStepLink CreateStepLink(ISymbol symbol, IEditorComponent component, SeparationMethodStage stage);
        /// <summary>The time step of the time table at that time (time zero for null); a negative time is before the injection, in the end equilibration stage.</summary>
        ITimeStep GetOrCreateTimeStep(MethodTime? time);
        IMethodVisualization MethodVisualization { get; }
        IChromeleonTypes ChromeleonTypes { get; }
        IMethodQueries Queries { get; }
    }

    public interface IStageCollection : IEnumerable<IStage>
    {
        IStage GetStage(SeparationMethodStage stage);
        IStage GetStage(SeparationMethodStage stage, bool createMissing);
        ITimeStep GetFirstTimeStepOfStage(SeparationMethodStage stage, bool create);
        /// <summary>The first time step of the stage, or null when the method has no such stage.</summary>
        ITimeStep GetFirstTimeStepOfStage(SeparationMethodStage stage);
        void RemoveStage(IStage stage);
        void RemoveStage(SeparationMethodStage stage);
        /// <summary>Every time step of every stage, in stage order.</summary>
        IEnumerable<ITimeStep> GetAllTimeSteps();
    }

    public interface IStage
    {
        SeparationMethodStage Stage { get; }
        string Name { get; }
        string DisplayName { get; }
        /// <summary>Start time of the stage (setting it moves its time steps along).</summary>
        MethodTime Time { get; set; }
        ITimeStepCollection TimeSteps { get; }
        /// <summary>Length of the stage (the last time step's time after the stage start, unless set longer).</summary>
        MethodTime Duration { get; }
    }

    public interface ITimeStepCollection : IEnumerable<ITimeStep>
    {
        ITimeStep this[int index] { get; }
        int Count { get; }
        int IndexOf(ITimeStep timeStep);
        ITimeStep GetOrCreateTimeStep(MethodTime time);
    }

    public interface ITimeStep
    {
        MethodTime Time { get; }
        IStage Stage { get; }
        ISymbolStepCollection SymbolSteps { get; }
        /// <summary>Takes the time step (and its steps) out of its stage.</summary>
        void Remove();
        bool Removed { get; }
    }

    public interface ISymbolStepCollection : IEnumerable<ISymbolStep>
    {
        void Add(ISymbolStep step);
        void Insert(int index, ISymbolStep step);
        int Count { get; }
        int IndexOf(ISymbolStep step);
        ISymbolStep this[int index] { get; }
    }

    public interface IStep
    {
        ISymbol Symbol { get; }
        /// <summary>Takes the step out of its time step (no-op if it is in none).</summary>
        void Remove();
        /// <summary>True once the step was taken out of the method.</summary>
        bool Removed { get; }
    }

    public interface ISymbolStep : IStep
    {
        ITimeStep TimeStep { get; }
        IEditorComponent Component { get; }
    }

    public interface IValueExpression
    {
        string Text { get; }
        void Parse(string text, ExpressionParseOptions options);
        /// <summary>True when the last text parsed without error and is not empty.</summary>
        bool IsValid { get; }
        /// <summary>The value when the expression is a number (a numeric symbol's value), else null.</summary>
        double? ValueAsConstantDouble { get; set; }
        /// <summary>The value's text when the expression is a constant.</summary>
        string ValueAsConstantString { get; }
        /// <summary>Checks a text as Parse would, without taking it.</summary>
        ExpressionValidationResult Validate(string text, ExpressionParseOptions options);
        string ErrorMessage { get; }
        string Format(ExpressionFormatOptions options);
    }

    /// <summary>The parameter list of a command step as one text ("name=value, ...").</summary>
    public interface IParameterListExpression
    {
        string Format(bool includeNames);
        void Parse(string text, bool throwException);
        string ErrorMessage { get; }
    }

    public interface IPropertyStep : ISymbolStep
    {
        ISymbolValue SymbolValue { get; }
        IValueExpression ValueExpression { get; }
    }

    public interface ICommandStepParameter
    {
        ISymbol Symbol { get; }
        ISymbolValue SymbolValue { get; }
        string BindingValue { get; set; }
        IValueExpression ValueExpression { get; }
    }

    public interface ICommandStep : ISymbolStep
    {
        ICommandStepParameterCollection Parameters { get; }
        IParameterListExpression ParameterListExpression { get; }
    }

    /// <summary>The parameters of a command step, in the command's order; also found by parameter symbol.</summary>
    public interface ICommandStepParameterCollection : IList<ICommandStepParameter>
    {
        ICommandStepParameter this[IParameter parameter] { get; }
    }

    /// <summary>A property step the editor keeps in a stage for a component (written through PropertySymbolValue).</summary>
    public interface IStepLink
    {
        ISymbol Symbol { get; }
        SeparationMethodStage Stage { get; }
        ISymbolValue PropertySymbolValue { get; }
        /// <summary>The step while it is in the method, else null.</summary>
        ISymbolStep ConnectedStep { get; }
        event EventHandler<EventArgs> StepConnected;
        event EventHandler<EventArgs> StepDisconnecting;
    }

    public interface ISystemComponent
    {
        IInjectorSubsystem InjectorSubsystem { get; }
        IDataAcquisition DataAcquisition { get; }
        IPumpSubsystem PumpSubsystem { get; }
    }

    public interface IInjectorSubsystem
    {
        IInjectorDeviceCollection InjectorDevices { get; }
        IReadyForInjectDeviceCollection ReadyForInjectDevices { get; }
    }

    /// <summary>Devices that must report ready before an injection (e.g. an oven at temperature).</summary>
    public interface IReadyForInjectDeviceCollection : IEnumerable<ISymbol>
    {
        void Add(ISymbol device);
        int Count { get; }
    }

    public enum DeviceSelectionChangeContext { Wizard, IImportExport }

    public class DeviceSelectionChangeArgs : EventArgs
    {
        public DeviceSelectionChangeArgs(DeviceSelectionChangeContext context) { Context = context; }
        public DeviceSelectionChangeContext Context { get; }
        /// <summary>True when the handler should change the method's steps (the user changed the selection).</summary>
        public bool UpdateScript => Context == DeviceSelectionChangeContext.Wizard;
    }

    public class InjectorSelectionChangeArgs : EventArgs
    {
        public InjectorSelectionChangeArgs(DeviceSelectionChangeContext context) { Context = context; }
        public DeviceSelectionChangeContext Context { get; }
    }

    public interface IInjectorDevice
    {
        ISymbol Symbol { get; }
        bool Selected { get; }
        event EventHandler<DeviceSelectionChangeArgs> OnApplyDeviceSelection;
    }

    public interface IInjectorDeviceCollection : IEnumerable<IInjectorDevice>
    {
        IInjectorDevice Add(ISymbol device);
        int Count { get; }
        IInjectorDevice this[int index] { get; }
        /// <summary>The selected injector, or null.</summary>
        IInjectorDevice SelectedInjector { get; }
        event EventHandler InjectorSelectionChanged;
        event EventHandler<InjectorSelectionChangeArgs> OnApplyInjectorSelection;
    }
}

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Extensions
{
    /// <summary>A page that names its help topic.</summary>
    public interface IPageHelpSupport
    {
        HelpTopicId TopicId { get; set; }
    }

    public interface IInjectorDeviceCollectionExtensions
    {
        void SetSelectedInjector(IInjectorDevice device);
        int SelectedInjectorIndex { get; set; }
    }
}
