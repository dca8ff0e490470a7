/*
 * Exposes a constraint error from the common data-types layer through the V2 DDK interface. It
 * holds the underlying object and forwards every property read and every SetError or ResetError
 * call to it. Its ErrorChanged event is re-raised with this wrapper as the sender. The constructor
 * subscribes to that event and Dispose removes the subscription.
 */
using System;
using Mivotor.Chromeleon.Common.Symbols.Interfaces;

namespace Mivotor.Chromeleon.DDK.V2.Symbols.Client.Implementation
{
    /// <summary>
    /// Implements the V2 DDK IConstraintError interface.
    /// </summary>
    public class ConstraintError : IConstraintError
    {
        private Common.DataTypes.IConstraintError m_CoConstraintError;

        public ConstraintError(Common.DataTypes.IConstraintError coConstraintError)
        {
            this.m_CoConstraintError = coConstraintError;
            // Listeners of this wrapper learn of changes only through this subscription, because
            // SetError and ResetError raise nothing on their own.
            this.m_CoConstraintError.ErrorChanged += new EventHandler(m_CoConstraintError_ErrorChanged);
        }

        private void m_CoConstraintError_ErrorChanged(object sender, EventArgs e)
        {
            // With no subscribers the event is dropped. The sender is replaced by this wrapper,
            // but the event arguments pass through unchanged.
            if (this.ErrorChanged != null)
                this.ErrorChanged(this, e);
        }

        #region IConstraintError Members

        public event EventHandler ErrorChanged;

        public string ErrorMessage
        {
            get { return this.m_CoConstraintError.ErrorMessage; }
        }

        public bool HasError
        {
            get { return this.m_CoConstraintError.HasError; }
        }

        /// <summary>
		/// Resets the error that was set.
		/// </summary>
        public void ResetError()
        {
            this.m_CoConstraintError.ResetError();
        }

        /// <summary>
		/// Sets the error with the specified error message and severity.
		/// </summary>
        /// <param name="errorMessage">error message</param>
        /// <param name="severity">error severity</param>
        public void SetError(string errorMessage, ConstraintErrorSeverity severity)
        {
            this.m_CoConstraintError.SetError(errorMessage, severity);
        }

        public void SetError(string errorMessage)
        {
            this.m_CoConstraintError.SetError(errorMessage);
        }

        public ConstraintErrorSeverity Severity
        {
            get { return this.m_CoConstraintError.Severity; }
        }

        #endregion

        #region IDisposable Members

        private bool m_Disposed = false;

        public void Dispose()
        {
            lock (this)
            {
                // The flag makes a second Dispose a no-op. Removing a freshly created delegate
                // works because delegates for the same method and instance compare equal.
                if (!this.m_Disposed)
                {
                    //unsubscribe the events
                    this.m_CoConstraintError.ErrorChanged -= new EventHandler(m_CoConstraintError_ErrorChanged);

                    this.m_Disposed = true;
                    GC.SuppressFinalize(this);
                }
            }
        }

        #endregion
    }
}
