using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Mivotor.Chromeleon.DDK.V2.Symbols;

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents
{
    /// <summary>
    /// Provides UI functionality for using a command step in a wizard user interface.
    /// </summary>
    public class CustomFilterStepController
    {
        #region private fields
        /// <summary>
        /// The edit component,
        /// </summary>
        private IEditorComponent m_Component;

        /// <summary>
        /// The associated user interface control.
        /// </summary>
        private ComboBox m_Control;

        /// <summary>
        /// The binding between the UI control and the PropertyStep's value.
        /// </summary>
        private Binding m_Binding;

        /// <summary>
        /// Validates the symbol value of the property.
        /// </summary>
        private Symbols.DataBinding.SymbolValueValidator m_Validator;

        /// <summary>
        /// A UI element which changes the control's state depending on the result of the validation.
        /// </summary>
        private Symbols.DataBinding.BackColorErrorPresenter m_BkHandler;

        /// <summary>
        /// A UI element displaying a provider icon depending on the result of the validation.
        /// </summary>
        private Symbols.DataBinding.IconErrorPresenter m_ErrorProvider;

        /// <summary>
        /// The controlled <see cref="IStepLink"/>.
        /// </summary>
        private IStepLink m_StepLink;

        /// <summary>
        /// The controlled <see cref="Client.IProperty"/>.
        /// </summary>
        private Symbols.Client.IProperty m_Property;

        /// <summary>
        /// The filter currently used.
        /// </summary>
        private Func<string, bool> m_CustomFilter;

        /// <summary>
        /// The content used instead of the <see cref="SymbolValueType"/>'s.
        /// </summary>
        private List<string> m_CustomDropDownContent;
        #endregion

        #region constructors
        /// <summary>
        /// Creates a new instance.
        /// </summary>
        /// <param name="parentComponent">Must not be <b>null</b>.</param>
        /// <param name="control">The UI control this wraps. Must not be <b>null</b>.</param>
        /// <param name="property">The <see cref="Client.IProperty"/> this wraps.</param>
        public CustomFilterStepController
            (
            IEditorComponent parentComponent,
            ComboBox control,
            Symbols.Client.IProperty property
            )
        {
            if (parentComponent == null)
            {
                throw new ArgumentNullException("parentComponent");
            }

            if (control == null)
            {
                throw new ArgumentNullException("control");
            }

            m_Control = control;
            m_Property = property;

            // The validator is created first because both presenters take it. Both attach to the
            // same control, so the back colour and the icon always show the same validation state.
            m_Validator = new Symbols.DataBinding.SymbolValueValidator();
            m_BkHandler = new Symbols.DataBinding.BackColorErrorPresenter(m_Control, m_Validator);
            m_ErrorProvider = new Symbols.DataBinding.IconErrorPresenter(m_Control, m_Validator);

            // The Validating handler is hooked even when property is null. Without a step link,
            // PropertyStep stays null and the handler never throws.
            AttachControl();

            // Create the EditorComponent infrastructure for the given property.
            if (property != null)
            {
                // The help text and its range come from the property. With a null property the
                // presenter keeps its default text.
                m_ErrorProvider.HelpText = property.GetHelpTextWithRange();

                m_Component = parentComponent.CreateComponent(property);
                m_Component.PageValidationEvent += Component_PageValidationEvent;
                parentComponent.Children.Add(m_Component);

                // The step link is created for the InitDataSourceV1 stage. The binding and the
                // validator's symbol value are set only later, when this link reports a connected
                // step.
                m_StepLink = m_Component.EditMethod.CreateStepLink(property, m_Component, SeparationMethodStage.InitDataSourceV1);
                AttachStepLink();
            }
        }
        #endregion

        #region properties
        /// <summary>
        /// Gets the control passed in the constructor.
        /// </summary>
        public ComboBox Control
        {
            get
            {
                return m_Control;
            }
        }
        #endregion

        #region public methods

        /// <summary>
        /// Sets a custom filter to exclude certain values.
        /// </summary>
        /// <param name="filter">Must not be <b>null</b>.</param>
        /// <param name="errorMessage">A string describing the severity of the error and the name of the erroneous symbol, for example. Must not be <b>NULL</b>.</param>
        public void SetCustomFilter(Func<string, bool> filter, string errorMessage)
        {
            if (filter == null)
            {
                throw new ArgumentNullException("filter");
            }

            if (string.IsNullOrEmpty(errorMessage))
            {
                throw new ArgumentException("Must not be null or empty.", "errorMessage");
            }

            m_CustomFilter = filter;
            // The same filter goes to the validator and to the choice list, so both see the same
            // allowed values. The list is refilled at once.
            m_Validator.SetCustomFilter(filter, errorMessage);
            ApplyDropDownContent();
        }

        /// <summary>
        /// Sets the content used instead of the value type's choice list. Pass <b>null</b> to use the choice list again.
        /// </summary>
        public void SetCustomDropDownContent(IEnumerable<string> content)
        {
            if (content != null)
            {
                // The sequence is copied into a new list. Later changes to the caller's collection
                // have no effect, and the content can be enumerated again on every refill.
                m_CustomDropDownContent = new List<string>(content);
            }
            else
            {
                m_CustomDropDownContent = null;
            }

            ApplyDropDownContent();
        }

        /// <summary>
        /// Removes the current custom filter.
        /// </summary>
        public void RemoveCustomFilter()
        {
            m_CustomFilter = null;
            m_Validator.RemoveCustomFilter();
            ApplyDropDownContent();
        }
        #endregion

        #region event handlers
        /// <summary>
        /// Eventhandler which is being notified as soon as the StepLink is connected.
        /// </summary>
        private void StepLink_StepConnected(object sender, EventArgs e)
        {
            // The items are filled before the binding is added, so they are already in place when
            // the bound value first sets Text.
            ApplyDropDownContent();

            // Connect the UI content with the symbol value of the connected step.
            m_Binding = new Binding("Text", m_StepLink.PropertySymbolValue, "BindingValue", true, DataSourceUpdateMode.OnPropertyChanged);
            m_Control.DataBindings.Add(m_Binding);


            // The validator watches the same symbol value the Text binding writes to.
            m_Validator.SymbolValue = m_StepLink.PropertySymbolValue;
        }

        /// <summary>
        /// Eventhandler which is being notified as soon as the StepLink gets disconnected.
        /// </summary>
        private void StepLink_StepDisconnecting(object sender, EventArgs e)
        {
            // The binding can be null if a disconnect arrives without a connect before it.
            // Removing is then skipped.
            if (m_Control != null && m_Binding != null)
            {
                m_Control.DataBindings.Remove(m_Binding);
            }

            m_Binding = null;
            // Clearing the symbol value stops the validator from checking the step that is being
            // disconnected.
            m_Validator.SymbolValue = null;
        }

        /// <summary>
        /// Eventhandler which is being notified as soon as the UI control wants to validate it's content.
        /// </summary>
        private void Control_Validating(object sender, CancelEventArgs e)
        {
            // Validation only applies while a property step is connected. An error is raised as a
            // PageValidationException; it does not cancel the event.
            if (PropertyStep != null && m_Validator.Severity != ConstraintErrorSeverity.None)
            {
                throw new PageValidationException(m_Validator.Message);
            }
        }

        /// <summary>
        /// Eventhandler which is being notified as soon as the Wizard is about to step out of this page.
        /// </summary>
        private void Component_PageValidationEvent(object sender, PageValidationArgs e)
        {
            // This is the same rule as for control validation, applied when the wizard leaves the
            // page.
            if (PropertyStep != null && m_Validator.Severity != ConstraintErrorSeverity.None)
            {
                throw new PageValidationException(m_Validator.Message);
            }
        }
        #endregion

        #region private helpers
        /// <summary>
        /// Returns the connected <see cref="IPropertyStep"/>
        /// </summary>
        protected IPropertyStep PropertyStep
        {
            get
            {
                if (m_StepLink == null)
                {
                    return null;
                }

                // A connected step that is not an IPropertyStep gives null here. Both validation
                // handlers then do nothing.
                return m_StepLink.ConnectedStep as IPropertyStep;
            }
        }

        /// <summary>
        /// Attaches to the control's events.
        /// </summary>
        private void AttachControl()
        {
            if (m_Control != null)
            {
                m_Control.Validating += new CancelEventHandler(Control_Validating);
            }
        }

        /// <summary>
        /// Detaches from the control's events.
        /// </summary>
        private void DetachControl()
        {
            if (m_Control != null)
            {
                m_Control.Validating -= new CancelEventHandler(Control_Validating);
            }
        }

        /// <summary>
        /// Attaches to the steplink's events.
        /// </summary>
        private void AttachStepLink()
        {
            if (m_StepLink != null)
            {
                m_StepLink.StepConnected += new EventHandler<EventArgs>(StepLink_StepConnected);
                m_StepLink.StepDisconnecting += new EventHandler<EventArgs>(StepLink_StepDisconnecting);
            }
        }

        /// <summary>
        /// Detaches from the steplink's events.
        /// </summary>
        private void DetachStepLink()
        {
            if (m_StepLink != null)
            {
                m_StepLink.StepConnected -= new EventHandler<EventArgs>(StepLink_StepConnected);
                m_StepLink.StepDisconnecting -= new EventHandler<EventArgs>(StepLink_StepDisconnecting);
            }
        }

        /// <summary>
        /// <see cref="Client.IProperty.ValueType"/>s can provide a list of strings
        /// which can also be filled into a combo box by using the <see cref="IUserInterfaceHelper"/>.
        /// 
        /// This methods takes the necessary steps in constructing the list of strings 
        /// and filling this data into the combo box.
        /// </summary>
        private void ApplyDropDownContent()
        {
            // Wrapped to be used as a custom editor, there could be
            // also a Symbol only.
            if (m_Property != null)
            {
                // The content is built lazily and enumerated twice, once to compare and once to
                // fill. The filter therefore runs twice per choice.
                var newContent = GetDropDownContent();

                // Items are replaced only when they differ. Clearing a ComboBox resets its
                // selection, so an unchanged list leaves the current selection alone.
                if (HasDropDownContentChanged(newContent))
                {
                    m_Control.Items.Clear();
                    foreach (var item in newContent)
                    {
                        m_Control.Items.Add(item);
                    }
                }
            }
        }

        /// <summary>
        /// Checks whether the combo box's content is up to date with the new content.
        /// </summary>
        /// <param name="newContent"></param>
        /// <returns>True, if the items must be replaced.</returns>
        private bool HasDropDownContentChanged(IEnumerable<string> newContent)
        {
            // Items are compared in order with current-culture comparison. For example, old [Low,
            // High] against new [Low, High, ""] returns true through the final MoveNext.
            IEnumerator<string> newContentEnumerator = newContent.GetEnumerator();

            // The cast requires every item to be a string. This class only ever adds strings.
            foreach (string oldItem in from string oldItem in m_Control.Items
                                       select oldItem)
            {
                if (!newContentEnumerator.MoveNext())
                {
                    return true;
                }

                if (!oldItem.Equals(newContentEnumerator.Current, System.StringComparison.CurrentCulture))
                {
                    return true;
                }
            }

            // if new content is not exhausted -> there is content to add!
            if (newContentEnumerator.MoveNext())
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Gets an enumerator listing all allowed values.
        /// </summary>
        private IEnumerable<string> GetDropDownContent()
        {
            // Custom content replaces the value type's choice list completely. The custom filter
            // then applies to whichever of the two is used.
            var all = m_CustomDropDownContent ?? m_Property.ValueType.UserInterfaceHelper.GetChoiceList(Symbols.FormatInfo.DefaultFormat);
            var filtered = m_CustomFilter != null ? all.Where(choice => m_CustomFilter(choice)) : all;
            // m_Component is never null here, because this runs only when m_Property is set, and
            // the constructor then creates the component. An empty entry is added only for a
            // DropDownList box when not editing the active method.
            if (IsTypeInComboBox || m_Component.EditMethod.Mode == EditMode.EditActiveMethod)
            {
                return filtered;
            }
            else
            {
                return AddEmptyString(filtered);
            }
        }

        private IEnumerable<string> AddEmptyString(IEnumerable<string> source)
        {
            foreach (var item in source)
            {
                yield return item;
            }
            // The empty entry always comes last. For example, [Low, High] becomes [Low, High, ""].
            yield return string.Empty;
        }

        /// <summary>
        /// Returns whether it is possible to type something into the box.
        /// </summary>
        private bool IsTypeInComboBox
        {
            get
            {
                // DropDown and Simple styles both allow free text, so they get no empty entry.
                return m_Control.DropDownStyle != ComboBoxStyle.DropDownList;
            }
        }
        #endregion
    }
}
