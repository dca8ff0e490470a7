using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Brimerel.Informatics.CDS.Processing.AtlasDataReaders;
using Brimerel.Informatics.CDS.Processing.CDSDataDefinitions;
using Brimerel.Informatics.CDS.Processing.CDSMathsUtilities;
using NEORIOLib;
using Xunit;

public class AtlasDataReaderTests : IDisposable
{
    /// <summary>
    /// Each test gets its own fresh instance, so each test gets its own workbook folder under the
    /// temp path, and Dispose removes it.
    /// </summary>
    readonly string dir = Path.Combine(Path.GetTempPath(), "adr-" + Guid.NewGuid().ToString("N"));

    public AtlasDataReaderTests()
    {
        // Row 2 checks that a non-numeric area and an upper-case column name are accepted. Row 3
        // leaves every other column at its default.
        Table("33554433_1_1_1", Row("pk_no=1", "pk_name=Caffeine", "area=1523.5", "amt_abs_area=-2.0E+30"),
            Row("pk_no=2", "pk_name=Theo", "area=abc", "PK_LEFT_X=2.5"), Row("pk_no=3", "pk_name=X"));
        // Both bracket codes and the -1.0E+30 acquisition time are mapped when read, not copied.
        Table("1_1_1_1", Row("sam_name=Std", "brack_type=3", "acq_time=1700000000"), Row("sam_name=B", "brack_type=9", "acq_time=-1.0E+30"));
        Table("16777273_1_1_1", Row("act=1", "start_x=1", "status=from xml"));
        Table("184614925_1_1_1", Row("act=2", "start_x=4", "status=Manual"), Row("act=3", "start_x=6", "status=Manual"));
        Table("16777223_1_1_1", Row("stats_to_calc=3", "max_fit_lo=0.1", "void_vol_time=0.75", "body_id=2", "col_length=250", "default_tick=1"));
        Table("16777225", Row("pk_name=Caffeine", "pk_id_mode=" + (int)IdentificationPeakIdMode.STD_RT_PLUS_WINDOW));
        Directory.CreateDirectory(Path.Combine(dir, "raw"));
        // Each line is "time,value"; only the second column becomes a point value. The file name
        // matches the indices 1, 1, 1 passed to GetRawDataPoints.
        File.WriteAllText(Path.Combine(dir, "raw", "1_1_1.csv"), "0.0,1\n0.5,7.5\n1.0,2\n");
        // The first line is the instrument id and the second is the name of its source type.
        File.WriteAllText(Path.Combine(dir, "instrument.txt"), "LC-1\nIdSourceMethod\n");
        Directory.CreateDirectory(Path.Combine(dir, "instmethods"));
        // The name 1_2_0 matches the indices passed to GetInstrMethodCfsml, and the id attribute
        // is what comes back as methodId.
        File.WriteAllText(Path.Combine(dir, "instmethods", "1_2_0.xml"), "<?xml version=\"1.0\"?><m id=\"IM-9\"/>");
    }

    public void Dispose()
    {
        if (Directory.Exists(dir)) Directory.Delete(dir, true);
    }

    /// <summary>
    /// The name is everything before the first '=' and the value is everything after it, so "x="
    /// gives an empty value. Values go into the XML unescaped, so they must not contain '&lt;' or
    /// '&amp;'.
    /// </summary>
    static string Row(params string[] cols) =>
        "<cfs:row>" + string.Concat(cols.Select(c => "<cfs:col name=\"" + c.Split('=')[0] + "\">" + c.Substring(c.IndexOf('=') + 1) + "</cfs:col>")) + "</cfs:row>";

    void Table(string file, params string[] rows)
    {
        Directory.CreateDirectory(Path.Combine(dir, "tables"));
        // Every table file gets the same cfsml/cfstable wrapper with the cfs prefix bound to one
        // namespace.
        File.WriteAllText(Path.Combine(dir, "tables", file + ".xml"), "<?xml version=\"1.0\" encoding=\"utf-8\"?>"
            + "<cfs:cfsml xmlns:cfs=\"urn:cfsml\"><cfs:cfstable>" + string.Concat(rows) + "</cfs:cfstable></cfs:cfsml>");
    }

