using System;
using System.Windows.Forms;

using Mivotor.Chromeleon.DDK.V2.Symbols.Client;

namespace Mivotor.Chromeleon.DDK.V2.Symbols.DataBinding {


    /// <summary>
    /// This class represents an error provider which is bound to a symbol value and a control.
    /// It is the central place to provide error and help information to the user.
    /// </summary>
    [Obsolete("Don't use this class. Use IconErrorPresenter instead")]
    public class SymbolValueErrorProvider : IDisposable {
        /// <summary>
        /// Two separate ErrorProvider instances are used. The info icon one shows help text and the
        /// error icon one shows errors. SetError and ResetError always blank one of them, so only
        /// one bubble carries text at a time.
        /// </summary>
        private ErrorProvider m_HelpProvider;
        private ErrorProvider m_ErrorProvider;
        private string m_HelpText = string.Empty;
        private ISymbolValue m_SymbolValue;
        private Control m_Control;
        private string m_CustomHelpText;
        private string m_ErrorMessage;

        /// <summary>
        /// Creates a new instance of the symbol value error provider.
        /// </summary>
        /// <param name="control">the control to bind to</param>
        public SymbolValueErrorProvider(Control control) {
            if (control == null) {
                throw new ArgumentNullException("control");
            }

            // The providers must exist before Control is assigned, because the Control setter
            // calls UpdateErrorProvider, which writes to them.
            CreateErrorProvider();
            CreateHelpProvider();
            Control = control;
        }

        /// <summary>
        /// Creates a new instance of the symbol value error provider without a bound control.
        /// </summary>
        public SymbolValueErrorProvider() {
            CreateErrorProvider();
            CreateHelpProvider();
        }
        /// <summary>
        /// Replaces the error provider field. ShowErrorProvider calls this only when the field is
        /// null.
        /// </summary>
        private void CreateErrorProvider() {
            // create a new error provider
            m_ErrorProvider = new ErrorProvider();

            // use a fixed icon
            m_ErrorProvider.Icon = InstrumentMethodEditor.InternalComponents.Properties.Resources.ErrorProvider;

            // never blink
            m_ErrorProvider.BlinkStyle = ErrorBlinkStyle.NeverBlink;
        }

        private void CreateHelpProvider() {
            // create a new help provider
            m_HelpProvider = new ErrorProvider();

            // use a fixed icon
            m_HelpProvider.Icon = InstrumentMethodEditor.InternalComponents.Properties.Resources.InfoBubble;

            // never blink
            m_HelpProvider.BlinkStyle = ErrorBlinkStyle.NeverBlink;
        }

        /// <summary>
        /// Binds a symbol value to this error and help provider.
        /// </summary>
        /// <remarks>
        /// Use this method to bind a symbol value to any error provider. The error
        /// and the help provider only provide information about the bound symbol value; 
        /// they don't themselves validate directly a value being inserted in the 
        /// bound control.
        /// </remarks>
        /// <param name="symbolValue">the symbol value to bind to</param>
        public void BindSymbolValue(ISymbolValue symbolValue) {
            if (symbolValue == null) {
                throw new ArgumentNullException("symbolValue");
            }

            // Rebinding first drops the previous value's event handlers, so the old value can no
            // longer change this control's bubbles.
            if (m_SymbolValue != null) {
                // unbind the symbol value instance, which is already bound to this provider
                UnbindSymbolValue();
            }

            m_SymbolValue = symbolValue;
            // Handlers and help text are set up before the display update, so the first update
            // already shows the new value's help text.
            BindSymbolValue();
            UpdateErrorProvider();
        }

        /// <summary>
        /// Unbinds a symbol value from this error and help provider.
        /// </summary>
        /// <remarks>
        /// Use this method to unbind a symbol value from this error and help provider.
        /// </remarks>
        public void UnbindSymbolValue() {
            if (m_SymbolValue == null) {
                return;
            }

            // unbind symbol value
            m_SymbolValue.OnValidation -= m_symbolValue_OnValidation;
            // The value is nulled only after both handlers are removed. The following update then
            // clears both bubbles, because no value is bound.
            m_SymbolValue.ConstraintError.ErrorChanged -= m_symbolValue_ConstraintErrorChanged;
            m_SymbolValue = null;

            UpdateErrorProvider();
        }

