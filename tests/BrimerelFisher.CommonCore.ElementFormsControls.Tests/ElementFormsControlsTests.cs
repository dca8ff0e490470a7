using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using BrimerelFisher.CommonCore.Data.Business;
using BrimerelFisher.CommonCore.Element;
using BrimerelFisher.CommonCore.Element.Simulation;
using BrimerelFisher.CommonCore.ElementFormsControls;
using BrimerelFisher.CommonCore.ElementFormsControls.Forms;
using Xunit;

public class ElementFormsControlsTests
{
    /// <summary>
    /// Walks the children in order and returns the first control that matches, searching inside
    /// each child that does not match; null if none.
    /// </summary>
    private static Control Find(Control parent, Func<Control, bool> match) =>
        parent.Controls.Cast<Control>().Select(c => match(c) ? c : Find(c, match)).FirstOrDefault(c => c != null);

    [Fact]
    public void AdductControlMapsConcentrationBothWays()
    {
        var control = new AdductControl();
        AdductControlData pushed = null;
        // Keeps only the last data the control pushes through its callback.
        control.Adduct = d => pushed = d;
        // Every Concentration value must survive Initialize and ReturnData; a value left out of
        // either mapping fails here.
        foreach (Concentration c in Enum.GetValues(typeof(Concentration)))
        {
            control.Initialize(new AdductControlData { Identity = "Na", Concentration = c, UseAdducts = true });
            var data = control.ReturnData();
            Assert.Equal(c, data.Concentration);
            Assert.Equal("Na", data.Identity);
        }
        Assert.True(pushed.UseAdducts);
    }

    [Fact]
    public void ChargeDistributionRoundTrips()
    {
        var control = new ChargeDistributionControl();
        // A negative most-abundant charge must come back unchanged.
        control.Initialize(new ChargeDistributionControlData { MostAbundant = -4, HalfWidth = 7 });
        var data = control.ReturnData();
        Assert.Equal(-4, data.MostAbundant);
        Assert.Equal(7, data.HalfWidth);
    }

    [Fact]
    public void ElementLimitsMapNitrogenRuleAndToleranceAndRefuseMinAboveMax()
    {
        var control = new ElementLimitsControl();
        control.Initialize(new ElementLimitsControlData { MinimumRingDouble = 2, MaximumRingDouble = 12, ChargeState = 3, NitrogenRule = NitrogenRule.Odd, ToleranceMode = ToleranceMode.Amu });
        var data = control.GetData();
        Assert.Equal((2.0, 12.0, 3, NitrogenRule.Odd, ToleranceMode.Amu), (data.MinimumRingDouble, data.MaximumRingDouble, data.ChargeState, data.NitrogenRule, data.ToleranceMode));
        // A minimum of 30 above a maximum of 10 must make validation cancel. OnValidating is not
        // public, so it is called by reflection.
        control.Initialize(new ElementLimitsControlData { MinimumRingDouble = 30, MaximumRingDouble = 10, ToleranceMode = ToleranceMode.Ppm });
        var cancel = new System.ComponentModel.CancelEventArgs();
        typeof(ElementLimitsControl).GetMethod("OnValidating", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { cancel });
        Assert.True(cancel.Cancel);
        // ToleranceMode.None has no mapping and is rejected.
        Assert.Throws<ArgumentOutOfRangeException>(() => control.Initialize(new ElementLimitsControlData { ToleranceMode = ToleranceMode.None }));
    }

    [Fact]
    public void ElementsControlReturnsReferenceAndCustomElementsFileRoundTrips()
    {
        var control = new ElementsControl();
        string pushed = null;
        control.Element = d => pushed = d.Reference;
        Assert.Equal("embeddedElements.xml", control.GetData().Reference);
        Assert.Equal("embeddedElements.xml", pushed);

        string file = Path.GetTempFileName();
        // Lines starting with # are comments. In the other lines the mass is the second
        // whitespace-separated field.
        File.WriteAllLines(file, new[] { "# two isotopes", "X 12.5 100 1", "X 13.5 2.5 1" });
        var custom = CustomElements.FromFile(file);
        custom.ToFile(file + ".out");
        Assert.Equal(new[] { 12.5, 13.5 }, CustomElements.FromFile(file + ".out").Isotopes.Select(i => i.Mass));
        File.WriteAllText(file, "X twelve 100 1");
        // An unparsable mass or a missing file gives null rather than an exception.
        Assert.Null(CustomElements.FromFile(file));
        Assert.Null(CustomElements.FromFile(file + ".missing"));
        File.Delete(file);
        File.Delete(file + ".out");
    }

    [Fact]
    public void ElementsInUseGridStartsFromEmbeddedLimitsAndMergesDuplicates()
    {
        var grid = new ElementsInUseGridControl();
        // A fresh grid holds the embedded limits, in this order.
        Assert.Equal(new[] { "12C", "1H", "14N", "16O" }, grid.CollectGetData().Select(e => e.IsotopeNumber + e.IsotopeSymbol));
        var collection = new CollectionElementsInUse();
        // Two entries for 32S merge into one row with the second entry's limits, 1 and 4, not the
        // widest range 0 to 4.
        collection.AddElement(new ElementInUse(32, "S", 0, 2, 31.97, 0));
        collection.AddElement(new ElementInUse(32, "S", 1, 4, 31.97, 0));
        // A null collection is refused with false.
        Assert.False(grid.Initialize(null));
        Assert.True(grid.Initialize(collection));
        var only = Assert.Single(grid.CollectGetData());
        Assert.Equal((1, 4), (only.MinQuantity, only.MaxQuantity));
    }

