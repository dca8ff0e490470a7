using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Mivotor.Chromeleon.DDK.V2.Symbols.DataBinding {

    /// <summary>
    /// The outcome of checking a value: a severity (None when valid) and its message.
    /// </summary>
    public interface IValueValidator {
        ConstraintErrorSeverity Severity { get; }
        string Message { get; }
        event EventHandler<EventArgs> MessageChanged;
        event EventHandler<EventArgs> SeverityChanged;
    }

    /// <summary>
    /// Validates a symbol value: its parse state first, then its constraint error, then an optional
    /// custom filter on the value's text.
    /// </summary>
    public class SymbolValueValidator : IValueValidator {
        private ISymbolValue m_SymbolValue;
        private Func<string, bool> m_CustomFilter;
        private string m_CustomFilterMessage;
        private ConstraintErrorSeverity m_Severity;
        private string m_Message = string.Empty;

        public event EventHandler<EventArgs> MessageChanged;
        public event EventHandler<EventArgs> SeverityChanged;

        public ISymbolValue SymbolValue {
            get { return m_SymbolValue; }
            set {
                if (m_SymbolValue != null) {
                    m_SymbolValue.OnValidation -= OnValueValidation;
                    m_SymbolValue.PropertyChanged -= OnValuePropertyChanged;
                    m_SymbolValue.ConstraintError.ErrorChanged -= OnValueErrorChanged;
                }
                m_SymbolValue = value;
                if (m_SymbolValue != null) {
                    m_SymbolValue.OnValidation += OnValueValidation;
                    m_SymbolValue.PropertyChanged += OnValuePropertyChanged;
                    m_SymbolValue.ConstraintError.ErrorChanged += OnValueErrorChanged;
                }
                Update();
            }
        }

        public ConstraintErrorSeverity Severity { get { return m_Severity; } }

        public string Message { get { return m_Message; } }

        /// <summary>Values for which the filter returns false are errors with the given message.</summary>
        public void SetCustomFilter(Func<string, bool> filter, string errorMessage) {
            m_CustomFilter = filter ?? throw new ArgumentNullException("filter");
            m_CustomFilterMessage = errorMessage;
            Update();
        }

        public void RemoveCustomFilter() {
            m_CustomFilter = null;
            m_CustomFilterMessage = null;
            Update();
        }

        private void OnValueValidation(object sender, ValidationEventArgs e) { Update(); }
        private void OnValuePropertyChanged(object sender, PropertyChangedEventArgs e) { Update(); }
        private void OnValueErrorChanged(object sender, EventArgs e) { Update(); }

        private void Update() {
            string message = string.Empty;
            var severity = ConstraintErrorSeverity.None;
            if (m_SymbolValue != null) {
                if (m_SymbolValue.ValidationState.Failed) {
                    message = m_SymbolValue.ValidationState.ErrorMessage;
                    severity = ConstraintErrorSeverity.Error;
                }
                else if (m_SymbolValue.ConstraintError.HasError) {
                    message = m_SymbolValue.ConstraintError.ErrorMessage;
                    severity = m_SymbolValue.ConstraintError.Severity;
                }
                else if (m_CustomFilter != null && !m_CustomFilter(m_SymbolValue.BindingValue)) {
                    message = m_CustomFilterMessage;
                    severity = ConstraintErrorSeverity.Error;
                }
            }
            if (message != m_Message) {
                m_Message = message ?? string.Empty;
                MessageChanged?.Invoke(this, EventArgs.Empty);
            }
            if (severity != m_Severity) {
                m_Severity = severity;
                SeverityChanged?.Invoke(this, EventArgs.Empty);
            }
        }
    }

    /// <summary>
    /// Shows a validator's message as an error icon beside a control, and otherwise the help text
    /// as an info bubble.
    /// </summary>
    public class IconErrorPresenter : IDisposable {
        private readonly Control m_Control;
        private readonly IValueValidator m_Validator;
        private ErrorProvider m_ErrorProvider;
        private ErrorProvider m_HelpProvider;
        private string m_HelpText = string.Empty;

        public IconErrorPresenter(Control control, IValueValidator validator) {
            m_Control = control ?? throw new ArgumentNullException("control");
            m_Validator = validator;
            m_ErrorProvider = CreateProvider(InstrumentMethodEditor.InternalComponents.Properties.Resources.ErrorProvider);
            m_HelpProvider = CreateProvider(InstrumentMethodEditor.InternalComponents.Properties.Resources.InfoBubble);
            if (m_Validator != null) {
                m_Validator.MessageChanged += OnValidatorChanged;
                m_Validator.SeverityChanged += OnValidatorChanged;
            }
            m_Control.EnabledChanged += OnValidatorChanged;
            Update();
        }

        public string HelpText {
            get { return m_HelpText; }
            set { m_HelpText = value ?? string.Empty; Update(); }
        }

        public bool ShowErrorProvider {
            get { return m_ErrorProvider != null; }
            set {
                if (value == ShowErrorProvider) return;
                if (value) m_ErrorProvider = CreateProvider(InstrumentMethodEditor.InternalComponents.Properties.Resources.ErrorProvider);
                else { m_ErrorProvider.Dispose(); m_ErrorProvider = null; }
                Update();
            }
        }

        public bool ShowHelpBubble {
            get { return m_HelpProvider != null; }
            set {
                if (value == ShowHelpBubble) return;
                if (value) m_HelpProvider = CreateProvider(InstrumentMethodEditor.InternalComponents.Properties.Resources.InfoBubble);
                else { m_HelpProvider.Dispose(); m_HelpProvider = null; }
                Update();
            }
        }

        private static ErrorProvider CreateProvider(Icon icon) {
            return new ErrorProvider { Icon = icon, BlinkStyle = ErrorBlinkStyle.NeverBlink };
        }

        private void OnValidatorChanged(object sender, EventArgs e) { Update(); }

        private void Update() {
            bool error = m_Control.Enabled && m_Validator != null && m_Validator.Severity != ConstraintErrorSeverity.None;
            if (m_ErrorProvider != null) m_ErrorProvider.SetError(m_Control, error ? m_Validator.Message : string.Empty);
            if (m_HelpProvider != null) m_HelpProvider.SetError(m_Control, error ? string.Empty : m_HelpText);
        }

        public void Dispose() {
            if (m_Validator != null) {
                m_Validator.MessageChanged -= OnValidatorChanged;
                m_Validator.SeverityChanged -= OnValidatorChanged;
            }
            m_Control.EnabledChanged -= OnValidatorChanged;
            if (m_ErrorProvider != null) m_ErrorProvider.Dispose();
            if (m_HelpProvider != null) m_HelpProvider.Dispose();
        }
    }

    /// <summary>
    /// Colours a control's background by the validator's severity (error, warning, none).
    /// </summary>
    public class BackColorErrorPresenter : IDisposable {
        private readonly Control m_Control;
        private readonly IValueValidator m_Validator;
        private readonly Color m_NormalColor;

        public BackColorErrorPresenter(Control control, IValueValidator validator) {
            m_Control = control ?? throw new ArgumentNullException("control");
            m_Validator = validator ?? throw new ArgumentNullException("validator");
            m_NormalColor = control.BackColor;
            m_Validator.SeverityChanged += OnSeverityChanged;
            Update();
        }

        private void OnSeverityChanged(object sender, EventArgs e) { Update(); }

        private void Update() {
            switch (m_Validator.Severity) {
                case ConstraintErrorSeverity.Error: m_Control.BackColor = Color.MistyRose; break;
                case ConstraintErrorSeverity.Warning: m_Control.BackColor = Color.LightYellow; break;
                default: m_Control.BackColor = m_NormalColor; break;
            }
        }

        public void Dispose() {
            m_Validator.SeverityChanged -= OnSeverityChanged;
        }
    }

    /// <summary>How much a value's text tells: the value only, or with unit and range.</summary>
    public enum UserInformationType {
        ReducedInformation,
        FullInformation,
    }

    /// <summary>
    /// Binds a control's Text to a symbol value's BindingValue (written when the control validates).
    /// </summary>
    public class SymbolValueTextBinding : Binding {
        public SymbolValueTextBinding(ISymbolValue symbolValue, UserInformationType informationType)
            : base("Text", symbolValue, "BindingValue", true, DataSourceUpdateMode.OnValidation) {
            InformationType = informationType;
            // The text follows the value's changes (Mono's Binding does not listen to PropertyChanged).
            symbolValue.PropertyChanged += (s, e) => { if (e.PropertyName == "BindingValue" && Control != null && Control.BindingContext != null) ReadValue(); };
        }

        public UserInformationType InformationType { get; private set; }
    }
}
