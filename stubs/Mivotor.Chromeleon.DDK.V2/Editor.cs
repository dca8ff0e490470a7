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
        Generic = 100, Primary = 200, Center = 300, Detector = 400, General = 500, ColumnCompartment = 600,
        Suppressor = 700, EluentGenerator = 800, SystemPage = 900, Auxiliary = 1000, ECDLamp = 1100,
        ECDPower = 1200, ECDRinseDesalter = 1300, Last = 10000,
    }

    public enum EditorViewOrder
    {
        Default = 100, Primary = 200, Center = 300, Detector = 400, Method = 500, Devices = 600,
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
        string Caption { get; }
        bool Visible { get; set; }
        string Description { get; set; }
        IDeviceModel DeviceModel { get; }
    }

    public enum EditMode
    {
        Method, Device, Edit, New, Modify, Page, Wizard, Editor, EditDevice, SingleMethod, SingleReport, MethodTemplate,
    }

    public enum PageEventContext { Verify, PressedOk }

    public class PageEventArgs : EventArgs
    {
        public PageEventArgs(IPage page) { Page = page; }
        public IPage Page { get; }
    }

    public class PageEnterArgs : PageEventArgs { public PageEnterArgs(IPage page) : base(page) { } }
    public class PageLeaveArgs : PageEventArgs { public PageLeaveArgs(IPage page) : base(page) { } }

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
        IStep CreateStep(ISymbol symbol);
        IEditorComponent CreateComponent(ISymbol symbol);
        event EventHandler<PageEnterArgs> PageEnterEvent;
        event EventHandler<PageLeaveArgs> PageLeaveEvent;
        event EventHandler<PageValidationArgs> PageValidationEvent;
        event EventHandler<EventArgs> WizardFinishEvent;
        event EventHandler EnabledChanged;
    }

    public interface IEditorComponentCollection : IEnumerable<IEditorComponent>
    {
        void Add(IEditorComponent component);
        int Count { get; }
    }

    public enum SeparationMethodStage
    {
        PreAcquisitionParameters, Injection, PostAcquisition, StartOfRun, AfterColumnEquilibration, AutozeroRequest,
        InitialEventMethod, TimeTable, Prepare, Startup, SystemSetup, Wash, Setup, MethodEndEquilibration,
        MethodInit2Detector, MethodStartSample,
    }

    [Flags]
    public enum ExpressionParseOptions { None = 0, ForceAscii = 1, RequireNumeric = 2, AllowEmpty = 4, ThrowException = 8 }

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
        /// <summary>The time step of the time table at that time (time zero for null).</summary>
        ITimeStep GetOrCreateTimeStep(MethodTime? time);
    }

    public interface IStageCollection : IEnumerable<IStage>
    {
        IStage GetStage(SeparationMethodStage stage);
        IStage GetStage(SeparationMethodStage stage, bool create);
        ITimeStep GetFirstTimeStepOfStage(SeparationMethodStage stage, bool create);
        void RemoveStage(IStage stage);
    }

    public interface IStage
    {
        SeparationMethodStage Stage { get; }
        MethodTime Time { get; }
        ITimeStepCollection TimeSteps { get; }
    }

    public interface ITimeStepCollection : IEnumerable<ITimeStep>
    {
        ITimeStep this[int index] { get; }
        int Count { get; }
        ITimeStep GetOrCreateTimeStep(MethodTime time);
    }

    public interface ITimeStep
    {
        MethodTime Time { get; }
        IStage Stage { get; }
        ISymbolStepCollection SymbolSteps { get; }
    }

    public interface ISymbolStepCollection : IEnumerable<ISymbolStep>
    {
        void Add(ISymbolStep step);
        void Insert(int index, ISymbolStep step);
        int Count { get; }
        ISymbolStep this[int index] { get; }
    }

    public interface IStep
    {
        ISymbol Symbol { get; }
        /// <summary>Takes the step out of its time step (no-op if it is in none).</summary>
        void Remove();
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
    }

    public interface IPropertyStep : ISymbolStep
    {
        ISymbolValue SymbolValue { get; }
        IValueExpression ValueExpression { get; }
    }

    public interface ICommandStepParameter
    {
        ISymbol Symbol { get; }
        string BindingValue { get; set; }
        IValueExpression ValueExpression { get; }
    }

    public interface ICommandStep : ISymbolStep
    {
        IList<ICommandStepParameter> Parameters { get; }
    }

    /// <summary>A property step the editor keeps in a stage for a component (written through PropertySymbolValue).</summary>
    public interface IStepLink
    {
        ISymbol Symbol { get; }
        SeparationMethodStage Stage { get; }
        ISymbolValue PropertySymbolValue { get; }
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