    AtlasDataReader OpenReader()
    {
        var r = new AtlasDataReader();
        // Fails the test at once if the fixture workbook cannot be opened.
        Assert.True(r.Open("D1", dir));
        return r;
    }

    [Fact]
    public void OpenForcesInvariantCultureAndCloseRestoresIt()
    {
        var before = Thread.CurrentThread.CurrentCulture;
        // A comma-decimal culture shows that Open really switches to invariant and that Close puts
        // the caller's culture back.
        Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
        // The finally block restores the culture even if an assertion fails, so later tests on
        // this thread are unaffected.
        try
        {
            var r = new AtlasDataReader();
            Assert.True(r.Open("D1", dir));
            Assert.Equal(CultureInfo.InvariantCulture, Thread.CurrentThread.CurrentCulture);
            // Open creates the lock file and Close removes it.
            Assert.True(File.Exists(Path.Combine(dir, "access.lck")));
            r.Close();
            Assert.Equal("de-DE", Thread.CurrentThread.CurrentCulture.Name);
            Assert.False(File.Exists(Path.Combine(dir, "access.lck")));
        }
        finally { Thread.CurrentThread.CurrentCulture = before; }
    }

    [Fact]
    public void LockedWorkbookIsReadFromATemporaryCopyThatCloseDeletes()
    {
        // A lock file with foreign content makes the reader work on a temporary copy. That lock
        // must still be there, unchanged, after Close.
        File.WriteAllText(Path.Combine(dir, "access.lck"), "someone");
        var r = OpenReader();
        var pk = (ADR_PKTable)r.GetSpecificRS(AtlasDataReader.CFS_PK_TABLE, 1, 1, 1);
        Assert.Equal(3, pk.GetRowCount());
        // The copy is found as a temp subdirectory that holds a folder with the workbook's name.
        // Single requires exactly one such copy.
        var copy = Directory.GetDirectories(Path.GetTempPath(), "*", SearchOption.TopDirectoryOnly)
            .Select(d => Path.Combine(d, Path.GetFileName(dir))).Single(Directory.Exists);
        // Passes when the copy has no lock file or has a lock that is not the foreign one.
        Assert.False(File.Exists(Path.Combine(copy, "access.lck")) && File.ReadAllText(Path.Combine(copy, "access.lck")) == "someone");
        r.Close();
        Assert.False(Directory.Exists(copy));
        Assert.Equal("someone", File.ReadAllText(Path.Combine(dir, "access.lck")));
    }

    [Fact]
    public void MissingWorkbookDoesNotOpen()
    {
        Assert.False(new AtlasDataReader().Open("D1", Path.Combine(dir, "nothing")));
    }

    [Fact]
    public void TablesComeAsTypedRowsWithInvariantParsingAndDefaults()
    {
        var r = OpenReader();
        var rows = ((ADR_PKTable)r.GetSpecificRS(AtlasDataReader.CFS_PK_TABLE, 1, 1, 1)).GetArray();
        Assert.Equal(new[] { 1, 2, 3 }, rows.Select(x => x.pk_no));
        Assert.Equal(1523.5, rows[0].area);
        // An unparsable number becomes NaN instead of throwing.
        Assert.True(double.IsNaN(rows[1].area));
        Assert.Equal(2.5, rows[1].pk_left_x);
        // The -2.0E+30 written in the file comes back as CDSMaths.NOT_CALCULATED.
        Assert.Equal(CDSMaths.NOT_CALCULATED, rows[0].amt_abs_area);
        // An unknown table id gives null, not an empty table.
        Assert.Null(r.GetSpecificRS(12345, 1, 1, 1));
        r.Close();
    }

