using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using Brimerel.DataImport.ChemStationImportPlugin;
using Brimerel.DataImport.CsDataReader;
using Brimerel.DataImport.Utilities;
using Brimerel.DataImporter;
using Mivotor.Chromeleon.Common.UserManagement.Logon;
using Mivotor.Chromeleon.Data;
using Xunit;

public class ChemStationImporterTests : IDisposable
{
    /// <summary>
    /// Unique per test run and shared by every test; the static constructor writes the sample set
    /// here once.
    /// </summary>
    static readonly string Root = Path.Combine(Path.GetTempPath(), "csimp-" + Guid.NewGuid().ToString("N"));
    readonly List<ImportEventArgs> events = new List<ImportEventArgs>();
    readonly ChemStationImporter plugin = new ChemStationImporter();
    readonly ImportPluginInfo info = new ImportPluginInfo("ChemStation", typeof(ChemStationImporter));
    readonly Uri destination = new Uri("chromeleon://localhost/Imported");

    static ChemStationImporterTests()
    {
        // Runs once before the first instance, so all tests read the same files and must not
        // change them.
        CsTestFileWriter.WriteSampleSet(Root);
    }

    public ChemStationImporterTests()
    {
        // xUnit creates an instance per test, so each test starts logged on with the import
        // privilege even after another logs on as guest.
        LogonData.Logon("tester", new[] { "ImportNonChromeleonData" });
        // The event is static; unsubscribing in Dispose keeps handlers from piling up across test
        // instances.
        ImportHelper.ImportEvent += OnEvent;
    }

    public void Dispose()
    {
        ImportHelper.ImportEvent -= OnEvent;
    }

    void OnEvent(object sender, ImportEventArgs e) => events.Add(e);

    /// <summary>
    /// Relative paths are written with '/' and converted to the platform separator.
    /// </summary>
    static string P(string relative) => Path.Combine(Root, relative.Replace('/', Path.DirectorySeparatorChar));

    IDataItem Import(string methodFolder, params string[] relative)
    {
        // One source uses the single-path overload, several the array overload.
        var sources = relative.Select(P).ToArray();
        var task = (ChemStationImportTask)(sources.Length == 1
            ? plugin.CreateImportTask(info, destination, sources[0])
            : plugin.CreateImportTask(info, destination, sources));
        // Null means no method folder is given.
        task.MethodFolder = methodFolder;
        bool requiresLock;
        return plugin.RunImport(task, new Folder("Imported"), out requiresLock);
    }

    [Fact]
    public void WithoutThePrivilegeNothingIsImported()
    {
        LogonData.Logon("guest", new string[0]);
        // Without the privilege the import returns null and raises exactly one Error event naming
        // the privilege.
        Assert.Null(Import(null, "Batch/BATCH1.b"));
        Assert.Equal(ImportEventKind.Error, events.Single().Kind);
        Assert.Contains("ImportNonChromeleonData", events.Single().Message);
    }

    /// <summary>
    /// -1 marks a result that is not a sequence; a lone run log still gives a sequence with 0
    /// injections.
    /// </summary>
    [Theory]
    [InlineData("Seq1/ISO.M/DAMETHOD.REG", typeof(ProcessingMethod), -1)]
    [InlineData("Library/LIB1.uvl", typeof(SpectraLibrary), -1)]
    [InlineData("Seq1/STD1.D/DAD1.uv", typeof(Sequence), 1)]
    [InlineData("Seq1/STD1.D/DAD1A.ch", typeof(Sequence), 1)]
    [InlineData("Batch/BATCH1.b", typeof(Sequence), 3)]
    [InlineData("Batch/SEQ1.s", typeof(Sequence), 2)]
    [InlineData("Batch/LIST1.csv", typeof(Sequence), 2)]
    [InlineData("Seq1/STD1.D/RUN.LOG", typeof(Sequence), 0)]
    public void SourcesAreClassifiedByExtension(string source, Type kind, int injections)
    {
        var item = Import(null, source);
        Assert.IsType(kind, item);
        if (injections >= 0)
        {
            Assert.Equal(injections, ((ISequence)item).Injections.Count);
            Assert.True(((ISequence)item).Imported && ((ISequence)item).DisplayingImportedResults);
        }
    }

