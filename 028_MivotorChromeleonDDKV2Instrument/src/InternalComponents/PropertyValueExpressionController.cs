using System;
using System.ComponentModel;
using System.Windows.Forms;
using Mivotor.Chromeleon.DDK.V2.Symbols;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents
{
    /// <summary>
    /// Connects a control and a <c>IPropertyStep</c> and takes care that consistent settings are written to the <c>IPropertyStep</c>.
    /// </summary>
    public class PropertyValueExpressionController : ISupportEditorComponent
    {
        #region #region private fields

        private readonly Control m_Control;
        
        // This is the symbol the controller refers to.
        private readonly ISymbol m_Symbol;
        
        private IEditorComponent m_Component;

        private IStepLink m_StepLink;

        /// <summary>
        /// Created in InitControl. All presenters and both validation paths read their state from
        /// this instance.
        /// </summary>
        private ExpressionValidator m_Validator;

        // flag whether errors will be presented on the GUI
        // if this flag is set form validation should work well and context bubbles will be raised if necessary
        // if this flag is not set erorrs with constrains on page validation will only blink but not close the page
        private bool m_FailOnConstraintError;

        private Symbols.DataBinding.IconErrorPresenter m_IconErrorPresenter;

        private IValueExpression m_StepValueExpression;

        private readonly string m_CommandParameterName;

        /// <summary>
        /// This is resolved only by the command-parameter constructors. It stays null for property
        /// symbols, and command steps are then ignored.
        /// </summary>
        private IParameter m_CommandParameter;
        #endregion

        #region constructors

        // Constructor used for property symbols.
        #region Documentation Wizard V1
        /// <summary>
        /// Creates a new instance.
        /// </summary>
        /// <param name="parentComponent">Must not be <b>null</b>.</param>
        /// <param name="control">The UI control this wraps. Must not be <b>null</b>.</param>
        /// <param name="property">The <c>Symbol</c> this wraps.</param>
        #endregion
        public PropertyValueExpressionController(IEditorComponent parentComponent, Control control, ISymbol property)
        {
            if (parentComponent == null)
                throw new ArgumentNullException("parentComponent");
            if (control == null)
                throw new ArgumentNullException("control");

            m_Control = control;
            m_Symbol = property;

            // CreateStepLink needs m_Component, so the component must exist first. InitControl
            // creates the validator and the presenters that the public properties use.
            CreateComponent(parentComponent, m_Symbol);
            CreateStepLink();
            InitControl();
        }

        #region Documentation Wizard V1
        /// <summary>
        /// Creates a new instance.
        /// </summary>
        /// <param name="parentComponent">Must not be <b>null</b>.</param>
        /// <param name="control">The UI control this wraps. Must not be <b>null</b>.</param>
        /// <param name="symbolPath">Path to the <c>Symbol</c> being wrapped. Must not be <b>NULL</b>.</param>
        #endregion
        public PropertyValueExpressionController(IEditorComponent parentComponent, Control control, string symbolPath)
        {
            if (parentComponent == null)
                throw new ArgumentNullException("parentComponent");
            if (control == null)
                throw new ArgumentNullException("control");
            if (symbolPath == null)
                throw new ArgumentNullException("symbolPath");

            m_Control = control;

            // The path is resolved relative to the parent component's symbol.
            m_Symbol = parentComponent.Symbol.Child(symbolPath);

            CreateComponent(parentComponent, m_Symbol);
            CreateStepLink();
            InitControl();
        }

        // Constructor used for command parameter symbols.
        #region Documentation Wizard V1
        /// <summary>
        /// Creates a new instance.
        /// </summary>
        /// <param name="parentComponent">Must not be <b>null</b>.</param>
        /// <param name="control">The UI control this wraps. Must not be <b>null</b>.</param>
        /// <param name="commandSymbol">The command this is a controller for.</param>
        /// <param name="commandParameterName">The name of the command parameter.</param>
        #endregion
        public PropertyValueExpressionController(IEditorComponent parentComponent, Control control, ISymbol commandSymbol, string commandParameterName)
            : this(parentComponent, control, commandSymbol)
        {
            if (commandParameterName == null)
                throw new ArgumentNullException("commandParameterName");

            // The base constructor has already created the component and the step link by now. The
            // check throws if the symbol is not a command or has no parameter with this name. A
            // null symbol is not checked.
            m_CommandParameterName = commandParameterName;
            CheckCommandParameterName();
        }

        #region Documentation Wizard V1
        /// <summary>
        /// Creates a new instance.
        /// </summary>
        /// <param name="parentComponent">Must not be <b>null</b>.</param>
        /// <param name="control">The UI control this wraps. Must not be <b>null</b>.</param>
        /// <param name="commandSymbolPath">The <c>Symbol</c> or a parent <c>Symbol</c> of the <c>Symbol</c> being wrapped.</param>v
        /// <param name="commandParameterName">The name of the command parameter.</param>
        #endregion
        public PropertyValueExpressionController(IEditorComponent parentComponent, Control control, string commandSymbolPath, string commandParameterName)
            : this(parentComponent, control, commandSymbolPath)
        {
            if (commandParameterName == null)
                throw new ArgumentNullException("commandParameterName");

            m_CommandParameterName = commandParameterName;
            CheckCommandParameterName();
        }


        #endregion
   
        #region properties
        public bool ShowErrorProvider
        {
            // These properties pass through to the icon presenter created in InitControl, so they
            // can be used right after construction.
            get { return m_IconErrorPresenter.ShowErrorProvider; }
            set { m_IconErrorPresenter.ShowErrorProvider = value; }
        }

        public bool ShowHelpBubble
        {
            get { return m_IconErrorPresenter.ShowHelpBubble; }
            set { m_IconErrorPresenter.ShowHelpBubble = value; }
        }

        public string HelpText
        {
            get { return m_IconErrorPresenter.HelpText; }
            set { m_IconErrorPresenter.HelpText = value; }
        }

        #region Documentation Wizard V1
        /// <summary>
        /// Gets the control passed in the constructor.
        /// </summary>
        #endregion
        public Control Control
        {
            get { return m_Control; }
        }

        #region Documentation Wizard V1
        /// <summary>
        /// Set whether errors will be presented on the GUI.<br></br>
        /// If this flag is set, form validation should work well and context bubbles will be raised if necessary.<br></br>
        /// If this flag is not set, errors with constrains on page validation will only blink but not close the page.
        /// </summary>
        #endregion
        public bool FailOnConstraintError
        {
            get { return m_FailOnConstraintError; }
            set { m_FailOnConstraintError = value; }
        }

        /// <summary>
        /// Gets whether steplink and control are initialized.
        /// </summary>
        public bool IsPropertyStepConnected
        {
            get { return m_StepLink != null && m_StepLink.ConnectedStep != null; }
        }
        #endregion

        #region public events
        /// <summary>
        /// Notifies listeners when the property step is connected. This will happen when the page the controller is used on 
        /// is shown for the first time and when returning to the page during a wizard.
        /// 
        /// Check IsPropertyStepConnected for the current state.
        /// </summary>
        public event EventHandler<EventArgs> PropertyStepConnected;

        /// <summary>
        /// Notifies listeners when the property step is disconnected. This is notified when the page the controller is used
        /// leaves the page.
        /// 
        /// Check IsPropertyStepConnected for the current state.
        /// </summary>
        public event EventHandler<EventArgs> PropertyStepDisconnecting;
        #endregion

        #region private helpers

        #region private initialization

        /// <summary>
        /// Creates the IEditorComponent.
        /// </summary>
        /// <param name="parentComponent"></param>
        /// <param name="symbol"></param>
        private void CreateComponent(IEditorComponent parentComponent, ISymbol symbol)
        {
            // Create the edit component.
            m_Component = parentComponent.CreateComponent(symbol);
            parentComponent.Children.Add(m_Component);

            // PageEnter fills the control from the step, PageValidation can block leaving the
            // page, and SessionLeave drops the expression.
            m_Component.PageEnterEvent += ComponentPageEnterEvent;
            m_Component.PageValidationEvent += ComponentPageValidationEvent;
            m_Component.DeviceViewSessionLeaveEvent += ComponentSessionLeaveEvent;
        }

        /// <summary>
        /// Creates a new instance of the step link.
        /// </summary>
        private void CreateStepLink()
        {
            // With no symbol, no step link is made. The control is then never filled from a step,
            // and validation always uses the result built from null.
            if (m_Symbol != null && m_Component != null)
            {
                m_StepLink = m_Component.EditMethod.CreateStepLink(m_Symbol, m_Component, SeparationMethodStage.InitDataSourceV1);

                if (m_StepLink != null)
                {
                    m_StepLink.StepConnected += StepLinkStepConnected;
                    m_StepLink.StepDisconnecting += StepLinkStepDisconnecting;
                }
            }
        }

        /// <summary>
        /// Initializes the UI colors.
        /// </summary>
        private void InitControl()
        {
            // Every text change is validated again, so the presenters update while the user types.
            m_Control.TextChanged += Control_TextChanged;
            
            m_Validator = new ExpressionValidator();

            CreateErrorProvider();
            CreateHelpProvider();
        }

        private void CreateErrorProvider()
        {
            // The back colour presenter is only constructed and is not kept in a field.
            new Symbols.DataBinding.BackColorErrorPresenter(m_Control, m_Validator);
        }

        private void CreateHelpProvider()
        {
            m_IconErrorPresenter = new Symbols.DataBinding.IconErrorPresenter(m_Control, m_Validator);
            if (m_Symbol != null)
                m_IconErrorPresenter.HelpText = m_Symbol.HelpText;
        }
        #endregion

        #region private checks
        
        /// <summary>
        /// This method checks whether the given symbol has a parameter with the given name.
        /// </summary>
        private void CheckCommandParameterName()
        {
            // Check for invalid command parameter name.
            if (m_Symbol != null)
            {
                // The command-parameter constructors require the symbol to be a command.
                var command = m_Symbol as ICommand;

                if (command == null)
                {
                    throw new ArgumentException(string.Format("The passed in symbol with name {0} does not refer to a command.", m_Symbol.Name));
                }

                m_CommandParameter = command.FindParameter(m_CommandParameterName);

                if (m_CommandParameter == null)
                {
                    throw new ArgumentException(string.Format("The passed in command parameter name {0} does not refer to a command parameter.", m_CommandParameterName));
                }
            }
        }
        #endregion

        #region private helpers

        /// <summary>
        /// Gets whether the input of the control is valid.
        /// </summary>
        private bool IsInputValid
        {
            get
            {
                // This has side effects. Reading ValidationResult updates the validator and may
                // write the parsed text to the step.
                return ValidationResult.Success;
            }
        }

        /// <summary>
        /// Validates the control's text and updates the validator with the result.
        /// </summary>
        private ExpressionValidationResult ValidationResult
        {
            get
            {
                // A disabled or hidden control is handled like having no expression. The result
                // built from null is pushed to the validator and returned.
                if (!m_Control.Enabled || !m_Control.Visible)
                {
                    m_Validator.Update(new ExpressionValidationResult(null));
                    return new ExpressionValidationResult(null);
                }

                if (m_StepValueExpression != null)
                {
                    // Parse runs only after Validate has succeeded, so text that fails parsing or
                    // constraints never reaches the step's expression.
                    var parseResult = m_StepValueExpression.Validate(m_Control.Text, ExpressionParseOptions.ValidateConstraints);
                    m_Validator.Update(parseResult);
                    if (parseResult.Success)
                    {
                        m_StepValueExpression.Parse(m_Control.Text, ExpressionParseOptions.ValidateConstraints);
                    }
                    return parseResult;
                }
                return new ExpressionValidationResult(null);
            }
        }

        private void OnControlValidating(CancelEventArgs e)
        {
            // Every shown caller passes null, so only the side effect of IsInputValid takes effect
            // here.
            if (!IsInputValid && e != null)
            {
                e.Cancel = true;
            }
        }
        #endregion

        #region private properties
        /// <summary>
        /// <see cref="EditorComponent"/>
        /// </summary>
        public IEditorComponent EditorComponent
        {
            get
            {
                return m_Component;
            }
        }
        #endregion
        #endregion

        #region private events
        /// <summary>
        /// Revalidates the input when the text changes.
        /// </summary>
        private void Control_TextChanged(object sender, EventArgs e)
        {
            OnControlValidating(null);
        }

        private void ComponentPageEnterEvent(object sender, PageEnterArgs e)
        {
            OnPageEnter();
        }

        private void ComponentPageValidationEvent(object sender, PageValidationArgs e)
        {
            ExpressionValidationResult result = ValidationResult;

            // With the flag off, the error is still shown by the presenters, but the page is not
            // failed.
            if (m_FailOnConstraintError && !result.Success)
            {
                e.Fail(result.ErrorMessage, m_Control);
            }
        }

        private void ComponentSessionLeaveEvent(object sender, SessionEventArgs e)
        {
            // Listeners are told before the expression is dropped. IsPropertyStepConnected is not
            // changed by this event.
            if (PropertyStepDisconnecting != null)
            {
                PropertyStepDisconnecting(this, EventArgs.Empty);
            }
            m_StepValueExpression = null;
        }


        private void StepLinkStepDisconnecting(object sender, EventArgs e)
        {
            // Without an expression, ValidationResult returns the result built from null instead
            // of checking the old step.
            m_StepValueExpression = null;
        }

        private void StepLinkStepConnected(object sender, EventArgs e)
        {
            // The expression and the text are set before listeners are notified, so their handlers
            // see the connected state.
            InitStepValueExpression();

            if (PropertyStepConnected != null)
            {
                PropertyStepConnected(this, EventArgs.Empty);
            }
        }

        private void OnPageEnter()
        {
            InitStepValueExpression();

            if (m_StepValueExpression != null && m_Control != null)
            {
                // This replaces the BindingValue text set in InitStepValueExpression with the
                // formatted value and its unit.
                m_Control.Text = m_StepValueExpression.Format(ExpressionFormatOptions.IncludeUnit);
            }

            OnControlValidating(null);
        }

        private void InitStepValueExpression()
        {
            if (m_StepLink != null && m_StepLink.ConnectedStep != null)
            {
                #region non-command steps
                IPropertyStep propertyStep = m_StepLink.ConnectedStep as IPropertyStep;
                if (propertyStep != null)
                {
                    m_StepValueExpression = propertyStep.ValueExpression;
                    if (propertyStep.SymbolValue != null)
                    {
                        // If SymbolValue is null, the control keeps its current text, while the
                        // expression is still taken from the step.
                        m_Control.Text = propertyStep.SymbolValue.BindingValue;
                    }
                    return;
                }
                #endregion
                #region command steps
                else
                {
                    ICommandStep commandStep = m_StepLink.ConnectedStep as ICommandStep;

                    if (commandStep != null && m_CommandParameter != null)
                    {
                        // A command step is used only when a parameter was given. Otherwise
                        // m_StepValueExpression stays unchanged.
                        ICommandStepParameter parameterStep = commandStep.Parameters[m_CommandParameter];
                        if (parameterStep != null)
                        {
                            m_StepValueExpression = parameterStep.ValueExpression;
                            m_Control.Text = parameterStep.BindingValue;
                        }
                    } 
                }
                #endregion
            }
        }
        #endregion
    }
}
