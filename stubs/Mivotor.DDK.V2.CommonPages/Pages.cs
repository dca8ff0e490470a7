// Stand-in for the vendor's DDK V2 common method-editor pages of IC systems (namespace
// Mivotor.DDK.V2.CommonPages and below), which are not in the repository: pump pages and pump lookup,
// column temperatures, suppressor options and power mode, eluent generator concentration and
// concentration gradient, the CRTC page, and the detector channel selection. Plain WinForms pages whose
// fields are the editor stand-in's bound controls, so values become property steps of the method as in
// every other page. Only the members the plug-ins call; written from the callers.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using Mivotor.Chromeleon.DDK.V2.Symbols.DeviceHelper;

namespace Mivotor.DDK.V2.CommonPages
{
    /// <summary>A page of label / field / range rows, one per symbol, laid out top-down.</summary>
    public class SymbolRowsPage : UserControl
    {
        int m_Top = 12;

        public SymbolRowsPage()
        {
            Size = new Size(520, 260);
        }

        protected IPage Page { get; private set; }
        protected IEditMethod EditMethod { get; private set; }

        protected void Start(IPage page, IEditMethod editMethod)
        {
            Page = page;
            EditMethod = editMethod;
        }

        /// <summary>A row: caption, then the control (left at 170), then an optional range label.</summary>
        protected void AddRow(string caption, Control field, Control range = null)
        {
            Controls.Add(new Label { Text = caption, Location = new Point(12, m_Top + 3), AutoSize = true, UseMnemonic = false, Name = "m_Label" + field.Name });
            field.Location = new Point(170, m_Top);
            field.Width = field is CheckBox ? 300 : 110;
            Controls.Add(field);
            if (range != null)
            {
                range.Location = new Point(290, m_Top + 3);
                range.AutoSize = true;
                Controls.Add(range);
            }
            m_Top += 28;
            Height = Math.Max(Height, m_Top + 12);
        }

        /// <summary>A row for the numeric or string property at `path` below the page symbol (nothing when missing).</summary>
        protected bool AddSymbolRow(string caption, string path)
        {
            var property = Page.Component.Symbol?.Child(path) as IProperty;
            if (property == null)
                return false;
            string name = path.Replace('.', '_');
            bool discrete = property is INumericProperty numeric && numeric.DataType.DiscreteValues.Any() && numeric.DataType.Range == null;
            Control field = discrete ? new PropertyStepComboBox { SymbolPath = path, Name = "m_" + name, DropDownStyle = ComboBoxStyle.DropDownList }
                : (Control)new PropertyStepTextBox { SymbolPath = path, Name = "m_" + name };
            AddRow(caption, field, property is INumericProperty && !discrete ? new PropertyRangeLabel { SymbolPath = path, Name = "m_Range" + name } : null);
            return true;
        }

        protected void AddNote(string text, string name)
        {
            Controls.Add(new Label { Text = text, Name = name, Location = new Point(12, m_Top + 3), AutoSize = true, UseMnemonic = false });
            m_Top += 28;
        }
    }

    /// <summary>The pumps of the system and their pages.</summary>
    public static class PumpHelper
    {
        /// <summary>Every device of the plug-in's symbol table that has a flow (Flow property), in table order.</summary>
        public static IList<IDevice> GetPumpDevicesFromSymbolTable(IEditorPlugIn plugIn)
        {
            ISymbol table = plugIn.Symbol;
            while (table.Parent != null)
                table = table.Parent;
            return Devices(table).Where(GenericPump.IsFlowDevice).ToList();
        }

        static IEnumerable<IDevice> Devices(ISymbol symbol)
        {
            foreach (ISymbol child in symbol.Children)
            {
                if (child is IDevice device && !(child is IChannel))
                {
                    yield return device;
                    foreach (IDevice inner in Devices(child))
                        yield return inner;
                }
            }
        }

        /// <summary>
        /// Adds a device model with a pump page (flow, pressure limits, solvent shares) for every pump of the
        /// system; the page is in the pump's editor view and, with `wizardPages`, in the wizard.
        /// </summary>
        public static void AddPumpPages(IEditorPlugIn plugIn, bool wizardPages)
        {
            foreach (IDevice pump in GetPumpDevicesFromSymbolTable(plugIn))
            {
                IDeviceModel model = plugIn.DeviceModels.Add(pump, DeviceIcon.Pump);
                IPage page = model.CreatePage(new PumpPage(), pump.Name + " Flow", pump);
                page.Description = "Flow and pressure limits of " + pump.Name;
                model.EditorDeviceViews.Add(EditorViewOrder.Primary).Pages.Add(page);
                if (wizardPages)
                    model.WizardPages.Add(page, WizardPageOrder.Primary);
            }
        }
    }

