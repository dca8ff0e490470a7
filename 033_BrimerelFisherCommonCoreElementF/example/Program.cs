namespace ElementFormsControlsExample
{
    using System;
    using System.Collections.ObjectModel;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Windows.Forms;
    using BrimerelFisher.CommonCore.Data.Business;
    using BrimerelFisher.CommonCore.Element;
    using BrimerelFisher.CommonCore.Element.Simulation;
    using BrimerelFisher.CommonCore.ElementFormsControls;
    using BrimerelFisher.CommonCore.ElementFormsControls.Forms;

    /// <summary>
    /// Shows each element composition control in a form, initializes it, changes values and prints
    /// what it returns. Usage: ElementFormsControlsExample [custom-elements.txt] [--show seconds]
    /// </summary>
    internal static class Program
    {
        [STAThread]
        private static int Main(string[] args)
        {
            int show = Array.IndexOf(args, "--show") >= 0 ? int.Parse(args[Array.IndexOf(args, "--show") + 1]) : 0;
            string customFile = args.Length > 0 && !args[0].StartsWith("--") ? Path.GetFullPath(args[0]) : null;

            var adduct = new AdductControl();
            var charge = new ChargeDistributionControl();
            var limits = new ElementLimitsControl();
            var elements = new ElementsControl();
            var grid = new ElementsInUseGridControl { Width = 330, Height = 200 };
            var resolution = new ResolutionControl();
            var singleMass = new SingleMassControl();
            var form = new Form { Text = "Element composition controls", Width = 1000, Height = 560 };
            var panel = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, WrapContents = true };
            foreach (UserControl c in new UserControl[] { adduct, charge, limits, elements, grid, resolution, singleMass })
            {
                c.BorderStyle = BorderStyle.FixedSingle;
                panel.Controls.Add(c);
            }
            form.Controls.Add(panel);
            form.Show();

            Console.WriteLine("adduct:");
            adduct.Adduct = d => Console.WriteLine($"  Adduct delegate: {d.Identity} {d.Concentration} use={d.UseAdducts}");
            Print("  defaults", adduct.ReturnData());
            adduct.Initialize(new AdductControlData { Identity = "Na", Concentration = Concentration.Low, UseAdducts = true });
            Print("  after Initialize(Na, Low, use)", adduct.ReturnData());
            adduct.Initialize(new AdductControlData { Identity = "NH4", Concentration = Concentration.HundredPercent, UseAdducts = false });
            Print("  after Initialize(NH4, 100%, off)", adduct.ReturnData());

            Console.WriteLine("charge distribution:");
            charge.ChargeData = d => Console.WriteLine($"  ChargeData delegate: MostAbundant={d.MostAbundant} HalfWidth={d.HalfWidth}");
            charge.Initialize(new ChargeDistributionControlData { MostAbundant = 3, HalfWidth = 5 });
            var cd = charge.ReturnData();
            Console.WriteLine($"  ReturnData: MostAbundant={cd.MostAbundant} HalfWidth={cd.HalfWidth}");

            Console.WriteLine("element limits:");
            PrintLimits("  defaults", limits.GetData());
            limits.Initialize(new ElementLimitsControlData { MinimumRingDouble = 0, MaximumRingDouble = 20, ChargeState = 2, NitrogenRule = NitrogenRule.Odd, ToleranceMode = ToleranceMode.Ppm, MassTolerance = 3 });
            PrintLimits("  after Initialize(0..20, charge 2, Odd, 3 ppm)", limits.GetData());
            limits.Initialize(new ElementLimitsControlData { MinimumRingDouble = 30, MaximumRingDouble = 10, NitrogenRule = NitrogenRule.None, ToleranceMode = ToleranceMode.Amu });
            var cancel = new System.ComponentModel.CancelEventArgs();
            typeof(ElementLimitsControl).GetMethod("OnValidating", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(limits, new object[] { cancel });
            Console.WriteLine($"  min 30 > max 10: validation cancelled={cancel.Cancel}");
            PrintLimits("  GetData", limits.GetData());

            Console.WriteLine("elements:");
            elements.Element = d => Console.WriteLine("  Element delegate: Reference=" + d.Reference);
            Console.WriteLine("  GetData: Reference=" + elements.GetData().Reference);
            if (customFile != null)
            {
                // The control writes what it read to "C:\CustomElementsFile": here a file of that name in the working folder.
                Environment.CurrentDirectory = Path.GetTempPath();
                string written = Path.Combine(Path.GetTempPath(), @"C:\CustomElementsFile");
                File.Delete(written);
                string bad = Path.Combine(Path.GetTempPath(), "custom-elements-bad.txt");
                File.WriteAllText(bad, "X twelve 100 1\n");
                foreach (string file in new[] { bad, customFile })
                {
                    ChooseInFileDialog(file);
                    Click(elements, "Custom isotopes file to load...");
                    var custom = File.Exists(written) ? CustomElements.FromFile(written) : null;
                    Console.WriteLine($"  load custom elements {Path.GetFileName(file)}: " + (custom == null ? "nothing written" : $"written {written}: " + string.Join(", ", custom.Isotopes.Select(i => i.Symbol + " " + i.Mass))));
                }
            }

            Console.WriteLine("elements in use grid (embedded limits):");
            PrintElements("  CollectGetData", grid.CollectGetData());
            // The grid's own periodic table adds isotopes to it: click Cl, Add to list.
            var table = (PeriodicTable)typeof(ElementsInUseGridControl).GetField("_periodicTable", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(grid);
            table.Show();
            Click(table, "Cl");
            Click(table, "Add to list");
            table.Hide();
            PrintElements("  after adding Cl from the periodic table", grid.CollectGetData());
            var collection = new CollectionElementsInUse();
            collection.AddElement(new ElementInUse(12, "C", 1, 20, 12.0, 1));
            collection.AddElement(new ElementInUse(32, "S", 0, 2, 31.972071, 0));
            collection.AddElement(new ElementInUse(12, "C", 2, 25, 12.0, 1));
            Console.WriteLine("  Initialize(null): " + grid.Initialize(null));
            Console.WriteLine("  Initialize(C, S, C again): " + grid.Initialize(collection));
            PrintElements("  CollectGetData", grid.CollectGetData());

            Console.WriteLine("periodic table:");
            var periodic = new PeriodicTable { EventAddToList = list => PrintElements("  EventAddToList", list) };
            periodic.Show();
            Console.WriteLine("  colours: C=" + Find(periodic, "C").BackColor.Name + " F=" + Find(periodic, "F").BackColor.Name + " Xe (no data)=" + Find(periodic, "Xe").BackColor.Name);
            Click(periodic, "Br");
            var isotopes = (DataGridView)Find(periodic, null, typeof(DataGridView));
            Console.WriteLine("  Br isotopes: " + string.Join(", ", isotopes.Rows.Cast<DataGridViewRow>().Select(r => r.Cells[0].Value + " " + r.Cells[1].Value)));
            isotopes.Rows[1].Cells[0].Selected = true;
            Click(periodic, "Add to list");
            Click(periodic, "S");
            Console.WriteLine("  listed elements: " + string.Join(", ", ((ListBox)Find(periodic, null, typeof(ListBox))).Items.Cast<object>()));

            Console.WriteLine("resolution:");
            resolution.ResData = d => Console.WriteLine($"  ResData delegate: {d.ResStyle}");
            PrintResolution("  defaults", resolution.GetData());
            resolution.Initialize(new ResolutionControlData { ResStyle = ResolutionStyle.PartsPerMillion, Dalton = 0.002, PartsPerMillion = 20, MeasureAt = ValleyDefinition.TenPercent });
            PrintResolution("  after Initialize(ppm 20, 10% valley)", resolution.GetData());
            resolution.Initialize(new ResolutionControlData { ResStyle = ResolutionStyle.ResolvingPower, Dalton = 0.002, ResolvingPower = 70000, MeasureAt = ValleyDefinition.HalfHeight });
            PrintResolution("  after Initialize(resolving power 70000, half height)", resolution.GetData());

            Console.WriteLine("single mass:");
            Console.WriteLine($"  defaults: Mass={singleMass.Mass} MaxResults={singleMass.MaxResults}");
            var massBox = (ComboBox)Find(singleMass, null, typeof(ComboBox));
            foreach (string m in new[] { "180.0634", " 342.1162 ", "180.0634" })
            {
                massBox.Text = m;
                typeof(SingleMassControl).GetMethod("comboBoxMass_Leave", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(singleMass, new object[] { massBox, EventArgs.Empty });
            }
            ((NumericUpDown)Find(singleMass, null, typeof(NumericUpDown))).Value = 25;
            Console.WriteLine($"  Mass={singleMass.Mass} MaxResults={singleMass.MaxResults} history=[{string.Join(" | ", massBox.Items.Cast<object>())}]");

            Console.WriteLine("composition results table: WPF (ElementHost) does not run on Mono; formula formatting: " + FormulaFormat.ToStringWithSubscripts("C6H12O6"));

            if (show > 0)
            {
                var timer = new Timer { Interval = show * 1000 };
                timer.Tick += (s, e) => Application.ExitThread(); // Close() is cancelled by the controls' validation
                timer.Start();
                Application.Run(form);
            }

            return 0;
        }

        private static Control Find(Control parent, string text, Type type = null)
        {
            foreach (Control c in parent.Controls)
            {
                if ((text != null && c.Text == text) || (type != null && type.IsInstanceOfType(c)))
                {
                    return c;
                }

                var inner = Find(c, text, type);
                if (inner != null)
                {
                    return inner;
                }
            }

            return null;
        }

        private static void Click(Control parent, string text) => ((Button)Find(parent, text)).PerformClick();

        /// <summary>As a user would: once the open-file dialog shows, types the file name into it and presses Open.</summary>
        private static void ChooseInFileDialog(string file)
        {
            var timer = new Timer { Interval = 300 };
            timer.Tick += (s, e) =>
            {
                var dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Text == "Open" && f.GetType().Name == "DialogForm");
                if (dialog == null)
                {
                    return;
                }

                timer.Stop();
                timer.Dispose();
                var fileName = dialog.Controls.OfType<ComboBox>().First(c => c.Items.Count == 0 || !c.Text.Contains("(*."));
                fileName.Text = file;
                ((Button)Find(dialog, "Open")).PerformClick();
            };
            timer.Start();
        }

        private static void Print(string what, AdductControlData d) => Console.WriteLine($"{what}: Identity={d.Identity} Concentration={d.Concentration} UseAdducts={d.UseAdducts}");

        private static void PrintLimits(string what, ElementLimitsControlData d) =>
            Console.WriteLine($"{what}: RDB {d.MinimumRingDouble}..{d.MaximumRingDouble} charge={d.ChargeState} {d.NitrogenRule} tolerance={d.MassTolerance} {d.ToleranceMode}");

        private static void PrintResolution(string what, ResolutionControlData d) =>
            Console.WriteLine($"{what}: {d.ResStyle} Dalton={d.Dalton} ResolvingPower={d.ResolvingPower} ppm={d.PartsPerMillion} valley={d.MeasureAt}");

        private static void PrintElements(string what, Collection<ElementInUse> list) =>
            Console.WriteLine($"{what}: " + string.Join(", ", list.Select(e => $"{e.IsotopeNumber}{e.IsotopeSymbol} [{e.MinQuantity}..{e.MaxQuantity}] m={e.IsotopicMass} rdb={e.RingDoubleBond}")));
    }
}
