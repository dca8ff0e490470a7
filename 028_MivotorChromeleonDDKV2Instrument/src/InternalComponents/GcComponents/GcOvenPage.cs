/*
 * Hosts one oven temperature ramp grid for a device inside a Windows Forms user control. Both
 * constructors first build the designer layout, then dock a GcRampComponent into the panel and
 * store the ramp description and the device. The ramp description is either a default built from
 * the device or one passed in by the caller. When the host calls IInitPage.Initialize, the page
 * sets its help topic, enables and shows the host page, keeps it for later PageEnabled changes,
 * and hands the single ramp description to the grid component.
 */
#region Using directives

using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents.Grid.GcRampGrid;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Extensions;
using Mivotor.Chromeleon.Help;

#endregion Using directives

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents.GcComponents
{
    public class GcOvenPage : UserControl, IInitPage, IGcPage
    {
        /// <summary>
        /// Assigned to the host page in Initialize, but only when that page also implements
        /// IPageHelpSupport.
        /// </summary>
        private const HelpTopicId OvenTemperaturePageTopicId = (HelpTopicId)16100600;

        private readonly GcRampDescription m_TemperatureRamp;
        private readonly IDevice m_Oven;
        /// <summary>
        /// Stays null until Initialize runs, so PageEnabled has no effect before then.
        /// </summary>
        private IPage m_Page;

        private IContainer components;
        private GcRampComponent m_GcGradientComponent;
        private Panel m_GradientPanel;

        public GcOvenPage(IDevice dev)
        {
            // Must run first because it creates m_GradientPanel; adding the ramp component before
            // this would dereference a null panel.
            InitializeComponent();

            m_GcGradientComponent = new GcRampComponent { Dock = DockStyle.Fill };

            m_GradientPanel.Controls.Add(m_GcGradientComponent);

            m_TemperatureRamp = GcRampDescription.CreateDefaultTemperatureRampDescription(dev);
            m_Oven = dev;
        }

        /// <summary>
        /// Uses the caller's ramp description as given, with no null check, instead of building the
        /// device default.
        /// </summary>
        public GcOvenPage(IDevice dev, GcRampDescription temperatureRampDescription)
        {
            InitializeComponent();

            m_GcGradientComponent = new GcRampComponent { Dock = DockStyle.Fill };

            m_GradientPanel.Controls.Add(m_GcGradientComponent);

            m_TemperatureRamp = temperatureRampDescription;
            m_Oven = dev;
        }

        #region Interface implementations

        #region IInitPage
        void IInitPage.Initialize(IPage page, IEditMethod editMethod)
        {
            IPageHelpSupport pageHelpSupport = page as IPageHelpSupport;
            if (pageHelpSupport != null)
            {
                pageHelpSupport.TopicId = OvenTemperaturePageTopicId;
            }

            // The page is enabled before the component is initialized so that a failed
            // initialization can switch it off again below.
            page.Enabled = true;
            page.Visible = true;
            m_Page = page;

            // The component receives a one-element list holding only this page's temperature ramp.
            if (!m_GcGradientComponent.Initialize(page.Component, new List<GcRampDescription> { m_TemperatureRamp }))
            {
                page.Enabled = false;
            }
        }
        #endregion IInitPage

        #region IGCPage
        /// <summary>
        /// Returns an empty string instead of throwing when the page was built without a device.
        /// </summary>
        public string DeviceName
        {
            get
            {
                if (m_Oven == null)
                {
                    return string.Empty;
                }
                return m_Oven.Name;
            }
        }

        /// <summary>
        /// This page is not tied to a GC side, so the getter returns null in every case.
        /// </summary>
        public int? GcSide
        {
            get
            {
                return null;
            }
        }

        public bool ShowPageInWizard
        {
            set
            {

            }
        }

        /// <summary>
        /// Forwards the value to the host page kept by Initialize; calls made before Initialize are
        /// dropped.
        /// </summary>
        public bool PageEnabled
        {
            set
            {
                if (m_Page != null)
                {
                    m_Page.Enabled = value;
                }
            }
        }

        /// <summary>
        /// Retrieves the page's device
        /// </summary>
        public IDevice Device
        {
            get
            {
                return m_Oven;
            }
        }

        public GcRampComponent RampComponent
        {
            get
            {
                return m_GcGradientComponent;
            }
        }
        #endregion IGCPage

        #endregion Interface implementations

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(GcOvenPage));
            m_GradientPanel = new Panel();
            SuspendLayout();
            // 
            // m_GradientPanel
            // 
            resources.ApplyResources(m_GradientPanel, "m_GradientPanel");
            m_GradientPanel.Name = "m_GradientPanel";
            // 
            // GcOvenPage
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(m_GradientPanel);
            Name = "GcOvenPage";
            ResumeLayout(false);
        }
    }
}