    [Fact]
    public void FolderScanMakesOneTaskPerSequenceFolder()
    {
        var tasks = plugin.PluginSpecificFolderHandling(new List<FolderNodeInfo>
            { new FolderNodeInfo { Source = new DirectoryInfo(Root), Destination = destination, SearchSubfolders = true } }, info);
        // Names are sorted because the scan order is not asserted.
        Assert.Equal(new[] { "Batch", "Seq1" }, tasks.Select(t => t.Name).OrderBy(n => n));
        var seq1 = tasks.Single(t => t.Name == "Seq1").Sources.Select(Path.GetFileName).OrderBy(n => n);
        // DAD1.uv is kept, .REG and .M contents are not injection files.
        Assert.Equal(new[] { "DAD1.uv", "DAD1A.ch", "DAD1A.ch", "DAD1B.ch", "RUN.LOG", "SAMPLE.MAC" }, seq1);
        Assert.All(tasks, t => Assert.IsType<ChemStationImportTask>(t));
    }

    [Fact]
    public void SequenceFoldersOfTheSameNameInTwoPlacesGiveTwoTasks()
    {
        // A sibling root keeps the shared sample set under Root untouched.
        string labs = Root + "-labs", lab1 = Path.Combine(labs, "Lab1"), lab2 = Path.Combine(labs, "Lab2");
        CsTestFileWriter.WriteSampleSet(lab1);
        CsTestFileWriter.WriteSampleSet(lab2);
        var other = new Uri("chromeleon://localhost/Other");
        var tasks = plugin.PluginSpecificFolderHandling(new List<FolderNodeInfo>
            { new FolderNodeInfo { Source = new DirectoryInfo(lab1), Destination = destination },
              new FolderNodeInfo { Source = new DirectoryInfo(lab2), Destination = other } }, info);
        var seq1 = tasks.Where(t => t.Name == "Seq1").ToList();
        // The tasks keep the order of the folder nodes and each takes its own node's destination.
        Assert.Equal(new[] { destination, other }, seq1.Select(t => t.Destination));
        // The separator is appended so a "Lab1" prefix cannot also match a path under "Lab10".
        Assert.All(seq1[0].Sources, s => Assert.StartsWith(lab1 + Path.DirectorySeparatorChar, s));
        Assert.All(seq1[1].Sources, s => Assert.StartsWith(lab2 + Path.DirectorySeparatorChar, s));
    }

    [Fact]
    public void SingleChannelFileGivesOneCommittedInjection()
    {
        var seq = (ISequence)Import(null, "Seq1/STD1.D/DAD1A.ch");
        var inj = seq.Injections.Single();
        Assert.Equal("Caffeine std", inj.Name);
        Assert.Equal("11", inj.Position.Value);
        Assert.Equal(new DateTime(2021, 3, 5, 14, 37, 9), inj.InjectTime.Value);
        Assert.Equal(5, inj.InjectVolume.Value);
        var signal = inj.Signals.Single();
        Assert.Equal(300, signal.Points.Count);
        // Compared to 6 decimal places because the values are doubles.
        Assert.Equal(0.01, signal.Points[1].X, 6);
        Assert.Equal(2010, signal.Points.Max(p => p.Y), 6);
        // A single-channel import commits its injection to the imported-data store.
        Assert.Contains(inj, Brimerel.ImportFramework.ImportedResultsFramework.ImportedData.Committed);
    }

