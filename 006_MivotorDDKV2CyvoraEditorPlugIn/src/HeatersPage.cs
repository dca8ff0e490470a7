/*
 * Builds a page with one temperature control per device, each pairing the TempCtrl switch with the
 * Temperature.Nominal value under a headline of the device name, and aligns all of them by their
 * labels. The constructor builds and enables the controls; Initialize sets the help topic, stores
 * the page and hooks page entry, which re-enables the page each time it is shown.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Extensions;
using Mivotor.Chromeleon.DDK.V2.SharedComponents.AdvancedControls;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using Mivotor.Chromeleon.Help;
using Mivotor.DDK.V2.Cyvora.EditorPlugIn.Properties;

namespace Mivotor.DDK.V2.Cyvora.EditorPlugIn
{
        public partial class HeatersPage : UserControl, IInitPage
        {
            /// <summary>
            /// Device child names for the on/off switch and the nominal temperature value.
            /// </summary>
            internal static class PropertiesHeater
            {
                public const string TempCtrl = "TempCtrl";
                public const string TempNominal = "Temperature.Nominal";
            }

            private IEditorComponent m_EditorComponent;
            private readonly IList<IDevice> m_Devices;
            private IPage m_Page;

            #region Constructors

            public HeatersPage(IList<IDevice> devices)
            {
                m_Devices = devices;
                InitializeComponent();
                CreateControls();
            }

            #endregion

            #region IInitPage Members

            public void Initialize(IPage page, IEditMethod editMethod)
            {
                m_Page = page;

                var helpSupport = page as IPageHelpSupport;
                if(helpSupport!=null)
                helpSupport.TopicId = HelpTopicId.MIMPageKey_HeatersPage;

                m_EditorComponent = page.Component;
                m_EditorComponent.PageEnterEvent += PageEnterEvent;
            }

            #endregion

            private void CreateControls()
            {
                // Any exception stops creation there and is swallowed, leaving controls already
                // added.
                try
                {
                    // The designer adds no children to m_HeatersPanel, so with one child allowed
                    // to remain nothing is removed here.
                    ClearPanel(m_HeatersPanel, false);

                    foreach (var device in m_Devices)
                    {
                        Control control = AdvancedControlFactory.CreateControlledPropertyWithHeadlineControl(
                          device,
                           PropertiesHeater.TempCtrl,
                          PropertiesHeater.TempNominal,
                          Resources.EnableTemperature,
                          Resources.Temperature,
                          device.Name);

                        // A null result adds nothing, so that device gets no control.
                        if (control != null)
                            m_HeatersPanel.Controls.Add(control);
                    }

                    // Alignment runs after all controls are added so labels line up across
                    // devices.
                    var layoutManager = new AdvancedControlsLayoutManager();
                    layoutManager.AlignControlsAccordingToLabels(m_HeatersPanel);
                    // Runs from the constructor before Initialize, so only the panel is enabled;
                    // page and component are still null.
                    ActivateDeactivatePage(true);
                }
                catch (Exception)
                {
                }
            }

            private void ClearPanel(Control c, bool deleteHeadlineToo)
            {
                int numItemsLeft = deleteHeadlineToo ? 0 : 1;
                while (c.Controls.Count > numItemsLeft)
                    c.Controls.RemoveAt(c.Controls.Count - 1);
            }

            /// <summary>
            /// Null checks cover calls before Initialize has stored the page and its component.
            /// </summary>
            private void ActivateDeactivatePage(bool state)
            {
                if (m_EditorComponent != null)
                    m_EditorComponent.Enabled = state;

                m_HeatersPanel.Enabled = state;

                if (m_Page != null)
                    m_Page.Enabled = state;
            }

            /// <summary>
            /// Subscribed in Initialize; each entry enables the component, panel and page.
            /// </summary>
            private void PageEnterEvent(object sender, PageEnterArgs e)
            {
                ActivateDeactivatePage(true);
            }
        }
}
