// Pages of part 028's example for the parts of the instrument beyond the GC: the pump the GC runs with,
// the inlet's carrier gas and pressure, the devices the instrument shares, and a general page per pump.
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using Mivotor.Chromeleon.DDK.V2.Symbols.DataBinding;

namespace ComponentsExample
{
    /// <summary>The pump the GC runs with, the carrier gas (one is refused), the inlet pressure and the shared devices.</summary>
    public class OptionsPage : UserControl, IInitPage
    {
        readonly IDevice m_Device;
        readonly ComboBox m_Pump = new ComboBox { Name = "PumpName", Location = new Point(120, 5), Size = new Size(120, 21) };
        readonly CheckBox m_Sync = new CheckBox { Name = "SyncWithPump", Text = "In step with the pump", Location = new Point(250, 5), AutoSize = true };
        readonly Label m_SelectedPump = new Label { Name = "SelectedPump", Location = new Point(5, 32), AutoSize = true };
        readonly ComboBox m_Carrier = new ComboBox { Name = "CarrierGas", Location = new Point(120, 55), Size = new Size(120, 21) };
        readonly TextBox m_Pressure = new TextBox { Name = "Pressure", Location = new Point(120, 85), Size = new Size(80, 20) };
        readonly Label m_Shared = new Label { Name = "SharedDevices", Location = new Point(5, 115), AutoSize = true };
        SymbolValueErrorProvider m_PressureError;

        public OptionsPage(IDevice device)
        {
            m_Device = device;
            Size = new Size(640, 340);
            Controls.Add(new Label { Text = "Pump:", Location = new Point(5, 8), AutoSize = true });
            Controls.Add(new Label { Text = "Carrier gas:", Location = new Point(5, 58), AutoSize = true });
            Controls.Add(new Label { Text = "Pressure (kPa):", Location = new Point(5, 88), AutoSize = true });
            Controls.AddRange(new Control[] { m_Pump, m_Sync, m_SelectedPump, m_Carrier, m_Pressure, m_Shared, new PageDriver() });
        }

        public void Initialize(IPage page, IEditMethod editMethod)
        {
            var pumps = new PumpSelectorController(page.Component, (IStringProperty)m_Device.Child("PumpName"), m_Pump, (INumericProperty)m_Device.Child("SyncWithPump"), m_Sync);
            pumps.SelectedPumpChanged += (s, e) => m_SelectedPump.Text = "Selected pump: " + (pumps.GetSelectedPump()?.DeviceSymbol.Name ?? "none");
            // The carrier gas step (the template's); Nitrogen is refused.
            new CustomFilterStepController(page.Component, m_Carrier, (IProperty)m_Device.Child("CarrierGas")).SetCustomFilter(gas => gas != "Nitrogen", "Nitrogen is too slow a carrier gas for the FID's column.");
            m_PressureError = new SymbolValueErrorProvider(m_Pressure);
            m_PressureError.BindSymbolValue(new PropertyStepTextController(page.Component, m_Pressure, (IProperty)m_Device.Child("Pressure")).SymbolValue);
            // Devices that other instruments share are taken at the start of the run and given back after it.
            m_Shared.Text = "Devices: " + string.Join(", ", m_Device.Parent.Children.Where(d => d.Child("InstalledOn") != null)
                .Select(d => d.Name + (new SharedDeviceComponent(page.Component, d).IsShared ? " (shared)" : " (this instrument only)")));
        }
    }

    /// <summary>A pump's general page: the names of its solvents.</summary>
    public class PumpGeneralPage : UserControl, IInitPage
    {
        readonly IDevice m_Pump;

        public PumpGeneralPage(IDevice pump)
        {
            m_Pump = pump;
            Size = new Size(640, 340);
            Controls.Add(new PageDriver());
        }

        public List<PropertyStepTextController> EluentNames { get; } = new List<PropertyStepTextController>();

        public void Initialize(IPage page, IEditMethod editMethod)
        {
            foreach (IStringProperty name in m_Pump.Children.OfType<IStringProperty>().Where(p => p.Name.EndsWith("_Equate")))
            {
                var box = new TextBox { Name = name.Name, Location = new Point(120, 5 + 30 * EluentNames.Count), Size = new Size(120, 20) };
                Controls.Add(new Label { Text = "Solvent " + name.Name.Substring(1, 1) + ":", Location = new Point(5, 8 + 30 * EluentNames.Count), AutoSize = true });
                Controls.Add(box);
                EluentNames.Add(new PropertyStepTextController(page.Component, box, name));
            }
        }
    }
}
