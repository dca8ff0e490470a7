// Stands in for the schematic display ActiveX control (the object behind _DSchematicDisplay):
// an in-memory schematic of devices, their components, connections and status, drawn in a
// WinForms control, saved to and loaded from XML, and raising _DSchematicDisplayEvents on
// the sink handed to Advise when the user clicks, hovers or drags from one component to another.
// Result codes: 0 done, -1 unknown device, -2 unknown component, -3 name already used,
// -4 connection point not free or out of range, -5 file or argument error.
namespace SCHEMATICDISPLAYLib
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;
    using System.Xml.Linq;

    public class SchematicDisplay : Control, _DSchematicDisplay
    {
        public const int ComponentWidth = 80, ComponentHeight = 40, ConnectionPoints = 4;

        public class Component
        {
            public string Type, Name, Metrics = "", Status = "", Activation = "";
            public int X, Y;
            public short StatusCode;
            // connection id -> "device/component/connId" of the other end
            public Dictionary<short, string> Links = new Dictionary<short, string>();
            public Rectangle Bounds => new Rectangle(X, Y, ComponentWidth, ComponentHeight);
        }

        public class Device
        {
            public string Name, FwType = "", Metrics = "", Status = "";
            public short StatusCode;
            public List<Component> Components = new List<Component>();
        }

        private readonly List<Device> devices = new List<Device>();
        /// <summary>
        /// This stub keeps a single sink, and a later Advise replaces it and returns no cookie. A
        /// COM connection point's Advise keeps every sink it is given and returns a cookie for
        /// Unadvise.
        /// </summary>
        private _DSchematicDisplayEvents sink;
        private string language = "en", filterKey = "";
        private Component dragFrom;

        uint _DSchematicDisplay.BackColor { get => (uint)ColorTranslator.ToOle(base.BackColor); set => base.BackColor = ColorTranslator.FromOle((int)value); }
        public uint BorderColor { get; set; }
        public stdole.StdFont CaptionFont { get; set; }
        public stdole.StdFont TooltipFont { get; set; }
        public uint CaptionFontColour { get; set; }
        public uint TooltipFontColour { get; set; }
        public uint TooltipBackColour { get; set; }
        public uint TooltipBorderColour { get; set; }
        public stdole.StdPicture BackgroundPicture { get; set; }
        public short Mode { get; set; }
        public stdole.StdFont ComponentFont { get; set; }
        public uint ComponentFontColour { get; set; }
        public bool batchGraphics { get; set; }
        public bool StickyTooltips { get; set; }
        public bool TransparentTooltips { get; set; }

        public SchematicDisplay()
        {
            base.BackColor = Color.White;
            DoubleBuffered = true;
        }

        /// <summary>Connects the event sink (what a COM connection point's Advise does).</summary>
        public void Advise(_DSchematicDisplayEvents eventSink) => sink = eventSink;

        private Device FindDevice(string name) => devices.FirstOrDefault(d => d.Name == name);

        private Component FindComponent(string dev, string comp) => FindDevice(dev)?.Components.FirstOrDefault(c => c.Name == comp);

        private short Changed()
        {
            if (!batchGraphics) Invalidate();
            return 0;
        }

        public short addDevice(string sDevName)
        {
            if (string.IsNullOrEmpty(sDevName)) return -5;
            if (FindDevice(sDevName) != null) return -3;
            devices.Add(new Device { Name = sDevName });
            return Changed();
        }

        public short removeDevice(string sDevName)
        {
            var dev = FindDevice(sDevName);
            if (dev == null) return -1;
            foreach (var c in dev.Components.ToList()) removeDeviceComponent(dev.Name, c.Name);
            devices.Remove(dev);
            return Changed();
        }

        public short addDeviceComponent(string sDevName, string sDevComponentType, string sDevComponentName, int iX, int iY)
        {
            var dev = FindDevice(sDevName);
            if (dev == null) return -1;
            if (string.IsNullOrEmpty(sDevComponentName)) return -5;
            if (dev.Components.Any(c => c.Name == sDevComponentName)) return -3;
            dev.Components.Add(new Component { Type = sDevComponentType, Name = sDevComponentName, X = iX, Y = iY });
            return Changed();
        }

        public short removeDeviceComponent(string sDevName, string sComponentName)
        {
            var comp = FindComponent(sDevName, sComponentName);
            if (comp == null) return FindDevice(sDevName) == null ? (short)-1 : (short)-2;
            foreach (var id in comp.Links.Keys.ToList()) disconnectDeviceComponent(sDevName, sComponentName, id);
            FindDevice(sDevName).Components.Remove(comp);
            return Changed();
        }

        public short activateDeviceComponent(string sDevName, string sComponentName, string sActivationString)
        {
            var comp = FindComponent(sDevName, sComponentName);
            if (comp == null) return FindDevice(sDevName) == null ? (short)-1 : (short)-2;
            comp.Activation = sActivationString ?? "";
            return Changed();
        }

        public short connectDeviceComponent(string sDev1Name, string sComponent1Name, short sComponent1ConnId, string sDev2Name, string sComponent2Name, short sComponent2ConnId)
        {
            var c1 = FindComponent(sDev1Name, sComponent1Name);
            var c2 = FindComponent(sDev2Name, sComponent2Name);
            if (c1 == null || c2 == null)
                return FindDevice(sDev1Name) == null || FindDevice(sDev2Name) == null ? (short)-1 : (short)-2;
            if (!IsFree(c1, sComponent1ConnId) || !IsFree(c2, sComponent2ConnId) || (c1 == c2 && sComponent1ConnId == sComponent2ConnId)) return -4;
            c1.Links[sComponent1ConnId] = sDev2Name + "/" + sComponent2Name + "/" + sComponent2ConnId;
            c2.Links[sComponent2ConnId] = sDev1Name + "/" + sComponent1Name + "/" + sComponent1ConnId;
            return Changed();
        }

        private static bool IsFree(Component c, short id) => id >= 0 && id < ConnectionPoints && !c.Links.ContainsKey(id);

        public short disconnectDeviceComponent(string sDevName, string sComponentName, short iComponentConnId)
        {
            var comp = FindComponent(sDevName, sComponentName);
            if (comp == null) return FindDevice(sDevName) == null ? (short)-1 : (short)-2;
            if (!comp.Links.TryGetValue(iComponentConnId, out var other)) return -4;
            comp.Links.Remove(iComponentConnId);
            var parts = other.Split('/');
            FindComponent(parts[0], parts[1])?.Links.Remove(short.Parse(parts[2]));
            return Changed();
        }

        public short statusDevice(string sDevName, string sDevMetrics, string sDevStatus, short iStatus)
        {
            var dev = FindDevice(sDevName);
            if (dev == null) return -1;
            dev.Metrics = sDevMetrics ?? "";
            dev.Status = sDevStatus ?? "";
            dev.StatusCode = iStatus;
            return Changed();
        }

        public short statusDeviceComponent(string sDevName, string sComponentName, string sComponentMetrics, string sComponentStatus, short iStatus)
        {
            var comp = FindComponent(sDevName, sComponentName);
            if (comp == null) return FindDevice(sDevName) == null ? (short)-1 : (short)-2;
            comp.Metrics = sComponentMetrics ?? "";
            comp.Status = sComponentStatus ?? "";
            comp.StatusCode = iStatus;
            return Changed();
        }

        public short clear()
        {
            devices.Clear();
            return Changed();
        }

        private XDocument ToXml(string note) =>
            new XDocument(new XElement("schematic", new XAttribute("note", note ?? ""), new XAttribute("language", language), new XAttribute("filterKey", filterKey),
                devices.Select(d => new XElement("device", new XAttribute("name", d.Name), new XAttribute("fwType", d.FwType),
                    new XAttribute("metrics", d.Metrics), new XAttribute("status", d.Status), new XAttribute("statusCode", d.StatusCode),
                    d.Components.Select(c => new XElement("component", new XAttribute("type", c.Type ?? ""), new XAttribute("name", c.Name),
                        new XAttribute("x", c.X), new XAttribute("y", c.Y), new XAttribute("metrics", c.Metrics), new XAttribute("status", c.Status),
                        new XAttribute("statusCode", c.StatusCode), new XAttribute("activation", c.Activation),
                        c.Links.Select(l => new XElement("link", new XAttribute("id", l.Key), new XAttribute("to", l.Value)))))))));

        public short save(string sSchematicXMLFile, string sSaveNote)
        {
            try { ToXml(sSaveNote).Save(sSchematicXMLFile); return 0; }
            catch (Exception) { return -5; }
        }

        /// <summary>
        /// Loads a schematic file. sMapping renames devices of the file ("FileName=NewName;...");
        /// iPos 0 replaces the current schematic, any other value adds the file's devices to it.
        /// </summary>
        public short load(string sSchematicXMLFile, string sMapping, short iPos)
        {
            XDocument doc;
            try { doc = XDocument.Load(sSchematicXMLFile); }
            catch (Exception) { return -5; }
            var map = (sMapping ?? "").Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(p => p.Split('=')).Where(p => p.Length == 2).ToDictionary(p => p[0].Trim(), p => p[1].Trim());
            Func<string, string> name = n => map.TryGetValue(n, out var m) ? m : n;
            var loaded = doc.Root.Elements("device").Select(d => new Device
            {
                Name = name((string)d.Attribute("name")), FwType = (string)d.Attribute("fwType") ?? "",
                Metrics = (string)d.Attribute("metrics") ?? "", Status = (string)d.Attribute("status") ?? "",
                StatusCode = (short?)(int?)d.Attribute("statusCode") ?? 0,
                Components = d.Elements("component").Select(c => new Component
                {
                    Type = (string)c.Attribute("type"), Name = (string)c.Attribute("name"), X = (int)c.Attribute("x"), Y = (int)c.Attribute("y"),
                    Metrics = (string)c.Attribute("metrics") ?? "", Status = (string)c.Attribute("status") ?? "",
                    StatusCode = (short?)(int?)c.Attribute("statusCode") ?? 0, Activation = (string)c.Attribute("activation") ?? "",
                    Links = c.Elements("link").ToDictionary(l => (short)(int)l.Attribute("id"), l => RenameLink((string)l.Attribute("to"), name))
                }).ToList()
            }).ToList();
            if (iPos != 0 && loaded.Any(d => FindDevice(d.Name) != null)) return -3;
            if (iPos == 0) devices.Clear();
            devices.AddRange(loaded);
            language = (string)doc.Root.Attribute("language") ?? language;
            return Changed();
        }

        private static string RenameLink(string link, Func<string, string> name)
        {
            var parts = link.Split('/');
            parts[0] = name(parts[0]);
            return string.Join("/", parts);
        }

        public string getState() => ToXml("").ToString();

        public string GetDeviceAt(int x, int y) => ComponentAt(new Point(x, y))?.Item1.Name ?? "";

        private Tuple<Device, Component> ComponentAt(Point p)
        {
            foreach (var d in devices)
                foreach (var c in d.Components)
                    if (c.Bounds.Contains(p)) return Tuple.Create(d, c);
            return null;
        }

        public string GetDeviceComponentFreeConnPts(string sDevName, string sComponentName)
        {
            var comp = FindComponent(sDevName, sComponentName);
            if (comp == null) return "";
            return string.Join(",", Enumerable.Range(0, ConnectionPoints).Where(i => !comp.Links.ContainsKey((short)i)));
        }

        public string getDeviceNames() => string.Join(",", devices.Select(d => d.Name));

        public string getDeviceComponentNames(string sDevName) => string.Join(",", FindDevice(sDevName)?.Components.Select(c => c.Name) ?? new string[0]);

        public string getDeviceFWType(string sDevName) => FindDevice(sDevName)?.FwType ?? "";

        public short setLanguage(string sLang, string sFilterKey)
        {
            if (string.IsNullOrEmpty(sLang)) return -5;
            language = sLang;
            filterKey = sFilterKey ?? "";
            return Changed();
        }

        public void AboutBox() => MessageBox.Show("Schematic display stand-in", "About");

        // ---- user interaction: raises the events on the sink, then acts on what the handlers left ----

        /// <summary>A click on the point: ComponentClicked for the component there.</summary>
        public bool ClickAt(Point p)
        {
            var hit = ComponentAt(p);
            if (hit == null || sink == null) return false;
            string dev = hit.Item1.Name, comp = hit.Item2.Name;
            sink.ComponentClicked(ref dev, ref comp);
            return true;
        }

        /// <summary>The pointer over the point: MouseOver for the component there.</summary>
        public bool HoverAt(Point p)
        {
            var hit = ComponentAt(p);
            if (hit == null || sink == null) return false;
            string dev = hit.Item1.Name, comp = hit.Item2.Name;
            sink.MouseOver(ref dev, ref comp);
            return true;
        }

        /// <summary>
        /// A drag from one component to another: MakeConnection, then the first free connection
        /// points of the components the handlers named are connected. Returns the result code.
        /// </summary>
        public short DragConnect(Point from, Point to)
        {
            var src = ComponentAt(from);
            var dst = ComponentAt(to);
            if (src == null || dst == null) return -2;
            string sd = src.Item1.Name, sc = src.Item2.Name, dd = dst.Item1.Name, dc = dst.Item2.Name;
            sink?.MakeConnection(ref sd, ref sc, ref dd, ref dc);
            var c1 = FindComponent(sd, sc);
            var c2 = FindComponent(dd, dc);
            if (c1 == null || c2 == null) return FindDevice(sd) == null || FindDevice(dd) == null ? (short)-1 : (short)-2;
            short id1 = FirstFree(c1, -1);
            short id2 = FirstFree(c2, c1 == c2 ? id1 : (short)-1);
            return connectDeviceComponent(sd, sc, id1, dd, dc, id2);
        }

        private static short FirstFree(Component c, short except)
        {
            for (short i = 0; i < ConnectionPoints; i++)
                if (!c.Links.ContainsKey(i) && i != except) return i;
            return -1;
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            dragFrom = ComponentAt(e.Location)?.Item2;
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            var target = ComponentAt(e.Location)?.Item2;
            if (dragFrom != null && target != null && target != dragFrom)
                DragConnect(dragFrom.Bounds.Location, e.Location);
            else
                ClickAt(e.Location);
            dragFrom = null;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            HoverAt(e.Location);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            var g = e.Graphics;
            foreach (var d in devices)
                foreach (var c in d.Components)
                {
                    foreach (var link in c.Links)
                    {
                        var parts = link.Value.Split('/');
                        var other = FindComponent(parts[0], parts[1]);
                        if (other != null)
                            g.DrawLine(Pens.DarkBlue, Center(c.Bounds), Center(other.Bounds));
                    }
                }
            foreach (var d in devices)
                foreach (var c in d.Components)
                {
                    var fill = c.StatusCode == 0 ? Brushes.LightGray : c.StatusCode > 0 ? Brushes.LightGreen : Brushes.LightSalmon;
                    g.FillRectangle(fill, c.Bounds);
                    g.DrawRectangle(Pens.Black, c.Bounds);
                    g.DrawString(d.Name + "\n" + c.Name + " " + c.Status, Font, Brushes.Black, c.Bounds);
                }
        }

        private static Point Center(Rectangle r) => new Point(r.X + r.Width / 2, r.Y + r.Height / 2);
    }
}
