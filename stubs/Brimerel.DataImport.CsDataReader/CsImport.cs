// Stand-in for the ChemStation importer (Brimerel.DataImport.CsDataReader.CsImport) and the records
// it gives: quantitation methods (DAMETHOD.REG of a *.M folder), batch (.b), sequence (.s) and
// external sample list (.csv) files with the sample folders (*.D) they name, spectra libraries (.uvl).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Brimerel.DataImport.Utilities;

namespace Brimerel.DataImport.CsDataReader
{
    /// <summary>A typed value of a method event.</summary>
    public class CDBFieldValue
    {
        public enum dbFieldTypeEN { dbFieldTypeString, dbFieldTypeTime, dbFieldTypeDouble, dbFieldTypeLongint, dbFieldTypeBool }

        public dbFieldTypeEN Type { get; private set; }
        public DateTime GetTime { get; private set; }
        public double GetDouble { get; private set; }
        public long GetInt { get; private set; }
        public bool GetBool { get; private set; }
        public string GetString { get; private set; }

        /// <summary>Reads "double", "long", "bool", "time" or "string" and the text of the value.</summary>
        public static CDBFieldValue Parse(string type, string text)
        {
            var v = new CDBFieldValue { GetString = text };
            switch (type.Trim().ToLowerInvariant())
            {
                case "double": v.Type = dbFieldTypeEN.dbFieldTypeDouble; v.GetDouble = CsTextFile.ParseDouble(text, "event value"); break;
                case "long": v.Type = dbFieldTypeEN.dbFieldTypeLongint; v.GetInt = (long)CsTextFile.ParseDouble(text, "event value"); break;
                case "bool": v.Type = dbFieldTypeEN.dbFieldTypeBool; v.GetBool = text.Trim() == "1" || text.Trim().Equals("true", StringComparison.OrdinalIgnoreCase); break;
                case "time": v.Type = dbFieldTypeEN.dbFieldTypeTime; v.GetTime = CsTextFile.ParseTime(text, "event value"); break;
                case "string": v.Type = dbFieldTypeEN.dbFieldTypeString; break;
                default: throw new InvalidDataException("Unknown value type '" + type + "'.");
            }
            return v;
        }
    }

    /// <summary>An integration event of a method: at Time (min), for SignalName (empty: all), Code = Val.</summary>
    public class CsDetectParameter
    {
        public double Time { get; set; }
        public string SignalName { get; set; }
        public string Code { get; set; }
        public CDBFieldValue Val { get; set; }
    }

    public static class StaticMethods
    {
        /// <summary>A peak of a method's peak table, with its expected retention time and window (min).</summary>
        public class PeakWindow
        {
            public string PeakName { get; set; }
            public double RetentionTime { get; set; }
            public double RetentionTimeWindow { get; set; }
            [CustomField("Amount")] public double Amount { get; set; }
            [CustomField("Response Factor")] public double ResponseFactor { get; set; }
            [CustomField("Peak Description")] public string PeakDescription { get; set; }
        }
    }

    public class CsPeakTableInfo
    {
        public List<StaticMethods.PeakWindow> PeakWindows { get; } = new List<StaticMethods.PeakWindow>();
    }

    public class CsMethodInfo
    {
        public string Name { get; set; }
        public List<CsDetectParameter> detParVec { get; } = new List<CsDetectParameter>();
        public CsPeakTableInfo peakTableInfo { get; } = new CsPeakTableInfo();
    }

    public class CsChannelInfo
    {
        /// <summary>The path of the signal file, which RawRead opens.</summary>
        public string ChannelName { get; set; }
        public CsRawRead RawRead { get; set; }
    }

    public class CsChannelInfo3D
    {
        public CsRawRead3D RawRead { get; set; }
    }

    /// <summary>One sample of a batch, sequence or sample list, with what its sample folder holds.</summary>
    public class CsSampleInfo
    {
        public enum CsSampleTypeEnum { Unknown, Blank, Calibration, Control }

