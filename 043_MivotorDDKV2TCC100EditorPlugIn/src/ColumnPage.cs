/*
 * Builds an instrument-method editor page where the user picks the active column and, when column
 * IDs are supported, a system-pressure pump name for each column. With column IDs, Initialize
 * creates one combo box for every device child that has a SystemPressure property. These boxes are
 * stacked at the same spot in the column panel, and each is bound through a step controller and a
 * whitelist of the known pump names plus the empty string. When the active-column selection
 * changes, the page records the last non-empty column name and calls UpdateComboBoxes. That method
 * shows only the box keyed by that column, or a disabled fallback box when none matches. Without
 * column IDs, the column panel is disabled and the property view hidden.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Extensions;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using Mivotor.Chromeleon.DDK.V2.Symbols;

using ColumnPageStrings = Mivotor.DDK.V2.TCC100.EditorPlugIn.Properties.Resources;

#endregion

namespace Mivotor.DDK.V2.TCC100.EditorPlugIn
{
    public class ColumnPage : UserControl, IInitPage
    {
        #region Symbol/Binding Names

        internal static class PropertyValue
        {
            /// <summary>
            /// Active-column value that UpdateComboBoxes compares against, using invariant culture,
            /// to turn the pressure controls off.
            /// </summary>
            public const string NotUsed = "NotUsed";
        }

        internal static class SymbolName
        {
            /// <summary>
            /// Child name looked up under each device symbol; only devices that have this child get
            /// a pressure combo box.
            /// </summary>
            public const string SystemPressure = "SystemPressure";
            public const string MsvPosition = "MsvPosition";
        }

        #endregion

        #region Constructors

        /// <summary>
        /// The flag is only read later, in Initialize, where it chooses between building the
        /// per-column pressure boxes and disabling the column panel.
        /// </summary>
        public ColumnPage(bool hasColumnId)
        {
            m_HasColumnId = hasColumnId;
            InitializeComponent();
        }

        #endregion

        #region IInitPage Members

        public void Initialize(IPage page, IEditMethod editMethod)
        {
            m_Page = page;
            m_EditMethod = editMethod;
            (m_Page as IPageHelpSupport).TopicId = Mivotor.Chromeleon.Help.HelpTopicId.ColumnPage;
            if (m_HasColumnId)
            {
                // The first device with a pressure property reuses the designer's
                // m_ComboBoxSystemPressure, so that box must already exist, which the
                // constructor's InitializeComponent call guarantees.
                InitializeCustomComboBoxes();
                m_ComboBoxSystemPressure.Items.AddRange(KnownPumpNames.ToArray());
            }
            else
            {
                // In this branch the custom boxes and the fallback box are never created, so the
                // dictionary stays empty and m_disabledFallbackComboBox stays null.
                m_PanelColumnId.Enabled = false;
                m_ColumnPropertyView.Visible = false;
            }
        }

        #endregion

        #region Private Members

        private IPage m_Page;
        private IEditMethod m_EditMethod;

        private List<ISymbol> m_PressureSymbols = new List<ISymbol>();
        /// <summary>
        /// Keyed by device symbol name, which UpdateComboBoxes matches against the active column
        /// name; a repeated name replaces the earlier entry.
        /// </summary>
        private Dictionary<string, CustomPropertyStepComboBox> m_CustomComboBoxes = new Dictionary<string, CustomPropertyStepComboBox>();

        /// <summary>
        /// Null until the first KnownPumpNames read, which fills it once and reuses it afterwards.
        /// </summary>
        private List<string> m_KnownPumpNames;

        private bool m_HasColumnId;

        /// <summary>
        /// Reads the binding value of the active-column combo box's symbol value, and returns the
        /// empty string when there is no symbol value.
        /// </summary>
        private string ActiveColumnName
        {
            get
            {
                Mivotor.Chromeleon.DDK.V2.Symbols.ISymbolValue activeColumnSymbolValue = m_PropertyStepComboBoxActiveColumn.Controller.SymbolValue;
                if (activeColumnSymbolValue != null)
                {
                    return activeColumnSymbolValue.BindingValue;
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// Lets UpdateComboBoxes keep matching the previously chosen column while ActiveColumnName
        /// reads empty.
        /// </summary>
        private string m_lastNonEmptyActiveColumnName;

        #endregion

        /// <summary>
        /// Groups a combo box with its two controllers, so UpdateComboBoxes can toggle the control
        /// and the step controller's editor component together.
        /// </summary>
        private class CustomPropertyStepComboBox
        {
            public ComboBox Control
            {
                get;
                set;
            }
            public PropertyStepCustomizableComboBoxController StepController
            {
                get;
                set;
            }
            public StringWhitelistController ConstraintController
            {
                get;
                set;
            }
        }

        /// <summary>
        /// Example: devices A and C have a SystemPressure child and B does not; A gets the designer
        /// box, C gets a new hidden box from CreateComboBox, and B gets no dictionary entry.
        /// </summary>
        private void InitializeCustomComboBoxes()
        {
            bool first = true;
            foreach (ISymbol columnSymbol in m_Page.Component.Symbol.ChildrenOfType(SymbolType.Device))
            {
                ISymbol pressureProperty = columnSymbol.Child(SymbolName.SystemPressure);
                if (pressureProperty != null)
                {
                    m_PressureSymbols.Add(pressureProperty);
                    IProperty pressurePropertyCandidate = pressureProperty as IProperty;
                    ComboBox comboBox = null;
                    if (first)
                    {
                        comboBox = m_ComboBoxSystemPressure;
                        first = false;
                    }
                    else
                    {
                        comboBox = CreateComboBox();
                    }
                    PropertyStepCustomizableComboBoxController stepController
                        = new PropertyStepCustomizableComboBoxController(m_Page.Component, comboBox, KnownPumpNames, pressurePropertyCandidate);
                    stepController.FailOnConstraintError = true;
                    StringWhitelistController constraintController = new StringWhitelistController(m_Page.Component, pressureProperty, stepController,
                        ColumnPageStrings.ColumnPageInvalidPumpNameErrorMessage);
                    foreach (string knownPumpItem in KnownPumpNames)
                    {
                        constraintController.Whitelist.Add(knownPumpItem);
                    }
                    // The empty string is whitelisted alongside the pump names, so a blank pump
                    // choice passes the constraint check.
                    constraintController.Whitelist.Add(string.Empty);

                    m_CustomComboBoxes[columnSymbol.Name] = new CustomPropertyStepComboBox()
                    {
                        Control = comboBox,
                        StepController = stepController,
                        ConstraintController = constraintController
                    };
                }
            }

            // Built after the loop and disabled; UpdateComboBoxes shows it in place of the
            // per-column boxes when none of them is visible.
            m_disabledFallbackComboBox = CreateComboBox();
            m_disabledFallbackComboBox.Enabled = false;
        }

        /// <summary>
        /// Needs m_Page.Component, so it must not be read before Initialize has stored the page.
        /// </summary>
        private List<string> KnownPumpNames
        {
            get
            {
                if (m_KnownPumpNames == null)
                {
                    var pumpSymbolsEnumeration = m_Page.Component.SystemComponent.PumpSubsystem.Pumps.Select(
                        pumpDescription => pumpDescription.DeviceSymbol.Name);
                    m_KnownPumpNames = pumpSymbolsEnumeration.ToList();
                }

                return m_KnownPumpNames;
            }
        }

        private void UpdateComboBoxes()
        {
            // Only the exact value NotUsed disables the controls; an empty active column name
            // still counts as enabled.
            bool controlShallBeEnabled = !string.Equals(this.ActiveColumnName, ColumnPage.PropertyValue.NotUsed, StringComparison.InvariantCulture);
            bool anyPumpsExist = (this.KnownPumpNames.Count > 0);
            // Example: a column is selected but the pump subsystem lists zero pumps, so the label
            // and every box are disabled.
            bool systemPressureControlsShallBeEnabled = controlShallBeEnabled && anyPumpsExist;

            m_LabelSystemPressure.Enabled = systemPressureControlsShallBeEnabled;
            foreach (CustomPropertyStepComboBox box in m_CustomComboBoxes.Values)
            {
                box.Control.Enabled = systemPressureControlsShallBeEnabled;
                box.StepController.EditorComponent.Enabled = systemPressureControlsShallBeEnabled;
            }

            Mivotor.Chromeleon.DDK.V2.Symbols.ISymbolValue activeColumnSymbolValue = m_PropertyStepComboBoxActiveColumn.Controller.SymbolValue;
            bool activeColumnSymbolValueIsValid = activeColumnSymbolValue != null && activeColumnSymbolValue.ValidationState.Success;

            bool atLeastOnePressureControlIsVisible = false;
            // Box visibility is recomputed only when a column is in use and its symbol value
            // validates; otherwise the flag stays false and the fallback box is shown.
            if (controlShallBeEnabled && activeColumnSymbolValueIsValid)
            {
                foreach (KeyValuePair<string, CustomPropertyStepComboBox> pair in m_CustomComboBoxes)
                {
                    string key = pair.Key;
                    CustomPropertyStepComboBox customBox = pair.Value;
                    // Example: ActiveColumnName is empty and the last non-empty name is ColumnB,
                    // so only the box keyed ColumnB becomes visible.
                    string activeColumnName = string.IsNullOrEmpty(ActiveColumnName) ? m_lastNonEmptyActiveColumnName : ActiveColumnName;
                    bool boxMatchesActiveColumn = (string.Equals(activeColumnName, key, StringComparison.InvariantCulture));
                    customBox.Control.Visible = boxMatchesActiveColumn;
                    atLeastOnePressureControlIsVisible |= customBox.Control.Visible;
                    // Overrides the blanket setting made earlier in this method, leaving only the
                    // matching box's editor component enabled.
                    customBox.StepController.EditorComponent.Enabled = boxMatchesActiveColumn && anyPumpsExist;
                }
            }

            // Null when the page was built without column IDs, because InitializeCustomComboBoxes
            // never ran.
            if (m_disabledFallbackComboBox != null)
            {
                m_disabledFallbackComboBox.Visible = !atLeastOnePressureControlIsVisible;
            }
        }

        /// <summary>
        /// Copies the designer box's size and location, so all pressure boxes overlap in the panel
        /// and visibility decides which one shows; the new box starts hidden.
        /// </summary>
        private ComboBox CreateComboBox()
        {
            ComboBox comboBox = new ComboBox();
            comboBox.Size = m_ComboBoxSystemPressure.Size;
            comboBox.Location = m_ComboBoxSystemPressure.Location;
            comboBox.Visible = false;
            comboBox.Size = m_ComboBoxSystemPressure.Size;
            m_PanelColumnId.Controls.Add(comboBox);
            return comboBox;
        }

        /// <summary>
        /// Wired to SelectedValueChanged in InitializeComponent; it stores the name before
        /// UpdateComboBoxes runs, because UpdateComboBoxes reads that stored name.
        /// </summary>
        private void SelectedActiveColumnChanged(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(this.ActiveColumnName))
            {
                m_lastNonEmptyActiveColumnName = this.ActiveColumnName;
            }
            UpdateComboBoxes();
        }

        private void ActiveColumnEnabledChanged(object sender, EventArgs e)
        {
            // Keeps the label's enabled state in step with the active-column combo box, through
            // the EnabledChanged handler.
            m_LabelActiveColumn.Enabled = m_PropertyStepComboBoxActiveColumn.Enabled;
        }

        #region Component Designer generated code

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

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ColumnPage));
            this.m_PropertyStepComboBoxMsvPosition = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepComboBox();
            this.m_LabelMsvPosition = new System.Windows.Forms.Label();
            this.m_LabelActiveColumn = new System.Windows.Forms.Label();
            this.m_PropertyStepComboBoxActiveColumn = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepComboBox();
            this.m_LabelSystemPressure = new System.Windows.Forms.Label();
            this.m_ColumnPropertyView = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents.ColumnPropertyView();
            this.m_ComboBoxSystemPressure = new System.Windows.Forms.ComboBox();
            this.m_PanelColumnId = new System.Windows.Forms.Panel();
            this.m_PanelColumnId.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_PropertyStepComboBoxMsvPosition
            // 
            this.m_PropertyStepComboBoxMsvPosition.FormattingEnabled = true;
            resources.ApplyResources(this.m_PropertyStepComboBoxMsvPosition, "m_PropertyStepComboBoxMsvPosition");
            this.m_PropertyStepComboBoxMsvPosition.Name = "m_PropertyStepComboBoxMsvPosition";
            this.m_PropertyStepComboBoxMsvPosition.SymbolPath = "MsvPosition";
            // 
            // m_LabelMsvPosition
            // 
            resources.ApplyResources(this.m_LabelMsvPosition, "m_LabelMsvPosition");
            this.m_LabelMsvPosition.Name = "m_LabelMsvPosition";
            // 
            // m_LabelActiveColumn
            // 
            resources.ApplyResources(this.m_LabelActiveColumn, "m_LabelActiveColumn");
            this.m_LabelActiveColumn.Name = "m_LabelActiveColumn";
            // 
            // m_PropertyStepComboBoxActiveColumn
            // 
            this.m_PropertyStepComboBoxActiveColumn.FormattingEnabled = true;
            resources.ApplyResources(this.m_PropertyStepComboBoxActiveColumn, "m_PropertyStepComboBoxActiveColumn");
            this.m_PropertyStepComboBoxActiveColumn.Name = "m_PropertyStepComboBoxActiveColumn";
            this.m_PropertyStepComboBoxActiveColumn.SymbolPath = "ActiveColumn";
            this.m_PropertyStepComboBoxActiveColumn.EnabledChanged += new System.EventHandler(this.ActiveColumnEnabledChanged);
            this.m_PropertyStepComboBoxActiveColumn.SelectedValueChanged += new System.EventHandler(this.SelectedActiveColumnChanged);
            // 
            // m_LabelSystemPressure
            // 
            resources.ApplyResources(this.m_LabelSystemPressure, "m_LabelSystemPressure");
            this.m_LabelSystemPressure.Name = "m_LabelSystemPressure";
            // 
            // m_ColumnPropertyView
            // 
            resources.ApplyResources(this.m_ColumnPropertyView, "m_ColumnPropertyView");
            this.m_ColumnPropertyView.GridLines = true;
            this.m_ColumnPropertyView.MinimumPropertyAuditLevel = ((Mivotor.Chromeleon.DDK.V2.Symbols.AuditLevel)((((Mivotor.Chromeleon.DDK.V2.Symbols.AuditLevel.System | Mivotor.Chromeleon.DDK.V2.Symbols.AuditLevel.ApplicationAdministrator)
            | Mivotor.Chromeleon.DDK.V2.Symbols.AuditLevel.ApplicationUpdate)
            | Mivotor.Chromeleon.DDK.V2.Symbols.AuditLevel.Normal)));
            this.m_ColumnPropertyView.Name = "m_ColumnPropertyView";
            this.m_ColumnPropertyView.ShowItemToolTips = true;
            this.m_ColumnPropertyView.UseCompatibleStateImageBehavior = false;
            this.m_ColumnPropertyView.View = System.Windows.Forms.View.Details;
            // 
            // m_ComboBoxSystemPressure
            // 
            this.m_ComboBoxSystemPressure.FormattingEnabled = true;
            resources.ApplyResources(this.m_ComboBoxSystemPressure, "m_ComboBoxSystemPressure");
            this.m_ComboBoxSystemPressure.Name = "m_ComboBoxSystemPressure";
            // 
            // m_PanelColumnId
            // 
            resources.ApplyResources(this.m_PanelColumnId, "m_PanelColumnId");
            this.m_PanelColumnId.Controls.Add(this.m_ComboBoxSystemPressure);
            this.m_PanelColumnId.Controls.Add(this.m_ColumnPropertyView);
            this.m_PanelColumnId.Controls.Add(this.m_LabelSystemPressure);
            this.m_PanelColumnId.Controls.Add(this.m_PropertyStepComboBoxActiveColumn);
            this.m_PanelColumnId.Controls.Add(this.m_LabelActiveColumn);
            this.m_PanelColumnId.Name = "m_PanelColumnId";
            // 
            // ColumnPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_PanelColumnId);
            this.Controls.Add(this.m_LabelMsvPosition);
            this.Controls.Add(this.m_PropertyStepComboBoxMsvPosition);
            this.Name = "ColumnPage";
            this.m_PanelColumnId.ResumeLayout(false);
            this.m_PanelColumnId.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private PropertyStepComboBox m_PropertyStepComboBoxMsvPosition;
        private System.Windows.Forms.Label m_LabelMsvPosition;
        private System.Windows.Forms.Label m_LabelActiveColumn;
        private PropertyStepComboBox m_PropertyStepComboBoxActiveColumn;
        private System.Windows.Forms.Label m_LabelSystemPressure;
        private System.Windows.Forms.ComboBox m_ComboBoxSystemPressure;
        private ColumnPropertyView m_ColumnPropertyView;
        /// <summary>
        /// Not created by the designer; it is set in InitializeCustomComboBoxes and is otherwise
        /// null.
        /// </summary>
        private ComboBox m_disabledFallbackComboBox;
        private Panel m_PanelColumnId;

        #endregion
    }
}
