// Stand-in for the workbook COM data layer's raw signal objects (NEORIOLib: AtlasRawData,
// AtlasRawDataClass, AtlasRawDataTrace, AtlasRawDataPoints). A trace ID "<dataId>!<sam>,<inj>,<chan>"
// names raw/<sam>_<inj>_<chan>.csv ("time,value" lines) of the workbook that DATAHELPLib opened
// under that data ID.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using DATAHELPLib;

namespace NEORIOLib
{
    public interface AtlasRawData
    {
        void Open(string traceId);
        void OpenTrace(string traceId, ref AtlasRawDataTrace trace);
    }

    public interface AtlasRawDataTrace
    {
        AtlasRawDataPoints RawDataPoints { get; }
    }

    /// <summary>The points of one trace: times (minutes) and values.</summary>
    public class AtlasRawDataPoints
    {
        public AtlasRawDataPoints(IList<double> times, IList<double> values)
        {
            Times = new List<double>(times).ToArray();
            Values = new List<double>(values).ToArray();
        }

        public int Count => Times.Length;
        public double[] Times { get; }
        public double[] Values { get; }
    }

    public class AtlasRawDataClass : AtlasRawData
    {
        string m_Workbook;

        class Trace : AtlasRawDataTrace
        {
            public AtlasRawDataPoints RawDataPoints { get; set; }
        }

        static string[] Split(string traceId, out string dataId)
        {
            var bang = traceId.IndexOf('!');
            if (bang < 0)
                throw new COMException("Invalid trace ID: " + traceId);
            dataId = traceId.Substring(0, bang);
            var coords = traceId.Substring(bang + 1).Split(',');
            if (coords.Length != 3)
                throw new COMException("Invalid trace ID: " + traceId);
            return coords;
        }

        public void Open(string traceId)
        {
            string dataId;
            Split(traceId, out dataId);
            lock (DataReaderClass.OpenWorkbooks)
            {
                if (!DataReaderClass.OpenWorkbooks.TryGetValue(dataId, out m_Workbook))
                    throw new COMException("No open workbook for data ID " + dataId);
            }
        }

        /// <summary>Sets trace to the named trace, or to null when the workbook has no such trace.</summary>
        public void OpenTrace(string traceId, ref AtlasRawDataTrace trace)
        {
            string dataId;
            var c = Split(traceId, out dataId);
            if (m_Workbook == null)
                throw new COMException("Raw data is not open.");
            var file = Path.Combine(m_Workbook, "raw", c[0].Trim() + "_" + c[1].Trim() + "_" + c[2].Trim() + ".csv");
            if (!File.Exists(file))
            {
                trace = null;
                return;
            }
            var times = new List<double>();
            var values = new List<double>();
            foreach (var line in File.ReadAllLines(file))
            {
                var parts = line.Split(',');
                double t, v;
                if (parts.Length == 2
                    && double.TryParse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out t)
                    && double.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out v))
                {
                    times.Add(t);
                    values.Add(v);
                }
            }
            trace = new Trace { RawDataPoints = new AtlasRawDataPoints(times, values) };
        }
    }
}

namespace DataHelpInterop
{
    // The readers import this namespace of the data layer's interop assembly but use none of its types.
    internal static class NamespaceMarker { }
}
