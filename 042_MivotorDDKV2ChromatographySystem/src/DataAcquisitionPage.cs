/*
 * A Windows Forms page of the instrument method editor that edits the method runtime, the detector
 * selection and auxiliary channel settings. Initialize connects the page to the editor page and
 * the method. It creates a runtime controller whose initial runtime depends on the installed
 * devices, subscribes to the page-enter and item-check events, and fills the channel grid. Each
 * time the page is entered, the detector list is rebuilt from the data acquisition's detectors and
 * the runtime description label is chosen from the tandem context state. Initialize must run
 * before the page is entered, because the event handlers use the fields it sets.
 */
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Extensions;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents;
using Mivotor.Chromeleon.DDK.V2.Symbols;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using Mivotor.Chromeleon.Help;
using Mivotor.DDK.V2.ChromatographySystem.EditorPlugIn.Properties;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Mivotor.DDK.V2.ChromatographySystem.EditorPlugIn
{
    public class DataAcquisitionPage : UserControl, IInitPage
    {
        public DataAcquisitionPage()
        {
            InitializeComponent();

            // One-shot handler: on the first focus it removes itself and makes the list box show
            // its focus cues.
            m_DetectorListBox.GotFocus += OnDetectorListBoxGotFocus;
        }

        public void Initialize(IPage page, IEditMethod editMethod)
        {
            ((IPageHelpSupport)page).TopicId = (HelpTopicId)11300100;

            m_Page = page;
            m_EditMethod = editMethod;
            m_DataAcquisition = page.Component.SystemComponent.DataAcquisition;

            // The controller binds the component to the runtime text box and the range label; the
            // branches below only set its InitialRuntime.
            m_RuntimeController = new MethodRuntimeController(page.Component, m_TextBoxRuntime, m_LabelRuntimeRange);

            // Only a sampler of model "ASE" or "Brimerel.IC.ExtrevaASE" gets a zero initial
            // runtime, and in Edit mode this page is hidden.
            if (IsOnlyASEDeviceInstalled())
            {
                m_RuntimeController.InitialRuntime = MethodTime.FromMinutes(0);
                if (m_EditMethod.Mode == EditMode.Edit)
                {
                    m_Page.Visible = false;
                }
            }
            else
            {
                m_RuntimeController.InitialRuntime = m_InitialMethodRuntime;
            }

            // This check runs after the ASE check, so a URG-9000 device overrides either earlier
            // value. For example, an AnalysisDuration of 45 gives an initial runtime of 45
            // minutes.
            ISymbol urg = GetURG9000();
            if (urg != null)
            {
                m_RuntimeController.InitialRuntime = MethodTime.FromMinutes(GetURG9000AnalysisDuration(urg));
            }

            page.Component.PageEnterEvent += OnComponent_PageEnterEvent;

            // With a single detector the group stays hidden even in Edit mode, since there is
            // nothing to choose between.
            m_GroupBoxDetectors.Visible = m_EditMethod.Mode == EditMode.Edit && m_DataAcquisition.Detectors.Count > 1;
            m_DetectorListBox.ItemCheck += OnDetectorListBox_ItemCheck;

            InitChannelsGrids();
        }

        /// <summary>
        /// Returns true only when there are exactly two devices and one of them has ModelNo "ASE"
        /// or "Brimerel.IC.ExtrevaASE". The break stops a later device's comparison from
        /// overwriting a true result with false. Devices without a string ModelNo leave the flag as
        /// it is.
        /// </summary>
        private bool IsOnlyASEDeviceInstalled()
        {
            bool isInstalled = false;
            List<ISymbol> devices = m_EditMethod.SymbolTable.ChildrenOfType(SymbolType.Device).ToList();
            if (devices.Count == 2)
            {
                foreach (ISymbol dev in devices)
                {
                    if (dev.Child("ModelNo") is IStringProperty modelNo)
                    {
                        string value = modelNo.Value;
                        isInstalled = value == "ASE" || value == "Brimerel.IC.ExtrevaASE";
                        if (isInstalled)
                        {
                            break;
                        }
                    }
                }
            }

            return isInstalled;
        }

        /// <summary>
        /// Returns the first device whose ModelNo is "URG-9000", but only when more than one device
        /// exists; otherwise it returns null.
        /// </summary>
        private ISymbol GetURG9000()
        {
            IEnumerable<ISymbol> devices = m_EditMethod.SymbolTable.ChildrenOfType(SymbolType.Device);
            if (devices.Count() > 1)
            {
                foreach (ISymbol dev in devices)
                {
                    if (dev.Child(s_ModelNo) is IStringProperty modelNo && modelNo.Value == s_URG9000)
                    {
                        return dev;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Reads the device's numeric AnalysisDuration property; the caller treats this number as
        /// minutes.
        /// </summary>
        private static double GetURG9000AnalysisDuration(ISymbol symbol)
        {
            return (symbol.Child(s_AnalyisisDuration) as INumericProperty).Value.Value;
        }

        private void InitChannelsGrids()
        {
            // Sorting by description name with the invariant culture gives grid rows an order that
            // does not depend on the user's locale.
            var auxChannels = m_Page.Component.SystemComponent.DataAcquisition.Channels.OrderBy(ac => ac.ChannelDescription.Name,
                StringComparer.InvariantCulture).ToArray();

            ChannelGridColumnInfo[] columns;
            // If any channel has a DataCollectionRate child symbol, the grid gets one extra column
            // for it; otherwise it gets no extra columns.
            if (auxChannels.Any(channel => channel.ChannelDescription.Symbol.Child(DCRSymbolName) != null))
            {
                columns = new[]
                {
                    new ChannelGridColumnInfo(DCRSymbolName, null)
                };
            }
            else
            {
                columns = Array.Empty<ChannelGridColumnInfo>();
            }

            ChannelGridRowInfo[] rows = auxChannels.Select(ch => CreateChannelRowInfo(ch)).ToArray();
            m_ChannelGrid.Init(m_Page.Component, rows, columns);
        }

        private ChannelGridRowInfo CreateChannelRowInfo(IAuxiliaryChannel auxChannel)
        {
            // A channel without its own editor component is edited through the page's component.
            IEditorComponent channelComponent = auxChannel.ChannelComponent ?? m_Page.Component;
            return new ChannelGridRowInfo(auxChannel.ChannelDescription.CreateChannelEditor(channelComponent));
        }

        private void BuildDetectorListBox()
        {
            // Clearing first stops repeated page entries from adding duplicates. List position i
            // matches Detectors[i], and the ItemCheck handler relies on this.
            m_DetectorListBox.Items.Clear();
            foreach (IDetector detector in m_DataAcquisition.Detectors)
            {
                m_DetectorListBox.Items.Add(
                    detector.Symbol.Name,
                    detector.Selected);
            }
        }

        private void OnDetectorListBox_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            // NewValue is the state about to be applied, so an Indeterminate state writes false.
            m_DataAcquisition.Detectors[e.Index].Selected = e.NewValue == CheckState.Checked;
        }

        private void OnComponent_PageEnterEvent(object sender, PageEnterArgs e)
        {
            // The list is rebuilt on every entry so its checks mirror the detectors' current
            // Selected values.
            BuildDetectorListBox();
            UpdateRuntimeLabel();
        }

        private void OnButtonEnable_Click(object sender, EventArgs e)
        {
            SetChannelsActivated(true);
        }

        private void OnButtonDisable_Click(object sender, EventArgs e)
        {
            SetChannelsActivated(false);
        }

        /// <summary>
        /// Sets the same Activated value on every channel editor in the grid.
        /// </summary>
        private void SetChannelsActivated(bool activated)
        {
            foreach (IChannelEditor editor in m_ChannelGrid.ChannelsEditors)
            {
                editor.Activated = activated;
            }
        }

        private void OnDetectorListBoxGotFocus(object sender, EventArgs e)
        {
            m_DetectorListBox.GotFocus -= OnDetectorListBoxGotFocus;

            const int UIS_CLEAR = 2;
            const int UISF_HIDEFOCUS = 1;
            const uint WM_UPDATEUISTATE = 0x0128;
            // (1 << 16) | 2 gives 0x00010002. With WM_UPDATEUISTATE, this clears the hide-focus UI
            // state so focus rectangles are drawn.
            int wparam = UISF_HIDEFOCUS << 16 | UIS_CLEAR;
            SendMessage(m_DetectorListBox.Handle, WM_UPDATEUISTATE, wparam, 0);
        }

        /// <summary>
        /// Win32 SendMessage from user32, used only to post the UI-state update to the list box
        /// handle.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SendMessage")]
        private static extern int SendMessage(IntPtr hWnd, uint msg, int wParam, int lParam);

        private void UpdateRuntimeLabel()
        {
            if (IsTandemVirtualMode())
                m_labelMethodRuntimeDescription.Text = Resources.RuntimeLabelVirtualMode;
            else
                m_labelMethodRuntimeDescription.Text = Resources.RuntimeLabelNormalMode;
        }

        /// <summary>
        /// Returns false when the plug-in does not implement the extension interface or has no
        /// tandem context object. It returns true only when the tandem state is Virtual.
        /// </summary>
        private bool IsTandemVirtualMode()
        {
            if (!(m_Page.DeviceModel.PlugIn is IEditorPlugInExtensions pi))
                return false;
            Chromeleon.DDK.V2.InstrumentMethodEditor.Extensions.CommonPlugInData.CommonPlugInDataKey sc = pi.PlugInData.KnownKeys.TandemContext;

            Chromeleon.DDK.V2.InstrumentMethodEditor.Extensions.CommonPlugInData.ITandemContext tandemContext = pi.PlugInData.TryGetObject<Chromeleon.DDK.V2.InstrumentMethodEditor.Extensions.CommonPlugInData.ITandemContext>(sc);
            if (tandemContext == null)
                return false;
            return tandemContext.State == Chromeleon.DDK.V2.InstrumentMethodEditor.Extensions.CommonPlugInData.TandemState.Virtual;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Code generated by the Windows Forms Designer

        /// <summary>
        /// Designer-built layout. The Enable and Disable buttons get their Click handlers here, and
        /// the channel grid is set with acquisition times hidden.
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.Label m_LabelSelectDetectors;
            System.Windows.Forms.GroupBox groupBox1;
            System.Windows.Forms.Label m_LabelSelectChannels;
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DataAcquisitionPage));
            this.m_ButtonDisable = new System.Windows.Forms.Button();
            this.m_ButtonEnable = new System.Windows.Forms.Button();
            this.m_GroupBoxDetectors = new System.Windows.Forms.GroupBox();
            this.m_DetectorListBox = new System.Windows.Forms.CheckedListBox();
            this.m_GroupBoxMethodRuntime = new System.Windows.Forms.GroupBox();
            this.m_LabelRuntimeRange = new System.Windows.Forms.Label();
            this.m_TextBoxRuntime = new System.Windows.Forms.TextBox();
            this.m_labelMethodRuntimeDescription = new System.Windows.Forms.Label();
            this.m_ChannelGrid = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.ChannelGridControl();
            m_LabelSelectDetectors = new System.Windows.Forms.Label();
            groupBox1 = new System.Windows.Forms.GroupBox();
            m_LabelSelectChannels = new System.Windows.Forms.Label();
            groupBox1.SuspendLayout();
            this.m_GroupBoxDetectors.SuspendLayout();
            this.m_GroupBoxMethodRuntime.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_LabelSelectDetectors
            // 
            resources.ApplyResources(m_LabelSelectDetectors, "m_LabelSelectDetectors");
            m_LabelSelectDetectors.Name = "m_LabelSelectDetectors";
            // 
            // groupBox1
            // 
            groupBox1.Controls.Add(this.m_ChannelGrid);
            groupBox1.Controls.Add(m_LabelSelectChannels);
            groupBox1.Controls.Add(this.m_ButtonDisable);
            groupBox1.Controls.Add(this.m_ButtonEnable);
            resources.ApplyResources(groupBox1, "Channels");
            groupBox1.Name = "Channels";
            groupBox1.TabStop = false;
            // 
            // m_LabelSelectChannels
            // 
            resources.ApplyResources(m_LabelSelectChannels, "m_LabelSelectChannels");
            m_LabelSelectChannels.Name = "m_LabelSelectChannels";
            // 
            // m_ButtonDisable
            // 
            resources.ApplyResources(this.m_ButtonDisable, "m_ButtonDisable");
            this.m_ButtonDisable.Name = "m_ButtonDisable";
            this.m_ButtonDisable.UseVisualStyleBackColor = true;
            this.m_ButtonDisable.Click += OnButtonDisable_Click;
            // 
            // m_ButtonEnable
            // 
            resources.ApplyResources(this.m_ButtonEnable, "m_ButtonEnable");
            this.m_ButtonEnable.Name = "m_ButtonEnable";
            this.m_ButtonEnable.UseVisualStyleBackColor = true;
            this.m_ButtonEnable.Click += OnButtonEnable_Click;
            // 
            // m_GroupBoxDetectors
            // 
            this.m_GroupBoxDetectors.Controls.Add(m_LabelSelectDetectors);
            this.m_GroupBoxDetectors.Controls.Add(this.m_DetectorListBox);
            resources.ApplyResources(this.m_GroupBoxDetectors, "m_GroupBoxDetectors");
            this.m_GroupBoxDetectors.Name = "m_GroupBoxDetectors";
            this.m_GroupBoxDetectors.TabStop = false;
            // 
            // m_DetectorListBox
            // 
            resources.ApplyResources(this.m_DetectorListBox, "m_DetectorListBox");
            this.m_DetectorListBox.CheckOnClick = true;
            this.m_DetectorListBox.FormattingEnabled = true;
            this.m_DetectorListBox.Name = "m_DetectorListBox";
            // 
            // m_GroupBoxMethodRuntime
            // 
            this.m_GroupBoxMethodRuntime.Controls.Add(this.m_LabelRuntimeRange);
            this.m_GroupBoxMethodRuntime.Controls.Add(this.m_TextBoxRuntime);
            this.m_GroupBoxMethodRuntime.Controls.Add(this.m_labelMethodRuntimeDescription);
            resources.ApplyResources(this.m_GroupBoxMethodRuntime, "m_GroupBoxMethodRuntime");
            this.m_GroupBoxMethodRuntime.Name = "m_GroupBoxMethodRuntime";
            this.m_GroupBoxMethodRuntime.TabStop = false;
            // 
            // m_LabelRuntimeRange
            // 
            resources.ApplyResources(this.m_LabelRuntimeRange, "m_LabelRuntimeRange");
            this.m_LabelRuntimeRange.Name = "m_LabelRuntimeRange";
            // 
            // m_TextBoxRuntime
            // 
            resources.ApplyResources(this.m_TextBoxRuntime, "m_TextBoxRuntime");
            this.m_TextBoxRuntime.Name = "m_TextBoxRuntime";
            // 
            // m_labelMethodRuntimeDescription
            // 
            resources.ApplyResources(this.m_labelMethodRuntimeDescription, "m_labelMethodRuntimeDescription");
            this.m_labelMethodRuntimeDescription.Name = "m_labelMethodRuntimeDescription";
            // 
            // m_ChannelGrid
            // 
            this.m_ChannelGrid.AcquisitionOnEnabled = true;
            this.m_ChannelGrid.AcquisitionTimesVisible = false;
            resources.ApplyResources(this.m_ChannelGrid, "m_ChannelGrid");
            this.m_ChannelGrid.Name = "m_ChannelGrid";
            // 
            // DataAcquisitionPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(groupBox1);
            this.Controls.Add(this.m_GroupBoxMethodRuntime);
            this.Controls.Add(this.m_GroupBoxDetectors);
            this.Name = "DataAcquisitionPage";
            groupBox1.ResumeLayout(false);
            groupBox1.PerformLayout();
            this.m_GroupBoxDetectors.ResumeLayout(false);
            this.m_GroupBoxDetectors.PerformLayout();
            this.m_GroupBoxMethodRuntime.ResumeLayout(false);
            this.m_GroupBoxMethodRuntime.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Name of the channel child symbol that adds the extra grid column.
        /// </summary>
        private const string DCRSymbolName = "DataCollectionRate";

        /// <summary>
        /// 20-minute default initial runtime, used when no ASE-only setup and no URG-9000 device is
        /// found.
        /// </summary>
        private static readonly MethodTime m_InitialMethodRuntime = MethodTime.FromMinutes(20.0);

        private IEditMethod m_EditMethod;
        private IDataAcquisition m_DataAcquisition;
        private IPage m_Page;
        private MethodRuntimeController m_RuntimeController;

        /// <summary>
        /// Device child symbol names used to find the URG-9000 device and read its duration.
        /// </summary>
        private static readonly String s_AnalyisisDuration = "AnalysisDuration";
        private static readonly String s_ModelNo = "ModelNo";
        private static readonly String s_URG9000 = "URG-9000";

        private System.Windows.Forms.CheckedListBox m_DetectorListBox;
        private System.Windows.Forms.Button m_ButtonDisable;
        private System.Windows.Forms.Button m_ButtonEnable;
        private System.Windows.Forms.GroupBox m_GroupBoxDetectors;
        private System.Windows.Forms.GroupBox m_GroupBoxMethodRuntime;
        private System.Windows.Forms.Label m_labelMethodRuntimeDescription;
        private System.Windows.Forms.Label m_LabelRuntimeRange;
        private System.Windows.Forms.TextBox m_TextBoxRuntime;
        private Chromeleon.DDK.V2.InstrumentMethodEditor.Components.ChannelGridControl m_ChannelGrid;
        private IContainer components;
    }
}
