/*
 * Turns ChemStation files into a sequence of injections, processing methods and spectra libraries.
 * The constructor fixes the import type, working file and sequence name; ReadSequence then builds
 * the sequence once and branches on the import type into single-channel, 3D, batch or sequence,
 * sample-list or multi-folder reading. The batch, sequence, sample-list and multi-folder paths
 * load method data through the shared CsImport instance, which AddProcessingMethodData turns into
 * detection settings and target components. Each injection built is committed straight away
 * through CreateInterface, whose failures become import events rather than exceptions.
 * AddSpectraData and GetProcessingMethod are separate entry points that build a spectra library
 * from a given file, or a standalone processing method from the working file's folder.
 */
namespace Brimerel.DataImport.ChemStationImportPlugin
{
    using Mivotor.Chromeleon.Common.DataTypes;
    using Mivotor.Chromeleon.Data;
    using Mivotor.Chromeleon.RawData;
    using Mivotor.Chromeleon.Data.Common;
    using Brimerel.DataImport.CsDataReader;
    using Brimerel.DataImport.ChemStationImportPlugin.Properties;
    using Brimerel.DataImport.ChemStationImportPlugin.Readers;
    using Brimerel.DataImport.Utilities;
    using Brimerel.ImportFramework.ImportedResultsFramework;

    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text.RegularExpressions;

    using PeakWindow = Brimerel.DataImport.CsDataReader.StaticMethods.PeakWindow;

    /// <summary>
    /// Contains methods to read ChemStation files
    /// </summary>
    internal class ChemStationReader
    {
        #region Private Fields
        /// <summary>
        /// Cached result of ReadSequence; stays null until the first call, after which every call
        /// returns this same instance.
        /// </summary>
        private ISequence m_Sequence;

        /// <summary>
        /// The file that will be read
        /// </summary>
        private readonly FileInfo m_WorkingFile;

        /// <summary>
        /// All input files; only the multi-file path reads the whole list, while the other paths
        /// use just the first entry through m_WorkingFile.
        /// </summary>
        private readonly IEnumerable<FileInfo> m_FileList;

        /// <summary>
        /// The Import Type of the file being read
        /// </summary>
        private readonly ImportType m_ImportType;

        /// <summary>
        /// The name of the sequence being imported
        /// </summary>
        private string m_SequenceName;

        /// <summary>
        /// User-chosen processing method folder; null or empty means no folder was given, and the
        /// lookup then falls back to the import file's own directory.
        /// </summary>
        private string m_MethodFolder;

        /// <summary>
        /// 60 seconds times 100 hundredths gives 6000; AddSpectraData divides by the same figure
        /// when converting retention times to minutes.
        /// </summary>
        internal const int HundrethsOfSecondsInMinute = 6000;

        /// <summary>
        /// Shared importer whose method, sample and spectrum lists are read after each Import call;
        /// the multi-file path swaps in a fresh instance before loading a method.
        /// </summary>
        private CsImport m_CsImporter = new CsImport();
        #endregion

        #region Constructors

        /// <summary>
        /// Instantiates a new instance of the <see cref="ChemStationReader"/> class.
        /// </summary>
        /// <param name="importType">The import type of the file being read</param>
        /// <param name="workingFiles">The list of files to be read</param>
        /// <param name="methodFolder">The method folder to import processing methods from</param>
        public ChemStationReader(ImportType importType, IEnumerable<FileInfo> workingFiles, string methodFolder)
        {
            // The file list needs at least one entry: both branches below dereference its first
            // element.
            m_MethodFolder = methodFolder;
            m_FileList = workingFiles;
            if (importType != ImportType.MultiFile)
            {
                m_WorkingFile = workingFiles.FirstOrDefault();
                // Single-file imports name the sequence after the file, so a file named Run5.b
                // gives the name Run5.
                m_SequenceName = Path.GetFileNameWithoutExtension(workingFiles.FirstOrDefault().Name);
            }
            else
            {
                // If it's a multi-file, set the sequence name to the enclosing folder's name
                // We can assume all files in the list are from the same directory
                m_SequenceName = m_FileList.FirstOrDefault().Directory.Parent.Name;
            }
            
            m_ImportType = importType;
        }
        #endregion

