/*
 * Builds injection objects from ChemStation-style files or from sample information that has
 * already been parsed. Each public ReadInjection overload creates a new injection in m_Injection,
 * and the private helpers then fill it in place. Channel raw files become signals, auxiliary
 * channel data becomes extra signals, 3D spectra files become a spectral field, log entries become
 * audit-trail messages, and marked comment lines become the injection comment. The helpers read
 * and write m_Injection directly, so they must run after an overload has assigned it. Each
 * overload ends with SetInjectionStatus, which marks the injection successful only if a signal or
 * spectral field was attached.
 */
#region Using section

using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Transactions;

using Mivotor.Chromeleon.Common.DataTypes;
using Mivotor.Chromeleon.Data;
using Mivotor.Chromeleon.RawData;
using Mivotor.InstrumentServerInterfaces;

using Brimerel.DataImport.ChemStationImportPlugin.Properties;
using Brimerel.DataImport.CsDataReader;
using Brimerel.DataImport.Utilities;

#endregion

namespace Brimerel.DataImport.ChemStationImportPlugin.Readers
{
    /// <summary>
    ///
    /// </summary>
    internal class SampleReader
    {
        #region Fields

        // Last injection volume
        internal static double? LastInjectionVolume = 0;

        /// <summary>
        /// Current injection
        /// </summary>
        private IInjection m_Injection;

        /// <summary>
        /// Current RawRead
        /// </summary>
        private CsRawRead m_CsRawRead;

        #endregion Fields

        #region Constants

        /// <summary>
        /// Raw wavelength values and steps are divided by this to get the values placed on the nm
        /// scan axis; for example, a raw value of 3800 becomes 190.
        /// </summary>
        private const int WavelengthDivider = 20;

        /// <summary>
        /// 100 hundredths times 60 seconds; spectrum times are divided by this to express them in
        /// minutes.
        /// </summary>
        internal const int HundrethsOfSecondsInMinute = 6000;

        /// <summary>
        /// Only lines of comment files that contain this marker are copied into the injection
        /// comment.
        /// </summary>
        private const string MacFileCommentLineCode = "RPTSAMPLEINFO";

        #endregion Constants

        #region Public methods

        #region Properties

        /// <summary>
        /// Gets the current injection
        /// </summary>
        protected IInjection Injection
        {
            get { return m_Injection; }
        }

        #endregion Properties

