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
    }

    public interface IChannelDescriptionCollection : IReadOnlyList<IChannelDescription>
    {
        IChannelDescription Add(ISymbol channel);
    }

    public interface IDetector
    {
        ISymbol Symbol { get; }
        bool Selected { get; set; }
        event EventHandler SelectedChanged;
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
    }

    public interface IPumpSubsystem
    {
        IEnumerable<IPumpDescription> Pumps { get; }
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
    public class DataAcquisition : IDataAcquisition
    {
        public IAuxiliaryChannelCollection Channels { get; } = new AuxiliaryChannelCollection();
        public IDetectorCollection Detectors { get; } = new DetectorCollection();
    }

    public class ChannelDescription : IChannelDescription
    {
        internal ChannelDescription(ISymbol symbol) { Symbol = symbol ?? throw new ArgumentNullException(nameof(symbol)); }
        public string Name => Symbol.Name;
        public ISymbol Symbol { get; }
        public bool InitiallyActivated { get; set; }
        public IChannelEditor CreateChannelEditor(IEditorComponent component) => new ChannelEditor(this);
    }

    public class ChannelEditor : IChannelEditor
    {
        bool m_Activated;
        internal ChannelEditor(ChannelDescription description) { ChannelDescription = description; m_Activated = description.InitiallyActivated; }
        public string Name => ChannelDescription.Name;
        public IChannelDescription ChannelDescription { get; }
        public event EventHandler ActivatedChanged;

        public bool Activated
        {
            get => m_Activated;
            set
            {
                if (m_Activated == value)
                    return;
                m_Activated = value;
                ActivatedChanged?.Invoke(this, EventArgs.Empty);
            }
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
        public event EventHandler SelectedChanged;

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

    public class PumpSubsystem : IPumpSubsystem
    {
        internal List<IPumpDescription> PumpList { get; } = new List<IPumpDescription>();
        public IEnumerable<IPumpDescription> Pumps => PumpList;
    }
}