    [Fact]
    public void SampleFoldersAreOrderedByInjectionTimeWithMethodLogAndComment()
    {
        // The first argument is the method folder; the source order lists ZSAMP.D last on purpose.
        var seq = (ISequence)Import(P("Seq1/ISO.M"), "Seq1/STD1.D/DAD1A.ch", "Seq1/STD1.D/DAD1B.ch", "Seq1/STD1.D/RUN.LOG",
            "Seq1/STD1.D/SAMPLE.MAC", "Seq1/STD1.D/DAD1.uv", "Seq1/ZSAMP.D/DAD1A.ch");
        Assert.Equal("Seq1", seq.Name);
        // Ordered by injection time, not by source order: ZSAMP.D comes first.
        Assert.Equal(new[] { "Tea extract", "Caffeine std" }, seq.Injections.Select(i => i.Name));
        var std = seq.Injections.Last();
        Assert.Equal(2, std.Signals.Count);
        Assert.Single(std.SpectralFields);
        // The comment keeps its surrounding quotes.
        Assert.Equal("\"Caffeine 50 mg/l standard\"", std.Comment.Value);
        Assert.Equal(new[] { "Injection 5 ul", "Flow 1.0 ml/min" }, AuditTrail.Of(std).Single().Messages.Select(m => m.Message));
        var method = seq.ProcessingMethods.Single();
        Assert.Equal("ISO", method.Name);
        Assert.Same(method, std.ProcessingMethod);
        // The sample without a register file takes the volume of the one read before it.
        Assert.Equal(5, seq.Injections.First().InjectVolume.Value);
    }

    [Fact]
    public void MethodFoundInASubfolderBelongsToTheSequence()
    {
        // Given the sequence folder, the method is found in its ISO.M subfolder and assigned to
        // every injection.
        var seq = (ISequence)Import(P("Seq1"), "Seq1/STD1.D/DAD1A.ch", "Seq1/ZSAMP.D/DAD1A.ch");
        var method = seq.ProcessingMethods.Single();
        Assert.Equal("ISO", method.Name);
        Assert.All(seq.Injections, i => Assert.Same(method, i.ProcessingMethod));
    }

    [Fact]
    public void MethodDetectionSettingsAndComponentsAreMapped()
    {
        var method = (ProcessingMethod)Import(null, "Seq1/ISO.M/DAMETHOD.REG");
        Assert.Equal(new[] { "Noise", "MinAreaInt", "Integrate", "Unknown" }, method.DetectionSettings.Select(d => d.ParameterName.ToString()));
        Assert.Equal("DAD1 A", method.DetectionSettings[1].Channel.Value);
        Assert.Equal(1.0, method.DetectionSettings[2].ParameterValue.Value);
        Assert.Equal(2.5, method.DetectionSettings[2].RetentionTime.Value);
        var caffeine = method.Components.First();
        Assert.Equal(1.4, caffeine.Retention.Time.Value);
        Assert.Equal(0.1, caffeine.Window.Width.Value);
        ICustomFieldValue amount;
        Assert.True(caffeine.CustomFieldValues.TryGetValue("Amount", out amount));
        Assert.Equal(50.0, amount.Value);
        Assert.StartsWith("Injections Imported ", method.Title.Value);
    }

    [Fact]
    public void SpectraAreScaledAndDuplicateFieldNamesCounted()
    {
        var seq = (ISequence)Import(null, "Seq1/STD1.D/DAD1.uv");
        var field = seq.Injections.Single().SpectralFields.Single();
        Assert.Equal("Blank", field.Name);
        // Raw times are divided by 6000: 8000 gives 1.333… and 8400 gives 1.4.
        Assert.Equal(new[] { 8000 / 6000.0, 8400 / 6000.0 }, field.Spectra.Select(s => s.Metadata.Time));
        Assert.Equal(new double[] { 200, 202, 204, 206, 208 }, field.Spectra[0].Points.Select(p => p.X));
        Assert.Equal(45, field.Spectra[0].Points[2].Y);

        var reader = new Brimerel.DataImport.ChemStationImportPlugin.Readers.SampleReader();
        var read3D = new CsRawRead3D(P("Seq1/STD1.D/DAD1.uv"));
        read3D.Open();
        var holder = new Sequence("S");
        // Reading three times into the same holder gives duplicate field names, numbered "- 1", "-
        // 2".
        var inj = reader.Get3DSpectra(read3D, holder);
        reader.Get3DSpectra(read3D, holder);
        reader.Get3DSpectra(read3D, holder);
        Assert.Equal(new[] { "Blank", "Blank - 1", "Blank - 2" }, inj.SpectralFields.Select(f => f.Name));
    }

