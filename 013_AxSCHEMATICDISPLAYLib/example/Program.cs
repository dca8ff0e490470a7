namespace SchematicDisplayExample
{
    using System;
    using System.Drawing;
    using System.IO;
    using System.Windows.Forms;
    using AxSCHEMATICDISPLAYLib;

    /// <summary>
    /// Puts the schematic display on a form, builds a small schematic, shows status, raises the
    /// user events, saves and loads it. Usage: SchematicDisplayExample [xml-file] [--show seconds]
    /// </summary>
    internal static class Program
    {
        [STAThread]
        private static int Main(string[] args)
        {
            // The first argument is the file unless it starts with "--". The default file is
            // schematic.xml in the temp folder.
            string file = args.Length > 0 && !args[0].StartsWith("--") ? args[0] : Path.Combine(Path.GetTempPath(), "schematic.xml");
            // "--show" must be followed by a whole number of seconds. As the last argument it
            // throws IndexOutOfRangeException.
            int show = Array.IndexOf(args, "--show") >= 0 ? int.Parse(args[Array.IndexOf(args, "--show") + 1]) : 0;

            var ax = new AttachedSchematicDisplay();
            var form = new Form { Text = "Schematic display", ClientSize = new Size(640, 360) };
            // AxHost.CreateHandle and SetVisibleCore throw off Windows, so the wrapper cannot take a
            // window on the form: the stand-in control's window shows the schematic in its place.
            ax.Control.Dock = DockStyle.Fill;
            form.Controls.Add(ax.Control);

            // The handler may change the destination in the event args. A drag onto a Detector
            // component is retargeted to FlowCell.
            ax.MakeConnection += (s, e) =>
            {
                Console.WriteLine($"MakeConnection {e.sSrcDevice}/{e.sSrcComponent} -> {e.sDstDevice}/{e.sDstComponent}");
                // The form redirects connections to the detector's flow cell.
                if (e.sDstDevice == "Detector") e.sDstComponent = "FlowCell";
            };
            ax.ComponentClicked += (s, e) => Console.WriteLine($"ComponentClicked {e.sSrcDevice}/{e.sSrcComponent}");
            ax.MouseOver += (s, e) => Console.WriteLine($"MouseOver {e.sSrcDevice}/{e.sSrcComponent}");

            Console.WriteLine("build:");
            Print("addDevice Pump", ax.addDevice("Pump"));
            Print("addDevice Detector", ax.addDevice("Detector"));
            // Pump is added twice and Spare is added then removed to print the result codes for a
            // duplicate and a removal. Spare does not appear in the device list later.
            Print("addDevice Pump again", ax.addDevice("Pump"));
            Print("addDeviceComponent Pump/HeadA", ax.addDeviceComponent("Pump", "pump", "HeadA", 20, 40));
            Print("addDeviceComponent Pump/Mixer", ax.addDeviceComponent("Pump", "mixer", "Mixer", 160, 40));
            Print("addDeviceComponent Detector/Lamp", ax.addDeviceComponent("Detector", "lamp", "Lamp", 300, 40));
            Print("addDeviceComponent Detector/FlowCell", ax.addDeviceComponent("Detector", "cell", "FlowCell", 300, 160));
            // Oven is never added, so this shows the result for an unknown device.
            Print("addDeviceComponent Oven/Column (no such device)", ax.addDeviceComponent("Oven", "column", "Column", 0, 0));
            Print("connect Pump/HeadA:1 - Pump/Mixer:0", ax.connectDeviceComponent("Pump", "HeadA", 1, "Pump", "Mixer", 0));
            // HeadA point 1 is already connected to Mixer, so this tries to use the same point a
            // second time.
            Print("connect Pump/HeadA:1 again", ax.connectDeviceComponent("Pump", "HeadA", 1, "Detector", "Lamp", 0));
            Print("addDevice Spare", ax.addDevice("Spare"));
            Print("removeDevice Spare", ax.removeDevice("Spare"));

            Console.WriteLine("status:");
            Print("statusDevice Pump", ax.statusDevice("Pump", "1.000 ml/min", "Running", 1));
            Print("statusDeviceComponent Detector/Lamp", ax.statusDeviceComponent("Detector", "Lamp", "2000 h", "Lamp off", -1));
            Print("activateDeviceComponent Pump/Mixer", ax.activateDeviceComponent("Pump", "Mixer", "Mixing"));

            Console.WriteLine("appearance:");
            ax.Mode = 2;
            ax.batchGraphics = false;
            ax.StickyTooltips = true;
            ax.TransparentTooltips = false;
            Console.WriteLine($"  Mode={ax.Mode} batchGraphics={ax.batchGraphics} StickyTooltips={ax.StickyTooltips} TransparentTooltips={ax.TransparentTooltips}");
            // Colours, fonts and the picture go through AxHost's OLE converters, which Mono lacks.
            foreach (var name in new[] { "BackColor", "BorderColor", "CaptionFont", "TooltipFont", "CaptionFontColour", "TooltipFontColour",
                "TooltipBackColour", "TooltipBorderColour", "BackgroundPicture", "ComponentFont", "ComponentFontColour" })
            {
                // Getters that throw inside reflection arrive as TargetInvocationException, so the
                // loop continues. A misspelled name makes GetProperty return null and is not
                // caught.
                try { Console.WriteLine($"  {name}={typeof(AxSchematicDisplay).GetProperty(name).GetValue(ax)}"); }
                catch (System.Reflection.TargetInvocationException e) { Console.WriteLine($"  {name}: {e.InnerException.Message}"); }
            }

            Console.WriteLine("user events:");
            // The hover point lies 10 px right of and below HeadA's position (20,40). The first
            // click point lies the same way from FlowCell's (300,160), and (600,300) is away from
            // every component.
            Console.WriteLine("  hover: " + ax.Control.HoverAt(new Point(30, 50)));
            Console.WriteLine("  click: " + ax.Control.ClickAt(new Point(310, 170)));
            Console.WriteLine("  click on empty space: " + ax.Control.ClickAt(new Point(600, 300)));
            // The drag starts near Mixer (160,40) and ends near Lamp (300,40). Because the
            // MakeConnection handler retargets Detector destinations, the free points of both Lamp
            // and FlowCell are printed.
            Print("drag Pump/Mixer -> Detector/Lamp", ax.Control.DragConnect(new Point(170, 50), new Point(310, 50)));
            Console.WriteLine("  free connection points Detector/Lamp, Detector/FlowCell: " + ax.GetDeviceComponentFreeConnPts("Detector", "Lamp")
                + " / " + ax.GetDeviceComponentFreeConnPts("Detector", "FlowCell"));

            Console.WriteLine("queries:");
            Console.WriteLine("  getDeviceNames: " + ax.getDeviceNames());
            Console.WriteLine("  getDeviceComponentNames Detector: " + ax.getDeviceComponentNames("Detector"));
            Console.WriteLine("  GetDeviceAt 310,170: " + ax.GetDeviceAt(310, 170));
            Console.WriteLine("  GetDeviceAt 600,300: '" + ax.GetDeviceAt(600, 300) + "'");
            Console.WriteLine("  free connection points Pump/Mixer: " + ax.GetDeviceComponentFreeConnPts("Pump", "Mixer"));
            Print("setLanguage de", ax.setLanguage("de", "DE"));
            Print("setLanguage ''", ax.setLanguage("", ""));

            Console.WriteLine("save and load:");
            Print("save " + file, ax.save(file, "example"));
            // This relies on save writing exactly name="Pump" fwType="". If the text differs,
            // Replace changes nothing and the firmware type read back below stays empty.
            File.WriteAllText(file + ".fw.xml", File.ReadAllText(file).Replace("name=\"Pump\" fwType=\"\"", "name=\"Pump\" fwType=\"PumpFw 2.1\""));
            // Clearing first ensures the later device list holds only what the load brought in.
            Print("clear", ax.clear());
            Console.WriteLine("  getDeviceNames after clear: '" + ax.getDeviceNames() + "'");
            // The mapping loads the saved Pump as Pump1, so the calls below use Pump1.
            Print("load (mapping Pump=Pump1)", ax.load(file + ".fw.xml", "Pump=Pump1", 0));
            Console.WriteLine("  getDeviceNames: " + ax.getDeviceNames());
            Console.WriteLine("  getDeviceFWType Pump1: " + ax.getDeviceFWType("Pump1"));
            Console.WriteLine("  free connection points Pump1/HeadA: " + ax.GetDeviceComponentFreeConnPts("Pump1", "HeadA"));
            Print("load missing file", ax.load(file + ".missing", "", 0));
            Console.WriteLine("  getState: " + ax.getState().Length + " characters");
            Print("removeDeviceComponent Pump1/Mixer", ax.removeDeviceComponent("Pump1", "Mixer"));
            Print("disconnectDeviceComponent Pump1/HeadA:1 (went with Mixer)", ax.disconnectDeviceComponent("Pump1", "HeadA", 1));

            // Without --show no message loop runs. All the calls above work without one.
            if (show > 0)
            {
                // A Forms timer ticks only once Application.Run pumps messages, so Close runs on
                // the form's own thread.
                var timer = new Timer { Interval = show * 1000 };
                timer.Tick += (s, e) => form.Close();
                timer.Start();
                Application.Run(form);
            }
            return 0;
        }

        private static void Print(string what, short result) => Console.WriteLine($"  {what}: {result}");
    }
}