        /// <summary>
        /// Gets or sets the bound control.
        /// </summary>
        public Control Control {
            get { return m_Control; }
            set {
                // The old control is detached from EnabledChanged. When the new value is null,
                // UpdateErrorProvider returns at once and leaves the old control's bubbles as they
                // were.
                if (m_Control != null) {
                    // unregister from current control command handling
                    m_Control.EnabledChanged -= m_control_EnabledChanged;
                }

                m_Control = value;

                if (m_Control != null) {
                    // register to new control command handling
                    m_Control.EnabledChanged += m_control_EnabledChanged;
                }

                // update the help provider state
                UpdateErrorProvider();
            }
        }

        #region IHelpProvider Members

        /// <summary>
        /// Gets or sets the descriptive help text which is shown in the 
        /// help bubble.
        /// </summary>
        /// <remarks>
        /// Using this property you can provide your own descriptive help
        /// text for the bound symbol value, which is displayed in the help
        /// bubble. If you don't set the help text explicitly, the bound symbol value
        /// must be able to provide its own help text info, otherwise the
        /// help bubble will only appear empty. So either use an explicit
        /// help text or provide a help text within the bound symbol value.
        /// </remarks>
        public string HelpText {
            get { return m_HelpText; }
            set {
                // Only null falls back to the symbol's own help text. An empty string counts as
                // custom text and gives an empty help bubble.
                m_CustomHelpText = value;

                // update the help text with custom or default help text
                UpdateHelpText();

                // retrigger help provider
                UpdateErrorProvider();
            }
        }

        /// <summary>
        /// Gets or sets a value which indicates whether the error provider is
        /// enabled or not.
        /// </summary>
        public bool ShowErrorProvider {
            // True as long as a provider instance exists, which is the case right after
            // construction.
            get { return m_ErrorProvider != null; }
            set {
                if (ShowErrorProvider == value) {
                    return;
                }

                if (value) {
                    CreateErrorProvider();

                    // update the help provider state
                    UpdateErrorProvider();
                }
                else {
                    // Clear removes the icon from the control before the provider is disposed.
                    m_ErrorProvider.Clear();
                    m_ErrorProvider.Dispose();
                    m_ErrorProvider = null;
                }
            }
        }

        /// <summary>
        /// Gets or sets a value which indicates whether the help bubble is
        /// enabled or not.
        /// </summary>
        public bool ShowHelpBubble {
            get { return m_HelpProvider != null; }
            set {
                if (ShowHelpBubble == value) {
                    return;
                }

                if (value) {
                    CreateHelpProvider();

                    // update the help provider state
                    UpdateErrorProvider();
                }
                else {
                    m_HelpProvider.Clear();
                    m_HelpProvider.Dispose();
                    m_HelpProvider = null;
                }
            }
        }
        #endregion

        #region Control event handling
        private void m_symbolValue_ConstraintErrorChanged(object sender, EventArgs e) {
            UpdateErrorProvider();
        }

        private void m_symbolValue_OnValidation(object sender, ValidationEventArgs args) {
            UpdateErrorProvider();
        }

        /// <summary>
        /// Blanks both the error and the help bubble, unlike ResetError, which keeps the help text.
        /// </summary>
        private void ClearErrorProvider() {
            m_ErrorMessage = string.Empty;

            if (m_Control != null) {
                if (m_ErrorProvider != null) {
                    m_ErrorProvider.SetError(m_Control, string.Empty);
                }

                if (m_HelpProvider != null) {
                    m_HelpProvider.SetError(m_Control, string.Empty);
                }
            }
        }

        /// <summary>
        /// Updates the error provider.
        /// </summary>
        private void UpdateErrorProvider() {
            // Checks run in priority order: no control, then no value (clear all), then disabled
            // control (help only), then parse error, then constraint error, then help.
            if (m_Control == null) {
                // the control was not initialized yet, so we return
                // as we can't display any error information yet.
                return;
            }

            if (m_SymbolValue == null) {
                // no value found or provider not active, so clear error
                ClearErrorProvider();
                return;
            }

            if (!m_Control.Enabled) {
                // control is not enabled, so we just show the help text
                ResetError();
                return;
            }

            // plausibility error has priority over data constraint errors
            var parseResult = m_SymbolValue.ValidationState;
            if (parseResult.Failed) {
                // check for checkbox error in the undefined state for special message
                if (m_Control is CheckBox && parseResult.Error == ParseError.UndefinedBoolean) {
                    SetError(InstrumentMethodEditor.InternalComponents.Properties.Resources.CheckBoxUndefinedStateNotAllowed);
                }
                else {
                    // show error for plausibility error
                    SetError(parseResult.ErrorMessage);
                }
            }
            else if (m_SymbolValue.ConstraintError.HasError) {
                // show error for constraint error
                SetError(m_SymbolValue.ConstraintError.ErrorMessage);
            }
            else {
                // clear error if there are no errors
                ResetError();
            }
        }