    [Fact]
    public void InjectionRowsMapBracketTypeUnixTimeAndBlank()
    {
        var r = OpenReader();
        var inj = ((ADR_INJTable)r.GetSpecificRS(AtlasDataReader.CFS_INJ_TABLE, 1, 1, 1)).GetArray();
        Assert.Equal(StandardPatternType.NEAR_ROOF, inj[0].std_pattern_type);
        Assert.Equal(StandardPatternType.FULL, inj[1].std_pattern_type);
        Assert.Equal(CDSMaths.BLANK_VALUE, inj[1].acq_time);
        // Converts 1700000000 seconds since the Unix epoch to a UTC DateTime.
        Assert.Equal(new DateTime(2023, 11, 14, 22, 13, 20, DateTimeKind.Utc),
            ((Brimerel.DataImport.Utilities.UnixDateTime)1700000000d).DateTime);
        var pidp = ((ADR_PIDPTable)r.GetSpecificRS(AtlasDataReader.CFS_PIDP_TABLE, 1, 1, 1)).GetArray();
        Assert.Equal(IdentificationPeakIdMode.STANDARD_RT_WINDOW, pidp[0].pk_id_mode);
        r.Close();
    }

    [Fact]
    public void SampleRowsWithEmptyModeColumnsStillLoad()
    {
        // Empty mode and bracket columns must not stop the row from loading. A plain bracket code
        // in the next row still maps.
        Table("184614918_1_1_1", Row("sam_name=Std", "rf_update_mode=", "rt_update_mode=", "brack_type="), Row("sam_name=B", "brack_type=3"));
        var r = OpenReader();
        var vsam = ((ADR_VSAMTable)r.GetSpecificRS(AtlasDataReader.CFS_VSAM_TABLE, 1, 1, 1)).GetArray();
        Assert.Equal(new[] { "Std", "B" }, vsam.Select(x => x.sam_name));
        Assert.Equal(StandardPatternType.NEAR_ROOF, vsam[1].std_pattern_type);
        r.Close();
    }

    [Fact]
    public void NavigationReportsBofAndEof()
    {
        var r = OpenReader();
        var t = (ADR_PKTable)r.GetSpecificRS(AtlasDataReader.CFS_PK_TABLE, 1, 1, 1);
        t.MoveFirst(); Assert.Equal(1, t.current.pk_no);
        t.MoveNext(); Assert.Equal(2, t.current.pk_no);
        // Moving past the last row sets RSEOF but keeps current on that row, so MovePrev lands on
        // row 2.
        t.MoveLast(); t.MoveNext();
        Assert.True(t.RSEOF); Assert.Equal(3, t.current.pk_no);
        t.MovePrev(); Assert.Equal(2, t.current.pk_no); Assert.False(t.RSEOF);
        t.Move(-1); Assert.True(t.RSBOF);
        // A known id with no rows gives an empty table object; after MoveFirst both RSBOF and
        // RSEOF are set.
        var empty = (ADR_CALMTable)r.GetSpecificRS(AtlasDataReader.CFS_CALM_TABLE, 1, 1, 1);
        empty.MoveFirst();
        Assert.True(empty.RSBOF && empty.RSEOF);
        r.Close();
    }

    [Fact]
    public void EachTableIdKeepsItsOwnRowsAndANewWorkbookIsReadAgain()
    {
        var r = OpenReader();
        var ppa3 = ((ADR_PPA3Table)r.GetSpecificRS(AtlasDataReader.CFS_PPA3_TABLE, 1, 1, 1)).GetArray();
        // None of the status texts written in the fixture is expected here, so this value does not
        // come straight from the file.
        Assert.Equal("Successful completion", ppa3.Single().status);
        var vppa3 = ((ADR_PPA3Table)r.GetSpecificRS(AtlasDataReader.CFS_VPPA3_TABLE, 1, 1, 1)).GetArray();
        Assert.Equal(new[] { 2, 3 }, vppa3.Select(x => (int)x.act));
        r.Close();
        // The file is rewritten between Close and Open. Reopening must show pk_no 7, so nothing
        // read earlier may be kept.
        Table("33554433_1_1_1", Row("pk_no=7"));
        Assert.True(r.Open("D1", dir));
        Assert.Equal(7, ((ADR_PKTable)r.GetSpecificRS(AtlasDataReader.CFS_PK_TABLE, 1, 1, 1)).GetArray().Single().pk_no);
        r.Close();
    }

