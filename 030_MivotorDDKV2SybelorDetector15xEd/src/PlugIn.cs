/*
 * Editor plug-in for two detector driver IDs. It builds one device model with a detector component
 * and splits the driver's channel symbols between the detector and plain data acquisition. It then
 * adds a channel page and a time table page to both the wizard and the detector device view. The
 * detector component must exist before channels are registered, because registration writes into
 * its channel list.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Extensions;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using Mivotor.Chromeleon.DDK.V2.Symbols;
using Mivotor.Chromeleon.DDK.V2.Driver;

using UserResources = Mivotor.DDK.V2.Sybelor.Detector_15x.EditorPlugIn.Properties.Resources;
using PageResources = Mivotor.DDK.V2.Sybelor.Detector_15x.EditorPlugIn.Properties.Resources;
using Mivotor.Chromeleon.Help;

namespace Mivotor.DDK.V2.Sybelor.Detector_15x.EditorPlugIn
{
	/// <summary>
    /// EditorPlugIn for the <see cref="Mivotor.Chromeleon.Driver.Device"/>: SYBELOR Detector Plugin 15x
	/// </summary>
    [DriverID("Brimerel.Sybelor.Detector_152")]
    [DriverID("Brimerel.Sybelor.Detector_156")]
    public class PlugIn : IInitEditorPlugIn
	{
	    /// <summary>
	    /// Created in Initialize and read by RegisterSystemComponents and by both page
	    /// constructors.
	    /// </summary>
	    private BasicDetectorComponent m_DetectorComponent;

		#region IInitEditorPlugIn implementation   
		/// <summary>
		/// Init the IEditorPlugIn.
		/// </summary>
		/// <param name="plugIn">Gives access to the editor plugin instance.</param>
		public void Initialize(IEditorPlugIn plugIn)
	    {
	        // Add a device model for a detector.
	        IDeviceModel model = plugIn.DeviceModels.Add(plugIn.Symbol, DeviceIcon.UvDetector);

            // Add a BasicDetectorComponent that contains all device type specific extensions.
	        m_DetectorComponent = new BasicDetectorComponent(model, true);

	        RegisterSystemComponents(plugIn);

            // --- Channel page ---
	        IEditorDeviceView channelView = model.EditorDeviceViews.Add(EditorViewOrder.Detector);
	        // The page only keeps the detector here; its grid is built from the channels
	        // registered above once the page is initialized.
	        var channelPage = new ChannelPage(m_DetectorComponent.Detector);

	        IPage page = model.CreatePage(channelPage, PageResources.PageCaptionChannels, plugIn.Symbol);
	        ((IPageHelpSupport) page).TopicId = HelpTopicId.SybelorDetectorChannels;
	        model.WizardPages.Add(page, WizardPageOrder.Detector);
	        channelView.Pages.Add(page);
	        // ---

            // --- Time table page ---
            // Add a master page for a time table for the detector.
            var ttKindOfProperties = new List<ChannelGridColumnInfo> { new ChannelGridColumnInfo(SymbolName.Wavelength, UserResources.PropertyNameWavelength, true) }; 
	        // The time table page edits only the Wavelength property, as given in the list above.
	        var timeTablePage = new TimeTablePage(m_DetectorComponent.Detector, ttKindOfProperties);
	        page = model.CreatePage(timeTablePage, PageResources.PageCaptionTimeTable, plugIn.Symbol);
	        ((IPageHelpSupport) page).TopicId = HelpTopicId.SybelorDetectorTimeTable;
	        model.WizardPages.Add(page, WizardPageOrder.Detector);
	        channelView.Pages.Add(page);
            // ---
        }

	    private void RegisterSystemComponents(IEditorPlugIn plugIn)
	    {
	        bool activateState = true;
	        // Only channel symbols at audit level Regular or higher are considered; channels below
	        // that are added neither to the detector nor to data acquisition.
	        IEnumerable<ISymbol> channelSymbols =
	            plugIn.Symbol.ChildrenOfType(SymbolType.Channel).Where(
	                symbol => symbol.AuditLevel >= Chromeleon.DDK.V2.Symbols.AuditLevel.Regular);
	        foreach (var symbol in channelSymbols)
	        {
	            if (IsDetectionChannel(symbol))
	            {
	                var channelDescription = m_DetectorComponent.Detector.Channels.Add(symbol);
	                channelDescription.InitiallyActivated = activateState;
	                // Only the first detection channel starts activated. Example: detection
	                // channels A and B plus a channel C without Wavelength give A active, B
	                // inactive, and C added to data acquisition.
	                activateState = false;
	            }
	            else
	            {
	                plugIn.System.DataAcquisition.Channels.Add(symbol);
	            }
	        }
	    }

	    /// <summary>
	    /// Uses the same symbol name as the channel grid's first column to tell detection channels
	    /// from the others.
	    /// </summary>
	    private static bool IsDetectionChannel(ISymbol symbol)
	    {
	        return symbol.Child("Wavelength") != null;
	    }
	
		#endregion
	}        
}