        /// <summary>
        /// Read injection information from given directory
        /// </summary>
        /// <param name="parent">Parent sequence</param>
        /// <param name="injectionFiles">Collection of files in source directory</param>
        /// <param name="injectionNo">1 based Injection No</param>
        /// <returns>Injection</returns>
        public IInjection ReadInjection(ISequence parent, List<FileInfo> injectionFiles, int injectionNo)
        {
            // The injection is named after the directory of the first file, or "experiment N" from
            // injectionNo when that name is empty. This injection is created without a parent
            // sequence, unlike the other overloads.
            string injName = GetExperimentName(injectionNo, injectionFiles.FirstOrDefault().Directory.Name);
            // Create the new injection
            m_Injection = new Injection(injName);

            // If the injection directory contains '.ch' have to import the channel signal from CH files
            foreach (FileInfo channelFile in injectionFiles.Where(x => x.Extension.Equals(Resources.ChannelFileExtension, StringComparison.InvariantCultureIgnoreCase)))
            {
                // Each channel file adds its own signal, but it also overwrites the injection
                // name, position, inject time and volume, so the last channel file read decides
                // those values.
                GetChannelFileData(channelFile);
            }

            

            // If the injection directory contains '.log' have to import the audit log
            foreach (FileInfo fileToImport in injectionFiles.Where(x => x.Extension.Equals(Resources.LogFileExtension, StringComparison.InvariantCultureIgnoreCase)))
            {
                // A new audit trail is built for every log file found, and all of them are
                // attached to the same injection.
                IAuditTrail auditTrail = new AuditTrail(m_Injection);
                CsLogRead logRead = new CsLogRead();
                logRead.ReadFile(fileToImport.FullName);
                var auditLines = logRead.GetLogLines();

                AddAuditLog(auditLines, auditTrail);
            }

            // If the injection directory contains '.uv' get the 3D spectrum from the file
            foreach (FileInfo fileToImport in injectionFiles.Where(x => x.Extension.Equals(Resources.SpectraFileExtension, StringComparison.InvariantCultureIgnoreCase)))
            {
                CsRawRead3D rawRead = new CsRawRead3D(fileToImport.FullName);
                rawRead.Open();
                // The 3D spectra are added to m_Injection, which already exists here, so parent is
                // used only if no injection had been created yet.
                Get3DSpectra(rawRead, parent);
            }

            var sampleInformation = new StringBuilder();
            foreach (FileInfo fileToImport in injectionFiles.Where(x => x.Extension.Equals(Resources.CommentFileExtension, StringComparison.InvariantCultureIgnoreCase)))
            {
                foreach (string commentLine in File.ReadAllLines(fileToImport.FullName).Where(x => x.Contains(MacFileCommentLineCode)))
                {
                    // Keeps the text from the first double quote onward and adds a trailing space,
                    // so several marked lines end up space-separated in one string.
                    sampleInformation.AppendFormat("{0} ", commentLine.Substring(commentLine.IndexOf('\"')));
                }
            }

            if (!string.IsNullOrEmpty(sampleInformation.ToString()))
            {
                string commentValue = sampleInformation.ToString();
                // The comment is replaced only when at least one marked line was found; otherwise
                // the injection keeps whatever comment it already had.
                m_Injection.Comment = new StringValue()
                {
                    Value = ImportHelper.CheckInjectionComment(this, commentValue, injName)
                };
            }

            SetInjectionStatus();
            return m_Injection;
        }

        private void SetInjectionStatus()
        {
            // The status depends only on whether data was attached. A file set with no channel or
            // spectra files ends up Unknown even if logs or comments were imported.
            if (m_Injection.Signals.Count > 0 || m_Injection.SpectralFields.Count > 0)
                m_Injection.Status.Value = (double)StatusValues.TotalSuccess;
            else
                m_Injection.Status.Value = (double)StatusValues.Unknown;
        }

        /// <summary>
        /// Process .ch file for signal data
        /// </summary>
        /// <param name="injectionFile"></param>
        private void GetChannelFileData(FileInfo injectionFile)
        {
            // The reader is kept in a field for the duration of this call and replaced on every
            // channel file.
            m_CsRawRead = new CsRawRead();
            m_CsRawRead.Open(injectionFile.FullName);

            if (!string.IsNullOrEmpty(m_CsRawRead.SampleName))
            {
                // An empty sample name in the raw file leaves the directory-based name in place.
                m_Injection.Name = m_CsRawRead.SampleName;
            }

            GetSignalData(m_CsRawRead);
            m_Injection.Position.Value = m_CsRawRead.VialPos.ToString(CultureInfo.InvariantCulture);

            // The exact invariant-culture pattern is tried first: month without a leading zero,
            // two-digit day and year, 12-hour clock with an AM/PM designator.
            if (DateTime.TryParseExact(m_CsRawRead.Date, @"M/dd/yy h:mm:ss tt", CultureInfo.InvariantCulture, DateTimeStyles.AllowWhiteSpaces, out DateTime injectDateTime))
            {
                m_Injection.InjectTime.Value = injectDateTime;
            }
            else
            {
                // Else try the normal DateTime.TryParse, otherwise do nothing, i.e. leave it as unknown
                m_Injection.InjectTime.Value = DateTime.TryParse(m_CsRawRead.Date, out injectDateTime) ? injectDateTime : m_Injection.InjectTime.Value;
            }

            double? injectedVolume = 0;
            // The volume is looked up in a register diagram file in the same directory as the
            // channel file.
            if (TryGetInjectionVolumeFromFile(injectionFile.DirectoryName, ref injectedVolume))
            {
                m_Injection.InjectVolume.Value = injectedVolume;
                // LastInjectionVolume is static, so a volume found here carries over to later
                // injections read by any SampleReader instance in the same process.
                LastInjectionVolume = injectedVolume;
            }
            else
            {
                // When no register diagram volume is available, the last volume seen is reused. If
                // none has been seen yet, this is the initial value of 0.
                m_Injection.InjectVolume.Value = LastInjectionVolume;
            }

            // Close is reached only if every step above succeeds; an exception earlier in this
            // method skips it.
            m_CsRawRead.Close();
        }

