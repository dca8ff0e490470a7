// Stand-in for the method editor's instrument method transfer (translation wizard) API, namespace
// Mivotor.Chromeleon.DDK.V2.InstrumentMethodTransfer: the plug-in info a transfer-capable plug-in
// subscribes to, its six events and argument classes, stored actions, messages and the device page.
// Hosting.TransferSession does the wizard's part (used by the Host's `transfer` command).
// Called members only (from part 044).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Extensions;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodTransfer;
using Mivotor.Chromeleon.DDK.V2.Symbols;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using Mivotor.Chromeleon.Help;

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor
{
    /// <summary>What the editor tells a plug-in outside an editing session (e.g. in the transfer wizard).</summary>
    public interface IEditorPlugInInfo
    {
        string DriverID { get; }
        ISymbol Symbol { get; }
    }

    /// <summary>Implemented by a plug-in that wants the plug-in info (the editor calls it before any of its events).</summary>
    public interface ISupportPlugInInfo { void InitializePlugInInfo(IEditorPlugInInfo editorPlugInInfo); }
}

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Extensions
{
    /// <summary>Kinds of devices the editor recognises from their symbols.</summary>
    public static class SymbolKindExtensions
    {
        /// <summary>A column: a device with Length, Diameter and InjectionCounter.</summary>
        public static bool IsColumn(this ISymbol symbol) =>
            symbol is IDevice && symbol.Child("Length") != null && symbol.Child("Diameter") != null && symbol.Child("InjectionCounter") != null;

        /// <summary>A switching valve: a device with a CurrentPosition property.</summary>
        public static bool IsValve(this ISymbol symbol) => symbol is IDevice && symbol.Child("CurrentPosition") is IProperty;
    }
}

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodTransfer
{
    public interface ITransferPlugInInfo : IEditorPlugInInfo
    {
        MethodTransferInfo MethodTransferInfo { get; }
    }

    /// <summary>The transfer wizard's events; the wizard raises them in this order.</summary>
    public class MethodTransferInfo
    {
        public event EventHandler<QueryTranslationCapabilitiesEventArgs> OnQueryTranslationCapabilities;
        public event EventHandler<QueryTargetDeviceEventArgs> OnQueryTargetDevice;
        public event EventHandler<TranslateSymbolEventArgs> OnTranslateSymbol;
        public event EventHandler<CreateDevicePageEventArgs> OnCreateDevicePage;
        public event EventHandler<CollectActionsAndMessagesEventArgs> OnCollectActionsAndMessages;
        public event EventHandler<ExecuteActionEventArgs> OnExecuteTransferAction;

        internal T Raise<T>(T args) where T : EventArgs
        {
            Delegate handler = args is QueryTranslationCapabilitiesEventArgs ? OnQueryTranslationCapabilities
                : args is QueryTargetDeviceEventArgs ? OnQueryTargetDevice
                : args is TranslateSymbolEventArgs ? OnTranslateSymbol
                : args is CreateDevicePageEventArgs ? OnCreateDevicePage
                : args is CollectActionsAndMessagesEventArgs ? OnCollectActionsAndMessages
                : (Delegate)OnExecuteTransferAction;
            ((EventHandler<T>)handler)?.Invoke(this, args);
            return args;
        }
    }

    public enum TranslationCapability { None, Predefined, Translate }

    /// <summary>Values of a device's TempCtrl property.</summary>
    public enum NominalTempCtrl { Off = 0, On = 1 }

    /// <summary>How well a target device fits a source device (None: no match).</summary>
    public enum ModuleMatchLevel { None, DeviceTypeMatches, Partial, Full }

    public class QueryTranslationCapabilitiesEventArgs : EventArgs
    {
        public QueryTranslationCapabilitiesEventArgs(string sourceDriverID) { SourceDriverID = sourceDriverID; }
        public string SourceDriverID { get; }
        public TranslationCapability Result { get; set; }
    }

    public class QueryTargetDeviceEventArgs : EventArgs
    {
        public QueryTargetDeviceEventArgs(string sourceDriverID, IDevice sourceDevice, IEditMethod editMethod, string targetParentDevicePath)
        {
            SourceDriverID = sourceDriverID;
            SourceDevice = sourceDevice;
            EditMethod = editMethod;
            TargetParentDevicePath = targetParentDevicePath;
        }

        public string SourceDriverID { get; }
        public IDevice SourceDevice { get; }
        /// <summary>The method being transferred (its steps are on the source symbols).</summary>
        public IEditMethod EditMethod { get; }
        /// <summary>Path of the target plug-in's device.</summary>
        public string TargetParentDevicePath { get; }
        public ModuleMatchLevel MatchLevel { get; set; }
        public string DefaultTargetDevicePath { get; set; }
        public IList<string> MatchingTargetDevicePaths { get; } = new List<string>();
        public string IncompatibilityWarning { get; set; }
    }

    public class TranslateSymbolEventArgs : EventArgs
    {
        public TranslateSymbolEventArgs(string sourceDriverID, ISymbol sourceSymbol, string mappedTargetDevicePath, string targetSymbolPath)
        {
            SourceDriverID = sourceDriverID;
            SourceSymbol = sourceSymbol;
            MappedTargetDevicePath = mappedTargetDevicePath;
            TargetSymbolPath = targetSymbolPath;
        }

        public string SourceDriverID { get; }
        public ISymbol SourceSymbol { get; }
        /// <summary>The target device the source symbol's device was mapped to.</summary>
        public string MappedTargetDevicePath { get; }
        /// <summary>Proposed by the wizard (same name below the mapped device); empty: the symbol is not transferred.</summary>
        public string TargetSymbolPath { get; set; }
    }

    public class CreateDevicePageEventArgs : EventArgs
    {
        public CreateDevicePageEventArgs(string sourceDriverID) { SourceDriverID = sourceDriverID; }
        public string SourceDriverID { get; }
        /// <summary>Set by the plug-in: a control implementing IInitTransferDevicePage.</summary>
        public Control PageControl { get; set; }
        public WizardPageOrder PageOrder { get; set; }
    }

    public class CollectActionsAndMessagesEventArgs : EventArgs
    {
        public CollectActionsAndMessagesEventArgs(string sourceDriverID, ISymbol sourceDevice, IEditMethod editMethod,
            IDeviceNameMappingAccess deviceNameMapping, IMethodTransferActionCollection storedActions)
        {
            SourceDriverID = sourceDriverID;
            SourceDevice = sourceDevice;
            EditMethod = editMethod;
            DeviceNameMapping = deviceNameMapping;
            StoredActions = storedActions;
        }

        public string SourceDriverID { get; }
        public ISymbol SourceDevice { get; }
        public IEditMethod EditMethod { get; }
        public IDeviceNameMappingAccess DeviceNameMapping { get; }
        public IMethodTransferActionCollection StoredActions { get; }
    }

    public class ExecuteActionEventArgs : EventArgs
    {
        public ExecuteActionEventArgs(IMethodTransferAction action, IEditorComponent component)
        {
            Action = action;
            Component = component;
        }

        public IMethodTransferAction Action { get; }
        /// <summary>The target device's component in the new method.</summary>
        public IEditorComponent Component { get; }
        public bool Failed { get; set; }
    }

    public interface IMethodTransferAction { string Description { get; } }

    public interface IMethodTransferActionCollection : IEnumerable<IMethodTransferAction>
    {
        void AddAction(IMethodTransferAction action);
        /// <summary>An action the wizard carries out itself: a step of a target property at a stage and time.</summary>
        void AddPropertyStepAction(string stageName, MethodTime time, IProperty property, string value, string description);
        void RemoveAll();
    }

    public interface IMethodTransferMessages : IEnumerable<KeyValuePair<AuditLevel, string>>
    {
        void AddMessage(AuditLevel level, string text);
        void Clear();
    }

    /// <summary>Where a source device goes in the target instrument (the wizard's device mapping).</summary>
    public interface IDeviceNameMappingAccess
    {
        /// <summary>The target device mapped to the source device at that path, or null.</summary>
        IDevice DefaultTargetDevice(string sourceDevicePath);
    }

    public interface IMethodTransferPage : IDeviceNameMappingAccess
    {
        string Title { get; set; }
        string Description { get; set; }
        IMethodTransferMessages Messages { get; }
        IMethodTransferActionCollection StoredActions { get; }
        event EventHandler<PageLeaveArgs> PageLeaveEvent;
        event EventHandler<PageValidationArgs> PageValidationEvent;
    }

    /// <summary>Implemented by a plug-in's transfer page control; the wizard calls it once after OnCreateDevicePage.</summary>
    public interface IInitTransferDevicePage
    {
        void Initialize(IMethodTransferPage page, ISymbol plugInSymbol, IEditMethod editMethod, ISymbol sourceDeviceSymbol);
    }

    /// <summary>A property step written by the wizard: the property gets the value at that stage and time.</summary>
    public class PropertyStepAction : IMethodTransferAction
    {
        public PropertyStepAction(string stageName, MethodTime time, IProperty property, string value, string description)
        {
            StageName = stageName;
            Time = time;
            Property = property;
            Value = value;
            Description = description ?? property.Path + " = " + value;
        }

        public string StageName { get; }
        public MethodTime Time { get; }
        public IProperty Property { get; }
        public string Value { get; }
        public string Description { get; }
    }

    public class MethodTransferActionCollection : IMethodTransferActionCollection
    {
        readonly List<IMethodTransferAction> m_Actions = new List<IMethodTransferAction>();

        public void AddAction(IMethodTransferAction action) => m_Actions.Add(action ?? throw new ArgumentNullException(nameof(action)));
        public void AddPropertyStepAction(string stageName, MethodTime time, IProperty property, string value, string description) =>
            m_Actions.Add(new PropertyStepAction(stageName, time, property ?? throw new ArgumentNullException(nameof(property)), value, description));
        public void RemoveAll() => m_Actions.Clear();
        public IEnumerator<IMethodTransferAction> GetEnumerator() => m_Actions.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class MethodTransferMessages : IMethodTransferMessages
    {
        readonly List<KeyValuePair<AuditLevel, string>> m_Messages = new List<KeyValuePair<AuditLevel, string>>();

        public void AddMessage(AuditLevel level, string text) => m_Messages.Add(new KeyValuePair<AuditLevel, string>(level, text));
        public void Clear() => m_Messages.Clear();
        public IEnumerator<KeyValuePair<AuditLevel, string>> GetEnumerator() => m_Messages.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Hosting
{
    /// <summary>
    /// The transfer wizard: translates a method of a source instrument's device (the source symbols'
    /// values, as the source method's Initial steps) into a new method of the target plug-in's device.
    /// Call in order: QueryCapability, QueryTargetDevices, CreateDevicePage (then Next to leave it),
    /// Collect, Translate, Execute.
    /// </summary>
    public class TransferSession : ITransferPlugInInfo, IDeviceNameMappingAccess, IMethodTransferPage, IPageHelpSupport
    {
        readonly Dictionary<string, string> m_Mapping = new Dictionary<string, string>();

        public TransferSession(IInitEditorPlugIn plugIn, string sourceDriverId, IDevice sourceDevice, ISymbolTable sourceTable,
            string targetDriverId, IDevice targetDevice, ISymbolTable targetTable)
        {
            SourceDriverID = sourceDriverId;
            SourceDevice = sourceDevice;
            DriverID = targetDriverId;
            Symbol = targetDevice;
            SourceMethod = new EditMethod(sourceTable, EditMode.Method);
            // The source method's first stage (General) holds each writeable property's value.
            var stage = SourceMethod.Stages.GetFirstTimeStepOfStage(SeparationMethodStage.General, true);
            foreach (IProperty property in Descendants(sourceDevice).OfType<IProperty>().Where(p => p.Writeable))
            {
                var step = (IPropertyStep)SourceMethod.CreateStep(property, null);
                if (property is INumericProperty numeric && numeric.Value.HasValue)
                    ((INumericSymbolValue)step.SymbolValue).Value = numeric.Value;
                else if (property is IStringProperty text && !string.IsNullOrEmpty(text.Value))
                    step.SymbolValue.BindingValue = text.Value;
                else
                    continue;
                stage.SymbolSteps.Add(step);
            }
            Target = new EditorSession(plugIn, targetDriverId, targetDevice, targetTable, EditMode.Method);
            ((ISupportPlugInInfo)plugIn).InitializePlugInInfo(this);
        }

        public string SourceDriverID { get; }
        public IDevice SourceDevice { get; }
        public EditMethod SourceMethod { get; }
        /// <summary>The new method's editor (the target plug-in, initialised, with its pages).</summary>
        public EditorSession Target { get; }
        public string DriverID { get; }
        public ISymbol Symbol { get; }
        public MethodTransferInfo MethodTransferInfo { get; } = new MethodTransferInfo();

        // The device page's side of the wizard.
        public Control PageControl { get; private set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public HelpTopicId TopicId { get; set; }
        public IMethodTransferMessages Messages { get; } = new MethodTransferMessages();
        public IMethodTransferActionCollection StoredActions { get; } = new MethodTransferActionCollection();
        public event EventHandler<PageLeaveArgs> PageLeaveEvent;
        public event EventHandler<PageValidationArgs> PageValidationEvent;

        /// <summary>Actions the plug-in handed over in OnCollectActionsAndMessages.</summary>
        public IMethodTransferActionCollection CollectedActions { get; } = new MethodTransferActionCollection();

        static IEnumerable<ISymbol> Descendants(ISymbol symbol) => symbol.Children.SelectMany(c => new[] { c }.Concat(Descendants(c)));

        public TranslationCapability QueryCapability() =>
            MethodTransferInfo.Raise(new QueryTranslationCapabilitiesEventArgs(SourceDriverID)).Result;

        /// <summary>Asks for a target of the source device and of each device below it; the default targets become the mapping.</summary>
        public IList<QueryTargetDeviceEventArgs> QueryTargetDevices()
        {
            var answers = new List<QueryTargetDeviceEventArgs>();
            foreach (IDevice device in new[] { SourceDevice }.Concat(Descendants(SourceDevice).OfType<IDevice>()))
            {
                var args = MethodTransferInfo.Raise(new QueryTargetDeviceEventArgs(SourceDriverID, device, SourceMethod, Symbol.Path));
                answers.Add(args);
                if (args.MatchLevel != ModuleMatchLevel.None && !string.IsNullOrEmpty(args.DefaultTargetDevicePath))
                    m_Mapping[device.Path] = args.DefaultTargetDevicePath;
            }
            return answers;
        }

        /// <summary>Maps a source device to a target device by hand (the wizard's device mapping page).</summary>
        public void Map(string sourceDevicePath, string targetDevicePath) => m_Mapping[sourceDevicePath] = targetDevicePath;

        public IDevice DefaultTargetDevice(string sourceDevicePath) =>
            sourceDevicePath != null && m_Mapping.TryGetValue(sourceDevicePath, out string target) ? Target.Method.SymbolTable.Child(target) as IDevice : null;

        /// <summary>The plug-in's device page for this source, initialised; null when it has none.</summary>
        public Control CreateDevicePage()
        {
            var args = MethodTransferInfo.Raise(new CreateDevicePageEventArgs(SourceDriverID));
            PageControl = args.PageControl;
            (PageControl as IInitTransferDevicePage)?.Initialize(this, Symbol, SourceMethod, SourceDevice);
            return PageControl;
        }

        /// <summary>Validates the device page and leaves it with Next; returns the validation error or null.</summary>
        public string Next()
        {
            var validation = new PageValidationArgs(null, PageEventContext.Next);
            PageValidationEvent?.Invoke(this, validation);
            if (validation.Failed)
                return validation.ErrorMessage;
            PageLeaveEvent?.Invoke(this, new PageLeaveArgs(null, PageEventContext.Next));
            return null;
        }

        public void Collect() =>
            MethodTransferInfo.Raise(new CollectActionsAndMessagesEventArgs(SourceDriverID, SourceDevice, SourceMethod, this, CollectedActions));

        /// <summary>Translates each step of the source method into a step of the new method; returns one line per step.</summary>
        public IList<string> Translate()
        {
            StartTarget();
            var lines = new List<string>();
            foreach (IStage stage in SourceMethod.Stages.ToList())
                foreach (ITimeStep timeStep in stage.TimeSteps.ToList())
                    foreach (IPropertyStep step in timeStep.SymbolSteps.OfType<IPropertyStep>().ToList())
                    {
                        ISymbol device = step.Symbol;
                        while (device != null && !m_Mapping.ContainsKey(device.Path))
                            device = device.Parent;
                        string mapped = device == null ? null : m_Mapping[device.Path];
                        string proposed = mapped == null ? string.Empty : mapped + step.Symbol.Path.Substring(device.Path.Length);
                        var args = MethodTransferInfo.Raise(new TranslateSymbolEventArgs(SourceDriverID, step.Symbol, mapped, proposed));
                        var target = string.IsNullOrEmpty(args.TargetSymbolPath) ? null : Target.Method.SymbolTable.Child(args.TargetSymbolPath) as IProperty;
                        if (target == null)
                        {
                            lines.Add(step.Symbol.Path + " = " + step.SymbolValue.BindingValue + "  -> not transferred" + (string.IsNullOrEmpty(args.TargetSymbolPath) ? "" : " (no property " + args.TargetSymbolPath + ")"));
                            continue;
                        }
                        lines.Add(step.Symbol.Path + " = " + step.SymbolValue.BindingValue + "  -> " + Write(stage.Stage, timeStep.Time, target, step.SymbolValue.BindingValue));
                    }
            return lines;
        }

        bool m_Started;

        /// <summary>The new method is made by the target plug-in's editor (its Initialize, pages and their values).</summary>
        void StartTarget()
        {
            if (!m_Started)
                Target.Start();
            m_Started = true;
        }

        string Write(SeparationMethodStage stage, MethodTime time, IProperty property, string value)
        {
            // The first stage's values are the new method's initial values.
            if (stage == SeparationMethodStage.General)
                stage = EditMethod.InitialStage;
            ITimeStep timeStep = Target.Method.Stages.GetStage(stage, true).TimeSteps.GetOrCreateTimeStep(time);
            var step = timeStep.SymbolSteps.OfType<IPropertyStep>().FirstOrDefault(s => s.Symbol.Path == property.Path);
            if (step == null)
                timeStep.SymbolSteps.Add(step = (IPropertyStep)Target.Method.CreateStep(property, Target.PlugIn.Models.First().Component));
            step.SymbolValue.BindingValue = value;
            return property.Path + " = " + step.SymbolValue.BindingValue + (step.SymbolValue.ValidationState.Failed ? "  error: " + step.SymbolValue.ValidationState.ErrorMessage : "");
        }

        /// <summary>Carries out the page's and the collected actions on the new method; returns one line per action.</summary>
        public IList<string> Execute()
        {
            StartTarget();
            // The new method has the driver's quarantined startup stage that the actions write into.
            Target.Method.Stages.GetFirstTimeStepOfStage(SeparationMethodStage.DriverQuarantinedStartup, true);
            var lines = new List<string>();
            IEditorComponent component = Target.PlugIn.Models.First().Component;
            foreach (IMethodTransferAction action in StoredActions.Concat(CollectedActions).ToList())
            {
                if (action is PropertyStepAction own)
                {
                    IStage stage = Target.Method.Stages.FirstOrDefault(s => s.Name == own.StageName)
                        ?? Target.Method.Stages.GetStage((SeparationMethodStage)Enum.Parse(typeof(SeparationMethodStage), own.StageName), true);
                    lines.Add(own.Description + ": " + Write(stage.Stage, own.Time, own.Property, own.Value));
                    continue;
                }
                var args = MethodTransferInfo.Raise(new ExecuteActionEventArgs(action, component));
                lines.Add(action.GetType().Name + (string.IsNullOrEmpty(action.Description) ? "" : " (" + action.Description + ")") + (args.Failed ? ": failed" : ": done"));
            }
            return lines;
        }

        /// <summary>The device page's title, description, messages and stored actions.</summary>
        public string DescribePage()
        {
            var text = new StringBuilder();
            text.AppendLine("Transfer page: " + Title + (PageControl != null && !PageControl.Visible ? " (hidden: nothing to choose)" : ""));
            if (!string.IsNullOrEmpty(Description))
                text.AppendLine("  " + Description);
            foreach (var message in Messages)
                text.AppendLine("  " + message.Key + ": " + message.Value);
            foreach (IMethodTransferAction action in StoredActions)
                text.AppendLine("  Action " + action.GetType().Name + (string.IsNullOrEmpty(action.Description) ? "" : ": " + action.Description));
            return text.ToString();
        }
    }
}
