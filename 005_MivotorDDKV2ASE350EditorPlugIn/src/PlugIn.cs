/*
 * Builds the instrument-method editor UI for the device behind the plug-in's symbol. Initialize
 * adds a device model and relabels it from resource strings. It then creates rinse, extraction and
 * setup pages and registers them twice: as wizard pages and in one primary editor device view. The
 * fields hold the same page instances, so the wizard and the view share them.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel.Design;
using System.ComponentModel;
using System.Globalization;
using System.Resources;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.Driver;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;


namespace Mivotor.DDK.V2.ASE350.EditorPlugIn
{
    [DriverID("Mivotor.ASE350")]
    public class PlugIn : IInitEditorPlugIn
    {
		#region IInitEditorPlugIn Members

		IDeviceModel m_DeviceModel;
		IPage m_RinsePage;
		IPage m_ExtractionPage;
		IPage m_SetupPage;

		public void Initialize(IEditorPlugIn plugIn)
		{
			m_DeviceModel = plugIn.DeviceModels.Add(plugIn.Symbol, Mivotor.DDK.V2.ASE350.EditorPlugIn.Properties.Resources.ASE350);

			// Make the DeviceType display '<display type>: <device name>'
			// Make the DeviceHeader be the device header text
			String deviceType = String.Format(CultureInfo.CurrentCulture, "{0}: {1}", Mivotor.DDK.V2.ASE350.EditorPlugIn.Properties.Resources.DeviceDisplayType, m_DeviceModel.DeviceName);
			// deviceType is formatted before this overwrite, so it still embeds the model's
			// original device name; with display type "T" and name "N" it becomes "T: N".
			// Reversing these steps would embed the header text instead.
			m_DeviceModel.DeviceName = Mivotor.DDK.V2.ASE350.EditorPlugIn.Properties.Resources.DeviceHeader;
			m_DeviceModel.DeviceType = deviceType;

			m_RinsePage = m_DeviceModel.CreatePage(new RinsePage(), Mivotor.DDK.V2.ASE350.EditorPlugIn.Properties.Resources.RinsePage, plugIn.Symbol);
			m_ExtractionPage = m_DeviceModel.CreatePage(new ExtractionPage(), Mivotor.DDK.V2.ASE350.EditorPlugIn.Properties.Resources.ExtractionPage, plugIn.Symbol);			
			m_SetupPage = m_DeviceModel.CreatePage(new SystemSetup(), Mivotor.DDK.V2.ASE350.EditorPlugIn.Properties.Resources.SetupPage, plugIn.Symbol);			
			// Only the rinse and extraction pages get a description here; the setup page gets
			// none.
			m_RinsePage.Description = Mivotor.DDK.V2.ASE350.EditorPlugIn.Properties.Resources.RinsePageTitle;
			m_ExtractionPage.Description = Mivotor.DDK.V2.ASE350.EditorPlugIn.Properties.Resources.ExtractionPageTitle;					

			m_DeviceModel.WizardPages.Add(m_RinsePage, Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.WizardPageOrder.Primary);
			m_DeviceModel.WizardPages.Add(m_ExtractionPage, Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.WizardPageOrder.Primary);
			m_DeviceModel.WizardPages.Add(m_SetupPage, Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.WizardPageOrder.Primary);
						
			// This view reuses the page objects already added to the wizard rather than new ones.
			IEditorDeviceView deviceView = m_DeviceModel.EditorDeviceViews.Add(EditorViewOrder.Primary);
			deviceView.Pages.Add(m_RinsePage);
			deviceView.Pages.Add(m_ExtractionPage);
			deviceView.Pages.Add(m_SetupPage);			
		}

		#endregion
    }
}
