using System.Windows.Forms;
using Mivotor.Chromeleon.DDK.V2.Driver;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Extensions;
using Mivotor.DDK.V2.ChromatographySystem.EditorPlugIn.Properties;

namespace Mivotor.DDK.V2.ChromatographySystem.EditorPlugIn
{
	/// <summary>
	/// This component defines the DDK PlugIn class for handling composite and system object specific features.
	/// </summary>
	[DriverID( "Mivotor.ChromatographySystem" )]
	public class PlugIn : IInitEditorPlugIn {
		/// <summary>
		/// The only constructor of the editor plugin class.
		/// NOTE: must be public.
		/// </summary>
		public PlugIn() {
		}

		//---------------------------------------------------

		/// <summary>
		/// This method is called by the DDK framework.
		/// </summary>
		/// <param name="plugIn"></param>
		public void Initialize( IEditorPlugIn plugIn ) {
			// add a new device model to the list of device models
			//
			IDeviceModel deviceModel = plugIn.DeviceModels.Add( plugIn.Symbol, Resources.System );
			deviceModel.DeviceName = Resources.SystemViewDisplayName;

			//
			// add a new editor notebook view to the list of views assigned to the new device model
			//
			IEditorDeviceView editorDeviceView = deviceModel.EditorDeviceViews.Add( EditorViewOrder.Devices );

			//
			// fill editor notebook view with pages
			// first page
			IPage dapage = deviceModel.CreatePage( new DataAcquisitionPage(), Resources.DataAcquisitionPageTitle, plugIn.Symbol );

			// second page
			IPage isPage = deviceModel.CreatePage( new InjectorSelectionPage(), Resources.SystemPageInjectorSelection, plugIn.Symbol );

			// third page
			IPage ms_iovalves_Page = deviceModel.CreatePage( new InjectionOptionsPage(), Resources.SystemPageInjectionOptions, plugIn.Symbol );

			//
			// add the third page as a system wizard page
			//
			ms_iovalves_Page.Description = Resources.ManualInjectPageTitle; //not empty because used by the wizard for the page Header
			// The injection options page uses the general wizard page order, while the other two
			// pages use system-specific positions below.
			deviceModel.WizardPages.Add( ms_iovalves_Page, WizardPageOrder.SystemPage ); // Misc .. etc are 'system pages' too

			// Each page goes into both the wizard and the editor view. Skipping either call leaves
			// the page out of that place.
			editorDeviceView.Pages.Add( ms_iovalves_Page );

			//
			// add the previously created pages to the wizard
			//
			IWizardPageCollectionExtensions sysWizPageColl = deviceModel.WizardPages as IWizardPageCollectionExtensions;
			// Placing pages at SystemWizardPageOrder positions needs the extensions interface of
			// the wizard page collection.
			sysWizPageColl.Add( dapage, SystemWizardPageOrder.DataAcquisition );
			editorDeviceView.Pages.Add( dapage );

			sysWizPageColl.Add( isPage, SystemWizardPageOrder.InjectorSelection );
			editorDeviceView.Pages.Add( isPage );

		}
	}
}