        #region Protected Properties
        /// <summary>
        /// Gets the sequence this reader reads into
        /// </summary>
        protected ISequence Sequence
        {
            get { return m_Sequence; }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Reads the Imported Items into a Sequence
        /// </summary>
        public ISequence ReadSequence()
        {
            // Reading happens once; later calls skip all file access and return the cached
            // sequence.
            if (m_Sequence != null)
            {
                return m_Sequence;

            } // ends "if (m_Sequence != null )"

            if (m_SequenceName != null)
            {
                // The name is sanitised for the sequence item type before the sequence is created
                // with it.
                String sanitisedItemName = DataItemArgumentTester.SanitiseItemName(m_SequenceName, ItemTypeId.iidSequence, String.Empty);
                m_Sequence = new Sequence(sanitisedItemName)
                {
                };
            }
            else
            {
                m_Sequence = new Sequence();
            }

            if (m_ImportType == ImportType.Channel)
            {
                SampleReader oSampleReader = new SampleReader();

                // Channel imports get an empty processing method named after the sequence, since a
                // single channel file carries no method data.
                ProcessingMethod oProcMethod = new ProcessingMethod(m_Sequence.Name)
                    {
                    }; // ends processing method
                m_Sequence.ProcessingMethods.Add(oProcMethod);

                CreateInterface(oSampleReader.ReadInjection( m_Sequence, m_WorkingFile));
                return m_Sequence;

                // ends "if (m_ImportType == ImportType.Channel)"
            }
            else if (m_ImportType == ImportType.Batch || m_ImportType == ImportType.Sequence)
            {
                AddBatchData(m_WorkingFile.FullName);
                return m_Sequence;
            }
            else if (m_ImportType == ImportType.SampleList)
            {
                try
                {
                    // Any exception from sample-list parsing is reported as an invalid-CSV error
                    // event rather than thrown, and the sequence is still returned with whatever
                    // was added before the failure.
                    AddSampleData(m_WorkingFile.FullName);
                }
                catch (Exception)
                {
                    ImportEventArgs eventArgs = ImportEventArgs.GeneralError(Resources.ErrorInvalidCSVFormat);
                    ImportHelper.RaiseImportEvent(null, eventArgs);
                }
                return m_Sequence;
            }
            else if (m_ImportType == ImportType.Spectra3D)
            {
                SampleReader oSampleReader = new SampleReader();

                // The 3D raw reader is opened before the sample reader extracts spectra from it.
                CsRawRead3D csRawRead3d = new CsRawRead3D(m_WorkingFile.FullName);
                csRawRead3d.Open();

                ProcessingMethod oProcMethod = new ProcessingMethod(m_Sequence.Name);
                m_Sequence.ProcessingMethods.Add(oProcMethod);

                CreateInterface(oSampleReader.Get3DSpectra(csRawRead3d, m_Sequence));
                return m_Sequence;
            }
            else if (m_ImportType == ImportType.MultiFile)
            {
                ProcessingMethod processingMethod = null;
                if (!String.IsNullOrEmpty(m_MethodFolder) && Directory.Exists(m_MethodFolder))
                {
                    // The method name is the last path segment of the folder, but
                    // AddProcessingMethodData overwrites it with the name of each method it loads,
                    // so the last loaded method's name is kept.
                    var methodName = m_MethodFolder.Substring(m_MethodFolder.LastIndexOf(Path.DirectorySeparatorChar) + 1);
                    m_CsImporter = new CsImport();
                    // Uses the position of the last dot, or the start of the path when there is no
                    // dot, so the next line compares the text from that position, over the
                    // suffix's length, with the method-directory suffix.
                    int lastIndex = m_MethodFolder.LastIndexOf('.') == -1 ? 0 : m_MethodFolder.LastIndexOf('.');
                    if (string.Equals(m_MethodFolder.Substring(lastIndex, Resources.MethodDirectorySuffix.Length), Resources.MethodDirectorySuffix, StringComparison.InvariantCultureIgnoreCase))
                    {
                        processingMethod = new ProcessingMethod(methodName, m_Sequence);
                        // The folder is itself a method directory, so it is loaded directly.
                        m_CsImporter.ImportQuantMethod(m_MethodFolder);
                        AddProcessingMethodData(processingMethod);
                    }
                    else
                    {
                        // Otherwise the first subdirectory, in enumeration order, whose name ends
                        // with the suffix (case-insensitive) is used; the backslash escapes the
                        // suffix's first character in the pattern.
                        string searchPattern = ".*\\" + Resources.MethodDirectorySuffix + "$";
                        DirectoryInfo methodDir = new DirectoryInfo(m_MethodFolder);
                        string methodDirectoryName = methodDir.EnumerateDirectories().FirstOrDefault(x => Regex.IsMatch(x.Name, searchPattern, RegexOptions.IgnoreCase))?.FullName;
                        if (!String.IsNullOrEmpty(methodDirectoryName))
                        {
                            processingMethod = new ProcessingMethod(methodName, m_Sequence);
                            m_CsImporter.ImportQuantMethod(methodDirectoryName);
                            AddProcessingMethodData(processingMethod);
                        }
                    }
                }
                // Each directory gets a 1-based index from its position in the sorted directory
                // order, passed to ReadInjection.
                int index = 1;
                // The static last-volume value on SampleReader is shared between readers, so it is
                // reset here to keep one import's value from carrying into the next.
                SampleReader.LastInjectionVolume = 0;
                var injections = new List<IInjection>();
                // Files are grouped by their directory, so every directory becomes one injection
                // built from all of its files, and directories are visited in path order.
                foreach (var folder in m_FileList.GroupBy(y => y.DirectoryName).OrderBy(x => x.Key))
                {
                    var folderList = folder.ToList();
                    var oSampleReader = new SampleReader();
                    injections.Add(oSampleReader.ReadInjection(this.m_Sequence, folderList, index));
                    index++;
                }
                // Injections are added to the sequence in injection-time order, not directory
                // order; OrderBy buffers the list when enumeration starts, so the Remove inside
                // the loop does not disturb the iteration.
                foreach (IInjection injection in injections.OrderBy(x => x.InjectTime))
                {
                    m_Sequence.Injections.Add(injection);
                    // The processing method is null when no method folder was given or none
                    // matched, and each injection then has no method.
                    injection.ProcessingMethod = processingMethod;
                    CreateInterface(injection);
                    injections.Remove(injection);
                }

                return m_Sequence;
            }
            // Import types not handled above get only the empty, named sequence.
            return m_Sequence;
        }

        /// <summary>
        /// Merges every method the importer has loaded into the one processing method: detection
        /// settings and components accumulate across methods, while the name is overwritten by each
        /// in turn.
        /// </summary>
        private void AddProcessingMethodData(ProcessingMethod processingMethod)
        {
            foreach (CsMethodInfo methodinfo in this.m_CsImporter.MethodInfoVec)
            {
                processingMethod.Name = methodinfo.Name;

                // The custom fields for peak windows must exist on the component collection before
                // PopulateCustomFields fills them for each new component.
                CustomFieldUtilities.CreateCustomFields<PeakWindow>(processingMethod.Components.CustomFieldCollection);

                foreach (CsDetectParameter detectParameter in methodinfo.detParVec)
                {
                    DetectionSetting setting = new DetectionSetting()
                    {
                    };

                    // A setting keeps its default channel when the signal name is empty.
                    if (!String.IsNullOrEmpty(detectParameter.SignalName))
                    {
                        setting.Channel.Value = detectParameter.SignalName;
                    }

                    // The code is matched by its string form; codes outside the mapped set become
                    // Unknown.
                    setting.ParameterName = GetParameterType(detectParameter.Code.ToString());
                    setting.ParameterValue = GetParameterValue(detectParameter.Val);
                    setting.RetentionTime.Value = detectParameter.Time;

                    processingMethod.DetectionSettings.Add(setting);
                } // ends "foreach (CsDetectParameter detectParameter in processingMethod.detParVec)"

                foreach (PeakWindow window in methodinfo.peakTableInfo.PeakWindows)
                {
                    // Every peak window becomes a target component matched on all channels, with
                    // the window's retention time and width, expression window interpretation and
                    // no reference spectrum.
                    IComponent newComponent = processingMethod.Components.CreateComponent(window.PeakName);
                    newComponent.ComponentType = ComponentType.Target;
                    newComponent.Channel.Value = "All_Channels";
                    newComponent.Retention.Time.Value = window.RetentionTime;
                    newComponent.Comment.Value = "Imported from CS";
                    newComponent.Window.Width.Value = window.RetentionTimeWindow;
                    newComponent.Window.Interpretation = WindowInterpretation.Expression;
                    newComponent.Window.ComponentMatch = ComponentMatch.All;
                    newComponent.ReferenceSpectrumSettings.ReferenceSpectrum = null;

                    processingMethod.Components.Add(newComponent);

                    // Custom values are filled after the component is added, from the peak window
                    // properties that carry a custom field attribute.
                    CustomFieldUtilities.PopulateCustomFields<PeakWindow>(newComponent.CustomFieldValues, window);
                } // ends "foreach (PeakWindow window in methodinfo.peakTableInfo.PeakWindows)"
            }
        }

        /// <summary>
        /// Looks for a directory named after the import file plus the method suffix: for a file
        /// Run5.b the name is Run5 followed by the suffix, matched case-insensitively.
        /// </summary>
        private DirectoryInfo FindMethodDirectory(string rootFileName)
        {
            DirectoryInfo methodDirectory = null;
            FileInfo oImportFile = new FileInfo(rootFileName);
            string searchPattern = Path.GetFileNameWithoutExtension(oImportFile.Name) + Resources.MethodDirectorySuffix;

            if (!String.IsNullOrEmpty(m_MethodFolder) && (m_MethodFolder.Length > 1))
            {
                var methodFolder = new DirectoryInfo(m_MethodFolder);

                // A configured folder that does not exist ends the search with null, without
                // trying the import file's directory.
                if (!methodFolder.Exists)
                {
                    return null;
                }
                int lastIndex = m_MethodFolder.LastIndexOf('.') == -1 ? 0 : m_MethodFolder.LastIndexOf('.');
                if (string.Equals(m_MethodFolder.Substring(lastIndex, Resources.MethodDirectorySuffix.Length), Resources.MethodDirectorySuffix, StringComparison.InvariantCultureIgnoreCase))
                {
                    // A configured folder that itself ends with the suffix is returned as is,
                    // whatever its name.
                    return methodFolder;
                }
                methodDirectory = methodFolder.EnumerateDirectories().FirstOrDefault(x => x.Name.Equals(searchPattern, StringComparison.InvariantCultureIgnoreCase));
            }

            if (methodDirectory == null)
            {
                // Reached when no folder is configured, or the configured folder has no matching
                // subdirectory; the import file's own directory is searched instead.
                return oImportFile.Directory.EnumerateDirectories().FirstOrDefault(x => x.Name.Equals(searchPattern, StringComparison.InvariantCultureIgnoreCase));
            }
            return methodDirectory;

        }

        private void AddBatchData(string fileName)
        {
            ProcessingMethod processingMethod = null;

            DirectoryInfo methodDirInfo = FindMethodDirectory(fileName);

            if (methodDirInfo != null)
            {
                // The importer is given the parent of the method directory, so C:\Methods\Run5
                // plus the suffix becomes C:\Methods.
                string methodFolder = methodDirInfo.FullName.Remove(methodDirInfo.FullName.LastIndexOf(Path.DirectorySeparatorChar));
                this.m_CsImporter.strCsMethodPath = methodFolder;
            }

            // Batch reads a batch file, while Sequence reads it as a sequence file.
            if (m_ImportType == ImportType.Batch)
            {
                m_CsImporter.ImportBatches(fileName);
            }
            else
            {
                m_CsImporter.ImportSequences(fileName);
            }

            // A processing method is created only when the importer loaded method data; otherwise
            // each injection receives null.
            if (this.m_CsImporter.MethodInfoVec.Any())
            {
                processingMethod = new ProcessingMethod(m_Sequence.Name, m_Sequence);
                AddProcessingMethodData(processingMethod);
            }

            // Sample custom fields are created on the injection collection before any injection is
            // read.
            CustomFieldUtilities.CreateCustomFields<CsSampleInfo>(this.m_Sequence.Injections.CustomFields);
            foreach (CsSampleInfo sampleInfo in this.m_CsImporter.SampleInfoVec)
            {
                var oSampleReader = new SampleReader();
                // Each sample entry becomes one injection that is committed immediately.
                CreateInterface(oSampleReader.ReadInjection(m_Sequence, processingMethod, sampleInfo));
            }
        }
        /// <summary>
        /// Follows the same steps as AddBatchData, but reads the file as an external sample list.
        /// </summary>
        private void AddSampleData(string fileName)
        {
            ProcessingMethod processingMethod = null;

            DirectoryInfo methodDirInfo = FindMethodDirectory(fileName);

            if (methodDirInfo != null)
            {
                string methodFolder = methodDirInfo.FullName.Remove(methodDirInfo.FullName.LastIndexOf(Path.DirectorySeparatorChar));
                m_CsImporter.strCsMethodPath = methodFolder;
            }

            m_CsImporter.ImportExternalSampleLists(fileName);

            if (this.m_CsImporter.MethodInfoVec.Any())
            {
                processingMethod = new ProcessingMethod(m_Sequence.Name, m_Sequence);
                AddProcessingMethodData(processingMethod);
            }

            CustomFieldUtilities.CreateCustomFields<CsSampleInfo>(this.m_Sequence.Injections.CustomFields);

            foreach (CsSampleInfo sampleInfo in this.m_CsImporter.SampleInfoVec)
            {
                var oSampleReader = new SampleReader();
                CreateInterface(oSampleReader.ReadInjection(m_Sequence, processingMethod, sampleInfo));
            }
        }

        /// <summary>
        /// Reads the spectra of the passed in file into a spectra library
        /// </summary>
        public SpectraLibrary AddSpectraData(string fileName)
        {
            // An empty result raises only a warning, and an empty library is still returned.
            m_CsImporter.ImportSpecLibs(fileName);
            if (m_CsImporter.LibSpectrumVec.Count == 0)
            {
                ImportEventArgs eventArgs = ImportEventArgs.GeneralWarning(Resources.WarningNoSpectraFound);
                ImportHelper.RaiseImportEvent(null, eventArgs);
            }
            // The library is built inside a transaction scope that is completed just before
            // returning; an exception before Complete leaves the scope uncompleted when it is
            // disposed.
            using (var scope = new System.Transactions.TransactionScope())
            {
                var library = new SpectraLibrary(Path.GetFileNameWithoutExtension(new FileInfo(fileName).Name));
                
                foreach (CsLibSpectrum csLibSpectrum in m_CsImporter.LibSpectrumVec)
                {
                    var creationData = new SpectrumCreationData();
                    creationData.TimeUnit = "Min";
                    creationData.SignalAxisUnit = csLibSpectrum.Dimension;
                    creationData.Comment = csLibSpectrum.Comment;
                    // Retention times are stored in hundredths of seconds: 9000 becomes 1.5
                    // minutes.
                    creationData.RetentionTime = csLibSpectrum.RetentionTime / 6000.0;
                    creationData.SignalAxisQuantity = "1";
                    creationData.DetectorDevice = csLibSpectrum.DetectorName;
                    creationData.ScanAxisUnit = csLibSpectrum.XDimension;
                    creationData.ScanAxisQuantity = csLibSpectrum.DataPoints.Count().ToString();
                    var datapoints = new DataPointList();
                    for (int i = 0; i < csLibSpectrum.DataPoints.Count(); i++)
                    {
                        DataPoint dataPoint = new DataPoint();
                        // The X value of point i is the start wavelength plus i increments,
                        // divided by 10: a start of 2000 and an increment of 20 give (2000 + 60) /
                        // 10 = 206 for i = 3.
                        dataPoint.X = (csLibSpectrum.WavelengthMin + (i * csLibSpectrum.GetWavelengthIncrementAsDouble())) / 10.0;
                        dataPoint.Y = csLibSpectrum.DataPoints[i];
                        datapoints.Add(dataPoint);
                    }
                    var librarySpectrum = new LibrarySpectrum(creationData, datapoints, csLibSpectrum.Name);
                    librarySpectrum.AcquisitionDate = csLibSpectrum.OpTime;
                    librarySpectrum.ExtractDate = csLibSpectrum.OpTime;
                    librarySpectrum.ExtractUser = csLibSpectrum.OpId;
                    ILibrarySpectrum oSpectrum;
                    // Duplicate names are made unique through the resource format with a counter
                    // starting at 2: three spectra named A give A, then A with 2, then A with 3,
                    // because the counter rises until an unused name is found.
                    if (library.Spectra.TryGetValue(csLibSpectrum.Name, out oSpectrum))
                    {
                        int counter = 2;
                        var candidateName = string.Format(Resources.ResolveDuplicateSpectrumName, csLibSpectrum.Name, counter);
                        while (library.Spectra.TryGetValue(candidateName, out oSpectrum))
                        {
                            candidateName = string.Format(Resources.ResolveDuplicateSpectrumName, csLibSpectrum.Name, ++counter);
                        }

                        librarySpectrum.Name = candidateName;
                        library.Spectra.Add(librarySpectrum);
                    }
                    else
                    {
                        library.Spectra.Add(librarySpectrum);
                    }
                    
                }
                scope.Complete();
                return library;
            }

        }

        ///<summary>
        /// Gets the processing method from a *.M folder containing ChemStation processing data.
        ///</summary>
        ///<returns>A processing method containing components, DetectionSettings, etc.</returns>
        public ProcessingMethod GetProcessingMethod()
        {
            ProcessingMethod processingMethod = new ProcessingMethod();
            // The working file's directory is loaded as the method folder, so the working file is
            // expected to sit inside it.
            m_CsImporter.ImportQuantMethod(m_WorkingFile.DirectoryName);
            AddProcessingMethodData(processingMethod);

            // Just like sequence import, we create a Title
            processingMethod.Title.Value = Resources.ImportedMessage + " " + m_WorkingFile.FullName;

            return processingMethod;
        }

        /// <summary>
        /// Creates a Injection Interface for the passed in injection
        /// </summary>
        /// <param name="injection">The injection to import</param>
        private void CreateInterface(IInjection injection)
        {
            // The import interface is disposed whether or not the commit succeeds.
            using (Brimerel.ImportFramework.ImportedResultsFramework.InjectionImport iface = injection.CreateImportInterface())
            {
                try
                {
                    iface.Commit();
                }
                catch (Exception ex)
                {
                    // A failed commit is reported as an error event and swallowed, so the callers
                    // go on to the next injection.
                    ImportHelper.RaiseImportEvent(this, ImportEventArgs.ErrorOccurred(ex, false));
                }
            }
        }

        /// <summary>
        /// Converts a csDataReader event code string into a corresponding <see cref="DetectionParameterName"/> value.
        /// </summary>
        /// <param name="csEventCode">The ChemStation event code</param>
        /// <returns>The appropriate <see cref="DetectionParameterName"/> value</returns>
        private DetectionParameterName GetParameterType(string csEventCode)
        {
            switch (csEventCode)
            {
                case "PAR_NOISE":
                    return DetectionParameterName.Noise;
                case "PAR_FILTER":
                    return DetectionParameterName.Drift;
                case "PAR_MINAREA":
                    return DetectionParameterName.MinAreaInt;
                case "PAR_MINHEIGHT":
                    return DetectionParameterName.MinHeight;
                case "PAR_DET_SHOULDERS":
                    return DetectionParameterName.Shoulders;
                case "PAR_BLLOCK":
                    return DetectionParameterName.Suspend;
                case "PAR_VALVAL":
                    return DetectionParameterName.TDVal;
                case "PAR_NOINTEG":
                    return DetectionParameterName.Integrate;
                case "PAR_PEAKSTART":
                    return DetectionParameterName.RangeStart;
                case "PAR_PEAKEND":
                    return DetectionParameterName.RangeEnd;
                case "PAR_NEGDETFL":
                    return  DetectionParameterName.Negative;
                default:
                    return DetectionParameterName.Unknown;
            }
        }

        /// <summary>
        /// Formats a field value as text by its type; types other than time, double, long integer
        /// and bool give an empty string.
        /// </summary>
        private string ReadFieldValue(CDBFieldValue fieldValue)
        {
            switch (fieldValue.Type)
            {
                case CDBFieldValue.dbFieldTypeEN.dbFieldTypeTime:
                    return fieldValue.GetTime.ToString();

                case CDBFieldValue.dbFieldTypeEN.dbFieldTypeDouble:
                    return fieldValue.GetDouble.ToString();

                case CDBFieldValue.dbFieldTypeEN.dbFieldTypeLongint:
                    return fieldValue.GetInt.ToString();

                case CDBFieldValue.dbFieldTypeEN.dbFieldTypeBool:
                    return fieldValue.GetBool.ToString();

                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Booleans become 1.0 or 0.0; time values and any other type give null, so the detection
        /// setting carries no numeric value.
        /// </summary>
        private INumericValue GetParameterValue(CDBFieldValue fieldValue)
        {
            switch (fieldValue.Type)
            { 
                case CDBFieldValue.dbFieldTypeEN.dbFieldTypeDouble:
                    return new NumericValue() { Value = fieldValue.GetDouble };

                case CDBFieldValue.dbFieldTypeEN.dbFieldTypeLongint:
                    return new NumericValue() { Value = fieldValue.GetInt };

                case CDBFieldValue.dbFieldTypeEN.dbFieldTypeBool:
                    return new NumericValue() { Value = (fieldValue.GetBool) ? 1.0 : 0.0 };
            }

            return null;
        }
        #endregion
    }
}
