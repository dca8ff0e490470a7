// Writer of test files in the plain text forms that this stand-in of the ChemStation readers reads
// (see CsTextFile), and of one sample data set with sequences, batches, lists, methods and a library.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace Brimerel.DataImport.CsDataReader
{
    public static class CsTestFileWriter
    {
        static string F(double v) => v.ToString("R", CultureInfo.InvariantCulture);

        static void Write(string path, string kind, IEnumerable<string> lines)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
            File.WriteAllLines(path, new[] { CsTextFile.Signature + " " + kind + " 1" }.Concat(lines));
        }

        /// <summary>A signal file; date as "M/dd/yy h:mm:ss tt"; values are raw counts.</summary>
        public static void WriteChannel(string path, string sampleName, int vial, DateTime injectTime, string channelName,
            double startTime, double stepTime, double signalFactor, IEnumerable<long> values, string detector = "DAD1", string user = "analyst")
        {
            Write(path, "CH", new[]
            {
                "SampleName=" + sampleName, "VialPos=" + vial,
                "Date=" + injectTime.ToString("M/dd/yy h:mm:ss tt", CultureInfo.InvariantCulture),
                "Operator=" + user, "Detector=" + detector, "ChannelName=" + channelName, "SignalUnit=mAU",
                "StartTime=" + F(startTime), "StepTime=" + F(stepTime), "SignalFactor=" + F(signalFactor), "[Data]"
            }.Concat(values.Select(v => v.ToString(CultureInfo.InvariantCulture))));
        }

        /// <summary>A Gaussian peak of the given height (counts) at the given time (min) over a flat base.</summary>
        public static IEnumerable<long> Peak(int points, double step, double time, double height, double width = 0.05) =>
            Enumerable.Range(0, points).Select(i => (long)Math.Round(20 + height * Math.Exp(-Math.Pow((i * step - time) / width, 2))));

        /// <summary>A 3D file; each spectrum: time (1/100 s) and values, wavelengths from 4000 in steps of 40 (1/20 nm).</summary>
        public static void WriteSpectra(string path, string sampleName, IEnumerable<KeyValuePair<double, long[]>> spectra)
        {
            var lines = new List<string> { "SampleName=" + sampleName, "Detector=DAD1" };
            foreach (var s in spectra)
                lines.AddRange(new[] { "[Spectrum]", "Time=" + F(s.Key), "LowestWavelength=4000", "WavelengthStep=40", "SignalFactor=0.5",
                    "Values=" + string.Join(" ", s.Value) });
            Write(path, "UV", lines);
        }

        public static void WriteLog(string path, params string[] timeSourceMessage) => Write(path, "LOG", timeSourceMessage);

        public static void WriteRegister(string path, double? injVolume) =>
            Write(path, "REG", new[] { "[Injector]" }.Concat(injVolume.HasValue ? new[] { "InjVolume=" + F(injVolume.Value) } : new string[0]));

        /// <summary>A method folder's DAMETHOD.REG; events "time;signal;code;type;value", peaks "name;time;window;amount;rf;description".</summary>
        public static void WriteMethod(string methodFolder, string name, IEnumerable<string> events, IEnumerable<string> peaks) =>
            Write(Path.Combine(methodFolder, CsConstants.CsStrings.FileNameMethodReg), "REG",
                new[] { "[Method]", "Name=" + name, "[Events]" }.Concat(events).Concat(new[] { "[Peaks]" }).Concat(peaks));

        /// <summary>A batch ("BATCH") or sequence ("SEQUENCE") file with rows in CsImport.SampleColumns order.</summary>
        public static void WriteSampleTable(string path, string kind, string method, IEnumerable<string> rows) =>
            Write(path, kind, new[] { "Method=" + method, "Columns=" + string.Join(";", CsImport.SampleColumns) }.Concat(rows));

        public static void WriteLibrary(string path, IEnumerable<string[]> nameCommentValues) =>
            Write(path, "UVL", nameCommentValues.SelectMany(s => new[]
            {
                "[Spectrum]", "Name=" + s[0], "Comment=" + s[1], "RetentionTime=8400", "Detector=DAD1", "Dimension=mAU", "XDimension=nm",
                "WavelengthMin=1900", "WavelengthIncrement=20", "OpTime=2021-03-05 14:07:09", "OpId=analyst", "Values=" + s[2]
            }));

        /// <summary>
        /// A sample data set under root: Seq1 (two sample folders with signals, 3D, log, comment,
        /// register file) and method ISO.M; Batch with BATCH1.b, SEQ1.s, LIST1.csv, their method folders
        /// and sample folders; Library/LIB1.uvl. Returns the paths written, one a line.
        /// </summary>
        public static string WriteSampleSet(string root)
        {
            var t0 = new DateTime(2021, 3, 5, 14, 7, 9);
            string seq = Path.Combine(root, "Seq1"), batch = Path.Combine(root, "Batch");
            // Seq1: folder order STD1 < ZSAMP, injection order ZSAMP (earlier) < STD1.
            WriteChannel(Path.Combine(seq, "STD1.D", "DAD1A.ch"), "Caffeine std", 11, t0.AddMinutes(30), "DAD1 A, Sig=254,4", 0, 0.01, 0.5, Peak(300, 0.01, 1.4, 4000));
            WriteChannel(Path.Combine(seq, "STD1.D", "DAD1B.ch"), "Caffeine std", 11, t0.AddMinutes(30), "DAD1 B, Sig=273,4", 0, 0.01, 0.5, Peak(300, 0.01, 1.4, 2500));
            WriteSpectra(Path.Combine(seq, "STD1.D", "DAD1.uv"), "", new[]
            {
                new KeyValuePair<double, long[]>(8000, new long[] { 10, 40, 90, 40, 10 }),
                new KeyValuePair<double, long[]>(8400, new long[] { 12, 60, 140, 60, 12 })
            });
            WriteLog(Path.Combine(seq, "STD1.D", "RUN.LOG"), "2021-03-05 14:40:00|Pump|Flow 1.0 ml/min", "2021-03-05 14:37:09|Sampler|Injection 5 ul");
            File.WriteAllLines(Path.Combine(seq, "STD1.D", "SAMPLE.MAC"), new[] { "! sample info", "RPTSAMPLEINFO \"Caffeine 50 mg/l standard\"" });
            WriteRegister(Path.Combine(seq, "STD1.D", CsConstants.CsStrings.FileNameLcdiagReg), 5);
            WriteChannel(Path.Combine(seq, "ZSAMP.D", "DAD1A.ch"), "Tea extract", 12, t0, "DAD1 A, Sig=254,4", 0, 0.01, 0.5, Peak(300, 0.01, 1.42, 1500));
            WriteMethod(Path.Combine(seq, "ISO.M"), "ISO", new[] { "0;;PAR_NOISE;double;0.5", "0;DAD1 A;PAR_MINAREA;long;10", "2.5;;PAR_NOINTEG;bool;1", "0;;PAR_SLOPE;double;3" },
                new[] { "Caffeine;1.40;0.1;50;1.2;main peak", "Theobromine;2.10;0.1;20;0.9;" });

            WriteMethod(Path.Combine(batch, "BATCH1.M"), "BATCH1", new[] { "0;;PAR_MINHEIGHT;double;2" }, new[] { "Caffeine;1.40;0.2;50;1;" });
            WriteMethod(Path.Combine(batch, "SEQ1.M"), "SEQ1", new[] { "0;;PAR_PEAKSTART;double;0.5", "0;;PAR_PEAKEND;double;2.5" }, new[] { "Caffeine;1.40;0.2;50;1;" });
            WriteMethod(Path.Combine(batch, "LIST1.M"), "LIST1", new[] { "0;;PAR_NEGDETFL;bool;0" }, new[] { "Caffeine;1.40;0.2;50;1;" });
            WriteChannel(Path.Combine(batch, "B1.D", "DAD1A.ch"), "Std 1", 1, t0, "DAD1 A, Sig=254,4", 0, 0.01, 0.5, Peak(300, 0.01, 1.4, 3000));
            WriteRegister(Path.Combine(batch, "B1.D", CsConstants.CsStrings.FileNameLcdiagReg), 7.5);
            File.WriteAllLines(Path.Combine(batch, "B1.D", "PRESSURE.ad"), new[] { "CSDATA AD 1", "ChannelName=Pressure", "Detector=Pump", "Dimension=bar", "TimeDim=min", "[Data]", "0;120.5", "1;121.0", "2;120.8" });
            WriteLog(Path.Combine(batch, "B1.D", "RUN.LOG"), "2021-03-05 14:07:09|Sampler|Injection");
            WriteChannel(Path.Combine(batch, "B2.D", "DAD1A.ch"), "Sample 2", 2, t0.AddMinutes(10), "DAD1 A, Sig=254,4", 0, 0.01, 0.5, Peak(300, 0.01, 1.4, 1200));
            WriteSpectra(Path.Combine(batch, "B2.D", "DAD1.uv"), "Sample 2", new[] { new KeyValuePair<double, long[]>(8400, new long[] { 5, 25, 50, 25, 5 }) });
            var rows = new[]
            {
                "1;Std 1;B1.D;Calibration;1;;1;;1;1;S-001;;calibration standard",
                "2;Sample 2;B2.D;Sample;0;10;2;1.5;1;1;S-002;2021-03-05 14:17:09;",
                "3;Blank;B3.D;Blank;0;5;1;;1;1;S-003;1700-01-01 00:00:00;not yet measured"
            };
            WriteSampleTable(Path.Combine(batch, "BATCH1.b"), "BATCH", "BATCH1.M", rows);
            WriteSampleTable(Path.Combine(batch, "SEQ1.s"), "SEQUENCE", "SEQ1.M", rows.Take(2));
            File.WriteAllLines(Path.Combine(batch, "LIST1.csv"), new[]
            {
                "Vial,SampleName,DataFile,SampleType,Level,InjVolume,Dilution,SampleId,Comment",
                "1,Std 1,B1.D,Calibration,2,,1,S-101,from list",
                "4,QC 1,,Control,1,3,1,S-104,"
            });
            File.WriteAllLines(Path.Combine(batch, "BAD.csv"), new[] { "Vial,SampleName,SampleType", "1,X,NotAType" });

            WriteLibrary(Path.Combine(root, "Library", "LIB1.uvl"), new[]
            {
                new[] { "Caffeine", "reference", "1 5 9 5 1" },
                new[] { "Caffeine", "second", "1 4 8 4 1" },
                new[] { "Caffeine", "third", "1 3 7 3 1" },
                new[] { "Theobromine", "reference", "2 6 2" }
            });
            var sb = new StringBuilder();
            foreach (var f in Directory.GetFiles(root, "*", SearchOption.AllDirectories).OrderBy(x => x, StringComparer.Ordinal))
                sb.AppendLine(f);
            return sb.ToString();
        }
    }
}
