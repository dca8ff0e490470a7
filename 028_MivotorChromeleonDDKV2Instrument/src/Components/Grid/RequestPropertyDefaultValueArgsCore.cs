/*
 * Cancelable event data through which a handler supplies a numeric default value for a property
 * step item's property; HasDefaultValue turns true only after SetDefaultValue succeeds.
 */
using System;
using System.ComponentModel;
using Mivotor.Chromeleon.DDK.V2.Symbols;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.Grid {
  public class RequestPropertyDefaultValueArgsCore : CancelEventArgs {
    private double m_NumericDefaultValue;

    internal RequestPropertyDefaultValueArgsCore(PropertyStepItem item) {
      Item = item;
      // Stays at -1 until code in this assembly sets a row.
      RowIndex = -1;
    }

    internal PropertyStepItem Item { get; private set; }

    public IProperty Property {
      get {
        return Item.Property;
      }
    }

    public double NumericDefaultValue {
      get {
        return m_NumericDefaultValue;
      }
    }

    public void SetDefaultValue(double value) {
      // Rejects a non-numeric property before storing anything, so HasDefaultValue stays false.
      if (!(Property is INumericProperty)) {
        throw new ArgumentException("Cannot apply value to a non-numeric property.", "value");
      }

      m_NumericDefaultValue = value;
      HasDefaultValue = true;
    }

    public bool HasDefaultValue { get; private set; }

    public int RowIndex { get; internal set; }
  }
}
