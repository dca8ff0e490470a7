namespace Brimerel.DataImport.ChemStationImportPlugin
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Runtime.Serialization;

    using Brimerel.DataImport.ChemStationImportPlugin.Properties;
    using Brimerel.DataImport.Utilities;
    using Brimerel.DataImporter.ImportUI;

    using Mivotor.Chromeleon.Data;

    /// <summary>
    /// ImportTask for ChemStation import
    /// </summary>
    [DataContract]
    public class ChemStationImportTask : DefaultImportTask
    {
        /// <summary>
        /// The property name for the method folder
        /// </summary>
        public const string DisplayNameMethodFolder = "Method Folder";

        /// <summary>
        /// The description for the method folder
        /// </summary>
        public const string DescriptionMethodFolder = "For importing ChemStation batch or sequence files, specify the processing method folder.";

        /// <summary>
        /// The processing method folder
        /// </summary>
        [DataMember]
        private string m_MethodFolder;


        /// <summary>
        /// Gets or sets the name of the method folder.
        /// </summary>
        /// <value>The name of the method folder.</value>
        [Browsable(true)]
        [LocalizableCategory("CategoryImport", "Import Settings")]
        [LocalizableDisplayName("DisplayNameMethodFolder", DisplayNameMethodFolder)]
        [LocalizableDescription("DescriptionMethodFolderForFile", DescriptionMethodFolder)]
        [Editor(typeof(System.Windows.Forms.Design.FolderNameEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string MethodFolder
        {
            // The [DataMember] attribute is on the backing field, so the value persists with the
            // serialized task. This property is the editor-facing wrapper around it.
            get
            {
                return m_MethodFolder;
            }
            set
            {
                // Nothing is validated here. Any string, including null, empty or a folder that
                // does not exist, is stored as given, so every consumer has to cope with those
                // cases itself.
                m_MethodFolder = value;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ChemStationImportTask"/> class.
        /// </summary>
        /// <param name="plugin">The plugin which creates the import task.</param>
        /// <param name="destination">The destination for created items.</param>
        /// <param name="sources">The sources from which items are imported.</param>
        /// <param name="name">The name of the import operation.</param>
        internal ChemStationImportTask(
            IImportPluginInfo plugin,
            Uri destination,
            IEnumerable<string> sources,
            string name)
            : base(plugin, destination, sources, name)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ChemStationImportTask"/> class.
        /// </summary>
        /// <param name="plugin">The plugin which creates the import task.</param>
        /// <param name="destination">The destination for created items.</param>
        /// <param name="source">The source from which items are imported.</param>
        /// <param name="name">The name of the import operation.</param>
        internal ChemStationImportTask(
            IImportPluginInfo plugin,
            Uri destination,
            string source,
            string name)
            : base(plugin, destination, source, name)
        {
        }
    }
}