        /// <summary>
        /// This method is called when to error provider must display the help text;
        /// it clears the error message.
        /// </summary>
        private void ResetError() {
            // clear any error message
            if (m_ErrorProvider != null) {
                // Shows the help text in place of any error.
                m_ErrorProvider.SetError(m_Control, string.Empty);
            }

            if (m_HelpProvider != null) {
                m_HelpProvider.SetError(m_Control, m_HelpText);
            }
        }

        /// <summary>
        /// This method is called when to error provider must display the specified error; it 
        /// clears the help text message.
        /// </summary>
        /// <param name="errorMessage">the error message the error provider must display</param>
        private void SetError(string errorMessage) {
            // Shows the error and blanks the help bubble.
            if (m_ErrorProvider != null) {
                m_ErrorProvider.SetError(m_Control, errorMessage);
            }

            // set empty text for help provider
            if (m_HelpProvider != null) {
                m_HelpProvider.SetError(m_Control, string.Empty);
            }
        }

        /// <summary>
        /// Updates the help text.
        /// </summary>
        private void UpdateHelpText() {
            // first update help text
            // always use custom help text if provided
            if (m_CustomHelpText != null) {
                m_HelpText = m_CustomHelpText;
            }
            else if ((m_SymbolValue == null) || (m_SymbolValue.Symbol == null)) {
                // no custom help text provided, symbol or symbol value not initialized yet,
                // so help text is empty
                m_HelpText = string.Empty;
            }
            else {
                // first ask symbol value instance if it provides a help text
                // internally
                m_HelpText = m_SymbolValue.Symbol.HelpText;

                // if no help text is returned so far, ask parent symbol for help
                // text (if its a struct)
                if (string.IsNullOrEmpty(m_HelpText)) {
                    // Fallback text is the parent's help text with its name and a period appended.
                    // For example, "Settings of " and "Pump" give "Settings of Pump.".
                    IStruct parent = m_SymbolValue.Symbol.Parent as IStruct;
                    if (parent != null) {
                        m_HelpText = parent.HelpText;
                        m_HelpText += parent.Name;
                        m_HelpText += ".";
                    }
                }
            }
        }

        /// <summary>
        /// This method is called when the providers should bind to the current needed
        /// symbol and symbol value instances.
        /// </summary>
        private void BindSymbolValue() {
            // register to validation events of this symbol value
            m_SymbolValue.OnValidation += m_symbolValue_OnValidation;
            // These subscriptions are undone both in UnbindSymbolValue and in Dispose, so each
            // pair must be kept in step.
            m_SymbolValue.ConstraintError.ErrorChanged += m_symbolValue_ConstraintErrorChanged;

            UpdateHelpText();
        }

        /// <summary>
        /// This method is called when the enabled state of the bound control has changed
        /// </summary>
        /// <param name="sender">event sender</param>
        /// <param name="e">event data</param>
        private void m_control_EnabledChanged(object sender, EventArgs e) {
            UpdateErrorProvider();
        }
        #endregion

        #region IDispose Members

        /// <summary>
        /// Disposes the symbol value error provider.
        /// </summary>
        public void Dispose() {
            // Unsubscribes directly rather than through UnbindSymbolValue, so no bubble update
            // runs on providers that are about to be disposed.
            if (m_SymbolValue != null) {
                // unbind symbol value
                m_SymbolValue.OnValidation -= m_symbolValue_OnValidation;
                m_SymbolValue.ConstraintError.ErrorChanged -= m_symbolValue_ConstraintErrorChanged;
                m_SymbolValue = null;
            }

            if (m_Control != null) {
                m_Control.EnabledChanged -= m_control_EnabledChanged;
                m_Control = null;
            }

            // dispose error provider
            if (m_ErrorProvider != null) {
                m_ErrorProvider.Dispose();
                m_ErrorProvider = null;
            }

            // dispose help provider
            if (m_HelpProvider != null) {
                m_HelpProvider.Dispose();
                m_HelpProvider = null;
            }
        }
        #endregion
    }
}
