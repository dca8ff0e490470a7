// Stand-in for the ChemStation raw file readers (Brimerel.DataImport.CsDataReader): signal (.ch),
// 3D spectra (.uv), audit log (.log), register diagram (.REG) and auxiliary signal (.ad) files.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace Brimerel.DataImport.CsDataReader
{
    /// <summary>A signal file (.ch): header, then one raw value a line; a value times SignalFactor is the signal.</summary>
    public class CsRawRead
    {
        string m_Path;
        List<CsRecord> m_Records;

        public string FileName => m_Path;
        public string SampleName { get; private set; }
        public int VialPos { get; private set; }
        /// <summary>Injection time as the file writes it, e.g. "3/05/21 2:07:09 PM".</summary>
        public string Date { get; private set; }
        public string Operator { get; private set; }
        public string Detector { get; private set; }
        public string ChannelName { get; private set; }
        public string SignalUnit { get; private set; }
        /// <summary>Time of the first point and between points, in minutes.</summary>
        public double StartTime { get; private set; }
        public double StepTime { get; private set; }
        public double SignalFactor { get; private set; }
        public List<long> Data { get; } = new List<long>();

        public void Open(string path)
        {
            m_Records = CsTextFile.Read(path, "CH");
            m_Path = path;
            var h = m_Records[0];
            SampleName = h.Get("SampleName", string.Empty);
            VialPos = (int)h.GetLong("VialPos", 0);
            Date = h.Get("Date", string.Empty);
            Operator = h.Get("Operator", string.Empty);
            Detector = h.Get("Detector", string.Empty);
            ChannelName = h.Get("ChannelName", Path.GetFileNameWithoutExtension(path));
            SignalUnit = h.Get("SignalUnit", string.Empty);
            StartTime = h.GetDouble("StartTime", 0);
            StepTime = h.GetDouble("StepTime", 0);
            SignalFactor = h.GetDouble("SignalFactor", 1);
            if (StepTime <= 0)
                throw new InvalidDataException("StepTime must be above 0 in " + path);
            Data.Clear();
        }

        /// <summary>Reads the points of the open file into Data.</summary>
        public void GetChannelData()
        {
            if (m_Records == null)
                throw new InvalidOperationException("No signal file is open.");
            Data.Clear();
            var data = m_Records.FirstOrDefault(r => r.Section.Equals("Data", StringComparison.OrdinalIgnoreCase));
            if (data == null)
                return;
            foreach (var line in data.Lines)
            {
                long v;
                if (!long.TryParse(line, NumberStyles.Integer, CultureInfo.InvariantCulture, out v))
                    throw new InvalidDataException("'" + line + "' is no raw value in " + m_Path);
                Data.Add(v);
            }
        }

        public void Close()
        {
            m_Records = null;
        }
    }

    /// <summary>One spectrum of a .uv file: wavelengths in 1/20 nm, time in 1/100 s.</summary>
    public class CsSpectrum
    {
        public double Time { get; set; }
        public long LowestWavelength { get; set; }
        public long WavelengthStep { get; set; }
        public double SignalFactor { get; set; }
        public List<long> SpectrumDataPoints { get; } = new List<long>();
    }

    /// <summary>A 3D spectra file (.uv).</summary>
    public class CsRawRead3D
    {
        readonly string m_Path;

        public CsRawRead3D(string path)
        {
            m_Path = path;
        }

        public string SampleName { get; private set; }
        public string Detector { get; private set; }
        public List<CsSpectrum> SpectrumList { get; } = new List<CsSpectrum>();

        public void Open()
        {
            var records = CsTextFile.Read(m_Path, "UV");
            SampleName = records[0].Get("SampleName", string.Empty);
            Detector = records[0].Get("Detector", string.Empty);
            SpectrumList.Clear();
            foreach (var r in records.Where(x => x.Section.Equals("Spectrum", StringComparison.OrdinalIgnoreCase)))
            {
                var s = new CsSpectrum
                {
                    Time = r.GetDouble("Time", 0),
                    LowestWavelength = r.GetLong("LowestWavelength", 0),
                    WavelengthStep = r.GetLong("WavelengthStep", 0),
                    SignalFactor = r.GetDouble("SignalFactor", 1)
                };
                foreach (var v in CsTextFile.ParseValues(r.Get("Values"), "Values"))
                    s.SpectrumDataPoints.Add((long)v);
                SpectrumList.Add(s);
            }
        }
    }

    /// <summary>One line of an audit log.</summary>
    public class AuditLog
    {
        public DateTime AbsTime { get; set; }
        public string Source { get; set; }
        public string Message { get; set; }
    }

    /// <summary>An audit log file (.log): "yyyy-MM-dd HH:mm:ss|source|message" lines.</summary>
    public class CsLogRead
    {
        readonly List<AuditLog> m_Lines = new List<AuditLog>();

        public void ReadFile(string path)
        {
            m_Lines.Clear();
            foreach (var line in CsTextFile.Read(path, "LOG").SelectMany(r => r.Lines))
            {
                var parts = line.Split(new[] { '|' }, 3);
                if (parts.Length < 3)
                    throw new InvalidDataException("Audit line without time, source and message: " + line);
                m_Lines.Add(new AuditLog { AbsTime = CsTextFile.ParseTime(parts[0], "log time"), Source = parts[1].Trim(), Message = parts[2].Trim() });
            }
        }

        public AuditLog[] GetLogLines() => m_Lines.ToArray();
    }

    /// <summary>A register diagram file (.REG) of a sample folder: [Injector] InjVolume=.</summary>
    public class CsRegisterDiagramRead
    {
        List<CsRecord> m_Records;

        /// <summary>Opens the file; FileFormatException when it is no register file.</summary>
        public void Open(string path)
        {
            m_Records = CsTextFile.Read(path, "REG");
        }

        /// <summary>The injection volume (µl), or null when the file holds none.</summary>
        public double? GetInjVol()
        {
            if (m_Records == null)
                throw new InvalidOperationException("No register file is open.");
            var injector = m_Records.FirstOrDefault(r => r.Section.Equals("Injector", StringComparison.OrdinalIgnoreCase));
            var text = injector?.Get("InjVolume");
            return string.IsNullOrWhiteSpace(text) ? (double?)null : CsTextFile.ParseDouble(text, "InjVolume");
        }

        public void Close()
        {
            m_Records = null;
        }
    }

    public class CsChannelDataPoint
    {
        public double Time { get; set; }
        public double Absorbance { get; set; }
    }

    /// <summary>An auxiliary signal file (.ad): header, then "time;value" lines.</summary>
    public class CsChannelData
    {
        public string ChannelName { get; set; }
        public string DetectorName { get; set; }
        public string Dimension { get; set; }
        public string TimeDim { get; set; }
        public string Operator { get; set; }
        public List<CsChannelDataPoint> ChannelDataPoints { get; } = new List<CsChannelDataPoint>();

        public static CsChannelData Read(string path)
        {
            var records = CsTextFile.Read(path, "AD");
            var h = records[0];
            var data = new CsChannelData
            {
                ChannelName = h.Get("ChannelName", Path.GetFileNameWithoutExtension(path)),
                DetectorName = h.Get("Detector", string.Empty),
                Dimension = h.Get("Dimension", string.Empty),
                TimeDim = h.Get("TimeDim", "min"),
                Operator = h.Get("Operator", string.Empty)
            };
            foreach (var line in records.Where(r => r.Section.Equals("Data", StringComparison.OrdinalIgnoreCase)).SelectMany(r => r.Lines))
            {
                var p = line.Split(';');
                if (p.Length != 2)
                    throw new InvalidDataException("Auxiliary data line is not 'time;value': " + line);
                data.ChannelDataPoints.Add(new CsChannelDataPoint { Time = CsTextFile.ParseDouble(p[0], "time"), Absorbance = CsTextFile.ParseDouble(p[1], "value") });
            }
            return data;
        }
    }
}
