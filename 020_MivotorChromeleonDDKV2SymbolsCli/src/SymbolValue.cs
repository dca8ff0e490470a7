/*
 * Wraps an underlying common-layer symbol value behind the V2 DDK interface. FromCoSymbolValue
 * picks the numeric or string subclass from the runtime type of the value. The constructors store
 * the value, wrap its constraint error in a ConstraintError, and subscribe to its PropertyChanged
 * and OnValidation events, which are re-raised with this object as sender. Reads and writes pass
 * straight through to the held value, while Choices builds its list from the value type of the
 * owning symbol. Dispose removes both subscriptions and disposes the wrapped constraint error,
 * once.
 */
using System;
using System.Collections.Generic;
using Mivotor.Chromeleon.Common.Symbols.Interfaces;
using System.ComponentModel;

namespace Mivotor.Chromeleon.DDK.V2.Symbols.Client.Implementation
{
    /// <summary>
    /// This class implements the V2 DDK ISymbolValue interface. It wraps a CDS ISymbolValue.
    /// </summary>
    public class SymbolValue : ISymbolValue
    {
        /// <summary>
        /// Convert a CDS ISymbolValue to a V2 DDK ISymbolValue.
        /// </summary>
        /// <param name="coSymbolValue">CDS ISymbolValue</param>
        /// <returns>ISymbolValue. The actual type is NumericSymbolValue or StringSymbolValue</returns>
        /// <exception cref="ArgumentException">If coSymbolValue is neither of type INumericSymbolValue or IStringSymbolValue.</exception>
        public static ISymbolValue FromCoSymbolValue(Common.Symbols.Interfaces.ISymbolValue coSymbolValue)
        {
            // Numeric is tested first, so an object implementing both interfaces becomes a
            // NumericSymbolValue. A null argument matches neither test and ends in the
            // ArgumentException.
            if (coSymbolValue is Common.Symbols.Interfaces.INumericSymbolValue)
                return new NumericSymbolValue(coSymbolValue as Common.Symbols.Interfaces.INumericSymbolValue);
            if (coSymbolValue is Common.Symbols.Interfaces.IStringSymbolValue)
                return new StringSymbolValue(coSymbolValue as Common.Symbols.Interfaces.IStringSymbolValue);

            throw new ArgumentException("Unknown coSymbolValue type", "coSymbolValue");
        }


        private Common.Symbols.Interfaces.ISymbolValue m_CoSymbolValue;
        /// <summary>
        /// Subclasses cast this to their typed interface to reach the actual value.
        /// </summary>
        internal Common.Symbols.Interfaces.ISymbolValue CoSymbolValue
        {
            get { return this.m_CoSymbolValue; }
        }


        #region Constructor

        /// <summary>
        /// The owning symbol is fixed here and never changes; Choices only yields entries when it
        /// is an IProperty or IParameter.
        /// </summary>
        protected SymbolValue(Common.Symbols.Interfaces.ISymbolValue coSymbolValue, ISymbol symbol)
        {
            this.m_CoSymbolValue = coSymbolValue;
            this.m_Symbol = symbol;

            //map ConstraintError
            m_ConstraintError = new ConstraintError(this.m_CoSymbolValue.ConstraintError);

            //subscribe the events
            ((INotifyPropertyChanged)coSymbolValue).PropertyChanged += new PropertyChangedEventHandler(coSymbolValue_PropertyChanged);
            coSymbolValue.OnValidation += new EventHandler<Mivotor.Chromeleon.Common.DataTypes.ValidationEventArgs>(coSymbolValue_OnValidation);
        }

        /// <summary>
        /// FromCoSymbolValue uses this constructor, so values it creates have a null Symbol and an
        /// always-empty Choices list.
        /// </summary>
        protected SymbolValue(Common.Symbols.Interfaces.ISymbolValue coSymbolValue)
        {
            this.m_CoSymbolValue = coSymbolValue;

            //map ConstraintError
            m_ConstraintError = new ConstraintError(this.m_CoSymbolValue.ConstraintError);

            //subscribe the events
            ((INotifyPropertyChanged)m_CoSymbolValue).PropertyChanged += new PropertyChangedEventHandler(coSymbolValue_PropertyChanged);
            m_CoSymbolValue.OnValidation += new EventHandler<Mivotor.Chromeleon.Common.DataTypes.ValidationEventArgs>(coSymbolValue_OnValidation);
        }

