// Stand-in for the method editor's extension interfaces (Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor
// .Extensions[.CommonPlugInData]): data that plug-ins of one instrument share (inverse gradient,
// tandem operation) and wizard pages placed at system positions. The editor's objects implement them.
using System;
using System.Collections.Generic;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Extensions.CommonPlugInData;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Extensions
{
    /// <summary>Positions of the system's own wizard pages.</summary>
    public enum SystemWizardPageOrder { DataAcquisition = 10, InjectorSelection = 20 }

    public interface IWizardPageCollectionExtensions
    {
        void Add(IPage page, SystemWizardPageOrder order);
    }

    public interface IEditorPlugInExtensions
    {
        ICommonPlugInData PlugInData { get; }
    }
}

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Extensions.CommonPlugInData
{
    public sealed class CommonPlugInDataKey
    {
        public CommonPlugInDataKey(string name) { Name = name; }
        public string Name { get; }
        public override string ToString() => Name;
    }

    public sealed class KnownKeys
    {
        public CommonPlugInDataKey InverseGradient { get; } = new CommonPlugInDataKey("InverseGradient");
        public CommonPlugInDataKey TandemContext { get; } = new CommonPlugInDataKey("TandemContext");
        public CommonPlugInDataKey WizardPageCreationContext { get; } = new CommonPlugInDataKey("WizardPageCreationContext");
    }

    public interface ICommonPlugInData
    {
        KnownKeys KnownKeys { get; }
        /// <summary>The object stored under the key, or null when there is none (or it is no T).</summary>
        T TryGetObject<T>(CommonPlugInDataKey key) where T : class;
        bool ContainsData(CommonPlugInDataKey key);
    }

    /// <summary>Two pumps run as one: the analytical gradient and its inverse.</summary>
    public interface IInverseGradient
    {
        IDevice AnalyticalPump { get; }
        IDevice InverseGradientPump { get; }
        /// <summary>Why the pair cannot be used, or null.</summary>
        string Error { get; }
    }

    public enum TandemState { None, Virtual, Physical }

    public interface ITandemContext
    {
        TandemState State { get; }
        IDevice AnalyticalPump { get; }
        IDevice ReconditioningPump { get; }
        /// <summary>The solvent channels whose names differ between the two pumps.</summary>
        IEnumerable<SolventNameConsistencyError> CheckSolventNameConsistency();
    }

    /// <summary>The instrument's shared plug-in data, filled by the editor (or a test) before the plug-ins start.</summary>
    public class CommonPlugInDataStore : ICommonPlugInData
    {
        readonly Dictionary<string, object> m_Objects = new Dictionary<string, object>();
        public KnownKeys KnownKeys { get; } = new KnownKeys();
        public void Set(CommonPlugInDataKey key, object value) => m_Objects[key.Name] = value;
        public T TryGetObject<T>(CommonPlugInDataKey key) where T : class =>
            key != null && m_Objects.TryGetValue(key.Name, out object value) ? value as T : null;
        public bool ContainsData(CommonPlugInDataKey key) => key != null && m_Objects.ContainsKey(key.Name);
    }
}
