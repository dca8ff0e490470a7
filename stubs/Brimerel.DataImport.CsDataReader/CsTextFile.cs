// Stand-in for the ChemStation file readers (Brimerel.DataImport.CsDataReader). The stand-in reads
// its own plain text forms of the files, made by CsTestFileWriter: a first line "CSDATA <KIND> 1",
// then "Key=Value" lines, "[Section]" lines that start a new record, and data lines (";" comments).
// Numbers and times use the invariant culture.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace Brimerel.DataImport.CsDataReader
{
    /// <summary>One record of a file: its keyed values and its data lines.</summary>
    public class CsRecord
    {
        public CsRecord(string section)
        {
            Section = section;
        }

        public string Section { get; }
        public Dictionary<string, string> Values { get; } = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        public List<string> Lines { get; } = new List<string>();

        public string Get(string key, string fallback = null)
        {
            string v;
            return Values.TryGetValue(key, out v) ? v : fallback;
        }

        public double GetDouble(string key, double fallback)
        {
            var v = Get(key);
            return string.IsNullOrWhiteSpace(v) ? fallback : CsTextFile.ParseDouble(v, key);
        }

        public long GetLong(string key, long fallback)
        {
            var v = Get(key);
            if (string.IsNullOrWhiteSpace(v))
                return fallback;
            long result;
            if (!long.TryParse(v.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out result))
                throw new InvalidDataException("'" + v + "' is no whole number (" + key + ").");
            return result;
        }
    }

    public static class CsTextFile
    {
        public const string Signature = "CSDATA";
        public static readonly string[] TimeFormats = { "yyyy-MM-dd HH:mm:ss", "yyyy-MM-ddTHH:mm:ss", "yyyy-MM-dd" };

        /// <summary>Reads a file of the given kind; the records in file order, the header first (section "").</summary>
        public static List<CsRecord> Read(string path, string kind)
        {
            var lines = File.ReadAllLines(path);
            var head = lines.Length > 0 ? lines[0].Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries) : new string[0];
            if (head.Length < 2 || head[0] != Signature || !string.Equals(head[1], kind, StringComparison.OrdinalIgnoreCase))
                throw new FileFormatException(new Uri(Path.GetFullPath(path)), "Not a " + kind + " file: " + path);
            var records = new List<CsRecord> { new CsRecord(string.Empty) };
            foreach (var raw in lines.Skip(1))
            {
                var line = raw.Trim();
                if (line.Length == 0 || line.StartsWith(";"))
                    continue;
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    records.Add(new CsRecord(line.Substring(1, line.Length - 2).Trim()));
                    continue;
                }
                var record = records[records.Count - 1];
                var eq = line.IndexOf('=');
                if (eq > 0 && record.Lines.Count == 0 && line.Substring(0, eq).Trim().All(char.IsLetterOrDigit))
                    record.Values[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
                else
                    record.Lines.Add(line);
            }
            return records;
        }

        public static double ParseDouble(string text, string what)
        {
            double result;
            if (!double.TryParse(text.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out result))
                throw new InvalidDataException("'" + text + "' is no number (" + what + ").");
            return result;
        }

        public static DateTime ParseTime(string text, string what)
        {
            DateTime result;
            if (!DateTime.TryParseExact(text.Trim(), TimeFormats, CultureInfo.InvariantCulture, DateTimeStyles.None, out result))
                throw new InvalidDataException("'" + text + "' is no time (" + what + ").");
            return result;
        }

        /// <summary>Whitespace-separated numbers of a "Values=" entry.</summary>
        public static double[] ParseValues(string text, string what)
        {
            return (text ?? string.Empty).Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(v => ParseDouble(v, what)).ToArray();
        }
    }

    public static class CsConstants
    {
        public static class CsStrings
        {
            /// <summary>Folder and file name joined to a path.</summary>
            public static readonly string Format2PathString = "{0}" + Path.DirectorySeparatorChar + "{1}";
            /// <summary>The register file of a sample folder that holds the injector settings.</summary>
            public const string FileNameLcdiagReg = "LCDIAG.REG";
            /// <summary>The register file of a method folder that holds the quantitation method.</summary>
            public const string FileNameMethodReg = "DAMETHOD.REG";
        }
    }
}
