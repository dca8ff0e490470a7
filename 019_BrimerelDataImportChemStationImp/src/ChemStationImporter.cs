/*
 * Imports ChemStation data: Import checks a privilege, classifies the chosen files by extension,
 * builds a ChemStationReader and returns spectra data, a processing method or a sequence. Folder
 * import takes a separate path: PluginSpecificFolderHandling walks each folder recursively and
 * collects injection files from ".d" directories. It then groups them into one
 * ChemStationImportTask per folder that contains those ".d" directories. The Sequence property
 * reuses the sequence read by Import, or reads one on demand through the same reader.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Mivotor.Chromeleon.Data;
using Mivotor.Chromeleon.Common.UserManagement.Logon;
using Brimerel.DataImport.Utilities;
using Brimerel.DataImporter;

namespace Brimerel.DataImport.ChemStationImportPlugin
{
    internal class ChemStationImporter : ImportPluginBase
    {
        /// <summary>
        /// Holds the sequence from the last Import that reached ReadSequence; the Sequence property
        /// fills it lazily if it is still null.
        /// </summary>
        private ISequence m_Sequence;
        private IDataItem m_DataItem;
        private ChemStationReader m_ChemStationReader;
        
        /// <summary>
        /// Extensions, with leading dots, compared case-insensitively against FileInfo.Extension
        /// when injection files are collected.
        /// </summary>
        private const string InjectionFiles = ".ch,.uv,.log,.mac";
        /// <summary>
        /// A folder must have this extension, e.g. "Run1.D", for its files to be collected.
        /// </summary>
        private const string SampleDirectory = ".d";

        protected override IDataItem Import (IEnumerable<string> sources, IParentItem parent, out bool requiresLock)
        {
            requiresLock = false;
            // Without this privilege an error event is raised and null is returned, so nothing is
            // imported.
            if (!LogonData.HasPrivilege ("ImportNonChromeleonData"))
            {
                ImportHelper.RaiseImportEvent (this, ImportEventArgs.GeneralError (Utilities.Properties.Resources.NoPrivilege_NonCMBX));
                return null;
            }
            var filesList = sources.Select (source => new FileInfo (source)).ToList ();
            ImportType importType;
            // Two or more files are always treated as MultiFile; only a single file is classified
            // by its upper-cased extension, so "Sample.uvl" and "Sample.UVL" both become Spectra.
            if (filesList.Count > 1)
                importType = ImportType.MultiFile;
            else
            {
                switch (filesList.FirstOrDefault ().Extension.ToUpper ())
                {
                    case ".CH":
                        importType = ImportType.Channel;
                        break;
                    case ".REG":
                        importType = ImportType.DataMethod;
                        break;
                    case ".UVL":
                        importType = ImportType.Spectra;
                        break;
                    case ".CSV":
                        importType = ImportType.SampleList;
                        break;
                    case ".UV":
                        importType = ImportType.Spectra3D;
                        break;
                    case ".B":
                        importType = ImportType.Batch;
                        break;
                    case ".S":
                        importType = ImportType.Sequence;
                        break;
                    default:
                        importType = ImportType.Unknown;
                        break;
                }
            }

            // The reader is only created when the task is a ChemStationImportTask, which supplies
            // the method folder; every branch below reads from m_ChemStationReader.
            var chemImportTask = m_ImportTask as ChemStationImportTask;
            if (chemImportTask != null)
                m_ChemStationReader = new ChemStationReader (importType, filesList, chemImportTask.MethodFolder);
            
            // Spectra and data-method imports return before ReadSequence, so m_Sequence keeps its
            // earlier value.
            if (importType == ImportType.Spectra)
            {
                m_DataItem = m_ChemStationReader.AddSpectraData (filesList.FirstOrDefault ().FullName);
                return m_DataItem;
            }
            if (importType == ImportType.DataMethod)
                return m_ChemStationReader.GetProcessingMethod ();
            
            // Every other type, including MultiFile and Unknown, goes through ReadSequence, and a
            // non-null result is flagged as imported and displaying imported results.
            m_Sequence = m_ChemStationReader.ReadSequence ();
            if (m_Sequence != null)
            {
                m_Sequence.DisplayingImportedResults = true;
                m_Sequence.Imported = true;
            }
            return m_Sequence;
        }

        public ISequence Sequence
        {
            get
            {
                if (m_Sequence == null)
                    m_Sequence = m_ChemStationReader.ReadSequence ();
                return m_Sequence;
            }
        }

        public override bool SupportsPluginSpecificFolderHandling
        {
            get { return true; }
        }

        public override List<ImportTask> PluginSpecificFolderHandling (IList<FolderNodeInfo> folderNodeInfos, IImportPluginInfo plugin)
        {
            // Subfolder search is switched off on every node because BuildListOfFilesToProcess
            // does its own recursion.
            foreach (var folderNodeInfo in folderNodeInfos.ToList ())
                folderNodeInfo.SearchSubfolders = false;
            // The key is the file path without its extension, so "S1.D\DAD1A.ch" and
            // "S1.D\DAD1A.uv" give one entry, and the first file found is kept.
            var processfiles = new Dictionary<string, SequenceFile> ();
            foreach (var folderNodeInfo in folderNodeInfos)
                BuildListOfFilesToProcess (processfiles, folderNodeInfo);

            // Tasks are grouped by the full path of the sequence folder, and each group's
            // destination is taken from its first file.
            return processfiles.Where (x => !x.Value.FullSequence)
                               .GroupBy (y => y.Value.SequenceFileInfo.Directory.Parent.FullName)
                               .Select ((sequenceFileGroup) =>
                                         new ChemStationImportTask (plugin,
                                                                    sequenceFileGroup.FirstOrDefault ().Value.Destination,
                                                                    sequenceFileGroup.Select (x => x.Value.SequenceFileInfo.FullName).ToArray (),
                                                                    sequenceFileGroup.FirstOrDefault ().Value.SequenceName) as ImportTask).ToList ();
        }

        void BuildListOfFilesToProcess(Dictionary<string, SequenceFile> processfiles, FolderNodeInfo folderNodeInfo)
        {
            // Any "*" is removed so that an entry such as "*.ch" would become ".ch", the form
            // FileInfo.Extension returns.
            var injectionExtensions = InjectionFiles.Split (',')
                                                    .ToArray ()
                                                    .Select (x => x.Replace ("*", ""))
                                                    .ToArray ();

            // Files are taken only from the node's own folder, and only when that folder ends in
            // ".d"; recursion below still enters every subfolder, including those inside ".d"
            // folders.
            if (string.Equals (folderNodeInfo.Source.Extension, SampleDirectory, StringComparison.InvariantCultureIgnoreCase))
                AddFilesFromDirectory (processfiles, folderNodeInfo, injectionExtensions);

            foreach (var subFolder in folderNodeInfo.Source.EnumerateDirectories ())
            {
                // Each child node carries over the parent's destination and subfolder flag, so
                // every file found keeps the destination of the folder the user picked.
                var folderInfo = new FolderNodeInfo
                                 {
                                     Destination = folderNodeInfo.Destination,
                                     SearchSubfolders = folderNodeInfo.SearchSubfolders,
                                     Source = subFolder
                                 };
                BuildListOfFilesToProcess (processfiles, folderInfo);
            }
        }

        private void AddFilesFromDirectory(Dictionary<string, SequenceFile> processfiles, FolderNodeInfo folderNodeInfo, IEnumerable<string> injectionExtensions)
        {
            foreach (FileInfo file in folderNodeInfo.Source.EnumerateFiles().Where(f => injectionExtensions.Contains(f.Extension, StringComparer.InvariantCultureIgnoreCase)).ToArray())
            {
                // Joins the directory and the file name without its extension to make the key that
                // removes duplicates.
                var fnsequence = Path.Combine(Path.GetDirectoryName(file.FullName), Path.GetFileNameWithoutExtension(file.FullName));
                // The sequence name is the name of the folder that contains the ".d" folder, e.g.
                // "Seq1" for "Seq1\S1.D\DAD1A.ch", and it matches the grouping key in
                // PluginSpecificFolderHandling.
                if (!processfiles.ContainsKey(fnsequence))
                    processfiles.Add(fnsequence, new SequenceFile
                    {
                        SequenceName = file.Directory.Parent.Name,
                        SequenceFileInfo = file,
                        Destination = folderNodeInfo.Destination,
                        FullSequence = false
                    });
            }
        }

        /// <summary>
        /// Both overloads build a ChemStationImportTask, so the type check in Import succeeds for
        /// tasks made here.
        /// </summary>
        public override ImportTask CreateImportTask (IImportPluginInfo plugin, Uri destination, IEnumerable<string> sources, string name = null)
        {
            return new ChemStationImportTask (plugin, destination, sources, name);
        }

        public override ImportTask CreateImportTask (IImportPluginInfo plugin, Uri destination, String source, string name = null)
        {
            return new ChemStationImportTask (plugin, destination, source, name);
        }

        /// <summary>
        /// Adds ChemStationImportTask to the base list of known types, so the task type appears
        /// with the types the base class already reports.
        /// </summary>
        public override IEnumerable<Type> GetKnownTypes ()
        {
            var knownTypes = new List<Type>();
            knownTypes.AddRange(base.GetKnownTypes());
            knownTypes.Add(typeof(ChemStationImportTask));
            return knownTypes;
        }
    }
}
