using System;
using Mivotor.Chromeleon.DDK.V2.Symbols;
using Mivotor.Chromeleon.DDK.V2.Symbols.DataBinding;

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents
{
    /// <summary>
    /// A validation class for string expressions in use with <see cref="IValueExpression"/>.
    /// Use this in conjunction with UI handling classes.
    /// </summary>
    internal class ExpressionValidator : IValueValidator, IDisposable
    {
        private ConstraintErrorSeverity m_Severity;
        private string m_Message;

        private bool m_Disposed;

        /// <summary>
        /// Creates a new instance.
        /// </summary>
        public ExpressionValidator()
            : base()
        {
            // The initial state comes from the result built from null, the same result the
            // controller uses when there is nothing to check.
            Update(new ExpressionValidationResult(null));
        }

        /// <summary>
        /// Returns whether the given input constrains are satisfied.
        /// </summary>
        public ConstraintErrorSeverity Severity
        {
            get
            {
                return m_Severity;
            }

            protected set
            {
                // Events fire only on a real change, so setting the same severity again is silent.
                if (m_Severity != value)
                {
                    m_Severity = value;
                    RaiseSeverityChanged();
                }
            }
        }

        /// <summary>
        /// Returns a message associated with the current validation result.
        /// If the returned <see cref="Severity"/> is <c>NONE</c> the message will be empty.
        /// </summary>
        public string Message
        {
            get
            {
                return m_Message;
            }

            protected set
            {
                // Null becomes empty, so Message is never null and null does not count as a change
                // from empty.
                if (value == null)
                {
                    value = string.Empty;
                }

                if (m_Message != value)
                {
                    m_Message = value;
                    RaiseMessageChanged();
                }
            }
        }

        /// <summary>
        /// Triggered each time the message managed by this class was changed.
        /// </summary>
        public event EventHandler<EventArgs> MessageChanged;
        public event EventHandler<EventArgs> SeverityChanged;

        /// <summary>
        /// This method updates the internal state of the validator based on the given parse results.
        /// </summary>
        /// <param name="parseResult"></param>
        public void Update(ExpressionValidationResult parseResult)
        {
            if (!parseResult.Success)
            {
                // Message is set before Severity, so SeverityChanged listeners already read the
                // new message.
                Message = parseResult.ErrorMessage;
                Severity = ConstraintErrorSeverity.Error;
                return;
            }

            Message = string.Empty;
            Severity = ConstraintErrorSeverity.None;
        }

        private void RaiseMessageChanged()
        {
            if (MessageChanged != null)
            {
                MessageChanged(this, EventArgs.Empty);
            }
        }

        private void RaiseSeverityChanged()
        {
            if (SeverityChanged != null)
            {
                SeverityChanged(this, EventArgs.Empty);
            }
        }

        public void Dispose()
        {
            lock (this)
            {
                // Dispose only sets the flag. It releases nothing and does not detach event
                // listeners.
                if (!m_Disposed)
                {
                    m_Disposed = true;
                }
            }
        }
    }
}
