/*
 * Hosts an editor page that lets the user choose how one GC property is driven: disabled,
 * constant, ramped, following the oven, or current settings. It shows a plot of the property
 * together with either a nominal-value textbox or a ramp grid. Initialize creates a business-logic
 * object over the parent editor and subscribes to its page enter, validation and leave events.
 * Page enter picks the ramp description to show and attaches the UI handlers, and page leave
 * detaches them again. Choosing a combo entry sets the description's ActiveRampType, pushes the
 * change through the business logic, reshapes the layout and raises SelectedModeChanged so a
 * listener can report an error. m_InternalTrigger marks programmatic combo changes, and
 * m_PageIsDisplayed tells UpdateGcRampDescriptions whether handlers must be detached around a
 * rebuild.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.GcComponents;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents.Grid.GcRampGrid;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents.Properties;
using Mivotor.Chromeleon.DDK.V2.Symbols;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using GcResources = Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents.Properties.GcResources;
using Resources = Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents.Properties.Resources;

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents.GcComponents
{
    public class GcRampComponent : UserControl
    {
        #region Members

        /// <summary>
        /// Parent editor page, set by Initialize; used for page events and passed to the grid and
        /// to the range-label controller.
        /// </summary>
        private IEditorComponent m_EditorComponent;

        /// <summary>
        /// Method being edited. Its Mode drives selection and validation rules throughout, and
        /// several handlers read it directly, so Initialize must run before any page event.
        /// </summary>
        private IEditMethod m_EditMethod;

        /// <summary>
        /// Plot built anew by every DoInitialize; AddGradientToPlotControl replaces its curves and
        /// does nothing while it is still null.
        /// </summary>
        private IGradientPlot m_GradientPlot;

        /// <summary>
        /// True only around a programmatic combo assignment; while set, ChangeToActiveGradientType
        /// skips ApplyChanges and both IsNominalValueValid overloads report valid.
        /// </summary>
        private bool m_InternalTrigger;

        /// <summary>
        /// True from the end of PageEnterEvent until PageLeaveEvent, i.e. while the UI handlers are
        /// attached.
        /// </summary>
        private bool m_PageIsDisplayed;

        /// <summary>
        /// Set by Initialize and cleared by the first PageEnterEvent; outside new-method mode that
        /// first entry passes false to GetInitialRampDescription, later entries pass true.
        /// </summary>
        private bool m_IsFirstTime;

        /// <summary>
        /// One-shot text shown in a message box on the next page entry, then emptied so it appears
        /// only once.
        /// </summary>
        private string m_WarningMessage;

        /// <summary>
        /// Any non-empty value blocks both control validation and page validation; it is set for an
        /// unsupported ramp type, a listener error from SelectedModeChanged, or text typed into the
        /// combo.
        /// </summary>
        private string m_SelectedModeErrorMessage;

        /// <summary>
        /// Descriptions allowed by the business logic; the combo entries are built from them and
        /// UpdateGcRampDescriptions compares new input against them.
        /// </summary>
        private IList<GcRampDescription> m_SupportGradientDescriptions;

        /// <summary>
        /// Created anew by each Initialize call with the editor and the ramp grid; it carries the
        /// method-side state of the selection.
        /// </summary>
        private GcRampComponentBusinessLogic m_BusinessLogic;

        /// <summary>
        /// Combo entries from CreateDataBindingObjects, one per description and supported ramp
        /// type; SetSelectedComboBoxItem searches this list to choose the selection.
        /// </summary>
        private IList<GradientDescriptionDataBindingObject> m_DataSource;

        /// <summary>
        /// Value handed in by SetCurrentRampDescription; PageEnterEvent writes it back into the
        /// textbox and validates it in edit-conditions mode.
        /// </summary>
        private double? m_InitialNominalValue;

        /// <summary>
        /// Entry chosen by SetCurrentRampDescription; outside new-method mode PageEnterEvent
        /// prefers it over the business logic's initial description.
        /// </summary>
        private GradientDescriptionDataBindingObject m_InitialRampBindingObject;

        private IContainer components;

        private Label laType;

        private ComboBox m_SelectedGradientComboBox;

        private Label laAt;

        private TextBox m_TextBoxNominalValue;

        private Label laRangeGradient;

        /// <summary>
        /// Shows parse and empty-value errors on the nominal-value textbox.
        /// </summary>
        private ErrorProvider m_ErrProvider;

        private PlotControl m_GradientPlotcontrol;

        /// <summary>
        /// Visible and enabled only in the Ramped layout; its capability events drive the insert
        /// and delete buttons.
        /// </summary>
        private GcRampGridControl m_RampGridControl;

        private Syncfusion.Windows.Forms.Tools.SplitContainerAdv m_SplitContainerAdv;

        private Panel panel1;

        private Button buDelete;

        private Button buInsert;

        /// <summary>
        /// Shows the pending mode error on the combo, kept in step with m_SelectedModeErrorMessage.
        /// </summary>
        private ErrorProvider m_SelectedModeErrorProvider;

        /// <summary>
        /// Shows non-blocking warnings on the combo; the constructor gives it a warning icon so it
        /// looks different from the error providers.
        /// </summary>
        private ErrorProvider m_WarningProvider;

        #endregion

        #region ctor

        public GcRampComponent()
        {
            InitializeComponent();

            // Icon is replaced only after InitializeComponent has created the provider.
            m_WarningProvider.Icon = GcResources.InstrumentLogWarning;
        }

        #endregion

        #region Public

        #region Events

        /// <summary>
        /// Raised after each layout change to a known mode; a handler may set ErrorMessage on the
        /// args, which is then shown on the combo and blocks validation.
        /// </summary>
        public event EventHandler<GcRampTypeChangedArgs> SelectedModeChanged;

        #endregion

        /// <summary>
        /// Binds to the parent editor without an explicit description list, so the business logic
        /// receives null and decides the options itself. Always returns true, because DoInitialize
        /// does.
        /// </summary>
        public bool Initialize(IEditorComponent parentComponent)
        {
            if (parentComponent == null)
            {
                throw new ArgumentNullException("parentComponent");
            }

            m_EditorComponent = parentComponent;
            m_EditMethod = parentComponent.EditMethod;
            m_IsFirstTime = true;

            // Must come before DoInitialize, whose first step initializes this object.
            m_BusinessLogic = new GcRampComponentBusinessLogic(m_EditorComponent, m_RampGridControl);

            var result = DoInitialize(null);

            // Subscribed after DoInitialize so the page events find the combo and the plot already
            // filled.
            m_EditorComponent.PageEnterEvent += PageEnterEvent;

            m_EditorComponent.PageValidationEvent += PageValidationEvent;

            m_EditorComponent.PageLeaveEvent += PageLeaveEvent;

            return result;
        }

        /// <summary>
        /// Same as the single-argument overload but passes the given list on; a null list is
        /// rejected here, while an empty one is handed to the business logic.
        /// </summary>
        public bool Initialize(IEditorComponent parentComponent, IEnumerable<GcRampDescription> gcGradientDescriptions)
        {
            if (parentComponent == null)
            {
                throw new ArgumentNullException("parentComponent");
            }

            if (gcGradientDescriptions == null)
            {
                throw new ArgumentNullException("gcGradientDescriptions");
            }

            m_EditorComponent = parentComponent;
            m_EditMethod = parentComponent.EditMethod;
            m_IsFirstTime = true;

            m_BusinessLogic = new GcRampComponentBusinessLogic(m_EditorComponent, m_RampGridControl);

            var result = DoInitialize(gcGradientDescriptions);

            m_EditorComponent.PageEnterEvent += PageEnterEvent;

            m_EditorComponent.PageValidationEvent += PageValidationEvent;

            m_EditorComponent.PageLeaveEvent += PageLeaveEvent;

            return result;
        }

        /// <summary>
        /// When deactivating, syncs script steps and then forces the use-current-settings state,
        /// keeping the selected description if it supports UseCurrentSettings and otherwise
        /// building a fresh one. Activating only enables the combo and the control; nothing is
        /// reselected.
        /// </summary>
        public void Activate(bool activate)
        {
            if (!activate)
            {
                if (m_BusinessLogic != null)
                {
                    m_BusinessLogic.SyncWithScriptSteps();
                }
                if (m_DataSource != null)
                {
                    // Read before the selection is cleared below, because the same entry later
                    // picks the plot curve.
                    GradientDescriptionDataBindingObject gradientModeBindingObject =
                        m_SelectedGradientComboBox.SelectedItem as GradientDescriptionDataBindingObject;

                    var gradientMode = gradientModeBindingObject != null
                                                ? gradientModeBindingObject.RampDescription
                                                : null;

                    GcRampDescription rampDescriptionToSet;
                    if (gradientMode != null && gradientMode.SupportedRampTypes.HasFlag(RampTypes.UseCurrentSettings))
                    {
                        rampDescriptionToSet = gradientMode;
                    }
                    else
                    {
                        rampDescriptionToSet = GcRampDescription.CreateUseCurrentSettingsDescription();
                    }

                    // Layout is chosen from RampTypeDefinedByMethod, so this assignment reaches
                    // the method through ApplyChanges, with Constant passed as the previous type.
                    rampDescriptionToSet.ActiveRampType = RampTypes.UseCurrentSettings;

                    this.ChangeToActiveGradientType(rampDescriptionToSet, RampTypes.Constant);

                    // The flag is set only around this assignment, so validation triggered by the
                    // cleared selection treats it as programmatic and reports valid.
                    this.m_InternalTrigger = true;
                    this.m_SelectedGradientComboBox.SelectedItem = null;
                    this.m_InternalTrigger = false;

                    // Curve source is the previously selected description or, failing that, the
                    // first supported one allowing UseCurrentSettings; when neither exists the
                    // plot keeps what ChangeToActiveGradientType drew.
                    GcRampDescription description = null;
                    if (gradientModeBindingObject != null)
                    {
                        description = gradientModeBindingObject.RampDescription;
                    }
                    else if (m_SupportGradientDescriptions != null)
                    {
                        description =
                            m_SupportGradientDescriptions.FirstOrDefault(
                                elem => elem != null && elem.SupportedRampTypes.HasFlag(RampTypes.UseCurrentSettings));
                    }

                    if (description != null)
                    {
                        this.AddGradientToPlotControl(description);
                    }
                }
            }


            // Runs for both values, so enabling happens only here.
            this.m_SelectedGradientComboBox.Enabled = activate;
            this.Enabled = activate;

        }

        public void SetWarningMessage(string message)
        {
            m_WarningMessage = message;
        }

        public void ClearSelectedModeErrorMessage()
        {
            m_SelectedModeErrorMessage = string.Empty;
            m_SelectedModeErrorProvider.Clear();
        }

        /// <summary>
        /// Replaces the allowed descriptions. Null or empty input deactivates the control and
        /// clears the list without removing any steps. Otherwise the controller and mode-control
        /// steps of the old descriptions are collected and removed after the rebuild. When count
        /// and membership both match, nothing is rebuilt and no step is removed.
        /// </summary>
        public void UpdateGcRampDescriptions(IEnumerable<GcRampDescription> gcGradientDescriptions)
        {
            var inputDescriptionList =
                gcGradientDescriptions != null ? new List<GcRampDescription>(gcGradientDescriptions) : new List<GcRampDescription>();

            var allStepsToRemove = new List<IPropertyStep>();
            if (!inputDescriptionList.Any())
            {
                Activate(false);
                if (this.m_SupportGradientDescriptions != null)
                {
                    this.m_SupportGradientDescriptions.Clear();
                }
                return;
            }

            if (this.m_SupportGradientDescriptions != null)
            {
                foreach (GcRampDescription rampDescription in m_SupportGradientDescriptions)
                {
                    if (rampDescription.ControllerProperty != null && rampDescription.ControllerPropertyStep != null)
                    {
                        allStepsToRemove.Add(rampDescription.ControllerPropertyStep);
                    }

                    if (rampDescription.ModeControlProperty != null && rampDescription.ModeControlPropertyStep != null)
                    {
                        allStepsToRemove.Add(rampDescription.ModeControlPropertyStep);
                    }
                }
            }

            // Activates before the comparison, so the control ends up enabled even when no rebuild
            // follows.
            Activate(true);

            // A count mismatch skips the loop below entirely, so every collected step is removed.
            // Example: old [A, B] and new [A, B, C] remove the steps of both A and B.
            bool rebuildSupportedDescriptionsNeeded = this.m_SupportGradientDescriptions == null
                || (this.m_SupportGradientDescriptions.Count != inputDescriptionList.Count);

            if (!rebuildSupportedDescriptionsNeeded)
            {
                foreach (var description in inputDescriptionList)
                {
                    if (!this.m_SupportGradientDescriptions.Contains(description))
                    {
                        rebuildSupportedDescriptionsNeeded = true;

                        // Only for descriptions not in the old list, and only the first old step
                        // whose symbol is that description's mode-control or controller property
                        // is kept. Example: old [A, B] and new [A, C] with C reusing B's
                        // controller symbol keep that step and remove the rest.
                        var propertyStepToRemove = allStepsToRemove.FirstOrDefault(
                                propertyStep =>
                                    propertyStep != null &&
                                    (propertyStep.Symbol == description.ModeControlProperty || propertyStep.Symbol == description.ControllerProperty));
                        if (propertyStepToRemove != null)
                        {
                            allStepsToRemove.Remove(propertyStepToRemove);
                        }
                    }
                }
            }

            if (!rebuildSupportedDescriptionsNeeded)
            {
                return;
            }

            // Detached so the rebuild's programmatic selections do not reach the UI handlers; they
            // are reattached at the end only if the page is still shown.
            if (m_PageIsDisplayed)
            {
                DetachFromEvents();
            }

            this.DoInitialize(inputDescriptionList);

            string error;
            // True is passed only in new-method mode; any returned message is shown as a warning,
            // not a blocking error.
            GcRampDescription initialRampDescription = m_BusinessLogic.GetInitialRampDescription(m_EditMethod.Mode == EditMode.NEW_METHODSETUP_EDITMODE, out error);

            SetSelectedComboBoxItem(initialRampDescription);

            if (!string.IsNullOrEmpty(error))
            {
                this.m_WarningProvider.SetError(this.m_SelectedGradientComboBox, error);
            }

            // Fixes the layout type to the resolved active type, which
            // ChangeUiLayoutDependingOnActiveRampType switches on.
            initialRampDescription.RampTypeDefinedByMethod = initialRampDescription.ActiveRampType;

            // In edit-conditions mode, or once the method has been modified, the selection is also
            // applied to the method through ApplyChanges; otherwise only the layout changes.
            if (m_EditMethod != null && m_EditMethod.Mode == EditMode.EDIT_CONDITIONS_EDITMODE)
            {
                ChangeToActiveGradientType(initialRampDescription, RampTypes.Undefined);
            }
            else if(m_EditMethod != null && m_EditMethod.Modified)
            {
                ChangeToActiveGradientType(initialRampDescription, RampTypes.Undefined);
            }
            else
            {
                this.ChangeUiLayoutDependingOnActiveRampType(initialRampDescription);
            }

            // Removed only after the new layout is set; null steps and steps already marked
            // removed are skipped.
            allStepsToRemove.ForEach(
                propertyStep =>
                {
                    if (propertyStep != null && !propertyStep.Removed)
                    {
                        propertyStep.Remove();
                    }
                });

            if (m_PageIsDisplayed)
            {
                AttachToEvents();
            }


        }

        /// <summary>
        /// Preselects the first combo entry whose nominal-value property path ends with
        /// propertyName and whose ramp type equals rampType. The value is parsed in the current
        /// culture; a null or unparseable value changes nothing. Example: "12.5" under an English
        /// culture is stored as 12.5 and written back as "12.5".
        /// </summary>
        public void SetCurrentRampDescription(RampTypes rampType, string propertyName, string nominalValue)
        {
            double doubleVal;
            if (nominalValue != null &&
                double.TryParse(nominalValue, NumberStyles.Float, CultureInfo.CurrentCulture, out doubleVal))
            {
                foreach (GradientDescriptionDataBindingObject rampDescriptionBindingObject in m_SelectedGradientComboBox.Items)
                {
                    var rampDescription = rampDescriptionBindingObject.RampDescription;
                    // Suffix match, so a name such as Temp also matches a path ending in OvenTemp.
                    if (rampDescription.NominalValueProperty.Path.EndsWith(propertyName) &&
                        rampType == rampDescriptionBindingObject.RampType)
                    {
                        m_InitialRampBindingObject = rampDescriptionBindingObject;
                        m_InitialNominalValue = doubleVal;

                        // Raises OnSelectedValueChanged only while the page handlers are attached.
                        m_SelectedGradientComboBox.SelectedItem = rampDescriptionBindingObject;
                        this.SetSelectedComboBoxItem(rampDescription);
                        this.m_TextBoxNominalValue.Text = doubleVal.ToString(CultureInfo.CurrentCulture);
                        return;
                    }
                }
            }
        }

        #endregion

        #region Protected

        /// <summary>
        /// Disposing the container also releases the three error providers created with it.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Private

        #region Events

        /// <summary>
        /// On each page entry shows any pending warning once, picks the description to display, and
        /// attaches the UI handlers. In new-method mode the business logic's description is
        /// selected and its message shown as a warning. In other modes an entry preset by
        /// SetCurrentRampDescription takes precedence and is applied to the method through
        /// ChangeToActiveGradientType.
        /// </summary>
        private void PageEnterEvent(object sender, PageEnterArgs e)
        {
            if (!string.IsNullOrEmpty(m_WarningMessage))
            {
                MessageBox.Show(m_WarningMessage, Resources.MessageBoxCaptionWarning, MessageBoxButtons.OK,
                    MessageBoxIcon.Exclamation);

                m_WarningMessage = string.Empty;     
            }

            // In new-method mode this makes the query below pass true even on the first entry.
            if (m_IsFirstTime && m_EditMethod.Mode == EditMode.NEW_METHODSETUP_EDITMODE)
            {
                m_IsFirstTime = false;
            }

            // Warnings from an earlier entry are dropped before the new selection can set one.
            m_WarningProvider.Clear();

            string warningMessage;
            var rampDescriptionToUse = m_BusinessLogic.GetInitialRampDescription(!m_IsFirstTime, out warningMessage);
            if (m_EditMethod.Mode == EditMode.NEW_METHODSETUP_EDITMODE)
            {
                SetSelectedComboBoxItem(rampDescriptionToUse);

                if (!string.IsNullOrEmpty(warningMessage))
                {
                    m_WarningProvider.SetError(m_SelectedGradientComboBox, warningMessage);
                }
            }
            else
            {
                if (m_InitialRampBindingObject != null)
                {
                    rampDescriptionToUse = m_InitialRampBindingObject.RampDescription;
                    // Writes the preset entry's type into the shared description before selecting
                    // it, so the selection search finds that entry.
                    rampDescriptionToUse.ActiveRampType = m_InitialRampBindingObject.RampType;
                }

                SetSelectedComboBoxItem(rampDescriptionToUse);

                ChangeToActiveGradientType(rampDescriptionToUse, RampTypes.Undefined);
            }

            // Runs after both branches, so outside new-method mode the layout is set a second time
            // here.
            this.ChangeUiLayoutDependingOnActiveRampType(rampDescriptionToUse);

            // Attached only after the selection is settled, so the programmatic selection above
            // raises none of the combo handlers.
            AttachToEvents();

            // Formats in the current culture; the preset value is restored on every later entry,
            // not just the first.
            if ((m_EditMethod.Mode == EditMode.EDIT_CONDITIONS_EDITMODE) && m_InitialNominalValue.HasValue)
            {
                m_TextBoxNominalValue.Text = m_InitialNominalValue.ToString();
                m_BusinessLogic.ValidateConstantGradientValue(m_TextBoxNominalValue.Text);
            }

            m_IsFirstTime = false;

            m_PageIsDisplayed = true;
        }

        /// <summary>
        /// After the list closes with nothing selected, or with an entry whose type has the
        /// Undefined flag, the combo shows the grey italic undefined text.
        /// </summary>
        private void OnGradientComboBoxDropDownClosed(object sender, EventArgs e)
        {
            if (m_SelectedGradientComboBox.SelectedItem != null)
            {
                GradientDescriptionDataBindingObject rampDescriptionBindingObject = m_SelectedGradientComboBox.SelectedItem as GradientDescriptionDataBindingObject;
                if (rampDescriptionBindingObject != null && rampDescriptionBindingObject.RampType.IsFlagInEnumSet(RampTypes.Undefined))
                {
                    ApplyUndefinedStyle();
                }
            }
            else
            {
                ApplyUndefinedStyle();
            }
        }

        private void OnGradientComboBoxDropDown(object sender, EventArgs e)
        {
            // Restores normal colours while the list is open but keeps the editable style set by
            // ApplyUndefinedStyle.
            ResetUndefinedStyle(false);
        }

        /// <summary>
        /// Null selections are ignored. The previous ActiveRampType is captured before overwriting,
        /// so the business logic learns which type is being left.
        /// </summary>
        private void OnSelectedValueChanged(object sender, EventArgs e)
        {
            if (m_SelectedGradientComboBox.SelectedItem == null) return;

            GradientDescriptionDataBindingObject descriptionBindingObject = m_SelectedGradientComboBox.SelectedItem as GradientDescriptionDataBindingObject;
            if (descriptionBindingObject != null)
            {
                GcRampDescription rampDescription = descriptionBindingObject.RampDescription;
                var previousActiveRampType = rampDescription.ActiveRampType;

                rampDescription.ActiveRampType = descriptionBindingObject.RampType;

                ChangeToActiveGradientType(rampDescription, previousActiveRampType);
            }

        }

        private void OnButtonInsertClick(object sender, EventArgs e)
        {
            m_RampGridControl.InsertRow();
        }

        private void OnButtonDeleteClick(object sender, EventArgs e)
        {
            m_RampGridControl.DeleteRows();
        }

        /// <summary>
        /// Cancels the focus change while a mode error is pending.
        /// </summary>
        private void GcRampComponentValidating(object sender, CancelEventArgs e)
        {
            if (!string.IsNullOrEmpty(m_SelectedModeErrorMessage))
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Each check reports on its own, so one pass can add several failures, for example a mode
        /// error and an empty nominal value.
        /// </summary>
        private void PageValidationEvent(object sender, PageValidationArgs e)
        {
            if (!String.IsNullOrEmpty(m_SelectedModeErrorMessage))
            {
                e.Fail(m_SelectedModeErrorMessage);
            }

            if (CheckNominalValueEmpty())
            {
                e.Fail(Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents.Properties.GcResources.EmptyValueNotAllowed, m_TextBoxNominalValue);
            }

            string errorMsg;
            if (!IsNominalValueValid(out errorMsg))
            {
                e.Fail(errorMsg, m_TextBoxNominalValue);
            }

        }

        /// <summary>
        /// Pushes the text to the method only when it counts as valid, which includes every
        /// programmatic change made under m_InternalTrigger.
        /// </summary>
        private void OnNominalValueTextChanged(object sender, EventArgs e)
        {
            if (IsNominalValueValid())
            {
                m_BusinessLogic.UpdateConstantNominalValue(m_TextBoxNominalValue.Text);
            }
        }

        /// <summary>
        /// Pairs with AttachToEvents in PageEnterEvent, so handlers are never attached twice across
        /// visits.
        /// </summary>
        private void PageLeaveEvent(object sender, PageLeaveArgs e)
        {
            DetachFromEvents();

            m_PageIsDisplayed = false;
        }


        /// <summary>
        /// Any text change on the editable combo marks the mode as invalid, blocking validation
        /// until FireSelectedModeChange clears the message. ResetUndefinedStyle unsubscribes this
        /// handler, so it fires only until the next layout change or drop-down.
        /// </summary>
        private void OnSelectedGradientComboBoxTextChanged(object sender, EventArgs e)
        {
            if (m_SelectedGradientComboBox != null)
            {
                m_SelectedModeErrorProvider.SetError(m_SelectedGradientComboBox, m_SelectedModeErrorMessage);
                m_SelectedModeErrorMessage = GcResources.Err_UseValidModeFromComboBox;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Reports valid when nothing is selected, a programmatic change is running, or the textbox
        /// is hidden. Otherwise it checks for an empty value in edit-conditions mode, then the
        /// business logic's parse result, updating the textbox error provider. A null parse result
        /// counts as valid.
        /// </summary>
        private bool IsNominalValueValid()
        {
            if (m_SelectedGradientComboBox.SelectedItem == null || m_InternalTrigger || !m_TextBoxNominalValue.Visible)
            {
                return true;
            }
            if (CheckNominalValueEmpty())
            {
                return false;
            }
            ParseResult parsedResult = m_BusinessLogic.ValidateConstantGradientValue(m_TextBoxNominalValue.Text);
            if (parsedResult != null) 
            {
                if (parsedResult.Failed)
                {
                    m_ErrProvider.SetError(m_TextBoxNominalValue, parsedResult.ErrorMessage);
                    return false;
                }
                if (parsedResult.Success)
                {
                    m_ErrProvider.Clear();
                }
            }
            return true;
        }

        /// <summary>
        /// Same as the parameterless overload but without the empty check, which
        /// PageValidationEvent makes itself; it returns the parse error text to the caller.
        /// </summary>
        private bool IsNominalValueValid(out string errorMsg)
        {
            errorMsg = string.Empty;
            if (m_SelectedGradientComboBox.SelectedItem == null || m_InternalTrigger || !m_TextBoxNominalValue.Visible)
            {
                return true;
            }
            ParseResult parsedResult = m_BusinessLogic.ValidateConstantGradientValue(m_TextBoxNominalValue.Text);
            if (parsedResult != null)
            {
                if (parsedResult.Failed)
                {
                    m_ErrProvider.SetError(m_TextBoxNominalValue, parsedResult.ErrorMessage);
                    errorMsg = parsedResult.ErrorMessage;
                    return false;
                }
                if (parsedResult.Success)
                {
                    m_ErrProvider.Clear();
                }
            }
            return true;
        }

        /// <summary>
        /// Order matters: the business logic is initialized before its allowed options are read,
        /// and the plot is created before the combo is filled and the plot control attached. In
        /// edit-conditions mode the initial description is applied to the method at once. Always
        /// returns true.
        /// </summary>
        private bool DoInitialize(IEnumerable<GcRampDescription> gcGradientDescriptions)
        {
            m_BusinessLogic.Initialize(gcGradientDescriptions);

            m_SupportGradientDescriptions = m_BusinessLogic.GetAllowedOptions();

            UpdateButtons(this, EventArgs.Empty);

            // Buttons stay hidden until a Ramped layout shows them.
            this.buInsert.Visible = this.buDelete.Visible = false;

            // A fresh plot on each call replaces the previous one in the plot control below.
            m_GradientPlot = m_EditMethod.MethodVisualization.CreateGradientPlot(true);
            m_GradientPlot.AutoAutoScaleYAxis = true;

            // With no allowed descriptions the combo stays empty and m_DataSource keeps its
            // earlier value.
            if (m_SupportGradientDescriptions != null && m_SupportGradientDescriptions.Count > 0)
            {
                FillComboBox();
            }

            this.m_GradientPlotcontrol.CreatePlot(m_GradientPlot);

            if (m_EditMethod.Mode == EditMode.EDIT_CONDITIONS_EDITMODE)
            {
                // Cleared first so a failed match in SetSelectedComboBoxItem falls back to the
                // Undefined entry instead of a stale one.
                m_SelectedGradientComboBox.SelectedItem = null;
                string warningMessage;
                var rampDescriptionToSet = m_BusinessLogic.GetInitialRampDescription(false, out warningMessage);
                SetSelectedComboBoxItem(rampDescriptionToSet);
                ChangeToActiveGradientType(rampDescriptionToSet, RampTypes.Undefined);
            }

            return true;
        }

        /// <summary>
        /// Each call adds every handler once more, so it must stay paired with DetachFromEvents.
        /// </summary>
        private void AttachToEvents()
        {
            m_RampGridControl.CanDeleteRowsChanged += UpdateButtons;
            m_RampGridControl.CanInsertRowChanged += UpdateButtons;

            Validating += GcRampComponentValidating;

            m_SelectedGradientComboBox.TextChanged += OnSelectedGradientComboBoxTextChanged;
            m_SelectedGradientComboBox.SelectedValueChanged += OnSelectedValueChanged;

            m_SelectedGradientComboBox.DropDown += OnGradientComboBoxDropDown;
            m_SelectedGradientComboBox.DropDownClosed += OnGradientComboBoxDropDownClosed;

            m_TextBoxNominalValue.TextChanged += OnNominalValueTextChanged;

        }

        private void DetachFromEvents()
        {
            m_RampGridControl.CanDeleteRowsChanged -= UpdateButtons;
            m_RampGridControl.CanInsertRowChanged -= UpdateButtons;

            Validating -= GcRampComponentValidating;

            m_SelectedGradientComboBox.TextChanged -= OnSelectedGradientComboBoxTextChanged;
            m_SelectedGradientComboBox.SelectedValueChanged -= OnSelectedValueChanged;

            m_SelectedGradientComboBox.DropDown -= OnGradientComboBoxDropDown;
            m_SelectedGradientComboBox.DropDownClosed -= OnGradientComboBoxDropDownClosed;

            m_TextBoxNominalValue.TextChanged -= OnNominalValueTextChanged;
        }

        /// <summary>
        /// A null description does nothing. ApplyChanges runs only for user-driven changes, while
        /// the layout is updated in both cases.
        /// </summary>
        private void ChangeToActiveGradientType(GcRampDescription rampDescription, RampTypes previousActiveRamp)
        {
            if (rampDescription != null)
            {
                if (!m_InternalTrigger)
                {
                    m_WarningProvider.Clear();
                    m_BusinessLogic.ApplyChanges(previousActiveRamp, rampDescription);
                }
                ChangeUiLayoutDependingOnActiveRampType(rampDescription);
            }
        }

        /// <summary>
        /// Resets the undefined styling and locks the combo to list mode, then chooses a layout
        /// from the method-defined type rather than the active one. For example, a description the
        /// method defines as Ramped shows the grid even while ActiveRampType is Constant. Unlisted
        /// types get the plot only, and an active type carrying the Undefined flag greys the combo
        /// afterwards.
        /// </summary>
        private void ChangeUiLayoutDependingOnActiveRampType(GcRampDescription rampDescription)
        {

            ResetUndefinedStyle(true);
            if (rampDescription == null)
            {
                return;
            }

            switch (rampDescription.RampTypeDefinedByMethod)
            {
                case RampTypes.Disabled:
                    this.ChangeToStateDisabled(rampDescription);
                    break;
                case RampTypes.Constant:
                case RampTypes.KeepPropertyConstantWhileTrackingOven:
                    this.ChangeToConstantGradientState(rampDescription);
                    break;
                case RampTypes.Ramped:
                    this.ChangeToRampState(rampDescription);
                    break;
                case RampTypes.TemperatureFollowOven:
                    this.ChangeToStateTemperatureTrackOven(rampDescription);
                    break;
                case RampTypes.UseCurrentSettings:
                    this.ChangeToUseCurrentSettingsState(rampDescription);
                    break;
                default:
                    AddGradientToPlotControl(rampDescription);
                    DeactivateGridControl();
                    DeactivateConstantPropertyControls();
                    break;
            }
            if (rampDescription.ActiveRampType.IsFlagInEnumSet(RampTypes.Undefined))
            {
                ApplyUndefinedStyle();
            }
        }

        /// <summary>
        /// Mirrors the grid's current abilities; subscribed to both grid capability events while
        /// the page is shown.
        /// </summary>
        private void UpdateButtons(object sender, EventArgs e)
        {
            buDelete.Enabled = m_RampGridControl.CanDeleteRows;
            buInsert.Enabled = m_RampGridControl.CanInsertRow;
        }

        private void ChangeToStateDisabled(GcRampDescription rampDescription)
        {
            this.DeactivateGridControl();
            this.DeactivateConstantPropertyControls();
            this.AddGradientToPlotControl(rampDescription);
            this.FireSelectedModeChange(rampDescription);
        }

        private void ChangeToStateTemperatureTrackOven(GcRampDescription rampDescription)
        {
            this.DeactivateGridControl();
            this.AddGradientToPlotControl(rampDescription);
            this.DeactivateConstantPropertyControls();
            this.FireSelectedModeChange(rampDescription);
        }

        /// <summary>
        /// The textbox is cleared before it becomes visible, then filled from the business logic;
        /// once visible, IsNominalValueValid performs real checks.
        /// </summary>
        private void ChangeToConstantGradientState(GcRampDescription rampDescription)
        {
            this.DeactivateGridControl();

            m_TextBoxNominalValue.Text = string.Empty;
            this.laAt.Visible = this.laRangeGradient.Visible = this.m_TextBoxNominalValue.Visible = this.m_TextBoxNominalValue.Enabled = true;
            m_TextBoxNominalValue.Text = m_BusinessLogic.GetConstantGradientNominalValueAsString(rampDescription);
            m_BusinessLogic.ValidateConstantGradientValue(m_TextBoxNominalValue.Text);

            // Binds the range label to the description's nominal-value property.
            new PropertyRangeTextController(m_EditorComponent, laRangeGradient, rampDescription.NominalValueProperty);

            this.AddGradientToPlotControl(rampDescription);

            this.FireSelectedModeChange(rampDescription);
        }

        /// <summary>
        /// The grid is initialized and plotted only when the description carries a symbol with ramp
        /// attributes, but the mode change is raised either way.
        /// </summary>
        private void ChangeToRampState(GcRampDescription rampDescription)
        {
            this.buInsert.Visible = this.buDelete.Visible = true;
            this.DeactivateConstantPropertyControls();

            m_RampGridControl.Visible = true;
            m_RampGridControl.Enabled = true;

            if (rampDescription != null)
            {
                if (rampDescription.SymbolWithRampAttributes != null)
                {
                    m_RampGridControl.Initialize(m_EditorComponent, rampDescription.NominalValueProperty,
                                                rampDescription.SymbolWithRampAttributes);

                    this.AddGradientToPlotControl(rampDescription);
                }

                this.FireSelectedModeChange(rampDescription);
            }
        }

        private void ChangeToUseCurrentSettingsState(GcRampDescription rampDescription)
        {
            DeactivateGridControl();
            DeactivateConstantPropertyControls();
            AddGradientToPlotControl(rampDescription);
            FireSelectedModeChange(rampDescription);
        }

        private void FillComboBox()
        {
            // Unbinding first makes the combo drop its old items before the new list is bound;
            // entries display their DisplayName.
            this.m_SelectedGradientComboBox.DataSource = null;
            this.m_DataSource = this.CreateDataBindingObjects();
            this.m_SelectedGradientComboBox.DataSource = this.m_DataSource;
            this.m_SelectedGradientComboBox.DisplayMember = "DisplayName";
        }


        /// <summary>
        /// Removes every curve first, so the plot shows at most one curve, the nominal-value
        /// property in blue with auto scaling.
        /// </summary>
        private void AddGradientToPlotControl(GcRampDescription rampDescription)
        {
            if (m_GradientPlot == null)
            {
                return;
            }
            m_GradientPlot.RemoveAllCurves();

            if (rampDescription != null && rampDescription.NominalValueProperty != null)
            {
                m_GradientPlot.AddCurve(rampDescription.NominalValueProperty, rampDescription.GradientPlotDisplayName,
                                        TrackYAxis.AutoAutoScale, Color.Blue);
            }
        }

        private void DeactivateGridControl()
        {
            this.buInsert.Visible = this.buDelete.Visible = false;

            m_RampGridControl.Visible = false;
            m_RampGridControl.Enabled = false;
        }

        /// <summary>
        /// Adds one entry per supported flag per description, but only the first description
        /// offering Disabled or UseCurrentSettings gets that entry, and edit-conditions mode gets
        /// no UseCurrentSettings entry. Example: A (Disabled, Constant) and B (Disabled, Ramped)
        /// yield Disabled(A), Constant(A), Ramped(B) in that order.
        /// </summary>
        private IList<GradientDescriptionDataBindingObject> CreateDataBindingObjects()
        {
            var descriptionsList = new List<GradientDescriptionDataBindingObject>();
            bool disabledEntryExists = false;

            bool useCurrentSettingsEntryExists = m_EditMethod != null && m_EditMethod.Mode == EditMode.EDIT_CONDITIONS_EDITMODE;
            foreach (var rampDescription in m_SupportGradientDescriptions)
            {
                RampTypes supportedRampTypeFlags = rampDescription.SupportedRampTypes;
                if (!disabledEntryExists && supportedRampTypeFlags.IsFlagInEnumSet(RampTypes.Disabled))
                {
                    descriptionsList.Add(new GradientDescriptionDataBindingObject(rampDescription, RampTypes.Disabled));
                    disabledEntryExists = true;
                }

                if (!useCurrentSettingsEntryExists && supportedRampTypeFlags.IsFlagInEnumSet(RampTypes.UseCurrentSettings))
                {
                    descriptionsList.Add(new GradientDescriptionDataBindingObject(rampDescription, RampTypes.UseCurrentSettings));
                    useCurrentSettingsEntryExists = true;
                }

                if (supportedRampTypeFlags.IsFlagInEnumSet(RampTypes.Constant))
                {
                    descriptionsList.Add(new GradientDescriptionDataBindingObject(rampDescription, RampTypes.Constant));
                }
                if (supportedRampTypeFlags.IsFlagInEnumSet(RampTypes.Ramped))
                {
                    descriptionsList.Add(new GradientDescriptionDataBindingObject(rampDescription, RampTypes.Ramped));
                }

                if (supportedRampTypeFlags.IsFlagInEnumSet(RampTypes.TemperatureFollowOven))
                {
                    descriptionsList.Add(new GradientDescriptionDataBindingObject(rampDescription, RampTypes.TemperatureFollowOven));
                }

                if (supportedRampTypeFlags.IsFlagInEnumSet(RampTypes.KeepPropertyConstantWhileTrackingOven))
                {
                    descriptionsList.Add(new GradientDescriptionDataBindingObject(rampDescription, RampTypes.KeepPropertyConstantWhileTrackingOven));
                }
            }

            return descriptionsList;
        }

        /// <summary>
        /// Hides the nominal-value controls and clears their errors, so hidden text cannot keep an
        /// error icon.
        /// </summary>
        private void DeactivateConstantPropertyControls()
        {
            laRangeGradient.Visible = false;
            m_TextBoxNominalValue.Visible = false;
            m_TextBoxNominalValue.Enabled = false;
            laAt.Visible = false;
            m_ErrProvider.Clear();
        }

        /// <summary>
        /// A description with the Undefined flag only sets the layout, and an unsupported active
        /// type shows the undefined text with a blocking error. Disabled and UseCurrentSettings
        /// match the first entry of that type from any description, since those entries are shared.
        /// Other types need both the same description and the type. Anything still unselected falls
        /// back to the first Undefined entry, which may leave the selection null.
        /// </summary>
        private void SetSelectedComboBoxItem(GcRampDescription rampDescription)
        {
            if (rampDescription != null && rampDescription.ActiveRampType.IsFlagInEnumSet(RampTypes.Undefined))
            {
                ChangeUiLayoutDependingOnActiveRampType(rampDescription);
                return;
            }

            if (rampDescription != null && !rampDescription.SupportedRampTypes.IsFlagInEnumSet(rampDescription.ActiveRampType))
            {
                m_SelectedGradientComboBox.Text = GcResources.Text_Undefined;
                this.m_SelectedModeErrorMessage = GcResources.Err_UnsupportedRampType;
                this.m_SelectedModeErrorProvider.SetError(this.m_SelectedGradientComboBox, this.m_SelectedModeErrorMessage);
                return;
            }

            if (rampDescription != null && m_DataSource != null)
            {
                if (rampDescription.ActiveRampType.IsFlagInEnumSet(RampTypes.Disabled) ||
                    rampDescription.ActiveRampType.IsFlagInEnumSet(RampTypes.UseCurrentSettings))
                {
                    m_SelectedGradientComboBox.SelectedItem =
                        m_DataSource.FirstOrDefault(
                        elem => elem.RampType.IsFlagInEnumSet(rampDescription.ActiveRampType));
                }
                else
                {
                    var selectedRampType = m_DataSource.FirstOrDefault(
                        elem => elem.RampDescription == rampDescription && elem.RampType.IsFlagInEnumSet(rampDescription.ActiveRampType));

                    m_SelectedGradientComboBox.SelectedItem = selectedRampType;
                }
            }
            else if (m_DataSource == null)
            {
                // This single-entry list is stored but not bound to the combo.
                m_DataSource = new List<GradientDescriptionDataBindingObject>
                {
                    new GradientDescriptionDataBindingObject(
                        GcRampDescription.CreateUseCurrentSettingsDescription(),
                        RampTypes.UseCurrentSettings)
                };
            }

            if (m_SelectedGradientComboBox.SelectedItem == null)
            {
                m_SelectedGradientComboBox.SelectedItem =
                    m_DataSource.FirstOrDefault(
                    elem => elem.RampType.IsFlagInEnumSet(RampTypes.Undefined));
            }

        }

        /// <summary>
        /// The old mode error is cleared first so it cannot outlive a successful change; a
        /// listener's error message sets it again.
        /// </summary>
        private void FireSelectedModeChange(GcRampDescription rampDescription)
        {
            ClearSelectedModeErrorMessage();

            if (SelectedModeChanged != null && rampDescription != null)
            {
                GcRampTypeChangedArgs args = new GcRampTypeChangedArgs(rampDescription);

                SelectedModeChanged.Invoke(this, args);

                if (!String.IsNullOrEmpty(args.ErrorMessage))
                {
                    m_SelectedModeErrorProvider.SetError(m_SelectedGradientComboBox, args.ErrorMessage);
                    m_SelectedModeErrorMessage = args.ErrorMessage;
                }
            }
        }

        /// <summary>
        /// Emptiness is an error only in edit-conditions mode and only while the textbox is
        /// enabled.
        /// </summary>
        private bool CheckNominalValueEmpty()
        {
            if (m_EditMethod.Mode == EditMode.EDIT_CONDITIONS_EDITMODE &&
                    m_TextBoxNominalValue.Enabled &&
                    string.IsNullOrEmpty(m_TextBoxNominalValue.Text))
            {
                m_ErrProvider.SetError(m_TextBoxNominalValue, GcResources.EmptyValueNotAllowed);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Switches the combo to editable so it can show the undefined text, which is not one of
        /// its entries; setting Text raises TextChanged on the combo.
        /// </summary>
        private void ApplyUndefinedStyle()
        {
            m_SelectedGradientComboBox.DropDownStyle = ComboBoxStyle.DropDown;
            m_SelectedGradientComboBox.ForeColor = Color.DarkGray;
            m_SelectedGradientComboBox.Font = new Font(m_SelectedGradientComboBox.Font, FontStyle.Italic);
            m_SelectedGradientComboBox.Text = GcRampDescription.GetUndefinedRampTypeDisplayName();
        }

        /// <summary>
        /// Also unsubscribes the combo text handler, so typed text stops raising mode errors until
        /// AttachToEvents adds it back.
        /// </summary>
        private void ResetUndefinedStyle(bool setDropDownStyletToList)
        {
            if (setDropDownStyletToList)
            {
                m_SelectedGradientComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            }
            m_SelectedGradientComboBox.ForeColor = SystemColors.WindowText;
            m_SelectedGradientComboBox.Font = new Font(m_SelectedGradientComboBox.Font, FontStyle.Regular);
            m_SelectedGradientComboBox.TextChanged -= OnSelectedGradientComboBoxTextChanged;
        }

        #endregion

        #region Designer

        /// <summary>
        /// Builds the splitter, with the plot in its first panel and the combo, buttons, grid,
        /// labels and textbox in the second. The three error providers are created with the
        /// components container and never blink.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(GcRampComponent));
            this.m_SplitContainerAdv = new Syncfusion.Windows.Forms.Tools.SplitContainerAdv();
            this.m_GradientPlotcontrol = new PlotControl();
            this.panel1 = new Panel();
            this.buDelete = new Button();
            this.m_SelectedGradientComboBox = new ComboBox();
            this.buInsert = new Button();
            this.m_RampGridControl = new GcRampGridControl();
            this.laRangeGradient = new Label();
            this.laType = new Label();
            this.laAt = new Label();
            this.m_TextBoxNominalValue = new TextBox();
            this.m_ErrProvider = new ErrorProvider(this.components);
            this.m_SelectedModeErrorProvider = new ErrorProvider(this.components);
            this.m_WarningProvider = new ErrorProvider(this.components);
            ((ISupportInitialize)(this.m_SplitContainerAdv)).BeginInit();
            this.m_SplitContainerAdv.Panel1.SuspendLayout();
            this.m_SplitContainerAdv.Panel2.SuspendLayout();
            this.m_SplitContainerAdv.SuspendLayout();
            this.panel1.SuspendLayout();
            ((ISupportInitialize)(this.m_ErrProvider)).BeginInit();
            ((ISupportInitialize)(this.m_SelectedModeErrorProvider)).BeginInit();
            ((ISupportInitialize)(this.m_WarningProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // m_SplitContainerAdv
            // 
            this.m_SplitContainerAdv.BackgroundColor = new Syncfusion.Drawing.BrushInfo(Syncfusion.Drawing.GradientStyle.ForwardDiagonal, Color.FromArgb(232, 235, 240), Color.FromArgb(207, 211, 221));
            resources.ApplyResources(this.m_SplitContainerAdv, "m_SplitContainerAdv");
            this.m_SplitContainerAdv.HotBackgroundColor = new Syncfusion.Drawing.BrushInfo(Syncfusion.Drawing.GradientStyle.ForwardDiagonal, Color.FromArgb(255, 240, 171), Color.FromArgb(255, 223, 103));
            this.m_SplitContainerAdv.HotExpandLine = Color.FromArgb(101, 107, 207);
            this.m_SplitContainerAdv.IgnoreThemeBackground = true;
            this.m_SplitContainerAdv.Name = "m_SplitContainerAdv";
            this.m_SplitContainerAdv.Orientation = Orientation.Vertical;
            // 
            // m_SplitContainerAdv.Panel1
            // 
            this.m_SplitContainerAdv.Panel1.BackgroundColor = new Syncfusion.Drawing.BrushInfo(Syncfusion.Drawing.GradientStyle.BackwardDiagonal, Color.FromArgb(190, 194, 203), Color.FromArgb(223, 227, 231));
            this.m_SplitContainerAdv.Panel1.Controls.Add(this.m_GradientPlotcontrol);
            this.m_SplitContainerAdv.Panel1.IgnoreThemeBackground = true;
            resources.ApplyResources(this.m_SplitContainerAdv.Panel1, "m_SplitContainerAdv.Panel1");
            this.m_SplitContainerAdv.Panel1.MinimumSize = new Size(133, 62);
            this.m_SplitContainerAdv.Panel1MinSize = 50;
            // 
            // m_SplitContainerAdv.Panel2
            // 
            this.m_SplitContainerAdv.Panel2.BackgroundColor = new Syncfusion.Drawing.BrushInfo(Syncfusion.Drawing.GradientStyle.BackwardDiagonal, Color.FromArgb(190, 194, 203), Color.FromArgb(223, 227, 231));
            this.m_SplitContainerAdv.Panel2.Controls.Add(this.panel1);
            this.m_SplitContainerAdv.Panel2.IgnoreThemeBackground = true;
            resources.ApplyResources(this.m_SplitContainerAdv.Panel2, "m_SplitContainerAdv.Panel2");
            this.m_SplitContainerAdv.Panel2.MinimumSize = new Size(300, 240);
            this.m_SplitContainerAdv.Panel2MinSize = 50;
            this.m_SplitContainerAdv.SplitterDistance = 203;
            this.m_SplitContainerAdv.SplitterWidth = 4;
            this.m_SplitContainerAdv.Style = Syncfusion.Windows.Forms.Tools.Enums.Style.Office2007Silver;
            // 
            // m_GradientPlotcontrol
            // 
            resources.ApplyResources(this.m_GradientPlotcontrol, "m_GradientPlotcontrol");
            this.m_GradientPlotcontrol.Name = "m_GradientPlotcontrol";
            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Controls.Add(this.buDelete);
            this.panel1.Controls.Add(this.m_SelectedGradientComboBox);
            this.panel1.Controls.Add(this.buInsert);
            this.panel1.Controls.Add(this.m_RampGridControl);
            this.panel1.Controls.Add(this.laRangeGradient);
            this.panel1.Controls.Add(this.laType);
            this.panel1.Controls.Add(this.laAt);
            this.panel1.Controls.Add(this.m_TextBoxNominalValue);
            this.panel1.Name = "panel1";
            // 
            // buDelete
            // 
            resources.ApplyResources(this.buDelete, "buDelete");
            this.buDelete.Name = "buDelete";
            this.buDelete.UseVisualStyleBackColor = true;
            this.buDelete.Click += new EventHandler(this.OnButtonDeleteClick);
            // 
            // m_SelectedGradientComboBox
            // 
            this.m_SelectedGradientComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.m_SelectedGradientComboBox.FormattingEnabled = true;
            resources.ApplyResources(this.m_SelectedGradientComboBox, "m_SelectedGradientComboBox");
            this.m_SelectedGradientComboBox.Name = "m_SelectedGradientComboBox";
            // 
            // buInsert
            // 
            resources.ApplyResources(this.buInsert, "buInsert");
            this.buInsert.Name = "buInsert";
            this.buInsert.UseVisualStyleBackColor = true;
            this.buInsert.Click += new EventHandler(this.OnButtonInsertClick);
            // 
            // m_RampGridControl
            // 
            resources.ApplyResources(this.m_RampGridControl, "m_RampGridControl");
            this.m_RampGridControl.MinimumSize = new Size(300, 125);
            this.m_RampGridControl.Name = "m_RampGridControl";
            // 
            // laRangeGradient
            // 
            resources.ApplyResources(this.laRangeGradient, "laRangeGradient");
            this.laRangeGradient.Name = "laRangeGradient";
            // 
            // laType
            // 
            resources.ApplyResources(this.laType, "laType");
            this.laType.Name = "laType";
            // 
            // laAt
            // 
            resources.ApplyResources(this.laAt, "laAt");
            this.laAt.Name = "laAt";
            // 
            // m_TextBoxNominalValue
            // 
            resources.ApplyResources(this.m_TextBoxNominalValue, "m_TextBoxNominalValue");
            this.m_TextBoxNominalValue.Name = "m_TextBoxNominalValue";
            // 
            // m_ErrProvider
            // 
            this.m_ErrProvider.BlinkStyle = ErrorBlinkStyle.NeverBlink;
            this.m_ErrProvider.ContainerControl = this;
            // 
            // m_SelectedModeErrorProvider
            // 
            this.m_SelectedModeErrorProvider.BlinkStyle = ErrorBlinkStyle.NeverBlink;
            this.m_SelectedModeErrorProvider.ContainerControl = this;
            // 
            // m_WarningProvider
            // 
            this.m_WarningProvider.BlinkStyle = ErrorBlinkStyle.NeverBlink;
            this.m_WarningProvider.ContainerControl = this;
            // 
            // GcRampComponent
            // 
            this.AutoScaleMode = AutoScaleMode.Inherit;
            this.Controls.Add(this.m_SplitContainerAdv);
            resources.ApplyResources(this, "$this");
            this.Name = "GcRampComponent";
            this.m_SplitContainerAdv.Panel1.ResumeLayout(false);
            this.m_SplitContainerAdv.Panel2.ResumeLayout(false);
            ((ISupportInitialize)(this.m_SplitContainerAdv)).EndInit();
            this.m_SplitContainerAdv.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((ISupportInitialize)(this.m_ErrProvider)).EndInit();
            ((ISupportInitialize)(this.m_SelectedModeErrorProvider)).EndInit();
            ((ISupportInitialize)(this.m_WarningProvider)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        #endregion
    }
}
