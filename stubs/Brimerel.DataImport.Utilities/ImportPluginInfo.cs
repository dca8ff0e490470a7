using System;

namespace Brimerel.DataImport.Utilities
{
    /// <summary>What the import framework knows of an installed import plug-in.</summary>
    public interface IImportPluginInfo
    {
        string Name { get; }
        Type PluginType { get; }
    }
}
