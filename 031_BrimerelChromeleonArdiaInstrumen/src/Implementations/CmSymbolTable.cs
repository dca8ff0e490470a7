#region Usings

using Mivotor.Chromeleon.Common.DataTypes;
using Mivotor.Chromeleon.Instruments.Client;
using log4net;
using System;
using System.ComponentModel;
using Mivotor.Common;
using Brimerel.Chromeleon.Ardia.InstrumentAccess.Connector.Interfaces;
using Brimerel.Chromeleon.Ardia.InstrumentAccess.Connector.Common;
using Mivotor.Chromeleon.Common.Symbols.Xml;

#endregion Usings

namespace Brimerel.Chromeleon.Ardia.InstrumentAccess.Connector.Implementations
{
    /// <summary>
    /// Interface for <see cref="CmSymbolTable"/>, a CM wrapper for the Chromeleon <see cref="ISymbolTable"/>
    /// </summary>
    internal class CmSymbolTable : ICmSymbolTable, INotifyPropertyChanged
    {
        #region fields

        private static readonly ILog m_Log = LogManager.GetLogger(LoggerConstants.Name);
        /// <summary>
        /// The symbol table is read from the instrument on every call rather than cached, so each
        /// method checks it for null again.
        /// </summary>
        private readonly IInstrument m_Instrument;

        #endregion fields

        #region constructor

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="instrument">The instrument on which the symboltable will be available.</param>
        public CmSymbolTable(IInstrument instrument)
        {
            // The missing instrument is logged before throwing so the failure appears in the
            // connector log.
            if (instrument == null)
            {
                m_Log.Error("No instance of IInstrument was provided to the CmSymbolTable constructor.");
                throw new ArgumentNullException(nameof(instrument));
            }

            m_Instrument = instrument;
        }

        #endregion constructor

        #region Interface member implementations

        /// <summary>
        /// Retrieves the online value of a symbol by symbol's symbolpath.
        /// </summary>
        /// <param name="symbolPath">The path (XMLPath) of the symbol, e.g "//Device[@Type='Variable.Detector']/Symbol[@Name='Wavelength']".</param>
        /// <param name="targetUnit">The target unit for the out value. Set to null or empty for obtaining the symbol'default unit</param>
        /// <param name="symbolValue">The online value of the symbol.</param>
        /// <returns>True if the symbol's online value could retrieved; false in any other case.</returns>
        public bool TryGetOnlineSymbolValue(string symbolPath, string targetUnit, out string symbolValue)
        {
            // Setting the out value first means every false return leaves it null.
            symbolValue = null;
            if (m_Instrument.SymbolTable is null)
            {
                m_Log.Error($"SymbolTable for instrument {m_Instrument?.Name} is null");
                return false;
            }
            if (m_Instrument.SymbolTable.TryGetOnlineSymbolValue(symbolPath, ResolvePathOptions.None, out var value))
            {
                // The conversion always returns true, so once the lookup succeeds this method
                // returns true.
                return ConvertSymbolValueToString(targetUnit, value, out symbolValue);
            }

            return false;
        }