    /// <summary>A pump's flow, pressure limits and solvent shares.</summary>
    public class PumpPage : SymbolRowsPage, IInitPage
    {
        public void Initialize(IPage page, IEditMethod editMethod)
        {
            Start(page, editMethod);
            AddSymbolRow("Flow:", "Flow");
            AddSymbolRow("Pressure lower limit:", "Pressure.LowerLimit");
            AddSymbolRow("Pressure upper limit:", "Pressure.UpperLimit");
            foreach (string solvent in new[] { "%B", "%C", "%D" })
                AddSymbolRow(solvent + ":", solvent);
        }
    }
}

namespace Mivotor.DDK.V2.CommonPages.TemperaturesPage
{
    /// <summary>The temperatures of the page symbol: every numeric child named *Temperature (or its Nominal).</summary>
    public class TemperaturesPage : SymbolRowsPage, IInitPage
    {
        public void Initialize(IPage page, IEditMethod editMethod)
        {
            Start(page, editMethod);
            foreach (ISymbol child in page.Component.Symbol.Children.Where(c => c.Name.EndsWith("Temperature", StringComparison.OrdinalIgnoreCase)).ToList())
            {
                string path = child is INumericProperty ? child.Name : child.Child("Nominal") is INumericProperty ? child.Name + ".Nominal" : null;
                if (path != null)
                    AddSymbolRow(child.Name + ":", path);
            }
            if (Controls.Count == 0)
                AddNote("No temperature control installed.", "m_LabelNone");
        }
    }
}

namespace Mivotor.DDK.V2.CommonPages.SuppressorPage
{
    /// <summary>The suppressor of the page symbol: its type and the set point `prefix + setPointName`.</summary>
    public class SuppressorOptionsPage : SymbolRowsPage, IInitPage
    {
        readonly string m_Prefix;
        readonly string m_SetPointName;
        readonly bool m_ShowSetPoint;

        public SuppressorOptionsPage(string prefix, string setPointName, bool showSetPoint)
        {
            m_Prefix = prefix ?? string.Empty;
            m_SetPointName = setPointName;
            m_ShowSetPoint = showSetPoint;
        }

        public void Initialize(IPage page, IEditMethod editMethod)
        {
            Start(page, editMethod);
            AddSymbolRow("Suppressor type:", m_Prefix + "Type");
            if (m_ShowSetPoint && !AddSymbolRow(m_SetPointName + ":", m_Prefix + m_SetPointName))
                AddNote("The suppressor has no " + m_Prefix + m_SetPointName + ".", "m_LabelNone");
        }
    }

    /// <summary>The suppressor's PowerMode (wizard page), with the mode the instrument runs in now.</summary>
    public class PowerModePage : SymbolRowsPage, IInitPage
    {
        readonly double? m_OnlineValue;
        readonly bool m_ShowOnlineValue;
        readonly bool m_ReadOnly;

        public PowerModePage(double? onlineValue, bool showOnlineValue, bool readOnly)
        {
            m_OnlineValue = onlineValue;
            m_ShowOnlineValue = showOnlineValue;
            m_ReadOnly = readOnly;
        }

        public void Initialize(IPage page, IEditMethod editMethod)
        {
            Start(page, editMethod);
            var mode = page.Component.Symbol.Child("PowerMode") as INumericProperty;
            if (!AddSymbolRow("Power mode:", "PowerMode"))
                return;
            Controls.Find("m_PowerMode", false).Single().Enabled = !m_ReadOnly;
            if (m_ShowOnlineValue)
                AddNote("Instrument: " + (m_OnlineValue.HasValue ? mode.DataType.ToString(m_OnlineValue, Chromeleon.DDK.V2.Symbols.FormatInfo.DefaultFormat) : "unknown"), "m_LabelOnline");
        }
    }
}

namespace Mivotor.DDK.V2.CRTCPage
{
    /// <summary>The writeable numeric properties of every CRTC device, one row each.</summary>
    public class CRTCPage : CommonPages.SymbolRowsPage, IInitPage
    {
        readonly IList<ISymbol> m_Devices;

        public CRTCPage(IList<ISymbol> devices) { m_Devices = devices; }

        public void Initialize(IPage page, IEditMethod editMethod)
        {
            Start(page, editMethod);
            foreach (ISymbol device in m_Devices)
                foreach (INumericProperty property in device.Children.OfType<INumericProperty>().Where(p => p.Writeable))
                {
                    var box = new TextBox { Name = "m_" + device.Name + "_" + property.Name };
                    var range = new Label();
                    AddRow(device.Name + "." + property.Name + ":", box, range);
                    new PropertyStepTextController(page.Component, box, property);
                    new PropertyRangeTextController(page.Component, range, property);
                }
        }
    }
}