    [Fact]
    public void LibrarySpectraGetWavelengthsAndUniqueNames()
    {
        var lib = (SpectraLibrary)Import(null, "Library/LIB1.uvl");
        // Duplicate library names are numbered from "- 2", unlike spectral fields, which start at
        // "- 1".
        Assert.Equal(new[] { "Caffeine", "Caffeine - 2", "Caffeine - 3", "Theobromine" }, lib.Spectra.Select(s => s.Name));
        Assert.Equal(new double[] { 190, 192, 194, 196, 198 }, lib.Spectra.First().Points.Select(p => p.X));
        Assert.Equal(1.4, ((LibrarySpectrum)lib.Spectra.First()).CreationData.RetentionTime);
        Assert.Equal("Min", ((LibrarySpectrum)lib.Spectra.First()).CreationData.TimeUnit);
    }

    [Fact]
    public void BatchRowsBecomeInjectionsWithDefaultsAndCustomFields()
    {
        var seq = (ISequence)Import(null, "Batch/BATCH1.b");
        var inj = seq.Injections.ToList();
        Assert.Equal("BATCH1", seq.ProcessingMethods.Single().Name);
        Assert.Equal(7.5, inj[0].InjectVolume.Value);          // from the sample folder's register file
        Assert.Equal((double)SampleType.CalibrationLevel, inj[0].Type.Value);
        Assert.Equal("01", inj[0].ConcentrationLevel.Value);
        Assert.Equal(2, inj[0].Signals.Count);                  // signal and auxiliary pressure trace
        Assert.Equal(2, inj[1].DilutionFactor.Value);
        Assert.Null(inj[2].InjectTime.Value);                   // 1700 is outside the SQL date range
        Assert.Equal(5, inj[2].InjectVolume.Value);
        ICustomFieldValue id;
        Assert.True(inj[1].CustomFieldValues.TryGetValue("SampleId", out id));
        Assert.Equal("S-002", id.Value);
    }

    [Fact]
    public void SampleListWithAnInvalidRowReportsInvalidCsv()
    {
        // A list with an invalid row still returns a sequence, with no injections and exactly one
        // event.
        var seq = (ISequence)Import(null, "Batch/BAD.csv");
        Assert.Equal(0, seq.Injections.Count);
        Assert.Equal("Invalid CSV format", events.Single().Message);
        var list = (ISequence)Import(null, "Batch/LIST1.csv");
        Assert.Equal(new[] { "Std 1", "QC 1" }, list.Injections.Select(i => i.Name));
        Assert.Equal((double)SampleType.QualityControlLevel, list.Injections.Last().Type.Value);
    }

    [Fact]
    public void TaskSettingIsKeptByDataContract()
    {
        var task = (ChemStationImportTask)plugin.CreateImportTask(info, destination, P("Batch/BATCH1.b"));
        task.MethodFolder = P("Seq1/ISO.M");
        // Serialized as the base type; the plug-in's known types let the derived task round-trip.
        var serializer = new DataContractSerializer(typeof(ImportTask), plugin.GetKnownTypes());
        var stream = new MemoryStream();
        serializer.WriteObject(stream, task);
        // Rewound so ReadObject starts at the first byte written.
        stream.Position = 0;
        var back = (ChemStationImportTask)serializer.ReadObject(stream);
        Assert.Equal(P("Seq1/ISO.M"), back.MethodFolder);
        Assert.Equal(task.Sources, back.Sources);
        // Display name and category come from the property's attributes.
        var display = System.ComponentModel.TypeDescriptor.GetProperties(task)["MethodFolder"];
        Assert.Equal("Method Folder", display.DisplayName);
        Assert.Equal("Import Settings", display.Category);
    }
}
