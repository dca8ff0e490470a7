using System;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Extensions;
using IInjectorDeviceCollectionExtensions = Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Extensions.IInjectorDeviceCollectionExtensions;

namespace Mivotor.DDK.V2.GenericPlugIns
{
    // Illustrates the implementation of a customer control for an injector device. 
    internal class GenericInjectDevicePage : System.Windows.Forms.UserControl, IInitPage
    {
        private System.Windows.Forms.CheckBox m_CheckBoxUseThis;
        private Chromeleon.DDK.V2.InstrumentMethodEditor.IPage m_Page;
        /// <summary>
        /// Set while the check box mirrors the selection, so the resulting CheckedChanged is not
        /// taken as a user choice and does not call SetSelectedInjector again.
        /// </summary>
        private bool m_UpdatingSelectedInjector;

        // Constructor required for use in a TabPage.
        public GenericInjectDevicePage()
        {
            InitializeComponent();
        }

        // Connects to the page object, which provides all data and UI functionality.
        public void Initialize(IPage page, IEditMethod editMethod)
        {
            m_Page = page;

            // Listen for changes of the selected injector device.
            InjectorDevice.OnApplyDeviceSelection += InjectorDevice_OnApplyDeviceSelection;
        }

        // If this injector becomes the selected one, the check box is checked, otherwise unchecked.
        private void InjectorDevice_OnApplyDeviceSelection(object sender, DeviceSelectionChangeArgs e)
        {
            // The flag is cleared in finally, so an exception here cannot leave later user clicks
            // ignored.
            try
            {
                m_UpdatingSelectedInjector = true;
                m_CheckBoxUseThis.Checked = InjectorDevice.Selected;
            }
            finally
            {
                m_UpdatingSelectedInjector = false;
            }
        }

        // If the user checks the check box, this injector is become the selected one. Overrules the setter of the PlugIn's injector device.
        private void CheckBoxUseThis_CheckedChanged(object sender, EventArgs e)
        {
            if (!m_UpdatingSelectedInjector)
            {
                // Unchecking is refused by rechecking the box, so this injector is deselected only
                // when another injector is selected.
                if (m_CheckBoxUseThis.Checked)
                {
                    (InjectorDevices as IInjectorDeviceCollectionExtensions).SetSelectedInjector(InjectorDevice);
                }
                else
                    m_CheckBoxUseThis.Checked = true;
            }
        }

        private IInjectorDevice InjectorDevice
        {
            // The page's plug-in instance must be a GenericInjectDevicePlugIn; otherwise the
            // as-cast yields null.
            get { return (m_Page.DeviceModel.PlugIn.Instance as GenericInjectDevicePlugIn).InjectorDevice; }
        }

        private IInjectorDeviceCollection InjectorDevices
        {
            get { return m_Page.Component.SystemComponent.InjectorSubsystem.InjectorDevices; }
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GenericInjectDevicePage));
            m_CheckBoxUseThis = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // m_CheckBoxUseThis
            // 
            resources.ApplyResources(m_CheckBoxUseThis, "m_CheckBoxUseThis");
            m_CheckBoxUseThis.Name = "m_CheckBoxUseThis";
            m_CheckBoxUseThis.UseVisualStyleBackColor = true;
            m_CheckBoxUseThis.CheckedChanged += new System.EventHandler(CheckBoxUseThis_CheckedChanged);
            // 
            // GenericInjectDevicePage
            // 
            this.Controls.Add(m_CheckBoxUseThis);
            this.Name = "GenericInjectHandler";
            resources.ApplyResources(this, "$this");
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }

}
