// Stand-in for the instrument method editor's data acquisition and pump subsystems
// (plugIn.System.DataAcquisition / .PumpSubsystem): detectors with their channels, auxiliary
// channels, pumps. The editor keeps what the plug-ins register and prints it with the method.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Hosting;
using Mivotor.Chromeleon.DDK.V2.Symbols;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor
{
    public interface IDataAcquisition
    {
        IAuxiliaryChannelCollection Channels { get; }
        IDetectorCollection Detectors { get; }
        /// <summary>A description of a channel for a page's own acquisition controls (its AcqOn / AcqOff commands; times within the range).</summary>
        IChannelDescription CreateChannelDescription(ISymbol channel);
        IChannelDescription CreateChannelDescription(ISymbol channel, ICommand acquisitionOn, ICommand acquisitionOff, MethodTimeRange range);
    }

    /// <summary>A range of method times.</summary>
    public struct MethodTimeRange
    {
        public MethodTimeRange(MethodTime start, MethodTime end) { Start = start; End = end; }
        public MethodTime Start { get; }
        public MethodTime End { get; }
        public bool Contains(MethodTime time) => time.CompareTo(Start) >= 0 && time.CompareTo(End) <= 0;
    }

    public interface IChannelDescription
    {
        string Name { get; }
        ISymbol Symbol { get; }
        bool InitiallyActivated { get; set; }
        IChannelEditor CreateChannelEditor(IEditorComponent component);
    }

    public interface IChannelEditor
    {
        string Name { get; }
        IChannelDescription ChannelDescription { get; }
        bool Activated { get; set; }
        event EventHandler ActivatedChanged;
        /// <summary>The channel's component: active while the channel is activated (and its parents enabled).</summary>
        IEditorComponent Component { get; }
        IAcquisitionStepEditor AcquisitionOnEditor { get; }
        IAcquisitionStepEditor AcquisitionOffEditor { get; }
    }

    /// <summary>The channel editor a channel description made, and when it is made.</summary>
    public interface IChannelDescriptionExtensions
    {
        IChannelEditor GetChannelEditor();
        event EventHandler OnChannelEditorCreated;
    }

    public interface IChannelDescriptionCollection : IReadOnlyList<IChannelDescription>
    {
        IChannelDescription Add(ISymbol channel);
    }

    public interface IDetector
    {
        ISymbol Symbol { get; }
        bool Selected { get; set; }
        event EventHandler<EventArgs> SelectedChanged;
        IChannelDescriptionCollection Channels { get; }
    }

    public interface IDetectorCollection : IReadOnlyList<IDetector>
    {
        IDetector Add(ISymbol detector, bool selected);
    }

    public interface IAuxiliaryChannel
    {
        IChannelDescription ChannelDescription { get; }
        IEditorComponent ChannelComponent { get; }
    }

    public interface IAuxiliaryChannelCollection : IEnumerable<IAuxiliaryChannel>
    {
        IAuxiliaryChannel Add(ISymbol channel);
        /// <summary>Adds every channel of the device whose audit level is at least `minimumLevel`.</summary>
        void AddChannelsOfDevice(ISymbol device, AuditLevel minimumLevel);
    }

    public interface IPumpDescription
    {
        IDevice DeviceSymbol { get; }
        IGradientProperty FlowProperty { get; }
        IEnumerable<ISolventProperty> SolventProperties { get; }
        ICurveProperty CurveProperty { get; }
        /// <summary>True when the pump can follow another pump's gradient.</summary>
        bool IsSynchronizable { get; }
    }

    /// <summary>A curve (gradient shape) property of a pump or eluent generator.</summary>
    public interface ICurveProperty
    {
        INumericProperty Property { get; }
        string DisplayName { get; }
    }

    /// <summary>A property that follows a gradient, shaped by its curve.</summary>
    public interface IGradientProperty
    {
        INumericProperty Property { get; }
        ICurveProperty Curve { get; }
        string DisplayName { get; }
    }

    /// <summary>A solvent share (%B, %C, ...) of a pump.</summary>
    public interface ISolventProperty : IGradientProperty
    {
        bool IsWriteable { get; }
    }

    public interface IEluentGeneratorDescription
    {
        IDevice DeviceSymbol { get; }
        IGradientProperty Gradient { get; }
    }

    public interface IPumpSubsystem
    {
        IEnumerable<IPumpDescription> Pumps { get; }
        IList<IEluentGeneratorDescription> EluentGenerators { get; }
        ICurveProperty CreateCurveProperty(INumericProperty curve);
        IGradientProperty CreateGradientProperty(INumericProperty property, ICurveProperty curve);
        IEluentGeneratorDescription CreateEluentGeneratorDescription(IDevice device, IGradientProperty gradient);
    }

    /// <summary>Registers a device model's device as a detector of the data acquisition.</summary>
    public class BasicDetectorComponent
    {
        public BasicDetectorComponent(IDeviceModel deviceModel, bool selected)
        {
            DeviceModel = deviceModel;
            Detector = deviceModel.Component.SystemComponent.DataAcquisition.Detectors.Add(deviceModel.Component.Symbol, selected);
        }

        public IDeviceModel DeviceModel { get; }
        public IDetector Detector { get; }
    }
}

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Hosting
{
    /// <summary>A pump of the instrument: a device with a numeric Flow; its solvents are %A..%D, its gradient curve Curve.</summary>
    public class PumpDescription : IPumpDescription
    {
        internal PumpDescription(IDevice device)
        {
            DeviceSymbol = device;
            INumericProperty curve = device.Child("Curve") as INumericProperty;
            CurveProperty = curve == null ? null : new PumpSubsystem.CurveProperty { Property = curve };
            FlowProperty = new PumpSubsystem.GradientProperty { Property = (INumericProperty)device.Child("Flow"), Curve = CurveProperty };
            SolventProperties = new[] { "%A", "%B", "%C", "%D" }.Select(n => device.Child(n) as INumericProperty).Where(p => p != null)
                .Select(p => (ISolventProperty)new PumpSubsystem.GradientProperty { Property = p, Curve = CurveProperty }).ToList();
        }

        /// <summary>Every device of the symbol table that has a numeric Flow property.</summary>
        public static IEnumerable<IPumpDescription> FindPumps(ISymbolTable table) =>
            table == null ? Enumerable.Empty<IPumpDescription>()
                : table.Children.OfType<IDevice>().Where(d => d.Child("Flow") is INumericProperty).Select(d => (IPumpDescription)new PumpDescription(d)).ToList();

        public IDevice DeviceSymbol { get; }
        public IGradientProperty FlowProperty { get; }
        public IEnumerable<ISolventProperty> SolventProperties { get; }
        public ICurveProperty CurveProperty { get; }
        /// <summary>A pump with solvent channels can follow another pump's gradient.</summary>
        public bool IsSynchronizable => SolventProperties.Any();
    }

    public class DataAcquisition : IDataAcquisition
    {
        public IAuxiliaryChannelCollection Channels { get; } = new AuxiliaryChannelCollection();
        public IDetectorCollection Detectors { get; } = new DetectorCollection();
        public IChannelDescription CreateChannelDescription(ISymbol channel) => new ChannelDescription(channel);
        public IChannelDescription CreateChannelDescription(ISymbol channel, ICommand acquisitionOn, ICommand acquisitionOff, MethodTimeRange range) =>
            new ChannelDescription(channel) { AcquisitionOn = acquisitionOn, AcquisitionOff = acquisitionOff, Range = range };
    }

    public class ChannelDescription : IChannelDescription, IChannelDescriptionExtensions
    {
        ChannelEditor m_Editor;

        internal ChannelDescription(ISymbol symbol) { Symbol = symbol ?? throw new ArgumentNullException(nameof(symbol)); }
        public string Name => Symbol.Name;
        public ISymbol Symbol { get; }
        public bool InitiallyActivated { get; set; }
        internal ICommand AcquisitionOn, AcquisitionOff;
        internal MethodTimeRange? Range;
        public event EventHandler OnChannelEditorCreated;

        /// <summary>The channel's editor (made once; later calls return the same editor).</summary>
        public IChannelEditor CreateChannelEditor(IEditorComponent component)
        {
            if (m_Editor == null)
            {
                m_Editor = new ChannelEditor(this, component);
                OnChannelEditorCreated?.Invoke(this, EventArgs.Empty);
            }
            return m_Editor;
        }

        public IChannelEditor GetChannelEditor() => m_Editor;
    }

    public class ChannelEditor : IChannelEditor
    {
        bool m_Activated;

        internal ChannelEditor(ChannelDescription description, IEditorComponent parent)
        {
            ChannelDescription = description;
            m_Activated = description.InitiallyActivated;
            if (parent != null)
            {
                Component = parent.CreateComponent(description.Symbol);
                Component.Enabled = m_Activated;
                AcquisitionOnEditor = AcquisitionStepEditor.Create(Component, description.AcquisitionOn ?? description.Symbol.Child("AcqOn") as ICommand, description.Range);
                AcquisitionOffEditor = AcquisitionStepEditor.Create(Component, description.AcquisitionOff ?? description.Symbol.Child("AcqOff") as ICommand, description.Range);
            }
        }

        public string Name => ChannelDescription.Name;
        public IChannelDescription ChannelDescription { get; }
        public event EventHandler ActivatedChanged;
        /// <summary>Enabled while the channel is activated, so the channel's steps stay in the method only then.</summary>
        public IEditorComponent Component { get; }
        public IAcquisitionStepEditor AcquisitionOnEditor { get; }
        public IAcquisitionStepEditor AcquisitionOffEditor { get; }

        public bool Activated
        {
            get => m_Activated;
            set
            {
                if (m_Activated == value)
                    return;
                m_Activated = value;
                if (Component != null)
                    Component.Enabled = value;
                ActivatedChanged?.Invoke(this, EventArgs.Empty);
            }
        }
    }

    /// <summary>
    /// The channel's AcqOn / AcqOff command step: by default the method's default time (no step);
    /// a valid time puts the command into the time table at that time.
    /// </summary>
    public class AcquisitionStepEditor : IAcquisitionStepEditor
    {
        readonly IEditorComponent m_Component;
        ISymbolStep m_Step;
        bool m_Setting;

        AcquisitionStepEditor(IEditorComponent component, ICommand command, INumericProperty retention)
        {
            m_Component = component;
            Command = command;
            AcquisitionTimeValue = retention.CreateSymbolValue(true);
            AcquisitionTimeValue.PropertyChanged += (s, e) => Apply();
        }

        MethodTimeRange? m_Range;

        internal static IAcquisitionStepEditor Create(IEditorComponent component, ICommand command, MethodTimeRange? range = null)
        {
            var retention = component.EditMethod?.SymbolTable?.Child("System.Retention") as INumericProperty;
            return command == null || retention == null ? null : new AcquisitionStepEditor(component, command, retention) { m_Range = range };
        }

        public ICommand Command { get; }
        public bool Default => m_Step == null;
        public ISymbolValue AcquisitionTimeValue { get; }

        public void SetDefault()
        {
            m_Step?.Remove();
            m_Step = null;
            m_Setting = true;
            try { AcquisitionTimeValue.BindingValue = null; }
            finally { m_Setting = false; }
        }

        void Apply()
        {
            double? minutes = (AcquisitionTimeValue as INumericSymbolValue)?.Value;
            if (m_Setting || !minutes.HasValue || AcquisitionTimeValue.ValidationState.Failed)
                return;
            // A time outside the page's range (CreateChannelDescription) puts no step.
            if (m_Range.HasValue && !m_Range.Value.Contains(MethodTime.FromMinutes(minutes.Value)))
                return;
            m_Step?.Remove();
            m_Step = m_Component.CreateStep(Command);
            m_Component.EditMethod.GetOrCreateTimeStep(MethodTime.FromMinutes(minutes.Value)).SymbolSteps.Add(m_Step);
        }
    }

    public class ChannelDescriptionCollection : IChannelDescriptionCollection
    {
        readonly List<IChannelDescription> m_Channels = new List<IChannelDescription>();

        public IChannelDescription Add(ISymbol channel)
        {
            if (m_Channels.Any(c => c.Symbol.Path == channel.Path))
                throw new ArgumentException("Channel '" + channel.Path + "' is already registered.");
            var description = new ChannelDescription(channel);
            m_Channels.Add(description);
            return description;
        }

        public IChannelDescription this[int index] => m_Channels[index];
        public int Count => m_Channels.Count;
        public IEnumerator<IChannelDescription> GetEnumerator() => m_Channels.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class Detector : IDetector
    {
        bool m_Selected;
        internal Detector(ISymbol symbol, bool selected) { Symbol = symbol; m_Selected = selected; }
        public ISymbol Symbol { get; }
        public IChannelDescriptionCollection Channels { get; } = new ChannelDescriptionCollection();
        public event EventHandler<EventArgs> SelectedChanged;

        public bool Selected
        {
            get => m_Selected;
            set
            {
                if (m_Selected == value)
                    return;
                m_Selected = value;
                SelectedChanged?.Invoke(this, EventArgs.Empty);
            }
        }
    }

    public class DetectorCollection : IDetectorCollection
    {
        readonly List<IDetector> m_Detectors = new List<IDetector>();

        public IDetector Add(ISymbol detector, bool selected)
        {
            var added = new Detector(detector ?? throw new ArgumentNullException(nameof(detector)), selected);
            m_Detectors.Add(added);
            return added;
        }

        public IDetector this[int index] => m_Detectors[index];
        public int Count => m_Detectors.Count;
        public IEnumerator<IDetector> GetEnumerator() => m_Detectors.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class AuxiliaryChannel : IAuxiliaryChannel
    {
        internal AuxiliaryChannel(IChannelDescription description) { ChannelDescription = description; }
        public IChannelDescription ChannelDescription { get; }
        public IEditorComponent ChannelComponent { get; internal set; }
    }

    public class AuxiliaryChannelCollection : IAuxiliaryChannelCollection
    {
        readonly ChannelDescriptionCollection m_Descriptions = new ChannelDescriptionCollection();
        readonly List<IAuxiliaryChannel> m_Channels = new List<IAuxiliaryChannel>();

        public IAuxiliaryChannel Add(ISymbol channel)
        {
            var added = new AuxiliaryChannel(m_Descriptions.Add(channel));
            m_Channels.Add(added);
            return added;
        }

        public void AddChannelsOfDevice(ISymbol device, AuditLevel minimumLevel)
        {
            foreach (ISymbol channel in device.ChildrenOfType(SymbolType.Channel).Where(c => c.AuditLevel >= minimumLevel))
                Add(channel);
        }

        public IEnumerator<IAuxiliaryChannel> GetEnumerator() => m_Channels.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>Pumps and eluent generators of the instrument, as the plug-ins register them.</summary>
    public class PumpSubsystem : IPumpSubsystem
    {
        public List<IPumpDescription> PumpList { get; } = new List<IPumpDescription>();
        public IEnumerable<IPumpDescription> Pumps => PumpList;
        public IList<IEluentGeneratorDescription> EluentGenerators { get; } = new List<IEluentGeneratorDescription>();

        public ICurveProperty CreateCurveProperty(INumericProperty curve) =>
            new CurveProperty { Property = curve ?? throw new ArgumentNullException(nameof(curve)) };

        public IGradientProperty CreateGradientProperty(INumericProperty property, ICurveProperty curve) =>
            new GradientProperty { Property = property ?? throw new ArgumentNullException(nameof(property)), Curve = curve };

        public IEluentGeneratorDescription CreateEluentGeneratorDescription(IDevice device, IGradientProperty gradient) =>
            new EluentGeneratorDescription { DeviceSymbol = device ?? throw new ArgumentNullException(nameof(device)), Gradient = gradient };

        internal class CurveProperty : ICurveProperty { public INumericProperty Property { get; set; } public string DisplayName => Property.Name; }
        internal class GradientProperty : ISolventProperty
        {
            public INumericProperty Property { get; set; }
            public ICurveProperty Curve { get; set; }
            public string DisplayName => Property.Name;
            public bool IsWriteable => Property.Writeable;
        }
        class EluentGeneratorDescription : IEluentGeneratorDescription { public IDevice DeviceSymbol { get; set; } public IGradientProperty Gradient { get; set; } }
    }
}