    [Fact]
    public void SystemSuitabilityDataComesFromTheFirstPpaRow()
    {
        var r = OpenReader();
        var ss = ((ADR_PPATable)r.GetSpecificRS(AtlasDataReader.CFS_PPA_TABLE, 1, 1, 1)).GenerateSSData();
        // The raw values 3 and 2 are cast to flag and enum types; default_tick=1 reads as true.
        Assert.Equal((StatsToCalculateFlags)3, ss.stats_to_calc);
        Assert.Equal(0.75, ss.void_vol_time);
        Assert.Equal((SystemSuitabilityType)2, ss.body_id);
        Assert.Equal(250, ss.col_length);
        Assert.True(ss.default_tick);
        r.Close();
    }

    [Fact]
    public void CsvDumpWritesHeaderOnce()
    {
        var r = OpenReader();
        var rows = ((ADR_PKTable)r.GetSpecificRS(AtlasDataReader.CFS_PK_TABLE, 1, 1, 1)).GetArray().Cast<PKData>();
        var sw = new StringWriter();
        using (var w = new StreamWriter(new MemoryStream(), Encoding.UTF8))
        {
            // WriteValues returns whether the header is still owed. Feeding that back in writes
            // the header once: 1 header line plus 3 rows gives 4 lines.
            var header = true;
            foreach (var row in rows) header = row.WriteValues(w, header);
            w.Flush();
            w.BaseStream.Position = 0;
            var lines = new StreamReader(w.BaseStream).ReadToEnd().Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
            Assert.Equal(4, lines.Length);
            Assert.StartsWith("pk_no,gp_no,pk_name,", lines[0]);
            // Text fields are quoted, and the gp_no column missing from the fixture is written as
            // 0.
            Assert.StartsWith("1,0,\"Caffeine\",", lines[1]);
        }
        r.Close();
    }

    [Fact]
    public void CsvDumpAfterCloseKeepsPointDecimalsUnderACommaCulture()
    {
        var before = Thread.CurrentThread.CurrentCulture;
        Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            var r = OpenReader();
            var row = ((ADR_PKTable)r.GetSpecificRS(AtlasDataReader.CFS_PK_TABLE, 1, 1, 1)).GetArray().Cast<PKData>().First();
            // The row is read under invariant culture and written after Close has restored de-DE.
            r.Close();
            using (var w = new StreamWriter(new MemoryStream(), Encoding.UTF8))
            {
                row.WriteValues(w, true);
                w.Flush();
                w.BaseStream.Position = 0;
                var lines = new StreamReader(w.BaseStream).ReadToEnd().Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
                // If 1523.5 were written as "1523,5", the row would have one field more than the
                // header.
                Assert.Equal(lines[0].Split(',').Length, lines[1].Split(',').Length);
                Assert.Contains(",1523.5,", lines[1]);
            }
        }
        finally { Thread.CurrentThread.CurrentCulture = before; }
    }

    [Fact]
    public void RawPointsAndInstrumentComeFromTheWorkbook()
    {
        var r = OpenReader();
        AtlasRawDataPoints points;
        Assert.True(r.GetRawDataPoints(1, 1, 1, out points, false));
        Assert.Equal(new[] { 1, 7.5, 2 }, points.Values);
        // There is no raw file for indices 2, 1, 1, so the call returns false and points is set to
        // null.
        Assert.False(r.GetRawDataPoints(2, 1, 1, out points, false));
        Assert.Null(points);
        uint source;
        Assert.Equal("LC-1", r.GetInstrumentId(out source));
        Assert.Equal((uint)DATAHELPLib.InstrumentIdSourceType.IdSourceMethod, source);
        string methodId;
        Assert.Contains("IM-9", r.GetInstrMethodCfsml("LC-1", 1, 2, 0, out methodId));
        Assert.Equal("IM-9", methodId);
        r.Close();
    }
}
