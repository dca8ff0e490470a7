using System;
using System.Windows.Forms;
using Mivotor.Chromeleon.DDK.V2.Symbols;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using Mivotor.Chromeleon.DDK.V2.Symbols.DataBinding;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Extensions;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents.Properties;

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents
{
    /// <summary>
    /// Binds a text box and a range label to the method run time. The text box edits a value of
    /// System.Retention. That value is checked against the minimum run time and is written to the
    /// run-time editor only on validation.
    /// </summary>
    public class MethodRuntimeController
    {
        private INumericProperty m_RetentionTime;
        private INumericSymbolValue m_TimeValue;
        private TextBox m_TextBoxRuntime;
        private System.Windows.Forms.Label m_LabelRange;
        private IEditorComponent m_Component;
        private IMethodRuntimeEditor m_MethodRuntime;
        private IEditMethod m_EditMethod;
        private MethodTime m_InitialRuntime;
        private bool m_InitializingRuntime;

        public MethodRuntimeController(IEditorComponent parentComponent, TextBox textBoxRuntime, Label labelRange)
        {
            if (parentComponent == null)
                throw new ArgumentNullException("parentComponent");
            if (textBoxRuntime == null)
                throw new ArgumentNullException("textBoxRuntime");
            if (labelRange == null)
                throw new ArgumentNullException("labelRange");

            this.m_TextBoxRuntime = textBoxRuntime;
            this.m_LabelRange = labelRange;

            // A child component of its own receives the page, validation and session events below.
            this.m_Component = parentComponent.CreateComponent(parentComponent.EditMethod.SymbolTable, "MethodRuntimeController");
            parentComponent.Children.Add(this.m_Component);

            m_EditMethod = this.m_Component.EditMethod;
            // Assumes the edit method implements IEditMethodExtensions. Otherwise this line throws
            // a NullReferenceException.
            m_MethodRuntime = (m_EditMethod as IEditMethodExtensions).RuntimeEditor;
            // Existing time steps may be removed when the run time shrinks only in Edit mode.
            this.m_MethodRuntime.AllowRemoveExistingTimeSteps = this.m_EditMethod.Mode == EditMode.Edit;
            // Delete extra time steps when runtime is reduced
            this.m_MethodRuntime.MinimumRunTimeChanged += this.OnMinimumRunTimeChanged;

            this.m_RetentionTime = this.m_EditMethod.SymbolTable.Child("System.Retention") as INumericProperty;
            // The text box edits this value rather than the property itself. The method run time
            // changes only through the validation handlers.
            this.m_TimeValue = this.m_RetentionTime.CreateSymbolValue(false) as INumericSymbolValue;
            this.m_TimeValue.OnValidation += TimeValue_OnValidation;

            m_TextBoxRuntime.DataBindings.Add(new SymbolValueTextBinding(m_TimeValue, UserInformationType.ReducedInformation));
            var validator = new SymbolValueValidator();
            validator.SymbolValue = m_TimeValue;

            var error_presenter = new IconErrorPresenter(m_TextBoxRuntime, validator);
            error_presenter.HelpText = InstrumentMethodEditor.InternalComponents.Properties.Resources.RuntimeControllerHelpText;

            // Initialize limits prior to Active Page event
            this.m_Component.PageEnterEvent += this.Component_PageEnterEvent;

            this.m_Component.PageValidationEvent += this.m_Component_PageValidationEvent;

            // Apply initial run time when editing a new method
            this.m_Component.DeviceViewSessionEnterEvent += this.Component_SessionEnterEvent;

            this.m_TextBoxRuntime.Validating += this.TextBoxRuntime_Validating;
        }

        void m_Component_PageValidationEvent(object sender, PageValidationArgs e)
        {
            // A constraint error is reported before a parse failure. Only a valid, non-null value
            // is committed to CurrentRunTime.
            if (m_TimeValue.ConstraintError.HasError)
                e.Fail(m_TimeValue.ConstraintError.ErrorMessage, m_TextBoxRuntime);
            else if (m_TimeValue.ValidationState.Failed)
                e.Fail(m_TimeValue.ValidationState.ErrorMessage, m_TextBoxRuntime);
            else if(m_TimeValue.Value.HasValue)
                m_MethodRuntime.CurrentRunTime = MethodTime.FromMinutes(m_TimeValue.Value.Value);
        }

        private void Component_SessionEnterEvent(object sender, SessionEventArgs e)
        {
            // The initial run time applies only in Edit mode. It is skipped when InitialRuntime
            // was never set to a valid time.
            if (this.m_Component.EditMethod.Mode != EditMode.Edit)
                return;

            // we may need to adjust the run time of the newly created empty method
            if (this.m_InitialRuntime.Valid)
                m_MethodRuntime.CurrentRunTime = this.m_InitialRuntime;
        }

        void TextBoxRuntime_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Validate already has been called, but we have to be sure to, because there still could have been changes since the last validation call (focus lost event)
            if (m_TimeValue.ValidationState.Failed)
                throw new PageValidationException(m_TimeValue.ValidationState.ErrorMessage);
                
            if (m_TimeValue.ConstraintError.HasError)
                throw new PageValidationException(m_TimeValue.ConstraintError.ErrorMessage);

            if (m_TimeValue.Value.HasValue)
            {
                // Apply run time last - this will delete temporarily unused time steps
                this.m_MethodRuntime.CurrentRunTime = MethodTime.FromMinutes(m_TimeValue.Value.Value);
                UpdateRangeLabel();
            }
        }

        /// <summary>
        /// If set, this value is used as the initial run time when the device view
        /// session is opened immediately after creating a new empty method ("edit" mode)
        /// </summary>
        public MethodTime InitialRuntime
        {
            get
            {
                return m_InitialRuntime;
            }
            set
            {
                // Must be set before the session opens, because it is applied only when the
                // session is entered.
                if (this.m_Component.EditMethod.IsDeviceViewSessionOpen)
                    throw new System.InvalidOperationException("Initial run time cannot be set if session is open");

                this.m_InitialRuntime = value;
            }
        }

        private void Component_PageEnterEvent(object sender, PageEnterArgs e)
        {
            try 
            {
                // While set, validation caused by loading the current run time does not mark the
                // method modified. The finally block clears it even if the assignment throws.
                m_InitializingRuntime = true;
                this.m_TimeValue.Value = this.m_MethodRuntime.CurrentRunTime.Minutes;
                UpdateRangeLabel();
            }
            finally
            {
                m_InitializingRuntime = false;
            }
        }

        private void TimeValue_OnValidation(object sender, ValidationEventArgs e)
        {
            this.m_TimeValue.ConstraintError.ResetError();

            // Cheap string parsing failed, nothing to do
            if (e.Result.Failed)
                return;

            if (ValidateCurrentTime())
            {
                // In initial native method edit the validation may not reach the model
                // This step will force the editor to save the new runtime value
                if (!m_InitializingRuntime)
                    this.m_Component.EditMethod.SetModified();
            }
        }


        /// <summary>
        /// Re-checks the displayed value against the new minimum. For example, if the minimum rises
        /// from 5 to 8 min while 6 is shown, the value gets a constraint error and the label
        /// changes.
        /// </summary>
        private void OnMinimumRunTimeChanged(object sender, System.EventArgs e)
        {
            ValidateCurrentTime();
            UpdateRangeLabel();
        }

        private bool ValidateCurrentTime()
        {
            this.m_TimeValue.ConstraintError.ResetError();

            // Validate callback may be called before actual new value has been assigned
            // And on initial creation of MethodRuntimeController host at page switch time
            if (this.m_TimeValue.Value.HasValue)
            {
                // Only the lower bound is checked here. The upper bound in the label comes from
                // the retention data type range.
                if (MethodTime.FromMinutes(this.m_TimeValue.Value.Value) < m_MethodRuntime.MinimumRunTime)
                {
                    string error = string.Format(Resources.MethodRunTimeOutOfRange, GetRuntimeRange());
                    this.m_TimeValue.ConstraintError.SetError(error);
                    return false;
                }
            }

            return true;
        }

        private void UpdateRangeLabel()
        {
            m_LabelRange.Text = GetRuntimeRange();
        }

        /// <summary>
        /// The minimum comes from the run-time editor and the maximum from the retention data type,
        /// both in minutes. A 2.5 min minimum gives a label like "[2.5..&lt;max&gt; min]".
        /// </summary>
        private string GetRuntimeRange()
        {
            double min = m_MethodRuntime.MinimumRunTime.Minutes;
            var type = this.m_RetentionTime.DataType;

            // Take the range from Retention property
            string runtimeRange = string.Format("[{0}..{1} min]", new object[]
            {
                type.ToString(min, NumericFormatInfo.DefaultFormat),
                type.ToString(type.Range.Maximum, NumericFormatInfo.DefaultFormat),
            });

            return runtimeRange;
        }
    }
}