        /// <summary>
        /// Returns true only when the register diagram file exists and opens without a
        /// FileFormatException. In every other case it returns false and leaves injectVolume as the
        /// caller set it.
        /// </summary>
        private bool TryGetInjectionVolumeFromFile(string injectionDirectory, ref double? injectVolume)
        {
            // Builds the full path from the directory and the fixed register diagram file name
            // using the shared two-part path format.
            var regDiagramFile = string.Format(CsConstants.CsStrings.Format2PathString, injectionDirectory, CsConstants.CsStrings.FileNameLcdiagReg);
            if (File.Exists(regDiagramFile))
            {
                var reader = new CsRegisterDiagramRead();
                try
                {
                    reader.Open(regDiagramFile);
                    injectVolume = reader.GetInjVol();
                    return true;
                }
                catch (FileFormatException)
                {
                }
                finally
                {
                    // Runs on both success and FileFormatException, so the reader is closed before
                    // the method returns.
                    reader.Close();
                }
            }
            return false;
        }


        private void AddAuditLog(AuditLog[] auditLines, IAuditTrail auditTrail)
        {
            // Messages are added in ascending absolute time, whatever order the log reader
            // returned them in.
            foreach (var log in auditLines.OrderBy(x => x.AbsTime))
            {
                var msg = new AuditTrailMessage
                {
                    Message = log.Message,
                    Time = log.AbsTime,
                    Device = log.Source
                };
                auditTrail.AddMessage(msg);
            }
        }

        /// <summary>
        /// Read injection file information from given directory
        /// </summary>
        /// <param name="parent">Parent sequence</param>
        /// <param name="rawInjectionFile">Raw inejction file</param>
        /// <returns>Injection</returns>
        public IInjection ReadInjection(ISequence parent, FileInfo rawInjectionFile)
        {
            // The name comes from the directory holding the raw file. If that name is empty, it
            // becomes "experiment N", where N is one more than the parent's current injection
            // count.
            string injName = GetExperimentName(parent, rawInjectionFile.Directory.Name);

            // Create the new injection
            m_Injection = new Injection(injName, parent);

            // Only this single channel file is read. No logs, spectra or comments are looked at on
            // this path.
            GetChannelFileData(rawInjectionFile);

            SetInjectionStatus();
            return m_Injection;
        }

