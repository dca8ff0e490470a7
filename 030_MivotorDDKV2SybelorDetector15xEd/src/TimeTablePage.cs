using System.Collections.Generic;
using System.Windows.Forms;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components;

namespace Mivotor.DDK.V2.Sybelor.Detector_15x.EditorPlugIn
{
    /// <summary>
    /// Page for editing the time table steps. 
    /// </summary>    
    public partial class TimeTablePage : UserControl, IInitPage
    {
        /// <summary>
        /// Set in Initialize; the visibility handler relies on it.
        /// </summary>
        private IPage m_Page;

        /// <summary>
        /// The constructor.
        /// </summary>
        public TimeTablePage()
        {
            // This constructor does not call Init on the inner page; the plug-in uses the overload
            // below.
            InitializeComponent();
        }

        /// <summary>
        /// Initializes with the given <see cref="Mivotor.Chromeleon.Driver.Device"/>.
        /// </summary>
        /// <param name="detector">Can't be null.</param>
        /// <param name="propertiesToEdit">The properties that can be edited.</param>
        public TimeTablePage(IDetector detector, IList<ChannelGridColumnInfo> propertiesToEdit)
        {
            InitializeComponent();

            // Init runs after InitializeComponent, since the inner page is created there.
            m_DetectorTTPage.Init(detector, propertiesToEdit);
        }

        /// <summary>
        /// Gets/sets an <see cref="IPageEnableController"/> to control the enable state of the controls in the dialog.
        /// </summary>
        public IPageEnableController EnableController
        {
            get
            {
                return m_DetectorTTPage.EnableController;
            }
            set
            {
                m_DetectorTTPage.EnableController = value;
            }
        }

        #region IPage implementation
        /// <summary>
        /// Initialize the user control.
        /// </summary>
        /// <param name="page">Contains the user control.</param>
        /// <param name="editMethod">Contains the method data.</param>
        public void Initialize(IPage page, IEditMethod editMethod)
        {
            m_Page = page;
        }
        #endregion

        /// <summary>
        /// Event handling for the case that the editor becomes visible/invisible.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The arguments.</param>
        private void TTable_VisibilityChanged(object sender, VisibilityChangedEventArgs e)
        {
            // Mirrors the inner table's visibility onto the hosting page, so the page hides along
            // with the table.
            m_Page.Visible = e.Visible;
        }
    }
}
