// Stand-in for the data system's data import framework (Brimerel.DataImporter and
// Brimerel.DataImporter.ImportUI): the base class of import plug-ins, import tasks and the folder
// nodes a user picks, with the framework's own step of running a task through its plug-in.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using Mivotor.Chromeleon.Data;
using Brimerel.DataImport.Utilities;

namespace Brimerel.DataImporter
{
    public class ImportPluginInfo : IImportPluginInfo
    {
        public ImportPluginInfo(string name, Type pluginType)
        {
            Name = name;
            PluginType = pluginType;
        }

        public string Name { get; }
        public Type PluginType { get; }
    }

    /// <summary>A folder the user picked, with where its data goes.</summary>
    public class FolderNodeInfo
    {
        public DirectoryInfo Source { get; set; }
        public Uri Destination { get; set; }
        public bool SearchSubfolders { get; set; }
    }

    /// <summary>One import: the sources, the destination folder and a name; kept between sessions by data contract.</summary>
    [DataContract]
    public abstract class ImportTask
    {
        protected ImportTask(IImportPluginInfo plugin, Uri destination, IEnumerable<string> sources, string name)
        {
            Plugin = plugin;
            Destination = destination;
            Sources = (sources ?? Enumerable.Empty<string>()).ToList();
            Name = string.IsNullOrEmpty(name) && Sources.Count > 0 ? Path.GetFileName(Sources[0].TrimEnd('/', '\\')) : name;
        }

        public IImportPluginInfo Plugin { get; private set; }
        [DataMember] public Uri Destination { get; private set; }
        [DataMember] public List<string> Sources { get; private set; }
        [DataMember] public string Name { get; private set; }

        public override string ToString() => Name + " (" + Sources.Count + " source(s)) -> " + Destination;
    }

    public abstract class ImportPluginBase
    {
        /// <summary>The task being run; set by the framework before it calls Import.</summary>
        protected ImportTask m_ImportTask;

        protected abstract IDataItem Import(IEnumerable<string> sources, IParentItem parent, out bool requiresLock);

        public virtual bool SupportsPluginSpecificFolderHandling => false;

        /// <summary>Turns picked folders into tasks; plug-ins without their own handling make one task per folder.</summary>
        public virtual List<ImportTask> PluginSpecificFolderHandling(IList<FolderNodeInfo> folderNodeInfos, IImportPluginInfo plugin)
        {
            return folderNodeInfos.Select(f => CreateImportTask(plugin, f.Destination, f.Source.FullName)).ToList();
        }

        public abstract ImportTask CreateImportTask(IImportPluginInfo plugin, Uri destination, IEnumerable<string> sources, string name = null);

        public abstract ImportTask CreateImportTask(IImportPluginInfo plugin, Uri destination, string source, string name = null);

        /// <summary>The task types the framework must know to keep tasks by data contract.</summary>
        public virtual IEnumerable<Type> GetKnownTypes()
        {
            return new[] { typeof(ImportUI.DefaultImportTask) };
        }

        /// <summary>The framework's step: runs the task through the plug-in into parent.</summary>
        public IDataItem RunImport(ImportTask task, IParentItem parent, out bool requiresLock)
        {
            m_ImportTask = task ?? throw new ArgumentNullException(nameof(task));
            return Import(task.Sources, parent, out requiresLock);
        }
    }
}

namespace Brimerel.DataImporter.ImportUI
{
    /// <summary>The task type of plug-ins that need no settings of their own.</summary>
    [DataContract]
    public class DefaultImportTask : ImportTask
    {
        public DefaultImportTask(IImportPluginInfo plugin, Uri destination, IEnumerable<string> sources, string name)
            : base(plugin, destination, sources, name) { }

        public DefaultImportTask(IImportPluginInfo plugin, Uri destination, string source, string name)
            : this(plugin, destination, new[] { source }, name) { }
    }
}
