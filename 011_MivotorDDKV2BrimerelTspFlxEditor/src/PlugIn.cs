/*
 * Registers the editor for both fluorescence detector drivers and builds its device model: a
 * detector component, its channels, and two pages, a channel page and a time table page. Each page
 * is added both to the method wizard and to the device view. Channels are sorted into the detector
 * before either page is built, because the time table page binds its wavelength boxes to the first
 * detector channel it finds. The help topic of the channel page depends on which driver loaded the
 * plug-in.
 */
using System.Collections.Generic;
using System.Linq;
using Mivotor.Chromeleon.DDK.V2.Driver;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Extensions;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using Mivotor.Chromeleon.DDK.V2.Symbols;

namespace Mivotor.DDK.V2.Brimerel.TspFlx.EditorPlugIn
{
  [DriverID(DriverId.TspFl2000)]
  [DriverID(DriverId.TspFl3000)]
  public class PlugIn : IInitEditorPlugIn
  {
    /// <summary>
    /// Created in Initialize and read by RegisterSystemComponents, so Initialize must set it before
    /// making that call.
    /// </summary>
    private BasicDetectorComponent m_DetectorComponent;

    public void Initialize(IEditorPlugIn plugIn)
    {
      IDeviceModel deviceModel = plugIn.DeviceModels.Add(plugIn.Symbol, DeviceIcon.FluorescenceDetector);

      m_DetectorComponent = new BasicDetectorComponent(deviceModel, true);
      RegisterSystemComponents(plugIn);

      IEditorDeviceView deviceView = deviceModel.EditorDeviceViews.
          Add(EditorViewOrder.Detector);

      ChannelPage channelPage = new ChannelPage(m_DetectorComponent.Detector, plugIn.DriverID);
      IPage page = deviceModel.CreatePage(channelPage, Properties.Resources.PageCaptionChannels, plugIn.Symbol);
      IPageHelpSupport pageHelp = page as IPageHelpSupport;
      // Any driver ID other than the 3000 one gets the 2000 help topic.
      if (plugIn.DriverID == DriverId.TspFl3000) 
      {
        pageHelp.TopicId = Mivotor.Chromeleon.Help.HelpTopicId.TSP_FL_3000_ChannelPage;
      }
      else
      {
        pageHelp.TopicId = Mivotor.Chromeleon.Help.HelpTopicId.TSP_FL_2000_ChannelPage;
      }
      deviceModel.WizardPages.Add(page, WizardPageOrder.Detector);
      deviceView.Pages.Add(page);

      // The time table offers two per-row columns, excitation and emission wavelength.
      IList<ChannelGridColumnInfo> propertiesToEdit = new List<ChannelGridColumnInfo>();
      propertiesToEdit.Add(new ChannelGridColumnInfo(SymbolName.ExWavelength,
          Properties.Resources.PropertyNameExWavelength, true));
      propertiesToEdit.Add(new ChannelGridColumnInfo(SymbolName.EmWavelength,
          Properties.Resources.PropertyNameEmWavelength, true));

      TimeTablePage timeTable = new TimeTablePage(m_DetectorComponent.Detector, propertiesToEdit);
      page = deviceModel.CreatePage(timeTable, Properties.Resources.PageCaptionTimeTable, plugIn.Symbol);
      pageHelp = page as IPageHelpSupport;
      pageHelp.TopicId = Mivotor.Chromeleon.Help.HelpTopicId.Detector_TimeTablePage;
      deviceModel.WizardPages.Add(page, WizardPageOrder.Detector);

      deviceView.Pages.Add(page);
    }

    private void RegisterSystemComponents(IEditorPlugIn plugIn)
    {
      // Only the first detection channel in symbol order starts activated; e.g. children A (no
      // Response), B and C (both with Response) send A to data acquisition, activate B and leave C
      // inactive. Channels below basic audit level are skipped entirely.
      bool firstChannel = true;
      foreach (var symbol in plugIn.Symbol.ChildrenOfType(SymbolType.Channel).Where(symbol => symbol.AuditLevel >= AuditLevel.Basic))
      {
        if (IsDetectionChannel(symbol))
        {
          var channel = m_DetectorComponent.Detector.Channels.Add(symbol);
          channel.InitiallyActivated = firstChannel;
          firstChannel = false;
        }
        else
        {
          plugIn.System.DataAcquisition.Channels.Add(symbol);
        }
      }
    }

    private static bool IsDetectionChannel(ISymbol symbol)
    {
      return symbol.Child(SymbolName.Response) != null;
    }
  }
}