        /// <summary>
        /// Read injection from <see cref="CsSampleInfo"/>
        /// </summary>
        /// <param name="parent">Parent Sequence</param>
        /// <param name="processingMethod">Processing Method</param>
        /// <param name="sampleInfo">Sample Information</param>
        /// <returns>Injection</returns>
        public IInjection ReadInjection(ISequence parent, ProcessingMethod processingMethod, CsSampleInfo sampleInfo)
        {
            string name;

            // A sample name from the sample information takes priority. Otherwise the data file
            // name is used, and the experiment numbering applies only when that is empty too.
            if (!string.IsNullOrEmpty(sampleInfo.SampleName))
            {
                name = sampleInfo.SampleName;
            }
            else
            {
                name = GetExperimentName(parent, sampleInfo.DataFileName);
            }

            // Create the new injection
            m_Injection = new Injection(name, parent);

            // If processing method is available create the link
            if (processingMethod != null)
            {
                m_Injection.ProcessingMethod = processingMethod;
            }

            // Inject times outside the SQL datetime range are skipped, so the injection keeps its
            // default inject time.
            if (IsValidSqlDatetime(sampleInfo.InjectTime))
            {
                m_Injection.InjectTime.Value = sampleInfo.InjectTime;
            }

            // double.MaxValue marks a sample with no recorded volume.
            if (sampleInfo.InjVolume != double.MaxValue)
            {
                m_Injection.InjectVolume.Value = sampleInfo.InjVolume;
            }
            else
            {
                // The default is 10 and is kept unless a register diagram file in the sample's
                // folder supplies a volume. Unlike the channel-file path, this path neither reads
                // nor updates LastInjectionVolume.
                m_Injection.InjectVolume.Value = 10d;
                double? injectVolume = 10d;
                if (TryGetInjectionVolumeFromFile(sampleInfo.SampleFilePath, ref injectVolume))
                    m_Injection.InjectVolume.Value = injectVolume;
            }

            m_Injection.Position.Value = sampleInfo.VialPos.ToString(CultureInfo.InvariantCulture);
            m_Injection.DilutionFactor.Value = sampleInfo.Dilution;
            m_Injection.Type.Value = GetSampleType(sampleInfo.SampleType);
            // Writes the calibration level as at least two digits; for example, level 3 becomes
            // "03".
            m_Injection.ConcentrationLevel.Value = string.Format("{0:00}", sampleInfo.CalLevel);

            foreach (var channelInfo in sampleInfo.ChannelInfos)
            {
                // Each channel reader is opened by channel name and closed again after its signal
                // is built, so it is not left open between channels.
                channelInfo.RawRead.Open(channelInfo.ChannelName);
                GetSignalData(channelInfo.RawRead);
                channelInfo.RawRead.Close();
            }

            foreach (var channelData in sampleInfo.ChannelData)
            {
                // Get the signal from the AD files (as it might be something other than throughput values such as pressure etc.)
                GetAuxiliarySignalData(channelData);
            }

            if (sampleInfo.AuditLogEntries != null)
            {
                var auditTrail = new AuditTrail(m_Injection);
                AddAuditLog(sampleInfo.AuditLogEntries, auditTrail);
            }

            if (sampleInfo.ChannelInfo3D != null)
            {
                // Get the 3D spectrum (if available)
                Get3DSpectra(sampleInfo.ChannelInfo3D.RawRead, null);
            }

            // A null sample comment becomes an empty string before it is checked, and the comment
            // is always assigned on this path.
            var tempComment = sampleInfo.SampleComment == null ? string.Empty : sampleInfo.SampleComment.ToString(CultureInfo.InvariantCulture);
            m_Injection.Comment.Value = ImportHelper.CheckInjectionComment(this, tempComment, m_Injection.Name);

            // The custom fields are filled from the same sample information, after all the signals
            // and spectra have been added.
            CustomFieldUtilities.PopulateCustomFields(m_Injection.CustomFieldValues, sampleInfo);

            SetInjectionStatus();
            return m_Injection;
        }

        /// <summary>
        /// Blank samples are imported as unknown samples, like Unknown and any unlisted value. Only
        /// Calibration and Control get their own types.
        /// </summary>
        private static double GetSampleType(CsSampleInfo.CsSampleTypeEnum sampleType)
        {
            SampleType injSampleType;
            switch (sampleType)
            {
                case CsSampleInfo.CsSampleTypeEnum.Unknown:
                case CsSampleInfo.CsSampleTypeEnum.Blank:
                    injSampleType = SampleType.UnknownSample;
                    break;

                case CsSampleInfo.CsSampleTypeEnum.Calibration:
                    injSampleType = SampleType.CalibrationLevel;
                    break;

                case CsSampleInfo.CsSampleTypeEnum.Control:
                    injSampleType = SampleType.QualityControlLevel;
                    break;

                default:
                    injSampleType = SampleType.UnknownSample;
                    break;
            }

            // The sample type is returned as a double because the injection's Type value is stored
            // as a number.
            return (double)injSampleType;
        }

        #endregion Public methods

        #region Private Methods