        public string SampleName { get; set; }
        public string DataFileName { get; set; }
        /// <summary>The sample folder (*.D).</summary>
        public string SampleFilePath { get; set; }
        public int VialPos { get; set; }
        /// <summary>DateTime.MinValue when unknown.</summary>
        public DateTime InjectTime { get; set; } = DateTime.MinValue;
        /// <summary>double.MaxValue when the list gives none.</summary>
        public double InjVolume { get; set; } = double.MaxValue;
        public double Dilution { get; set; } = 1;
        public CsSampleTypeEnum SampleType { get; set; }
        public int CalLevel { get; set; }
        public string SampleComment { get; set; }
        [CustomField("Sample Amount")] public double SampleAmount { get; set; }
        [CustomField("Multiplier")] public double Multiplier { get; set; } = 1;
        [CustomField("Divisor")] public double Divisor { get; set; } = 1;
        [CustomField("Sample ID")] public string SampleId { get; set; }
        public List<CsChannelInfo> ChannelInfos { get; } = new List<CsChannelInfo>();
        public List<CsChannelData> ChannelData { get; } = new List<CsChannelData>();
        public AuditLog[] AuditLogEntries { get; set; }
        public CsChannelInfo3D ChannelInfo3D { get; set; }
    }

    /// <summary>A spectrum of a library: wavelengths in 1/10 nm, retention time in 1/100 s.</summary>
    public class CsLibSpectrum
    {
        public string Name { get; set; }
        public string Comment { get; set; }
        public double RetentionTime { get; set; }
        public string DetectorName { get; set; }
        public string Dimension { get; set; }
        public string XDimension { get; set; }
        public double WavelengthMin { get; set; }
        public double WavelengthIncrement { get; set; }
        public DateTime OpTime { get; set; }
        public string OpId { get; set; }
        public List<double> DataPoints { get; } = new List<double>();

        public double GetWavelengthIncrementAsDouble() => WavelengthIncrement;
    }

    public class CsImport
    {
        /// <summary>Columns of a sample table, in the order a row without Columns= gives them.</summary>
        public static readonly string[] SampleColumns =
        {
            "Vial", "SampleName", "DataFile", "SampleType", "Level", "InjVolume", "Dilution",
            "SampleAmount", "Multiplier", "Divisor", "SampleId", "InjectTime", "Comment"
        };

        /// <summary>The folder holding the method folders (*.M) that batch and sequence files name.</summary>
        public string strCsMethodPath { get; set; }
        public List<CsMethodInfo> MethodInfoVec { get; } = new List<CsMethodInfo>();
        public List<CsSampleInfo> SampleInfoVec { get; } = new List<CsSampleInfo>();
        public List<CsLibSpectrum> LibSpectrumVec { get; } = new List<CsLibSpectrum>();

        /// <summary>Reads DAMETHOD.REG of a method folder: [Method] Name=, [Events] and [Peaks] lines.</summary>
        public void ImportQuantMethod(string methodFolder)
        {
            var file = Path.Combine(methodFolder, CsConstants.CsStrings.FileNameMethodReg);
            var records = CsTextFile.Read(file, "REG");
            var method = new CsMethodInfo { Name = Path.GetFileName(methodFolder.TrimEnd('/', '\\')) };
            foreach (var r in records)
            {
                if (r.Section.Equals("Method", StringComparison.OrdinalIgnoreCase))
                    method.Name = r.Get("Name", method.Name);
                else if (r.Section.Equals("Events", StringComparison.OrdinalIgnoreCase))
                    foreach (var line in r.Lines)
                    {
                        var p = line.Split(';');
                        if (p.Length != 5)
                            throw new InvalidDataException("Event line is not 'time;signal;code;type;value': " + line);
                        method.detParVec.Add(new CsDetectParameter
                        {
                            Time = CsTextFile.ParseDouble(p[0], "event time"),
                            SignalName = p[1].Trim(),
                            Code = p[2].Trim(),
                            Val = CDBFieldValue.Parse(p[3], p[4])
                        });
                    }
                else if (r.Section.Equals("Peaks", StringComparison.OrdinalIgnoreCase))
                    foreach (var line in r.Lines)
                    {
                        var p = line.Split(';');
                        if (p.Length < 3)
                            throw new InvalidDataException("Peak line is not 'name;time;window[;amount;response factor;description]': " + line);
                        method.peakTableInfo.PeakWindows.Add(new StaticMethods.PeakWindow
                        {
                            PeakName = p[0].Trim(),
                            RetentionTime = CsTextFile.ParseDouble(p[1], "retention time"),
                            RetentionTimeWindow = CsTextFile.ParseDouble(p[2], "window"),
                            Amount = p.Length > 3 && p[3].Trim().Length > 0 ? CsTextFile.ParseDouble(p[3], "amount") : 0,
                            ResponseFactor = p.Length > 4 && p[4].Trim().Length > 0 ? CsTextFile.ParseDouble(p[4], "response factor") : 0,
                            PeakDescription = p.Length > 5 ? p[5].Trim() : string.Empty
                        });
                    }
            }
            MethodInfoVec.Add(method);
        }

