// Stand-in for the instrument method editor: creates a device's editor plug-in, gives it the
// IEditorPlugIn it registers its device models and pages with, initialises the pages (binding the
// symbol controls), raises page enter / leave / validation / wizard-finish, and keeps the method.
// The Host's `editor` command shows an EditorSession's pages in a window.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Extensions;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Extensions.CommonPlugInData;
using Mivotor.Chromeleon.DDK.V2.Symbols;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using Mivotor.Chromeleon.Help;

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Hosting
{
    /// <summary>A control the editor binds to a symbol below its page's symbol (the Components controls).</summary>
    public interface ISymbolBoundControl
    {
        string SymbolPath { get; }
        bool IsBound { get; }
        void Bind(IEditorComponent pageComponent);
        /// <summary>Enters a text as the user would type / pick it, and commits it.</summary>
        void EnterText(string text);
        /// <summary>What the control shows, with its validation error if any.</summary>
        string Describe();
    }

    /// <summary>One editor run of one plug-in: its device models, pages and the method.</summary>
    public class EditorSession
    {
        Page m_Current;

        public EditorSession(IInitEditorPlugIn plugIn, string driverId, ISymbol deviceSymbol, ISymbolTable symbolTable, EditMode mode)
        {
            Method = new EditMethod(symbolTable, mode);
            PlugIn = new EditorPlugIn(plugIn, driverId, deviceSymbol, Method);
        }

        public EditMethod Method { get; }
        public EditorPlugIn PlugIn { get; }

        /// <summary>Every page as the editor lists it: wizard pages in order, then the editor views' pages.</summary>
        public IList<KeyValuePair<string, Page>> Pages { get; } = new List<KeyValuePair<string, Page>>();

        /// <summary>Messages of the controls that could not be bound (symbol missing).</summary>
        public IList<string> Warnings { get; } = new List<string>();

        /// <summary>Calls the plug-in's Initialize, then binds and initialises every page once.</summary>
        public void Start()
        {
            // The instrument's pumps are known to the editor before any plug-in starts.
            if (PlugIn.SystemComponent.PumpSubsystem is PumpSubsystem pumps && pumps.PumpList.Count == 0)
                pumps.PumpList.AddRange(PumpDescription.FindPumps(Method.SymbolTable));
            SystemRoles.Register(PlugIn);
            ((IInitEditorPlugIn)PlugIn.Instance).Initialize(PlugIn);
            foreach (DeviceModel model in PlugIn.Models)
            {
                foreach (var entry in model.Wizard.OrderBy(e => (int)e.Value))
                    Pages.Add(new KeyValuePair<string, Page>("Wizard: " + entry.Key.Caption, entry.Key));
                foreach (EditorDeviceView view in model.Views.OrderBy(v => (int)v.Order))
                    foreach (Page page in view.PageList)
                        Pages.Add(new KeyValuePair<string, Page>("Editor view " + view.Order + ": " + page.Caption, page));
            }
            foreach (Page page in Pages.Select(p => p.Value).Distinct())
            {
                // The controls get their controllers before the page's Initialize, and show their values after it.
                var deferred = Components.ControlBinder.Deferred = new List<Components.ControlBinder>();
                var shows = DeferredShows = new List<Action>();
                try { BindControls(page); }
                finally { Components.ControlBinder.Deferred = null; DeferredShows = null; }
                InitializingPageComponent = page.Component;
                try
                {
                    (page.Control as IInitPage)?.Initialize(page, Method);
                    // Parts of a page that are pages themselves (e.g. a timed events table) are initialized with it.
                    foreach (IInitPage part in Descendants(page.Control).OfType<IInitPage>().ToList())
                        part.Initialize(page, Method);
                }
                finally { InitializingPageComponent = null; }
                deferred.ForEach(binder => binder.Show());
                shows.ForEach(show => show());
                BindControls(page);
                // The editor shows one page at a time: a page is hidden until it is entered, and again when left.
                page.Control.Visible = false;
            }
            // As the method wizard does for a new method, the injector selected on Add is applied once the pages are initialised: its pages and steps follow it.
            (PlugIn.SystemComponent.Injectors.SelectedInjector as InjectorDevice)?.Apply(DeviceSelectionChangeContext.Wizard);
            // The user now edits the method's devices: a device-view session is open until Finish.
            Method.IsDeviceViewSessionOpen = true;
            foreach (DeviceModel model in PlugIn.Models)
                model.Component.RaiseSessionEnter(new SessionEventArgs(Method.Mode));
        }

        /// <summary>The component of the page whose Initialize runs: controls made there may bind to it at once.</summary>
        [ThreadStatic] public static IEditorComponent InitializingPageComponent;

        /// <summary>While the editor binds a page's controls before its Initialize: other bound controls add here what they show (run after Initialize).</summary>
        [ThreadStatic] public static List<Action> DeferredShows;

        void BindControls(Page page)
        {
            foreach (ISymbolBoundControl control in BoundControls(page.Control).Where(c => !c.IsBound && !string.IsNullOrEmpty(c.SymbolPath)))
            {
                control.Bind(page.Component);
                if (!control.IsBound)
                    Warnings.Add("Page '" + page.Caption + "': no symbol '" + control.SymbolPath + "' below '" + page.Component.Symbol?.Path + "'.");
            }
        }

        static IEnumerable<Control> Descendants(Control parent)
        {
            foreach (Control child in parent.Controls)
            {
                yield return child;
                foreach (Control inner in Descendants(child))
                    yield return inner;
            }
        }

        public static IEnumerable<ISymbolBoundControl> BoundControls(Control parent)
        {
            foreach (Control child in parent.Controls)
            {
                if (child is ISymbolBoundControl bound)
                    yield return bound;
                foreach (ISymbolBoundControl inner in BoundControls(child))
                    yield return inner;
            }
        }

        public Page CurrentPage => m_Current;

        /// <summary>
        /// Leaves the current page (PageLeaveEvent) and enters `page` (PageEnterEvent) in a context: Wizard
        /// for a page of the new-method wizard, Method for a page of the editor on the method as it stands.
        /// The same page entered in another context is left first.
        /// </summary>
        public void Enter(Page page, PageEventContext context = PageEventContext.Wizard)
        {
            if (m_Current != null && (m_Current != page || m_CurrentContext != context))
                m_Current.Component.RaiseLeave(new PageLeaveArgs(m_Current));
            if (m_Current != null)
                m_Current.Control.Visible = false;
            page.Control.Visible = true;
            m_Current = page;
            m_CurrentContext = context;
            m_EditorUsed |= context == PageEventContext.Method;
            page.Component.RaiseEnter(new PageEnterArgs(page, context));
        }

        PageEventContext m_CurrentContext;
        bool m_EditorUsed;

        /// <summary>Raises PageValidationEvent on every page; returns "caption: message" of each that failed.</summary>
        public IList<string> Validate(PageEventContext context)
        {
            var failures = new List<string>();
            foreach (Page page in Pages.Select(p => p.Value).Distinct())
            {
                var args = new PageValidationArgs(page, context);
                try { page.Component.RaiseValidation(args); }
                catch (PageValidationException ex) { args.Fail(ex.Message); }
                if (args.Failed)
                    failures.Add(page.Caption + ": " + args.ErrorMessage);
            }
            return failures;
        }

        /// <summary>
        /// Ends the session: leaves the current page and, unless a page was entered in the editor
        /// (context Method) rather than in the wizard only, raises WizardFinishEvent.
        /// </summary>
        public void Finish()
        {
            bool wizard = !m_EditorUsed;
            if (m_Current != null)
                m_Current.Component.RaiseLeave(new PageLeaveArgs(m_Current));
            m_Current = null;
            if (Method.IsDeviceViewSessionOpen)
            {
                foreach (DeviceModel model in PlugIn.Models)
                    model.Component.RaiseSessionLeave(new SessionEventArgs(Method.Mode));
                Method.IsDeviceViewSessionOpen = false;
            }
            // A page's component is a child of its device model's component: it is reached from there.
            if (wizard)
                foreach (DeviceModel model in PlugIn.Models)
                    model.Component.RaiseWizardFinish();
        }

        /// <summary>The method and the system registrations, as printed when the editor closes.</summary>
        public string Describe()
        {
            var text = new StringBuilder(Method.Describe());
            SystemComponent system = PlugIn.SystemComponent;
            if (system.ReadyDevices.Count > 0)
                text.AppendLine("Ready-for-inject devices: " + string.Join(", ", system.ReadyDevices.Select(s => s.Path)));
            if (system.Injectors.Count > 0)
                text.AppendLine("Injector devices: " + string.Join(", ", system.Injectors.Select(s => s.Symbol.Path + (s.Selected ? " (selected)" : ""))));
            var acquisition = (DataAcquisition)system.DataAcquisition;
            foreach (IDetector detector in acquisition.Detectors)
                text.AppendLine("Detector " + detector.Symbol.Path + (detector.Selected ? " (selected)" : "") + ": channels "
                    + string.Join(", ", detector.Channels.Select(c => c.Name + (c.InitiallyActivated ? " (on)" : ""))));
            foreach (IEluentGeneratorDescription generator in system.PumpSubsystem.EluentGenerators)
                text.AppendLine("Eluent generator " + generator.DeviceSymbol.Path + ": gradient " + generator.Gradient?.Property.Path + ", curve " + generator.Gradient?.Curve?.Property.Path);
            if (acquisition.Channels.Any())
                text.AppendLine("Data acquisition channels: " + string.Join(", ", acquisition.Channels.Select(c => c.ChannelDescription.Symbol.Path
                    + (((IChannelDescriptionExtensions)c.ChannelDescription).GetChannelEditor()?.Activated == true ? " (on)" : ""))));
            return text.ToString();
        }
    }

    public class EditorPlugIn : IEditorPlugIn, IDeviceModelCollection, IEditorPlugInExtensions
    {
        internal EditorPlugIn(IInitEditorPlugIn instance, string driverId, ISymbol symbol, EditMethod method)
        {
            Instance = instance;
            DriverID = driverId;
            Symbol = symbol;
            Method = method;
        }

        internal EditMethod Method { get; }
        internal List<DeviceModel> Models { get; } = new List<DeviceModel>();
        internal SystemComponent SystemComponent { get; } = new SystemComponent();
        public object Instance { get; }
        public string DriverID { get; }
        public ISymbol Symbol { get; }
        public IDeviceModelCollection DeviceModels => this;
        /// <summary>Data the instrument's plug-ins share (empty unless the editor's caller fills it).</summary>
        public CommonPlugInDataStore PlugInData { get; } = new CommonPlugInDataStore();
        ICommonPlugInData IEditorPlugInExtensions.PlugInData => PlugInData;
        public ISystemComponent System => SystemComponent;

        public IDeviceModel Add(ISymbol deviceSymbol, DeviceIcon icon) => AddModel(deviceSymbol, icon.ToString());
        public IDeviceModel Add(ISymbol deviceSymbol, Image image) => AddModel(deviceSymbol, "image");
        public IDeviceModel Add(ISymbol deviceSymbol, Icon icon) => AddModel(deviceSymbol, "icon");

        IDeviceModel AddModel(ISymbol deviceSymbol, string icon)
        {
            if (deviceSymbol == null)
                throw new ArgumentNullException(nameof(deviceSymbol));
            var model = new DeviceModel(this, deviceSymbol, icon);
            Models.Add(model);
            return model;
        }

        public IEnumerator<IDeviceModel> GetEnumerator() => Models.Cast<IDeviceModel>().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class DeviceModel : IDeviceModel, IWizardPageCollection, IEditorDeviceViewCollection, IWizardPageCollectionExtensions
    {
        internal DeviceModel(EditorPlugIn plugIn, ISymbol symbol, string icon)
        {
            Owner = plugIn;
            Icon = icon;
            DeviceName = symbol.Name;
            Component = new EditorComponent(symbol, plugIn.Method, plugIn.SystemComponent, null);
        }

        internal EditorPlugIn Owner { get; }
        internal List<KeyValuePair<Page, WizardPageOrder>> Wizard { get; } = new List<KeyValuePair<Page, WizardPageOrder>>();
        internal List<EditorDeviceView> Views { get; } = new List<EditorDeviceView>();
        public string Icon { get; }
        public EditorComponent Component { get; }
        IEditorComponent IDeviceModel.Component => Component;
        public string DeviceName { get; set; }
        public string DeviceType { get; set; }
        public IWizardPageCollection WizardPages => this;
        public IEditorDeviceViewCollection EditorDeviceViews => this;
        public IEditorPlugIn PlugIn => Owner;

        public IPage CreatePage(Control control, string caption, ISymbol symbol)
        {
            if (control == null)
                throw new ArgumentNullException(nameof(control));
            return new Page(this, control, caption, (EditorComponent)Component.CreateComponent(symbol ?? Component.Symbol));
        }

        public void Add(IPage page, WizardPageOrder order) => Wizard.Add(new KeyValuePair<Page, WizardPageOrder>((Page)page, order));
        /// <summary>System pages come before the device pages (WizardPageOrder values start at 100).</summary>
        public void Add(IPage page, SystemWizardPageOrder order) => Wizard.Add(new KeyValuePair<Page, WizardPageOrder>((Page)page, (WizardPageOrder)(int)order));

        public IEditorDeviceView Add(EditorViewOrder order)
        {
            var view = new EditorDeviceView(order);
            Views.Add(view);
            return view;
        }

        IEnumerator<IPage> IEnumerable<IPage>.GetEnumerator() => Wizard.Select(e => (IPage)e.Key).GetEnumerator();
        IEnumerator<IEditorDeviceView> IEnumerable<IEditorDeviceView>.GetEnumerator() => Views.Cast<IEditorDeviceView>().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => Views.GetEnumerator();
    }

    public class EditorDeviceView : IEditorDeviceView, IPageCollection
    {
        internal EditorDeviceView(EditorViewOrder order) { Order = order; }
        internal List<Page> PageList { get; } = new List<Page>();
        public EditorViewOrder Order { get; }
        public IPageCollection Pages => this;
        public void Add(IPage page) => PageList.Add((Page)page);
        public IEnumerator<IPage> GetEnumerator() => PageList.Cast<IPage>().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class Page : IPage, IPageHelpSupport
    {
        internal Page(DeviceModel model, Control control, string caption, EditorComponent component)
        {
            DeviceModel = model;
            Control = control;
            Caption = caption;
            Component = component;
        }

        public EditorComponent Component { get; }
        IEditorComponent IPage.Component => Component;
        public Control Control { get; }
        public string Caption { get; set; }
        public bool Enabled { get => Control.Enabled; set => Control.Enabled = value; }
        public bool Visible { get; set; } = true;
        public string Description { get; set; }
        public IDeviceModel DeviceModel { get; }
        public HelpTopicId TopicId { get; set; }
    }

    public class EditorComponent : IEditorComponent, IEditorComponentCollection
    {
        readonly List<EditorComponent> m_Children = new List<EditorComponent>();
        bool m_Enabled = true;

        internal EditorComponent(ISymbol symbol, EditMethod method, SystemComponent system, EditorComponent parent)
        {
            Symbol = symbol;
            Method = method;
            System = system;
            Parent = parent;
        }

        internal EditMethod Method { get; }
        internal SystemComponent System { get; }
        public ISymbol Symbol { get; }
        public IEditMethod EditMethod => Method;
        public ISystemComponent SystemComponent => System;
        public IEditorComponent Parent { get; }
        public IEditorComponentCollection Children => this;
        public int Count => m_Children.Count;
        public bool? IsActive => IsEffectivelyEnabled(this);

        /// <summary>A disabled component (or one below a disabled parent) keeps no steps in the method.</summary>
        public bool Enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled == value)
                    return;
                m_Enabled = value;
                RaiseEnabledChanged();
            }
        }

        public static bool IsEffectivelyEnabled(IEditorComponent component) =>
            component.Enabled && (component.Parent == null || IsEffectivelyEnabled(component.Parent));

        void RaiseEnabledChanged()
        {
            EnabledChanged?.Invoke(this, EventArgs.Empty);
            IsActiveChanged?.Invoke(this, new ActiveChangedEventArgs(IsActive, true));
            foreach (EditorComponent child in m_Children.ToList())
                child.RaiseEnabledChanged();
        }

        public ISymbolStep CreateStep(ISymbol symbol) => Method.CreateStep(symbol, this);

        public void SetEnabled(bool enabled, bool updateScript)
        {
            if (updateScript)
                Enabled = enabled;
            else
                m_Enabled = enabled;
        }

        public IEditorComponent CreateComponent(ISymbol symbol)
        {
            var child = new EditorComponent(symbol, Method, System, this);
            m_Children.Add(child);
            return child;
        }

        /// <summary>Name of a component made for no symbol (or under a name of its own).</summary>
        public string Name { get; private set; }

        public IEditorComponent CreateComponent(ISymbol symbol, string name)
        {
            var child = (EditorComponent)CreateComponent(symbol);
            child.Name = name;
            return child;
        }

        public IEditorComponent Add(ISymbol symbol) => CreateComponent(symbol);

        public event EventHandler<ActiveChangedEventArgs> IsActiveChanged;
        public event EventHandler<SessionEventArgs> DeviceViewSessionEnterEvent;
        public event EventHandler<SessionEventArgs> DeviceViewSessionLeaveEvent;

        internal void RaiseSessionEnter(SessionEventArgs args) { DeviceViewSessionEnterEvent?.Invoke(this, args); foreach (var c in m_Children.ToList()) c.RaiseSessionEnter(args); }
        internal void RaiseSessionLeave(SessionEventArgs args) { DeviceViewSessionLeaveEvent?.Invoke(this, args); foreach (var c in m_Children.ToList()) c.RaiseSessionLeave(args); }

        public void Add(IEditorComponent component)
        {
            if (!(component is EditorComponent own) || own.Parent != this && own.Parent != null)
                throw new ArgumentException("The component belongs to another parent.");
            if (!m_Children.Contains(own))
                m_Children.Add(own);
        }

        public event EventHandler<PageEnterArgs> PageEnterEvent;
        public event EventHandler<PageLeaveArgs> PageLeaveEvent;
        public event EventHandler<PageValidationArgs> PageValidationEvent;
        public event EventHandler<EventArgs> WizardFinishEvent;
        public event EventHandler EnabledChanged;

        internal void RaiseEnter(PageEnterArgs args) { PageEnterEvent?.Invoke(this, args); foreach (var c in m_Children.ToList()) c.RaiseEnter(args); }
        internal void RaiseLeave(PageLeaveArgs args) { PageLeaveEvent?.Invoke(this, args); foreach (var c in m_Children.ToList()) c.RaiseLeave(args); }
        internal void RaiseValidation(PageValidationArgs args) { PageValidationEvent?.Invoke(this, args); foreach (var c in m_Children.ToList()) c.RaiseValidation(args); }
        internal void RaiseWizardFinish() { WizardFinishEvent?.Invoke(this, EventArgs.Empty); foreach (var c in m_Children.ToList()) c.RaiseWizardFinish(); }

        public IEnumerator<IEditorComponent> GetEnumerator() => m_Children.Cast<IEditorComponent>().ToList().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class SystemComponent : ISystemComponent, IInjectorSubsystem, IReadyForInjectDeviceCollection
    {
        internal List<ISymbol> ReadyDevices { get; } = new List<ISymbol>();
        internal InjectorDeviceCollection Injectors { get; } = new InjectorDeviceCollection();
        public IInjectorSubsystem InjectorSubsystem => this;
        public IDataAcquisition DataAcquisition { get; } = new DataAcquisition();
        public IPumpSubsystem PumpSubsystem { get; } = new PumpSubsystem();
        public IInjectorDeviceCollection InjectorDevices => Injectors;
        public IReadyForInjectDeviceCollection ReadyForInjectDevices => this;
        int IReadyForInjectDeviceCollection.Count => ReadyDevices.Count;

        void IReadyForInjectDeviceCollection.Add(ISymbol device)
        {
            if (device == null)
                throw new ArgumentNullException(nameof(device));
            if (!ReadyDevices.Contains(device))
                ReadyDevices.Add(device);
        }

        IEnumerator<ISymbol> IEnumerable<ISymbol>.GetEnumerator() => ReadyDevices.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => ReadyDevices.GetEnumerator();
    }

    public class InjectorDevice : IInjectorDevice
    {
        internal InjectorDevice(ISymbol symbol) { Symbol = symbol; }
        public ISymbol Symbol { get; }
        public bool Selected { get; internal set; }
        public event EventHandler<DeviceSelectionChangeArgs> OnApplyDeviceSelection;
        internal void Apply(DeviceSelectionChangeContext context) => OnApplyDeviceSelection?.Invoke(this, new DeviceSelectionChangeArgs(context));
    }

    /// <summary>Injectors of the instrument; the first one added is selected.</summary>
    public class InjectorDeviceCollection : IInjectorDeviceCollection, IInjectorDeviceCollectionExtensions
    {
        readonly List<InjectorDevice> m_Devices = new List<InjectorDevice>();

        public IInjectorDevice Add(ISymbol device)
        {
            var injector = new InjectorDevice(device) { Selected = m_Devices.Count == 0 };
            m_Devices.Add(injector);
            return injector;
        }

        public int Count => m_Devices.Count;
        public IInjectorDevice this[int index] => m_Devices[index];
        public IInjectorDevice SelectedInjector => m_Devices.FirstOrDefault(d => d.Selected);
        public event EventHandler InjectorSelectionChanged;
        public event EventHandler<InjectorSelectionChangeArgs> OnApplyInjectorSelection;

        public int SelectedInjectorIndex
        {
            get => m_Devices.FindIndex(d => d.Selected);
            set
            {
                if (value < -1 || value >= m_Devices.Count)
                    throw new ArgumentOutOfRangeException(nameof(value));
                if (value == SelectedInjectorIndex)
                    return;
                for (int i = 0; i < m_Devices.Count; i++)
                    m_Devices[i].Selected = i == value;
                InjectorSelectionChanged?.Invoke(this, EventArgs.Empty);
                OnApplyInjectorSelection?.Invoke(this, new InjectorSelectionChangeArgs(DeviceSelectionChangeContext.Wizard));
                foreach (InjectorDevice device in m_Devices)
                    device.Apply(DeviceSelectionChangeContext.Wizard);
            }
        }

        public void SetSelectedInjector(IInjectorDevice device) => SelectedInjectorIndex = m_Devices.IndexOf(device as InjectorDevice);

        public IEnumerator<IInjectorDevice> GetEnumerator() => m_Devices.Cast<IInjectorDevice>().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