        /// <summary>
        /// Create Sample 3D spectrum
        /// </summary>
        /// <param name="rawRead">CS raw file reader</param>
        /// <param name="parent">Parent sequence</param>
        internal IInjection Get3DSpectra(CsRawRead3D rawRead, ISequence parent)
        {
            // Create injection
            if (m_Injection == null)
            {
                // Used when this is called before any ReadInjection overload. The new injection is
                // named after the parent sequence, so parent must not be null in that case.
                var injName = GetExperimentName(parent, parent.Name);

                // Create the new injection
                m_Injection = new Injection(injName, parent);
            }

            // Sets success before any spectrum is written. The ReadInjection overloads recompute
            // the status afterwards through SetInjectionStatus.
            m_Injection.Status.Value = ((int)StatusValues.TotalSuccess);

            var version = DataItem.CommonMinimumTypeVersion;

            // The metadata is built first so that its name can be made unique before the writer
            // uses it.
            var metaData = CreateSpectralFieldMetadata(rawRead);

            // Check for duplicate names caused by blank representing name associated with spectrums without an assigned name in the Chem Station yet for a particular injection
            // (Blank, Blank, and Blank etc)
            // All these simply showed up as one peak at the first one's minute mark.
            CheckForDuplicateSpectralNames(m_Injection, metaData);


            SpectralFieldWriter spectralWriter = new SpectralFieldWriter(metaData, version, null);

            foreach (var spectrum in rawRead.SpectrumList)
            {
                // Calculate start wavelength and the wavelength increment in the spectrum's datapoints
                long currWl = spectrum.LowestWavelength / WavelengthDivider;

                var dataPointList = new DataPointList();
                foreach (var point in spectrum.SpectrumDataPoints)
                {
                    // Each data point pairs the current wavelength with the raw intensity scaled
                    // by the spectrum's signal factor.
                    DataPoint dataPoint = new DataPoint(currWl, (double)point * spectrum.SignalFactor);

                    // Set the next wavelength
                    currWl += spectrum.WavelengthStep / WavelengthDivider;

                    dataPointList.Add(dataPoint);
                }

                try
                {
                    // Add the spaectrum
                    var spectrumMetaData = new SpectrumMetadata(spectrum.Time / HundrethsOfSecondsInMinute);

                    spectrumMetaData.ScanAxis = new Axis();
                    spectrumMetaData.SignalAxis = new Axis();
                    spectrumMetaData.ScanAxis.Unit = "nm";
                    spectrumMetaData.SignalAxis.Unit = "AU";

                    spectralWriter.AppendSpectrum(dataPointList, spectrumMetaData);
                }
                catch (Exception ex)
                {
                    // The first spectrum that cannot be appended stops the whole import of this
                    // spectra file. A warning naming the injection is raised, and the injection is
                    // returned without a spectral field.
                    var warningMessage = string.Format("{0} - {1}", ex.Message, m_Injection.Name);
                    ImportHelper.RaiseImportEvent(null, ImportEventArgs.GeneralWarning(warningMessage));
                    return m_Injection;
                }
            }

            // A spectral field is created only when there is at least one spectrum.
            if (rawRead.SpectrumList.Count > 0)
            {
                // The spectral field is created and the writer closed inside one transaction
                // scope. If either step throws, Complete is skipped and the scope is rolled back
                // when disposed.
                using (TransactionScope scope = new TransactionScope())
                {
                    // Add the new spectral field to the injection
                    SpectralField spectralField = new SpectralField(spectralWriter, m_Injection);
                    spectralWriter.Close();
                    
                    scope.Complete();
                }
            }
            return m_Injection;
        }

        /// <summary>
        /// Ensures duplicate SpectraField name are resolved before creating them. If necessary, renames by adding a counter to the metaData Name property
        /// </summary>
        /// <param name="injection"></param>
        /// <param name="metaData"></param>
        private static void CheckForDuplicateSpectralNames(IInjection injection, SpectralFieldMetadata metaData)
        {
            // If the name is already taken by a direct SpectralField child, the code tries "Name -
            // 1", "Name - 2" and so on until it finds a free name. For example, with "Blank" and
            // "Blank - 1" already present, the new field becomes "Blank - 2". A name that is not
            // taken is left unchanged.
            var spectraName = metaData.Name;
            IDataItem spectraField;

            if (injection.Children.TryGetValue(spectraName, typeof(SpectralField), ParentChildRelationType.Direct, out spectraField))
            {
                bool resolved = false;
                int counter = 1;
                while (resolved == false)
                {
                    spectraName = string.Format("{0} - {1}", metaData.Name, counter);
                    if (injection.Children.TryGetValue(spectraName, typeof(SpectralField), ParentChildRelationType.Direct, out spectraField))
                    {
                        counter++;
                    }
                    else
                    {
                        resolved = true;
                        metaData.Name = spectraName;
                    }
                }
            }
        }

