// Example start of the Atlas data readers, as the CDS processing engine uses them:
//   mono bin/AtlasDataReaderExample.exe <workbook-folder> <data-id>
// then one command a line on standard input:
//   table <NAME|id> [sam inj chan]       rows of a table (NAME as in CFS_<NAME>_TABLE)
//   nav <NAME|id> [sam inj chan]         first, next, last, previous, BOF/EOF and the row array
//   csv <NAME|id> <sam> <inj> <chan> <file> [header,names]   the rows' diagnostic CSV dump
//   ss <sam> <inj> <chan>                system-suitability data of the PPA table
//   raw <sam> <inj> <chan>               raw signal points
//   instrument [sam inj snapshot]        instrument id and instrument method
//   close | open                         close the workbook / open it again
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Brimerel.Informatics.CDS.Processing.AtlasDataReaders;
using NEORIOLib;

namespace AtlasDataReaderExample
{
    /// <summary>
    /// Console driver for the Atlas readers: it reads one command per line until standard input
    /// ends. Exit code 2 means bad usage; otherwise it returns 0, even when commands failed.
    /// </summary>
    static class Program
    {
        static int Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.Error.WriteLine("usage: AtlasDataReaderExample <workbook-folder> <data-id>  (commands on standard input)");
                return 2;
            }
            var reader = new AtlasDataReader();
            // The culture at start is kept so that "close" can print it next to the current one
            // and a change made while the workbook was open shows up.
            var culture = Thread.CurrentThread.CurrentCulture;
            // Open takes the data id first and the folder second, the reverse of the command-line
            // order.
            Console.WriteLine("open " + args[1] + " " + args[0] + ": " + reader.Open(args[1], args[0])
                + " (culture " + Name(Thread.CurrentThread.CurrentCulture) + ")");
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                var w = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                // Blank lines and lines starting with # are skipped without being echoed.
                if (w.Length == 0 || w[0].StartsWith("#"))
                    continue;
                Console.WriteLine("> " + line.Trim());
                // An exception from any command, including a bad number or table name, is printed
                // and the loop goes on with the next line.
                try
                {
                    switch (w[0].ToLowerInvariant())
                    {
                        case "table": PrintTable(reader, w); break;
                        case "nav": Navigate(reader, w); break;
                        case "csv": Csv(reader, w); break;
                        case "ss": SystemSuitability(reader, w); break;
                        case "raw": Raw(reader, w); break;
                        case "instrument": Instrument(reader, w); break;
                        case "close":
                            reader.Close();
                            Console.WriteLine("closed (culture " + Name(Thread.CurrentThread.CurrentCulture) + ", at start " + Name(culture) + ")");
                            break;
                        case "open":
                            // Reopens with the same folder and data id as at start.
                            Console.WriteLine("open: " + reader.Open(args[1], args[0]));
                            break;
                        default: Console.WriteLine("unknown command"); break;
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine("error: " + ex.GetType().Name + ": " + ex.Message);
                }
            }
            return 0;
        }

        /// <summary>
        /// The invariant culture has an empty Name, so it is shown as "invariant".
        /// </summary>
        static string Name(CultureInfo c) => c.Name.Length == 0 ? "invariant" : c.Name;

        static int TableId(string name)
        {
            int id;
            // A numeric argument is used as the table id as it is. A name is upper-cased and
            // looked up as a public static field, e.g. "ppa" becomes CFS_PPA_TABLE.
            if (int.TryParse(name, out id))
                return id;
            var f = typeof(AtlasDataReader).GetField("CFS_" + name.ToUpperInvariant() + "_TABLE");
            if (f == null)
                throw new ArgumentException("no table named " + name);
            // The cast requires the field to be an int; any other type throws
            // InvalidCastException.
            return (int)f.GetValue(null);
        }

        /// <summary>
        /// A missing argument takes the default. A given one is parsed with the invariant culture,
        /// and a non-number throws FormatException.
        /// </summary>
        static int Arg(string[] w, int i, int def) => w.Length > i ? int.Parse(w[i], CultureInfo.InvariantCulture) : def;

        static object Open(AtlasDataReader reader, string[] w)
        {
            var id = TableId(w[1]);
            // Sample, injection and channel default to 1. A non-null result that is not a
            // GenericTable makes the cast in the message throw.
            var table = reader.GetSpecificRS(id, Arg(w, 2, 1), Arg(w, 3, 1), Arg(w, 4, 1));
            Console.WriteLine(w[1] + " (" + id + "): " + (table == null ? "no table" : table.GetType().Name + ", "
                + ((GenericTable)table).GetRowCount() + " rows"));
            return table;
        }

        static object Current(object table)
        {
            var t = table.GetType();
            // If a row type has neither "current" nor "Current", f is null and GetValue throws.
            var f = t.GetField("current") ?? t.GetField("Current");
            return f.GetValue(table);
        }

        /// <summary>The row's fields that hold something other than their default.</summary>
        static string Describe(object row)
        {
            var parts = new List<string>();
            // GetFields guarantees no order, so sorting by metadata token keeps the printed field
            // order stable.
            foreach (var f in row.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance).OrderBy(f => f.MetadataToken))
            {
                var v = f.GetValue(row);
                // Nulls and value-type defaults (false, 0, enum 0, DateTime.MinValue) are left
                // out. Doubles are checked separately below.
                if (v == null || (f.FieldType.IsValueType && !(v is double) && v.Equals(Activator.CreateInstance(f.FieldType))))
                    continue;
                if (v is System.Collections.IDictionary d)
                {
                    if (d.Count == 0) continue;
                    v = string.Join(";", d.Keys.Cast<object>().Select(k => k + "=" + d[k]));
                }
                if (v is double x && x == 0) continue;
                // Invariant formatting keeps '.' as the decimal mark whatever the thread culture
                // is.
                parts.Add(f.Name + "=" + (v is IFormattable fm ? fm.ToString(null, CultureInfo.InvariantCulture) : v));
            }
            return string.Join(" ", parts);
        }

        static void PrintTable(AtlasDataReader reader, string[] w)
        {
            var table = (GenericTable)Open(reader, w);
            if (table == null) return;
            table.MoveFirst();
            for (int i = 0; i < table.GetRowCount(); i++)
            {
                table.Move(i);
                Console.WriteLine("  row " + i + ": " + Describe(Current(table)));
            }
        }

        static void Navigate(AtlasDataReader reader, string[] w)
        {
            var table = (GenericTable)Open(reader, w);
            if (table == null) return;
            // Only the first non-default field of the row is shown, e.g. "pk_no=3". A row with
            // every field at its default shows nothing.
            Action<string> show = what => Console.WriteLine("  " + what + ": BOF=" + table.RSBOF + " EOF=" + table.RSEOF
                + " row: " + Describe(Current(table)).Split(' ').FirstOrDefault());
            table.MoveFirst(); show("MoveFirst");
            table.MoveNext(); show("MoveNext");
            table.MoveLast(); show("MoveLast");
            table.MoveNext(); show("MoveNext past last");
            table.MovePrev(); show("MovePrev");
            // These steps deliberately go past the last row, before the first row and to a
            // negative index, so the BOF/EOF flags can be seen at each edge.
            table.MoveFirst(); table.MovePrev(); show("MovePrev before first");
            table.Move(-5); show("Move(-5)");
            // Each table type returns an array of its own row type, so GetArray is found by
            // reflection and called without arguments.
            var array = (Array)table.GetType().GetMethod("GetArray").Invoke(table, null);
            Console.WriteLine("  GetArray: " + array.Length + " x " + array.GetType().GetElementType().Name);
        }

        static void Csv(AtlasDataReader reader, string[] w)
        {
            var table = (GenericTable)Open(reader, w);
            if (table == null) return;
            // The optional seventh word is a comma-separated column list. Without it the list is
            // empty.
            var columns = w.Length > 6 ? w[6].Split(',').ToList() : new List<string>();
            var array = (Array)table.GetType().GetMethod("GetArray").Invoke(table, null);
            // The file is overwritten, not appended to.
            using (var sw = new StreamWriter(w[5]))
            {
                // Each writer returns the header flag that is passed to the next row, so whether a
                // header is still due carries over from row to row.
                var header = true;
                foreach (var row in array)
                {
                    var history = row as IHistory;
                    if (history != null) { header = history.WriteHistory(sw, header, columns); continue; }
                    // Rows without IHistory pick the first method named WriteValues. Three shapes
                    // are handled: (writer, header); (writer, header, columns, table name);
                    // otherwise the row itself is passed first.
                    var m = row.GetType().GetMethods().First(x => x.Name == "WriteValues");
                    var p = m.GetParameters();
                    object[] a;
                    if (p.Length == 2) a = new object[] { sw, header };
                    else if (p[0].ParameterType == typeof(StreamWriter)) a = new object[] { sw, header, columns, w[1] };
                    else a = new object[] { row, sw, header };
                    header = (bool)m.Invoke(row, a);
                }
            }
            Console.WriteLine("  wrote " + w[5] + ":");
            foreach (var l in File.ReadAllLines(w[5]))
                Console.WriteLine("  | " + l);
        }

        static void SystemSuitability(AtlasDataReader reader, string[] w)
        {
            // A null result or one that is not an ADR_PPATable throws here and is reported by the
            // main loop.
            var ppa = (ADR_PPATable)reader.GetSpecificRS(AtlasDataReader.CFS_PPA_TABLE, Arg(w, 1, 1), Arg(w, 2, 1), Arg(w, 3, 1));
            Console.WriteLine("  PPA rows: " + ppa.GetRowCount());
            Console.WriteLine("  cfs_ss_data: " + Describe(ppa.GenerateSSData()));
        }

        static void Raw(AtlasDataReader reader, string[] w)
        {
            AtlasRawDataPoints points;
            var ok = reader.GetRawDataPoints(Arg(w, 1, 1), Arg(w, 2, 1), Arg(w, 3, 1), out points, false);
            Console.WriteLine("  GetRawDataPoints: " + ok + (points == null ? "" : ", " + points.Count + " points"));
            if (points == null || points.Count == 0) return;
            // This is the index of the first largest value. Times and Values are read as parallel
            // arrays of at least Count entries.
            var top = Array.IndexOf(points.Values, points.Values.Max());
            Console.WriteLine("  from " + points.Times[0].ToString(CultureInfo.InvariantCulture) + " to " + points.Times[points.Count - 1].ToString(CultureInfo.InvariantCulture)
                + " min, largest " + points.Values[top].ToString(CultureInfo.InvariantCulture) + " at " + points.Times[top].ToString(CultureInfo.InvariantCulture) + " min");
        }

        static void Instrument(AtlasDataReader reader, string[] w)
        {
            uint status;
            var id = reader.GetInstrumentId(out status);
            Console.WriteLine("  instrument id '" + id + "', source " + status);
            string methodId;
            // The snapshot defaults to 0 and is cast to uint, so -1 becomes 4294967295.
            var cfsml = reader.GetInstrMethodCfsml(id, Arg(w, 1, 1), Arg(w, 2, 1), (uint)Arg(w, 3, 0), out methodId);
            Console.WriteLine("  method id '" + methodId + "', " + cfsml.Length + " characters of CFSML");
        }
    }
}