        public void ImportBatches(string batchFile) => ImportSampleTable(batchFile, "BATCH");

        public void ImportSequences(string sequenceFile) => ImportSampleTable(sequenceFile, "SEQUENCE");

        /// <summary>A batch or sequence file: Method=, Columns= (optional), then one ';'-separated row a sample.</summary>
        void ImportSampleTable(string file, string kind)
        {
            var records = CsTextFile.Read(file, kind);
            var head = records[0];
            LoadMethod(head.Get("Method", Path.GetFileNameWithoutExtension(file) + ".M"));
            var columns = (head.Get("Columns") ?? string.Join(";", SampleColumns)).Split(';').Select(c => c.Trim()).ToArray();
            foreach (var line in records.SelectMany(r => r.Lines))
                SampleInfoVec.Add(ReadSample(columns, line.Split(';'), Path.GetDirectoryName(Path.GetFullPath(file))));
        }

        /// <summary>A comma-separated sample list whose first line names the columns.</summary>
        public void ImportExternalSampleLists(string csvFile)
        {
            var lines = File.ReadAllLines(csvFile).Where(l => l.Trim().Length > 0).ToList();
            if (lines.Count == 0)
                throw new InvalidDataException("The sample list is empty.");
            var columns = lines[0].Split(',').Select(c => c.Trim()).ToArray();
            if (!columns.Contains("SampleName", StringComparer.OrdinalIgnoreCase) && !columns.Contains("DataFile", StringComparer.OrdinalIgnoreCase))
                throw new InvalidDataException("The sample list names neither a SampleName nor a DataFile column.");
            LoadMethod(Path.GetFileNameWithoutExtension(csvFile) + ".M");
            foreach (var line in lines.Skip(1))
            {
                var cells = line.Split(',');
                if (cells.Length != columns.Length)
                    throw new InvalidDataException("Row has " + cells.Length + " cells, the header " + columns.Length + ": " + line);
                SampleInfoVec.Add(ReadSample(columns, cells, Path.GetDirectoryName(Path.GetFullPath(csvFile))));
            }
        }

        void LoadMethod(string methodName)
        {
            if (string.IsNullOrEmpty(strCsMethodPath))
                return;
            var folder = Path.Combine(strCsMethodPath, methodName);
            if (File.Exists(Path.Combine(folder, CsConstants.CsStrings.FileNameMethodReg)))
                ImportQuantMethod(folder);
        }

        static CsSampleInfo ReadSample(string[] columns, string[] cells, string baseFolder)
        {
            var row = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            for (int i = 0; i < columns.Length && i < cells.Length; i++)
                row[columns[i]] = cells[i].Trim();
            Func<string, string> cell = name => { string v; return row.TryGetValue(name, out v) ? v : string.Empty; };
            Func<string, double, double> number = (name, fallback) => cell(name).Length == 0 ? fallback : CsTextFile.ParseDouble(cell(name), name);

            var info = new CsSampleInfo
            {
                SampleName = cell("SampleName"),
                DataFileName = cell("DataFile"),
                VialPos = (int)number("Vial", 0),
                SampleType = ParseSampleType(cell("SampleType")),
                CalLevel = (int)number("Level", 0),
                InjVolume = number("InjVolume", double.MaxValue),
                Dilution = number("Dilution", 1),
                SampleAmount = number("SampleAmount", 0),
                Multiplier = number("Multiplier", 1),
                Divisor = number("Divisor", 1),
                SampleId = cell("SampleId"),
                SampleComment = cell("Comment")
            };
            if (cell("InjectTime").Length > 0)
                info.InjectTime = CsTextFile.ParseTime(cell("InjectTime"), "InjectTime");
            if (info.DataFileName.Length > 0)
                ReadSampleFolder(info, Path.Combine(baseFolder, info.DataFileName));
            return info;
        }