    [Fact]
    public void ElementsInUseGridEditOfOneLimitKeepsTheOther()
    {
        var grid = new ElementsInUseGridControl();
        var collection = new CollectionElementsInUse();
        collection.AddElement(new ElementInUse(32, "S", 1, 2, 31.97, 0));
        grid.Initialize(collection);
        // The grid is shown on a form so its DataGridView has rows and a current cell. Column 2
        // holds the maximum.
        using (var form = new Form())
        {
            form.Controls.Add(grid);
            form.Show();
            var rows = (DataGridView)Find(grid, c => c is DataGridView);
            rows.CurrentCell = rows.Rows[0].Cells[2];
            rows.CurrentCell.Value = "4";
            // Setting a cell value does not raise CellEndEdit, so the handler is invoked directly.
            // The minimum of 1 must survive the edit of the maximum.
            typeof(ElementsInUseGridControl).GetMethod("dataViewElementsInUse_CellEndEdit", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(grid, new object[] { rows, new DataGridViewCellEventArgs(2, 0) });
        }
        var only = Assert.Single(grid.CollectGetData());
        Assert.Equal((1, 4), (only.MinQuantity, only.MaxQuantity));
    }

    [Fact]
    public void PeriodicTableColoursByIsotopeCountAndAddsSelectedIsotopes()
    {
        var table = new PeriodicTable();
        System.Collections.ObjectModel.Collection<ElementInUse> added = null;
        table.EventAddToList = list => added = list;
        table.Show();
        Button Element(string symbol) => (Button)Find(table, c => c is Button && c.Text == symbol);
        Assert.Equal("Multi", Element("Cl").Tag);
        Assert.Equal("Mono", Element("F").Tag);
        Assert.Null(Element("Xe").Tag);
        Element("Cl").PerformClick();
        var isotopes = (DataGridView)Find(table, c => c is DataGridView);
        // Row 0, marked with *, comes preselected. Selecting row 1 as well adds both isotopes, in
        // row order.
        Assert.Equal("35Cl*", isotopes.Rows[0].Cells[0].Value);
        isotopes.Rows[1].Cells[0].Selected = true;
        ((Button)Find(table, c => c.Text == "Add to list")).PerformClick();
        Assert.Equal(new[] { 35, 37 }, added.Select(e => e.IsotopeNumber));
        table.Dispose();
    }

    [Fact]
    public void PeriodicTableReadsItsIsotopeMassesUnderACommaDecimalCulture()
    {
        var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
        // Under de-DE the stored masses must still parse with a point. The finally block puts the
        // thread's culture back for the tests that follow.
        System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
        try
        {
            using (var table = new PeriodicTable())
            {
                System.Collections.ObjectModel.Collection<ElementInUse> added = null;
                table.EventAddToList = list => added = list;
                table.Show();
                ((Button)Find(table, c => c is Button && c.Text == "Cl")).PerformClick();
                ((Button)Find(table, c => c.Text == "Add to list")).PerformClick();
                Assert.Contains(34.968853, added.Select(e => e.IsotopicMass));
            }
        }
        finally
        {
            System.Threading.Thread.CurrentThread.CurrentCulture = culture;
        }
    }

    [Fact]
    public void ResolutionControlKeepsStyleAndValley()
    {
        var control = new ResolutionControl();
        control.Initialize(new ResolutionControlData { ResStyle = ResolutionStyle.PartsPerMillion, Dalton = 0.01, PartsPerMillion = 30, MeasureAt = ValleyDefinition.HalfHeight });
        var data = control.GetData();
        Assert.Equal((ResolutionStyle.PartsPerMillion, 30, ValleyDefinition.HalfHeight), (data.ResStyle, data.PartsPerMillion, data.MeasureAt));
        control.Initialize(new ResolutionControlData { ResStyle = ResolutionStyle.Dalton, Dalton = 0.5, MeasureAt = ValleyDefinition.TenPercent });
        Assert.Equal(ValleyDefinition.TenPercent, control.GetData().MeasureAt);
        // Default ResolutionControlData is rejected rather than shown.
        Assert.Throws<ArgumentOutOfRangeException>(() => control.Initialize(new ResolutionControlData()));
    }

    [Fact]
    public void SingleMassKeepsDistinctHistoryAndDefaults()
    {
        var control = new SingleMassControl();
        // The defaults are mass 12 and 10 results.
        Assert.Equal((12.0, 10), (control.Mass, control.MaxResults));
        var box = (ComboBox)Find(control, c => c is ComboBox);
        var leave = typeof(SingleMassControl).GetMethod("comboBoxMass_Leave", BindingFlags.NonPublic | BindingFlags.Instance);
        // Leave trims the text and adds it only if it is not already listed, so the repeated
        // 180.06 appears once. Mass follows the last text left, 180.06.
        foreach (string m in new[] { "180.06", " 342.12 ", "180.06" })
        {
            box.Text = m;
            leave.Invoke(control, new object[] { box, EventArgs.Empty });
        }
        Assert.Equal(new object[] { "180.06", "342.12" }, box.Items.Cast<object>());
        Assert.Equal(180.06, control.Mass);
    }

    [Fact]
    public void CompositionResultsFormulaUsesSubscripts()
    {
        // Each digit becomes its Unicode subscript, so 12 becomes two characters.
        Assert.Equal("C\u2086H\u2081\u2082O\u2086", FormulaFormat.ToStringWithSubscripts("C6H12O6"));
    }
}
