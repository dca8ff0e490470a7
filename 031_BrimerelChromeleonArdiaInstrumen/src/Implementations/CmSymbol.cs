#region Usings

using System;
using System.ComponentModel;
using Mivotor.Chromeleon.Common.Symbols.Interfaces;
using Mivotor.Chromeleon.Common.Symbols.Xml;
using Brimerel.Chromeleon.Ardia.InstrumentAccess.Connector.Interfaces;

#endregion Usings

namespace Brimerel.Chromeleon.Ardia.InstrumentAccess.Connector.Implementations
{
    /// <summary>
    /// Interface for <see cref="CmSymbol"/>, a CM wrapper for the chromeleon  <see cref="ISymbol"/>
    /// </summary>
    internal class CmSymbol : ICmSymbol
    {
        /// <summary>
        /// Only symbols that are IProperty carry values. Any other symbol gives null for Value and
        /// OnlineValue and never raises OnlineValueChanged.
        /// </summary>
        private readonly ISymbol m_Symbol;

        /// <param name="symbol">The symbol that will be wrapped by this class.</param>
        public CmSymbol(ISymbol symbol)
        {
            m_Symbol = symbol ?? throw new ArgumentNullException(nameof(symbol));
        }

        #region ICmSymbol implementations

        /// <summary>
        /// Name of the symbol
        /// </summary>
        public string Name => m_Symbol.Name;

        /// <summary>
        /// Xml path to the symbol
        /// </summary>
        public string Path => m_Symbol.Path;

        /// <summary>
        /// Current cached value of the symbol
        /// </summary>
        public string Value => m_Symbol is IProperty symbol ? symbol.StringValue : null;

        /// <summary>
        /// Current online value of the symbol
        /// </summary>
        public string OnlineValue => (m_Symbol as IProperty)?.OnlineSymbolValue?.BindingValue;

        /// <summary>
        /// Will register for value change events for the symbol.
        /// </summary>
        public event EventHandler<OnlineValueChangedEventArgs> OnlineValueChanged
        {
            // Custom accessors keep the subscription to the online value alive only while at least
            // one handler is attached.
            add => RegisterOnlineValueChanged(value);
            remove => UnregisterOnlineValueChanged(value);
        }

        #endregion ICmSymbol implementations

        #region OnlineValueChanged Registration

        /// <summary>
        /// Holds the handlers registered for the OnlineValueChanged event.
        /// </summary>
        private EventHandler<OnlineValueChangedEventArgs> m_EventHandler;

        /// <summary>
        /// Registers a handler for the OnlineValueChanges event.
        /// </summary>
        /// <param name="handler">The handler.</param>
        protected void RegisterOnlineValueChanged(EventHandler<OnlineValueChangedEventArgs> handler)
        {
            // if there is currently no registration for OnlineValueChanged
            // then let the symbol generate the OnlineValueChanged events and raise
            // the OnlineValueChanged event via OnlineSymbol_PropertyChanged() event handler
            if (m_EventHandler == null && m_Symbol is IProperty isProperty)
            {
                ((INotifyPropertyChanged)isProperty.OnlineSymbolValue).PropertyChanged += OnlineSymbol_PropertyChanged;
            }

            // The handler is added after the first-subscriber check, because that check relies on
            // the field being null before anything is registered. Adding the same handler twice
            // stores it twice.
            m_EventHandler += handler;
        }

        /// <summary>
        /// Unregisters a handler for the OnlineValueChanges event.
        /// </summary>
        /// <param name="handler">The handler.</param>
        protected void UnregisterOnlineValueChanged(EventHandler<OnlineValueChangedEventArgs> handler)
        {
            // The handler is removed first so the check below can tell whether it was the last
            // one. Removing one copy of a handler added twice leaves the other copy registered.
            m_EventHandler -= handler;
            // if there is no registration left
            // then don't generate the OnlineValueChanged events anymore
            if (m_EventHandler == null && m_Symbol is IProperty isProperty)
            {
                ((INotifyPropertyChanged)isProperty.OnlineSymbolValue).PropertyChanged -= OnlineSymbol_PropertyChanged;
            }
        }

        /// <summary>
        /// Handles the <see cref="INotifyPropertyChanged.PropertyChanged"/> event of the online symbol custom property.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="PropertyChangedEventArgs"/> instance containing the event data.</param>
        private void OnlineSymbol_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only changes to "Value" are forwarded. The name is compared exactly, and changes to
            // other properties are ignored.
            if (e.PropertyName == "Value")
            {
                // The event carries OnlineValue as read at raise time, and the sender is this
                // wrapper rather than the client object.
                m_EventHandler?.Invoke(this, new OnlineValueChangedEventArgs(this, OnlineValue));
            }
        }

        #endregion OnlineValueChanged Registration
    }
}