        /// <summary>
        /// Set the created SpectralFields MetaData
        /// </summary>
        /// <param name="rawRead"></param>
        /// <returns></returns>
        private static SpectralFieldMetadata CreateSpectralFieldMetadata(CsRawRead3D rawRead)
        {
            SpectralFieldMetadata metaData = new SpectralFieldMetadata();

            // An empty sample name in the spectra file is replaced with "Blank". This is the usual
            // cause of the duplicate names handled above.
            metaData.Name = rawRead.SampleName == string.Empty ? "Blank" : rawRead.SampleName;

            metaData.ScanAxis = new Axis();
            metaData.ScanAxis.Unit = "nm";
            metaData.ScanAxis.Quantity = "Wavelength";

            metaData.SignalAxis = new Axis();
            metaData.SignalAxis.Unit = "mAU";
            metaData.SignalAxis.Quantity = "Absorbtion";

            metaData.TimeAxis = new Axis();
            metaData.TimeAxis.Unit = "min";
            metaData.TimeAxis.Quantity = "Time";

            metaData.DetectorDevice = "UV";
            metaData.DriverId = rawRead.Detector;
            // The metadata is marked finished and time-continuous, and the detector serial number
            // is left unset.
            metaData.IsFinished = true;
            metaData.IsTimeContinuous = true;
            metaData.DetectorSerialNumber = null;

            return metaData;
        }

        /// <summary>
        /// Get Signal data
        /// </summary>
        /// <param name="rawRead">CS raw file reader</param>
        private void GetSignalData(CsRawRead rawRead)
        {
            DataPointList dataPointList = new DataPointList();

            // The channel data must be loaded before Data, StartTime and StepTime are read below.
            rawRead.GetChannelData();

            double timeStamp = rawRead.StartTime;
            double timeStep = rawRead.StepTime;
            foreach (long dataPoint in rawRead.Data)
            {
                // Times start at StartTime and grow by StepTime per point; for example, a start of
                // 0 and a step of 0.01 give 0, 0.01, 0.02. Y values are the raw counts times
                // SignalFactor.
                DataPoint point = new DataPoint(timeStamp, dataPoint * rawRead.SignalFactor);
                dataPointList.Add(point);
                timeStamp += timeStep;
            }

            SignalCreationMetadata creationMetaData = new SignalCreationMetadata
            {

                SignalUnit = rawRead.SignalUnit,
                ChannelName = rawRead.ChannelName,
                ChromatogramLabel = rawRead.SampleName,
                DetectorDevice = rawRead.Detector,
                TimeUnit = "min",
                User = rawRead.Operator,
                SignalIsContinuous = true,
                LegacyDetectorRangeMax = dataPointList.Count > 0 ? Convert.ToDouble(dataPointList.Max(
                                    x => x.Y) / rawRead.SignalFactor) : 0,
                LegacyFactor = 0,
                SignalIsEvaluated = true,
                SignalQuantity = "XSQ",
                DriverId = "DRIVERID"
            };

            // Passing m_Injection to the Signal constructor creates the signal for the current
            // injection; nothing else is done with the local reference.
            ISignal signal = new Signal(new NativeSignalReader(dataPointList, creationMetaData), m_Injection);
        }