        static CsSampleInfo.CsSampleTypeEnum ParseSampleType(string text)
        {
            if (text.Length == 0 || text.Equals("Sample", StringComparison.OrdinalIgnoreCase))
                return CsSampleInfo.CsSampleTypeEnum.Unknown;
            CsSampleInfo.CsSampleTypeEnum type;
            if (Enum.TryParse(text, true, out type) && Enum.IsDefined(typeof(CsSampleInfo.CsSampleTypeEnum), type))
                return type;
            throw new InvalidDataException("Unknown sample type '" + text + "'.");
        }

        /// <summary>Signal (.ch), 3D (.uv), log (.log) and auxiliary (.ad) files of the sample folder.</summary>
        static void ReadSampleFolder(CsSampleInfo info, string folder)
        {
            info.SampleFilePath = folder;
            if (!Directory.Exists(folder))
                return;
            var logLines = new List<AuditLog>();
            foreach (var file in Directory.GetFiles(folder).OrderBy(f => f, StringComparer.OrdinalIgnoreCase))
            {
                switch (Path.GetExtension(file).ToLowerInvariant())
                {
                    case ".ch":
                        info.ChannelInfos.Add(new CsChannelInfo { ChannelName = file, RawRead = new CsRawRead() });
                        if (info.InjectTime == DateTime.MinValue)
                        {
                            var raw = new CsRawRead();
                            raw.Open(file);
                            DateTime t;
                            if (DateTime.TryParseExact(raw.Date, "M/dd/yy h:mm:ss tt", CultureInfo.InvariantCulture, DateTimeStyles.AllowWhiteSpaces, out t))
                                info.InjectTime = t;
                            raw.Close();
                        }
                        break;
                    case ".uv":
                        var read3D = new CsRawRead3D(file);
                        read3D.Open();
                        info.ChannelInfo3D = new CsChannelInfo3D { RawRead = read3D };
                        break;
                    case ".log":
                        var log = new CsLogRead();
                        log.ReadFile(file);
                        logLines.AddRange(log.GetLogLines());
                        break;
                    case ".ad":
                        info.ChannelData.Add(CsChannelData.Read(file));
                        break;
                }
            }
            if (logLines.Count > 0)
                info.AuditLogEntries = logLines.ToArray();
        }

        /// <summary>A spectra library file (.uvl): one [Spectrum] record a spectrum.</summary>
        public void ImportSpecLibs(string libraryFile)
        {
            foreach (var r in CsTextFile.Read(libraryFile, "UVL").Where(x => x.Section.Equals("Spectrum", StringComparison.OrdinalIgnoreCase)))
            {
                var s = new CsLibSpectrum
                {
                    Name = r.Get("Name", string.Empty),
                    Comment = r.Get("Comment", string.Empty),
                    RetentionTime = r.GetDouble("RetentionTime", 0),
                    DetectorName = r.Get("Detector", string.Empty),
                    Dimension = r.Get("Dimension", "mAU"),
                    XDimension = r.Get("XDimension", "nm"),
                    WavelengthMin = r.GetDouble("WavelengthMin", 0),
                    WavelengthIncrement = r.GetDouble("WavelengthIncrement", 0),
                    OpId = r.Get("OpId", string.Empty)
                };
                if (!string.IsNullOrEmpty(r.Get("OpTime")))
                    s.OpTime = CsTextFile.ParseTime(r.Get("OpTime"), "OpTime");
                s.DataPoints.AddRange(CsTextFile.ParseValues(r.Get("Values"), "Values"));
                LibSpectrumVec.Add(s);
            }
        }
    }
}
