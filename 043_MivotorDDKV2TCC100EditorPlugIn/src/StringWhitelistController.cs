using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.Symbols;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Mivotor.DDK.V2.TCC100.EditorPlugIn
{
    /// <summary>
    /// Provides a white list for a string symbol value for a <see cref="PropertyStepController"/>
    /// </summary>
    /// <remarks>Use this instead of <see cref="ConstraintWhiteList"/> 
    /// if the whitelist should not be displayed as text within the editor
    /// component and a custom error message is required.</remarks>
    internal class StringWhitelistController
    {
        /// <summary>
        /// <see cref="PropertyStepController"/> that should be supported by the white list
        /// </summary>
        private PropertyStepController StepController
        {
            get;
            set;
        }

        /// <summary>
        /// Symbol to store the whitelist in
        /// </summary>
        private ISymbol Symbol
        {
            get;
            set;
        }

        /// <summary>
        /// Component that is in the tree
        /// </summary>
        private IEditorComponent Component
        {
            get;
            set;
        }

        /// <summary>
        /// Error message that is shown if value is not in whitelist
        /// </summary>
        private String ErrorMessage
        {
            get;
            set;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="StringWhitelistController"/> class.
        /// </summary>
        public StringWhitelistController(IEditorComponent parentComponent, ISymbol symbol, PropertyStepController stepController, String errorMessage)
        {
            if (parentComponent == null)
            {
                throw new System.ArgumentNullException("parentComponent");
            }
            if (symbol == null)
            {
                throw new System.ArgumentNullException("symbol");
            }
            if (stepController == null)
            {
                throw new System.ArgumentNullException("stepController");
            }
            if (errorMessage == null)
            {
                throw new System.ArgumentNullException("errorMessage");
            }

            Symbol = symbol;
            StepController = stepController;
            ErrorMessage = errorMessage;
            Whitelist = new List<String>();
            // All properties are set before the component is created and its events are hooked, so
            // no handler can run with them unset.
            CreateComponent(parentComponent, Symbol);
        }

        /// <summary>
        /// Gets the whitelist
        /// </summary>
        public IList<String> Whitelist
        {
            get;
            private set;
        }

        /// <summary>
        /// Create the component in the parent node
        /// </summary>
        /// <param name="parentComponent"></param>
        /// <param name="symbol"></param>
        private void CreateComponent(IEditorComponent parentComponent, ISymbol symbol)
        {
            Component = parentComponent.CreateComponent(symbol);
            // Page validation stays hooked for the component's lifetime. Value validation is
            // hooked only between page enter and page leave.
            Component.PageValidationEvent += new EventHandler<PageValidationArgs>(Component_PageValidationEvent);
            Component.PageEnterEvent += new EventHandler<PageEnterArgs>(Component_PageEnterEvent);
            Component.PageLeaveEvent += new EventHandler<PageLeaveArgs>(Component_PageLeaveEvent);
            parentComponent.Children.Add(Component);
        }

        /// <summary>
        /// Adds event handler to the value stored in the controller
        /// </summary>
        /// <param name="controller"></param>
        private void RegisterDataValidationEvent(PropertyStepController controller)
        {
            // If no value exists when the page is entered, no value handler is added for that
            // visit.
            if (controller.SymbolValue != null)
            {
                controller.SymbolValue.OnValidation += new EventHandler<ValidationEventArgs>(SymbolValue_OnValidation);
            }
        }

        /// <summary>
        /// Removes the event handler from the value stored in the controller
        /// </summary>
        /// <param name="controller"></param>
        private void UnregisterDataValidationEvent(PropertyStepController controller)
        {
            if (controller.SymbolValue != null)
            {
                // A new delegate still removes the earlier one because delegates compare equal by
                // target and method. Leaving a page that was never entered changes nothing.
                controller.SymbolValue.OnValidation -= new EventHandler<ValidationEventArgs>(SymbolValue_OnValidation);
            }
        }

        /// <summary>
        /// Performs actuall check
        /// </summary>
        /// <returns></returns>
        private String CheckConstraints()
        {
            var value = this.GetSymbolValue(StepController);
            if (value != null)
            {
                // The earlier whitelist error is cleared first, so a value that has become valid
                // loses its message.
                value.ConstraintError.ResetError();
            }
            else
            {
                return null;
            }
            // A value that has already failed its own validation gets no whitelist error on top.
            if (value.ValidationState.Failed)
            {
                return null;
            }

            var text = value.Value;
            // If null is not allowed, a null value goes on to Contains and fails unless null is in
            // the list.
            if (StepController.SymbolValue.AllowNullValue && text == null)
            {
                // if null value is allowed and the value is null, we do not need to generate any error messages.
                return null;
            }

            // If symbol.Value is in Whitelist
            if (!Whitelist.Contains(text))
            {
                value.ConstraintError.SetError(ErrorMessage);
                // Return error message
                return ErrorMessage;
            }
            return null;
        }

        /// <summary>
        /// Gets the value of a controller as a TextSymbolvalue, or null if no Textsymbolvalue is provided
        /// </summary>
        /// <returns></returns>
        private IStringSymbolValue GetSymbolValue(PropertyStepController controller)
        {
            if (controller.SymbolValue == null)
            {
                return null;
            }
            // A value that is not a string value gives null here, so it is never checked.
            return controller.SymbolValue as IStringSymbolValue;
        }

        /// <summary>
        /// Event handler for value change
        /// </summary>
        private void SymbolValue_OnValidation(object sender, ValidationEventArgs e)
        {
            CheckConstraints();
        }

        /// <summary>
        /// Event handler for page enter
        /// </summary>
        private void Component_PageEnterEvent(object sender, PageEnterArgs e)
        {
            RegisterDataValidationEvent(StepController);
        }

        /// <summary>
        /// Event handler for page leave
        /// </summary>
        private void Component_PageLeaveEvent(object sender, PageLeaveArgs e)
        {
            UnregisterDataValidationEvent(StepController);
        }

        /// <summary>
        /// Event handler for validation
        /// </summary>
        private void Component_PageValidationEvent(object sender, PageValidationArgs e)
        {
            // An unknown active state (null) is treated as active. Only a component that is
            // explicitly inactive skips the check.
            if (!StepController.EditorComponent.IsActive.HasValue || StepController.EditorComponent.IsActive.Value)
            {
                String error = this.CheckConstraints();
                if (error != null)
                {
                    e.Fail(error);
                }
            }
        }
    }
}