        /// <summary>
        /// Get Signal data
        /// </summary>
        /// <param name="channelData">CS channel data</param>
        private void GetAuxiliarySignalData(CsChannelData channelData)
        {
            DataPointList dataPointList = new DataPointList();

            // Auxiliary points already carry their own time and value, so no start/step arithmetic
            // or scaling is applied.
            foreach (CsChannelDataPoint dataPoint in channelData.ChannelDataPoints)
            {
                dataPointList.Add(new DataPoint(dataPoint.Time, dataPoint.Absorbance));
            }

            SignalCreationMetadata creationMetaData = new SignalCreationMetadata
            {

                SignalUnit = channelData.Dimension,
                ChannelName = channelData.ChannelName,
                ChromatogramLabel = channelData.ChannelName,
                DetectorDevice = channelData.DetectorName,
                TimeUnit = channelData.TimeDim,
                User = channelData.Operator,
                SignalIsContinuous = true,
                LegacyDetectorRangeMax = dataPointList.Count > 0 ? Convert.ToDouble(dataPointList.Max(x => x.Y)) : 0,
                LegacyFactor = 0,
                SignalIsEvaluated = false,
                SignalQuantity = "XSQ",
                DriverId = "DRIVERID"
            };

            ISignal signal = new Signal(new NativeSignalReader(dataPointList, creationMetaData), m_Injection);
        }

        /// <summary>
        /// Gets the name of experiment
        /// </summary>
        /// <param name="sequence">Parent Sequence</param>
        /// <param name="dirName">Directory Name</param>
        /// <returns></returns>
        protected virtual string GetExperimentName(ISequence sequence, string dirName)
        {
            string name;

            if (!string.IsNullOrEmpty(dirName))
            {
                name = dirName;
            }
            else
            {
                // Numbering is one more than the number of injections the sequence already holds,
                // so the name depends on when this is called.
                int nrOfRows = sequence.Injections.Count + 1;
                name = string.Format(Resources.ExperimentFormatString, nrOfRows);
            }

            return name;
        }

        protected virtual string GetExperimentName(int injectionNo, string dirName)
        {
            string name;

            if (!string.IsNullOrEmpty(dirName))
            {
                name = dirName;
            }
            else
            {
                // Uses the caller's 1-based number instead of counting the sequence's injections.
                name = string.Format(Resources.ExperimentFormatString, injectionNo);
            }

            return name;
        }

        /// <summary>
        /// Check the date/time value
        /// </summary>
        /// <param name="testDate">The date/time to test</param>
        private bool IsValidSqlDatetime(DateTime testDate)
        {
            // SQL DateTime range (min and max).
            DateTime sqlMinDt = new DateTime(1753, 1, 1);
            // The upper bound stops at 997 milliseconds, which matches the precision of the SQL
            // Server datetime type.
            DateTime sqlMaxDt = new DateTime(9999, 12, 31, 23, 59, 59, 997);

            bool isValidSqlDatetime = false;

            // Test the DateTime and set bool value
            if (testDate >= sqlMinDt && testDate <= sqlMaxDt)
                isValidSqlDatetime = true;

            return isValidSqlDatetime;
        }

        /// <summary>
        /// Populates the given list with Custom Fields (CustomFieldValue)
        /// based on the instance of CsSampleInfo.
        /// </summary>
        /// <param name="mappingName"></param>
        /// <param name="value"></param>
        /// <param name="customFields"></param>
        /// <param name="customFieldValues"></param>
        protected void AddCustomField(string mappingName, string value,
            ICustomFieldCollection customFields, ICustomFieldValueCollection customFieldValues)
        {
            // A null mapping name means the value has no field to go to, so it is dropped without
            // error.
            if (mappingName == null)
            {
                return;
            }

            ICustomField customField;
            // Looks up or creates a string-typed custom field whose short name and display name
            // are both the mapping name, described with the current injection's name.
            var isCustomFieldAvailable = CustomFieldManager.TryGetOrCreateCustomFieldFromType(
                customFields,
                mappingName,
                mappingName,
                string.Format(Resources.InjectionCustomFieldDescriptionFormat, m_Injection.Name),
                typeof(string),
                out customField);

            if (isCustomFieldAvailable)
            {
                // The value is written only if the field could be found or created.
                CustomFieldManager.TryPopulateCustomField(customFieldValues, customField.ShortName, value);
            }
        }

        #endregion Private Methods
    }
}