        #endregion

        #region ISourceConstraintContract Events

        private void coSymbolValue_OnValidation(object sender, Mivotor.Chromeleon.Common.DataTypes.ValidationEventArgs e)
        {
            // Only the Result is carried over from the common-layer arguments into the DDK
            // ValidationEventArgs.
            if (this.OnValidation != null)
                this.OnValidation(this, new ValidationEventArgs(e.Result));
        }

        #endregion

        #region INotifyPropertyChanged Events

        private void coSymbolValue_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, e);
        }

        #endregion

        #region ISymbolValue Members
                

        public bool AllowNullValue
        {
            get
            {
                return this.m_CoSymbolValue.AllowNullValue;
            }
            set
            {
                // The setting also shapes Choices, which appends an empty string while nulls are
                // allowed.
                this.m_CoSymbolValue.SetAllowNullValue(value);
            }
        }

        public event EventHandler<ValidationEventArgs> OnValidation;

        public bool ReadOnly
        {
            get { return this.m_CoSymbolValue.ReadOnly; }
        }

        public string BindingValue
        {
            get { return this.m_CoSymbolValue.BindingValue; }
            set { this.m_CoSymbolValue.BindingValue = value; }
        }

        private ISymbol m_Symbol;

        public ISymbol Symbol
        {
            get { return this.m_Symbol; }
        }

        public ParseResult ValidateValue(string value)
        {
            return new ParseResult( this.m_CoSymbolValue.Validate(value));
        }
        
        public ParseResult ValidationState
        {
            get { return new ParseResult(this.m_CoSymbolValue.ValidationState); }
        }

        public IEnumerable<string> Choices
        {
            get
            {
                // A property is checked before a parameter, so for a symbol that is both, the
                // property's value type supplies the list.
                IProperty prop = Symbol as IProperty;
                IParameter param = Symbol as IParameter;
                List<string> choicelist;
                if (prop != null)
                    choicelist = new List<string>(prop.ValueType.UserInterfaceHelper.GetChoiceList(DDK.V2.Symbols.FormatInfo.DefaultFormat));
                else if(param != null)
                    choicelist = new List<string>(param.ValueType.UserInterfaceHelper.GetChoiceList(DDK.V2.Symbols.FormatInfo.DefaultFormat));
                else
                    return new List<string>();

                // For example, choices "On" and "Off" with AllowNullValue true give "On", "Off",
                // "". A new list is built on each read, so callers can change the result without
                // affecting later reads.
                if (this.AllowNullValue)
                    choicelist.Add(string.Empty);

                return choicelist;
            }
        }


        #endregion

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion


        #region ISupportConstraintError Members

        /// <summary>
        /// Implemented explicitly, so the constraint error is reachable only through an
        /// ISupportConstraintError reference.
        /// </summary>
        IConstraintError ISupportConstraintError.ConstraintError
        {
            get { return this.m_ConstraintError; }
        }

        private ConstraintError m_ConstraintError;

        #endregion

        #region IDisposable Members

        private bool m_Disposed = false;

        public void Dispose()
        {
            lock (this)
            {
                // New delegates are passed to remove the handlers; they match because delegates
                // for the same method and instance compare equal.
                if (!this.m_Disposed)
                {
                    //unsubscribe the events
                    ((INotifyPropertyChanged)this.m_CoSymbolValue).PropertyChanged -= new PropertyChangedEventHandler(coSymbolValue_PropertyChanged);
                    this.m_CoSymbolValue.OnValidation -= new EventHandler<Common.DataTypes.ValidationEventArgs>(coSymbolValue_OnValidation);

                    // Disposing the wrapper also detaches it from the ErrorChanged event of the
                    // common-layer constraint error.
                    if (this.m_ConstraintError != null)
                    {
                        this.m_ConstraintError.Dispose();
                    }


                    this.m_Disposed = true;
                    GC.SuppressFinalize(this);
                }
            }
        }

        #endregion
    }
}