        /// <summary>
        /// Converts the symbol value.
        /// </summary>
        /// <param name="targetUnit">The target unit for the converted value.</param>
        /// <param name="value">The value.</param>
        /// <param name="symbolValue">The symbol value.</param>
        /// <returns></returns>
        internal static bool ConvertSymbolValueToString(string targetUnit, IValue value, out string symbolValue)
        {
            // Only a numeric value that has a value and a numeric Chromeleon type is formatted
            // through that type. Everything else falls through to plain invariant-culture
            // formatting. This method always returns true.
            if (value is INumericValue numericValue)
            {
                if (numericValue.Value.HasValue && numericValue.ChromeleonType is ITypeNumeric typeNumeric)
                {
                    if (!string.IsNullOrWhiteSpace(typeNumeric.DefaultUnit))
                    {
                        // The default unit is looked up first as a localized name, then as a
                        // non-localized name.
                        var unit = PhysicalUnits.FindForLocalizedName(typeNumeric.DefaultUnit);
                        if (unit == PhysicalUnits.Unit.None)
                            unit = PhysicalUnits.FindForNonLocalizedName(typeNumeric.DefaultUnit);

                        // Conversion needs all of these: a target unit, a recognised source unit,
                        // a target that parses as a PhysicalUnits.Unit, and units that differ.
                        // This Enum.TryParse overload is case-sensitive and also accepts numeric
                        // text.
                        if (!string.IsNullOrWhiteSpace(targetUnit) &&
                            unit != PhysicalUnits.Unit.None &&
                            Enum.TryParse(targetUnit, out PhysicalUnits.Unit targetUnitEnum) &&
                            unit != targetUnitEnum)
                        {
                            // If the conversion fails, control falls through and the value is
                            // returned unconverted in the default unit, still with true.
                            if (PhysicalUnits.TryConvert(unit, targetUnitEnum, numericValue.Value.Value, out double convertedValue))
                            {
                                symbolValue = typeNumeric.ToString(convertedValue, FormatInfo.InvariantCultureFormat);
                                return true;
                            }
                        }
                    }

                    // The value is formatted in the type's default unit with invariant culture.
                    symbolValue = typeNumeric.ToString(numericValue.Value, FormatInfo.InvariantCultureFormat);
                    return true;
                }
            }

            // A null value gives a null string, and the method still returns true.
            symbolValue = value?.ToString(FormatInfo.InvariantCultureFormat);
            return true;
        }

        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            // Custom accessors keep the subscription to the instrument symbol table alive only
            // while handlers are attached.
            add => RegisterPropertyChanged(value);
            remove => UnregisterPropertyChanged(value);
        }

        /// <summary>
        /// Finds a symbol with the given symbol path.
        /// </summary>
        /// <param name="symbolPath">The symbol path.</param>
        public ICmSymbol FindSymbol(string symbolPath)
        {
            // Returns null when the table is missing, when the path is blank, or when no child
            // exists at the path.
            if (m_Instrument.SymbolTable is null)
            {
                m_Log.Error($"SymbolTable for instrument {m_Instrument?.Name} is null");
                return null;
            }
            else if (string.IsNullOrWhiteSpace(symbolPath))
            {
                return null;
            }

            var child = m_Instrument.SymbolTable.Child(symbolPath);
            // Each call creates a new wrapper, so two lookups of the same path give separate
            // objects with separate handler lists.
            return child is null ? null : new CmSymbol(child);
        }

        #endregion Interface member implementations

        #region PropertyChanged Registration

        /// <summary>
        /// Holds the handlers registered for the PropertyChanged event.
        /// </summary>
        private PropertyChangedEventHandler m_EventHandler;

        /// <summary>
        /// Registers a handler for the <see cref="PropertyChanged"/> event.
        /// </summary>
        /// <param name="handler">The handler.</param>
        protected void RegisterPropertyChanged(PropertyChangedEventHandler handler)
        {
            // With no table, the handler is discarded rather than stored. It receives nothing even
            // if a table appears later.
            if (m_Instrument.SymbolTable is null)
            {
                m_Log.Error($"SymbolTable for instrument {m_Instrument?.Name} is null");
                return;
            }

            // The table is hooked only for the first handler, so it is attached once however many
            // handlers are added.
            if (m_EventHandler == null)
            {
                m_Instrument.SymbolTable.PropertyChanged += OnPropertyChanged;
            }

            m_EventHandler += handler;
        }

        /// <summary>
        /// Unregisters a handler for the <see cref="PropertyChanged"/> event.
        /// </summary>
        /// <param name="handler">The handler.</param>
        protected void UnregisterPropertyChanged(PropertyChangedEventHandler handler)
        {
            // The handler is removed before the table check, so the list shrinks even when the
            // table is missing.
            m_EventHandler -= handler;
            if (m_Instrument.SymbolTable is null)
            {
                m_Log.Error($"SymbolTable for instrument {m_Instrument?.Name} is null");
                return;
            }

            // Once the last handler is gone, this wrapper detaches from the table.
            if (m_EventHandler == null)
            {
                m_Instrument.SymbolTable.PropertyChanged -= OnPropertyChanged;
            }
        }

        /// <summary>
        /// Notification about the PropertyChanged event of the embedded symboltable.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="PropertyChangedEventArgs"/> instance containing the event data.</param>
        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Events are re-raised with this wrapper as sender and the original arguments
            // unchanged.
            m_EventHandler?.Invoke(this, e);
        }

        #endregion PropertyChanged Registration
    }
}
