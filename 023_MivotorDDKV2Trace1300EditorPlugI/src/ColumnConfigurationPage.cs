/*
 * Builds an instrument-method editor page with one group box per column device that has a
 * Description, Length, NominalID or FilmThickness child. Each group holds a validate check box, a
 * description text box and three numeric property controls. The constructor maps each column name
 * to the ColumnPage whose device name equals the column's CarrierModule string value, then builds
 * the controls. Initialize must run before page entry or any check box change, because those paths
 * read the page and editor component it stores. On page entry the groups are shown or hidden by
 * carrier activity, the check boxes are synced with the method's symbol steps, and each check box
 * then enables or disables the other controls in its own group.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.SharedComponents.AdvancedControls;
using Mivotor.DDK.V2.Trace1300.EditorPlugIn.Properties;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Extensions;
using Mivotor.Chromeleon.Help;
using Mivotor.Chromeleon.DDK.V2.SharedComponents.AdvancedControls.IMEPageFactory;


namespace Mivotor.DDK.V2.Trace1300.EditorPlugIn
{
    /// <summary>
    /// allows setting various parameters regarding the column used
    /// </summary>
    public class ColumnConfigurationPage : UserControl, IInitPage, ISupportIMEPageDefaults
    {
        /// <summary>
        /// Kept so PageEnterEvent can allow null values on every description text box.
        /// </summary>
        private readonly List<PropertyStepTextBox> _mDescriptionControls = new List<PropertyStepTextBox>();
        /// <summary>
        /// Parallel to _mCheckBoxColumns: the box at index i belongs to the column at index i,
        /// since FillPanel appends to both lists together and PageEnterEvent walks them by that
        /// shared index.
        /// </summary>
        private readonly List<CheckBox> _mCheckBoxes = new List<CheckBox>();
        private readonly List<Chromeleon.DDK.V2.Symbols.Client.IDevice> _mCheckBoxColumns = new List<Chromeleon.DDK.V2.Symbols.Client.IDevice>();
        /// <summary>
        /// Each group's Text is its column name, which is the key used in _mColumnPageLookup.
        /// </summary>
        private readonly List<GroupBox> _mGroups = new List<GroupBox>();
        private readonly Trace1300PlugIn _mBrimerelGCPlugIn = null;
        private readonly IList<Chromeleon.DDK.V2.Symbols.Client.IDevice> _mAllColumns = null;
        private IPage _mPage = null;
        private IEditorComponent _mEditorComp = null;
        private FlowLayoutPanel m_MainPanel;
        /// <summary>
        /// True while PageEnterEvent sets check boxes from code, so ValidateColumnCheckedChanged
        /// does not mark the method modified.
        /// </summary>
        private bool _mInitialising = false;
        /// <summary>
        /// Columns without a CarrierModule string property, or whose carrier has no matching page,
        /// have no entry here, and their groups are skipped by
        /// UpdateAvailableColumnsBasedOnCarriers.
        /// </summary>
        private readonly Dictionary<string, ColumnPage> _mColumnPageLookup = new Dictionary<string, ColumnPage>();

        private IContainer components = null;
        private Button btnSetDefaultValues;

        public ColumnConfigurationPage()
        {
            InitializeComponent();
        }

        public ColumnConfigurationPage(IList<Mivotor.Chromeleon.DDK.V2.Symbols.Client.IDevice> allColumns, Trace1300PlugIn plugIn)
        {
            InitializeComponent();
            _mBrimerelGCPlugIn = plugIn;
            _mAllColumns = allColumns;

            // Materialised once so the per-column FirstOrDefault searches do not re-enumerate the
            // plug-in's pages.
            var allColumnPages = plugIn.GetPages<ColumnPage>().ToList();
            foreach (var column in _mAllColumns)
            {
                var carrierModule = column.Child("CarrierModule") as Chromeleon.DDK.V2.Symbols.Client.IStringProperty;
                if (carrierModule != null)
                {
                    // Pages with no device are skipped, and only the first page with a matching
                    // name is used.
                    var columnPage = allColumnPages.FirstOrDefault(cp => cp.Device != null && cp.Device.Name == carrierModule.Value);
                    if (columnPage != null)
                    {
                        // The indexer overwrites, so a repeated column name keeps the last match.
                        _mColumnPageLookup[column.Name] = columnPage;
                    }
                }
            }
           

            // Must follow the _mAllColumns assignment, because FillPanel iterates it.
            FillPanel();
        }

        private void OnColumnPageEditComponentIsActiveChanged(object sender, ActiveChangedEventArgs e)
        {
            UpdateAvailableColumnsBasedOnCarriers();
        }

        private void UpdateAvailableColumnsBasedOnCarriers()
        {
            // Acts only in device-edit mode; in other modes group and page visibility are left as
            // they are.
            if (_mEditorComp.EditMethod.Mode == EditMode.EditDevice)
            {
                var isActive = false;
                foreach (var g in _mGroups)
                {
                    if (_mColumnPageLookup.ContainsKey(g.Text))
                    {
                        // A null IsActive counts as inactive.
                        var active = _mColumnPageLookup[g.Text].EditorComponent.IsActive.HasValue && _mColumnPageLookup[g.Text].EditorComponent.IsActive.Value;
                        if (active)
                        {
                            isActive = true;
                        }

                        g.Enabled = active;
                        // "Panel" is the name FillPanel gives each group's inner flow panel.
                        var p = g.Controls["Panel"];
                        if (p != null)
                        {
                            foreach (var c in p.Controls)
                            {
                                var support = c as ISupportEditorComponent;
                                if (support != null)
                                {
                                    // Only direct children of the inner panel are reached; the
                                    // description text box sits one level deeper inside its own
                                    // wrapper panel.
                                    support.EditorComponent.Enabled = active;
                                }
                            }
                        }

                        g.Visible = active;
                    }
                }
                // The page is visible and enabled only if at least one mapped group is active; for
                // example, two mapped groups with both carriers inactive, or no mapped groups at
                // all, hide the whole page.
                _mPage.Visible = _mPage.Enabled = isActive;
            }
        }

        #region IInitPage implementation

        public void Initialize(IPage page, IEditMethod editMethod)
        {
            IPageHelpSupport helpSupport = page as IPageHelpSupport;
            if (helpSupport != null)
            {
                helpSupport.TopicId = HelpTopicId.ColumnConfigurationPage; 
            }
            _mPage = page;
            //EditorComponent is invalid (null or something else)
            //during the Initialize method call of the page. Keep a reference
            //to it for later use
            _mEditorComp = page.Component;
            // Page entry runs through this handler, which relies on _mPage and _mEditorComp being
            // set just above.
            _mEditorComp.PageEnterEvent += PageEnterEvent;
            foreach (var colPage in _mColumnPageLookup.Values)
            {
                // Lets a change of carrier activity on any mapped carrier page reapply group
                // visibility while the editor is open.
                colPage.EditorComponent.IsActiveChanged += OnColumnPageEditComponentIsActiveChanged;
            }
            
        }

        private void PageEnterEvent(object sender, PageEnterArgs e)
        {
            
            btnSetDefaultValues.Visible = !_mBrimerelGCPlugIn.HidePageSetDefaultsButtons;

            // The try/finally resets the flag even if syncing throws, so later user clicks still
            // mark the method modified.
            _mInitialising = true;
            try
            {
                UpdateAvailableColumnsBasedOnCarriers();
                foreach (var propertyStepTextBox in _mDescriptionControls)
                {
                    propertyStepTextBox.Controller.SymbolValue.AllowNullValue = true;
                }

                for (var i = 0; i < _mCheckBoxColumns.Count; i++)
                {
                    // True when the method holds symbol steps for this column. A false result
                    // always unchecks the box. A true result checks it only in Method mode; for
                    // example, in device-edit mode with steps present, the box keeps its previous
                    // state, initially true from FillPanel.
                    var chkValidateColumn = AdvancedControlsHelper.CheckMethodForSymbolStepsOfDevice(_mCheckBoxColumns[i], _mPage.Component.EditMethod);
                    if (!chkValidateColumn || _mEditorComp.EditMethod.Mode == EditMode.Method)
                    {
                        _mCheckBoxes[i].Checked = chkValidateColumn;
                    }
                }
            }
            finally
            {
                _mInitialising = false;
            }

            // Runs after the flag is cleared and applies the now-synced check box states to the
            // group controls.
            EnableDisableControls();
        }

        #endregion

        private void FillPanel()
        {
            // The outer top-down panel stacks a spacer above the panel of column groups.
            var mainPanel = new FlowLayoutPanel
            {
                Dock = DockStyle.Fill,
                FlowDirection = FlowDirection.TopDown,
                AutoSize = true,
                AutoSizeMode = AutoSizeMode.GrowAndShrink,
                AutoScroll = true
            };
            Controls.Add(mainPanel);

            // Reserves vertical space as tall as btnSetDefaultValues, which InitializeComponent
            // adds directly to this control, above the groups.
            var placeholder = new Panel()
            {
                Height = btnSetDefaultValues.Height,
            };
            mainPanel.Controls.Add(placeholder);

            // Left-to-right flow places the column groups side by side.
            m_MainPanel = new FlowLayoutPanel
            {
                Dock = DockStyle.Fill,
                FlowDirection = FlowDirection.LeftToRight,
                AutoSize = true,
                AutoSizeMode = AutoSizeMode.GrowAndShrink,
                AutoScroll = true
            };
            mainPanel.Controls.Add(m_MainPanel);

            foreach (var column in _mAllColumns)
            {
                // A column needs any one of these four children to get a group, but the group then
                // gets controls for all four.
                if (column.Child("Description") != null || column.Child("Length") != null
                    || column.Child("NominalID") != null || column.Child("FilmThickness") != null)
                {
                    var group = new GroupBox
                    {
                        AutoSize = true,
                        Text = column.Name,
                    };
                    var panel = new FlowLayoutPanel
                    {
                        Dock = DockStyle.Fill,
                        FlowDirection = FlowDirection.TopDown,
                        AutoSize = true,
                        AutoSizeMode = AutoSizeMode.GrowAndShrink,
                        Name = "Panel"
                    };
                    group.Controls.Add(panel);

                    // Checked is set in the initializer before the handler is attached, so no
                    // CheckedChanged fires here.
                    var chk = new CheckBox
                    {
                        Text = ColumnConfigurationLabels.ValidateColumnConfiguration,
                        Name = "chkValidateColumn",
                        AutoSize = true,
                        Checked = true
                    };
                    chk.CheckedChanged += ValidateColumnCheckedChanged;
                    // The two adds below keep the check box and column lists index-aligned.
                    _mCheckBoxes.Add(chk);
                    _mCheckBoxColumns.Add(column);
                    panel.Controls.Add(chk);

                    var descriptionControl = CreateDescriptionControl(column);
                    panel.Controls.Add(descriptionControl);

                    var lengthControl = AdvancedControlFactory.CreateSimpleNumericPropertyControl(column, "Length", ColumnConfigurationLabels.Length);
                    panel.Controls.Add(lengthControl);

                    var idControl = AdvancedControlFactory.CreateSimpleNumericPropertyControl(column, "NominalID", ColumnConfigurationLabels.Diameter);
                    panel.Controls.Add(idControl);

                    var ftControl = AdvancedControlFactory.CreateSimpleNumericPropertyControl(column, "FilmThickness", ColumnConfigurationLabels.FilmThickness);
                    panel.Controls.Add(ftControl);

                    m_MainPanel.Controls.Add(group);

                    _mGroups.Add(group);
                }
            }
            // Runs once every group exists, so labels across all groups are aligned together.
            new AdvancedControlsLayoutManager().AlignControlsAccordingToLabels(this);
        }

        /// <summary>
        /// Wraps a label and a text box in their own panel; EnableDisableControls later finds the
        /// text box by its name "propertyValue".
        /// </summary>
        private Control CreateDescriptionControl(Mivotor.Chromeleon.DDK.V2.Symbols.Client.IDevice column)
        {
            var panel = new FlowLayoutPanel
            {
                AutoSize = true,
                AutoSizeMode = AutoSizeMode.GrowAndShrink,
                Anchor = AnchorStyles.Left | AnchorStyles.Right
            };
            var label = new Label()
            {
                Text = ColumnConfigurationLabels.Description,
                Name = "laPropertyName",
                Margin = new Padding(0),
            };
            panel.Controls.Add(label);
            var propertyStepTextBox = new PropertyStepTextBox()
            {
                SymbolPath = String.Format("{0}.Description", column.Name),
                Name = "propertyValue",
                Width = 200,
                Margin = new Padding(0, 0, 20, 0),
            };
            // Doubles the text box's default height.
            propertyStepTextBox.Height *= 2;
            panel.Controls.Add(propertyStepTextBox);
            _mDescriptionControls.Add(propertyStepTextBox);

            return panel;
        }

        private void ValidateColumnCheckedChanged(Object sender, EventArgs e)
        {
            // Ignores changes made by PageEnterEvent; a user change marks the method modified and
            // refreshes enabling.
            if (!_mInitialising)
            {
                _mEditorComp.EditMethod.SetModified();
                EnableDisableControls();
            }
        }

        private void EnableDisableControls()
        {
            var editMethod = _mPage.Component.EditMethod;
            // Method mode unmodified gives false, Method mode modified gives true, and device-edit
            // mode always gives true.
            var allowEdit = ((editMethod.Modified && editMethod.Mode == EditMode.Method) || editMethod.Mode == EditMode.EditDevice);
            // The recursive search reaches the check box inside every group's inner panel.
            foreach (var c in m_MainPanel.Controls.Find("chkValidateColumn", true))
            {
                var chk = c as CheckBox;
                if (chk != null)
                {
                    var chkValidateColumnValue = chk.Checked;
                    // Iterates the check box's siblings, meaning the other controls in the same
                    // group.
                    foreach (var ctrl in chk.Parent.Controls)
                    {
                        var control = ctrl as Control;
                        if (control != chk)
                        {
                            control.Enabled = chkValidateColumnValue;
                            var support = control as ISupportEditorComponent;
                            if (support != null)
                            {
                                support.EditorComponent.SetEnabled(chkValidateColumnValue, allowEdit);
                            }
                            var flowLayout = control as FlowLayoutPanel;
                            // The description wrapper panel is not itself an editor-component
                            // control, so its nested text box is handled here.
                            if (flowLayout != null && flowLayout.Controls.ContainsKey("propertyValue"))
                            {
                                support = flowLayout.Controls["propertyValue"] as ISupportEditorComponent;
                                if (support != null)
                                {
                                    support.EditorComponent.SetEnabled(chkValidateColumnValue, allowEdit);
                                }
                            }
                        }
                    }
                }
            }
        }

        private void btnSetDefaultValues_Click(object sender, EventArgs e)
        {
            // Passes null; ApplyDefaults never reads its argument.
            ApplyDefaults(null);
        }

        #region ISupportIMEPageDefaults Members

        /// <summary>
        /// Unchecks every validate box. CheckedChanged fires only for boxes that were checked, and
        /// outside page entry each of those marks the method modified.
        /// </summary>
        public void ApplyDefaults(IMEPageDefaults defaulter)
        {
            foreach (var c in m_MainPanel.Controls.Find("chkValidateColumn", true))
            {
                var chk = c as CheckBox;
                if (chk != null)
                {
                    chk.Checked = false;
                }
            }

            // Called explicitly so the group controls are refreshed even when no box changed
            // state.
            EnableDisableControls();
        }

        #endregion

        #region Public Properties

        public Control PageUserControl
        {
            get { return this; }
        }

        public Stream EditorXmlStream
        {
            // The editor description comes from the plug-in supplied to the constructor, so it is
            // unavailable on an instance built with the parameterless constructor.
            get { return _mBrimerelGCPlugIn.EditorDescriptionStream; }
        }

        public string PageDeviceName
        {
            get { return ("ColumnConfiguration"); }
        }

        public string PageType
        {
            get { return ("PropertyPage"); }
        }

        public string PageChildSymbolValue
        {
            get { return null; }
        }

        public string PageFilter
        {
            get { return null; }
        }

        #endregion

        #region Component Designer generated code

        protected override void Dispose(bool disposing)
        {
            // Disposes designer-held components, then lets the base class release the child
            // controls.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(ColumnConfigurationPage));
            btnSetDefaultValues = new Button();
            SuspendLayout();
            // 
            // btnSetDefaultValues
            // 
            resources.ApplyResources(btnSetDefaultValues, "btnSetDefaultValues");
            btnSetDefaultValues.Name = "btnSetDefaultValues";
            btnSetDefaultValues.UseVisualStyleBackColor = true;
            btnSetDefaultValues.Click += btnSetDefaultValues_Click;
            // 
            // ColumnConfigurationPage
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(btnSetDefaultValues);
            Name = "ColumnConfigurationPage";
            ResumeLayout(false);
        }

        #endregion

    }
}
