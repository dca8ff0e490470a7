/*
 * Reads the GC ramp limits of one symbol once, when the object is built, and turns them into
 * NumericItemDescription objects for the rate, zero-rate, target-value and hold-time items of a
 * ramp. The constructor stores the symbol and calls FillGcRampAttributes. That method reads each
 * Syntax attribute under the keys in GcRampAttributeNames, parses it with ConvertAttributeToDouble
 * and copies every parsed value into one GcRampAttributes object. The Create methods and the
 * getters then read that cached object, so later changes on the symbol are not seen there.
 * GetAlternativeRampSymbol is the exception and queries the symbol on every call.
 * CreateNumericItemDescriptionForTargetValue also writes the target limits back into the same
 * cached object.
 */
using System;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents.Properties;
using Mivotor.Chromeleon.DDK.V2.Symbols;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.GcComponents
{
  /// <summary>
  /// A helper class to fetch gc ramp attributes
  /// from the symbol table
  /// </summary>
  public class FetchRampAttributesFromSymbolTable
  {
    #region Fields
    /// <summary>
    /// Built once by FillGcRampAttributes, and GetGcRampAttributes returns this same instance.
    /// Callers holding it therefore share it and see later writes from
    /// CreateNumericItemDescriptionForTargetValue.
    /// </summary>
    private GcRampAttributes m_GcRampAttributes;
    private readonly ISymbol m_SymbolWithGcAttributes;
    #endregion

    #region Constructor

    /// <summary>
    /// Initialises a new instance of <see cref="FetchRampAttributesFromSymbolTable"/> class
    /// </summary>
    /// <param name="symbol">A symbol with GcRampAttributes</param>
    /// <exception cref="ArgumentNullException">If symbol equals null</exception>
    /// <exception cref="ArgumentException">If the symbol does not have the GcRampAttribute Syntax</exception>
    public FetchRampAttributesFromSymbolTable(ISymbol symbol)
    {
      if (symbol == null)
      {
        throw new ArgumentNullException("symbol");
      }
      m_SymbolWithGcAttributes = symbol;
      // Runs inside the constructor, so an ArgumentException from it means no instance is created,
      // and every other member can rely on m_GcRampAttributes being set.
      FillGcRampAttributes();
    }

    #endregion

    #region Internal Methods

    internal NumericItemDescription CreateNumericItemDescriptionForRate(INumericProperty property, string helpText, string unitHoldtime)
    {
      if (property == null)
      {
        throw new ArgumentNullException("property"); 
      }
      // The rate range runs from the smallest step up to RampRateMax, so zero lies below the
      // range. With neither attribute present, both bounds are 0.
      double minimumTemp = m_GcRampAttributes.RampRateStep;
      double maximumTemp = m_GcRampAttributes.RampRateMax;
      int digitsTemp = m_GcRampAttributes.RampRateDigits;

      // The unit joins the property's default unit and unitHoldtime with
      // GcResources.UnitDelimiter, giving a per-time unit for the rate. RampRateStep is also
      // passed as the value after helpText.
      return new NumericItemDescription(minimumTemp,
        maximumTemp,
        digitsTemp,
        property.DataType.DefaultUnit + GcResources.UnitDelimiter + unitHoldtime,
        helpText,
        m_GcRampAttributes.RampRateStep, RampItem.Rate);
    }

    internal NumericItemDescription CreateNumericItemDescriptionForZeroRate(INumericProperty property, string helpText, string unitHoldtime)
    {
      if (property == null)
      {
        throw new ArgumentNullException("property"); 
      }
      // Both bounds and the value after helpText are 0, so this item admits only a rate of zero.
      // Digits still come from RampRateDigits.
      const double minimumTemp = 0;
      const double maximumTemp = 0;
      int digitsTemp = m_GcRampAttributes.RampRateDigits;

      return new NumericItemDescription(minimumTemp,
          maximumTemp,
          digitsTemp,
          property.DataType.DefaultUnit + GcResources.UnitDelimiter + unitHoldtime,
          helpText,
          0, RampItem.Rate);
    }

    internal NumericItemDescription CreateNumericItemDescriptionForTargetValue(INumericProperty property, string helpText)
    {
      if (property == null)
      {
        throw new ArgumentNullException("property");
      }
      // Without a data type or a range the method returns null, so callers must handle a missing
      // description.
      if (property.DataType != null && property.DataType.Range != null)
      {
        // Side effect: the property's range and digits are copied into the cached attributes.
        // Until this runs, TargetMinValue, TargetMaxValue and TargetValueDigits stay 0.
        m_GcRampAttributes.TargetMinValue = property.DataType.Range.Minimum;
        m_GcRampAttributes.TargetMaxValue = property.DataType.Range.Maximum;
        m_GcRampAttributes.TargetValueDigits = property.DataType.Digits;
        // The value after helpText is the property's current online value, or 0 when it has none.
        return new NumericItemDescription(property.DataType.Range.Minimum,
          property.DataType.Range.Maximum,
          property.DataType.Digits,
          property.DataType.DefaultUnit,
          helpText,
          property.OnlineValue.HasValue ? property.OnlineValue.Value : 0,
          RampItem.TargetValue);
      }
      return null;
    }

    internal NumericItemDescription CreateNumericItemDescriptionForHoldTime(string helpText, string unitHoldtime)
    {
      // Hold time runs from 0 to IsoTimeMax with IsoTimeDigits decimals. If RampIsoTimeMax was
      // absent or unparsable, the range collapses to 0..0.
      return new NumericItemDescription(0, m_GcRampAttributes.IsoTimeMax,
        m_GcRampAttributes.IsoTimeDigits, unitHoldtime, helpText, 0, RampItem.Hold);
    }

    /// <summary>
    /// Alternative ramp symbol name that is used for alternative ramp, if the ramp is not for pump only.
    /// </summary>
    /// <returns>The attribute value as returned by the symbol.</returns>
    public string GetAlternativeRampSymbol()
    {
      // Unlike the other getters, this reads the symbol directly instead of the cached attributes,
      // and the text is neither parsed nor stored.
      string attrValue = m_SymbolWithGcAttributes.GetAttribute(AttributeCategory.Syntax, GcRampAttributeNames.AlternativeRampSymbolName);
      return attrValue;
    }

    /// <summary>
    /// The maximum number of ramps (e.g. 10 or 20).
    /// </summary>
    /// <returns>0 if the ramp attribute isn't set</returns>
    internal int GetMaxNoOfRamps()
    {
      return m_GcRampAttributes.MaxRampNo;
    }

    /// <summary>
    /// The same value serves as the lower bound of the rate range in
    /// CreateNumericItemDescriptionForRate.
    /// </summary>
    internal double GetMinRampValue()
    {
      return m_GcRampAttributes.RampRateStep;
    }

    internal GcRampAttributes GetGcRampAttributes()
    {
      return m_GcRampAttributes;
    }

    /// <summary>
    /// The same value is the upper bound of the hold-time range in
    /// CreateNumericItemDescriptionForHoldTime.
    /// </summary>
    internal double GetMaxRampTime()
    {
      return m_GcRampAttributes.IsoTimeMax;
    }

    #endregion

    #region Private methods

    /// <summary>
    /// Returns null for null or empty input and for text that does not parse. Parsing uses the
    /// invariant culture with NumberStyles.Number, which allows a sign, a decimal point and
    /// thousands separators but no exponent: "12.5" gives 12.5, while "1e3" gives null.
    /// </summary>
    private double? ConvertAttributeToDouble(string attrValue)
    {
      if (string.IsNullOrEmpty(attrValue))
      {
        return null;
      }
      double temp;
      if (double.TryParse(attrValue, System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out temp))
      {
        return temp;
      }
      return null;
    }

    private void FillGcRampAttributes()
    {
      // A fresh object, so any attribute not found keeps the default: 0 for the numeric fields and
      // null for CoolingRateMax.
      m_GcRampAttributes = new GcRampAttributes();
      double? temp;
      string attrValue;
      // Set by any non-null attribute value, even one that then fails to parse. The symbol is
      // accepted as soon as at least one ramp attribute exists.
      bool gcAttributeFound = false;

      // MaxRampNo
      attrValue = m_SymbolWithGcAttributes.GetAttribute(AttributeCategory.Syntax, GcRampAttributeNames.MaxRampNo);
      if (attrValue != null)
      {
        gcAttributeFound = true;
      }
      temp = ConvertAttributeToDouble(attrValue);
      if (temp != null)
      {
        // The cast truncates toward zero, so an attribute of "10.7" gives 10 ramps. The digit
        // counts below are cast the same way.
        m_GcRampAttributes.MaxRampNo = (int)temp;
      }

      // RampRateDigits
      attrValue = m_SymbolWithGcAttributes.GetAttribute(AttributeCategory.Syntax, GcRampAttributeNames.RampRateDigits);
      if (attrValue != null)
      {
        gcAttributeFound = true;
      }
      temp = ConvertAttributeToDouble(attrValue);
      if (temp != null)
      {
        m_GcRampAttributes.RampRateDigits = (int)temp;
      }

      // RampRateStep
      attrValue = m_SymbolWithGcAttributes.GetAttribute(AttributeCategory.Syntax, GcRampAttributeNames.RampRateStep);
      if (attrValue != null)
      {
        gcAttributeFound = true;
      }
      temp = ConvertAttributeToDouble(attrValue);
      if (temp != null)
      {
        m_GcRampAttributes.RampRateStep = (double)temp;
      }

      // RampRateRound
      attrValue = m_SymbolWithGcAttributes.GetAttribute(AttributeCategory.Syntax, GcRampAttributeNames.RampRateRound);
      if (attrValue != null)
      {
        gcAttributeFound = true;
      }
      temp = ConvertAttributeToDouble(attrValue);
      if (temp != null)
      {
        m_GcRampAttributes.RampRateRound = (double)temp;
      }
      
      // RampRateEpsilon
      attrValue = m_SymbolWithGcAttributes.GetAttribute(AttributeCategory.Syntax, GcRampAttributeNames.RampRateEpsilon);
      if (attrValue != null)
      {
        gcAttributeFound = true;
      }
      temp = ConvertAttributeToDouble(attrValue);
      if (temp != null)
      {
        m_GcRampAttributes.RampRateEpsilon = (double)temp;
      }
      
      // RampRateMax
      attrValue = m_SymbolWithGcAttributes.GetAttribute(AttributeCategory.Syntax, GcRampAttributeNames.RampRateMaxValue);
      if (attrValue != null)
      {
        gcAttributeFound = true;
      }
      temp = ConvertAttributeToDouble(attrValue);
      if (temp != null)
      {
        m_GcRampAttributes.RampRateMax = (double)temp;
      }
 
      // CoolingRateMax - optional
      attrValue = m_SymbolWithGcAttributes.GetAttribute(AttributeCategory.Syntax, GcRampAttributeNames.CoolingRateMax);
      if (attrValue != null)
      {
        gcAttributeFound = true;
      }
      // Assigned straight from the parse result without the null check, so a missing or unparsable
      // value leaves CoolingRateMax null rather than 0.
      m_GcRampAttributes.CoolingRateMax = ConvertAttributeToDouble(attrValue);
      
      // IsoTimeDigits
      attrValue = m_SymbolWithGcAttributes.GetAttribute(AttributeCategory.Syntax, GcRampAttributeNames.IsoTimeDigits);
      if (attrValue != null)
      {
        gcAttributeFound = true;
      }
      temp = ConvertAttributeToDouble(attrValue);
      if (temp != null)
      {
        m_GcRampAttributes.IsoTimeDigits = (int)temp;
      }
      
      // IsoTimeStep
      attrValue = m_SymbolWithGcAttributes.GetAttribute(AttributeCategory.Syntax, GcRampAttributeNames.IsoTimeStep);
      if (attrValue != null)
      {
        gcAttributeFound = true;
      }
      temp = ConvertAttributeToDouble(attrValue);
      if (temp != null)
      {
        m_GcRampAttributes.IsoTimeStep = (double)temp;
      }

      // IsoTimeStep
      attrValue = m_SymbolWithGcAttributes.GetAttribute(AttributeCategory.Syntax, GcRampAttributeNames.IsoTimeStep);
      if (attrValue != null)
      {
        gcAttributeFound = true;
      }
      temp = ConvertAttributeToDouble(attrValue);
      if (temp != null)
      {
        m_GcRampAttributes.IsoTimeStep = (double)temp;
      }
      
      // IsoTimeRound
      attrValue = m_SymbolWithGcAttributes.GetAttribute(AttributeCategory.Syntax, GcRampAttributeNames.IsoTimeRound);
      if (attrValue != null)
      {
        gcAttributeFound = true;
      }
      temp = ConvertAttributeToDouble(attrValue);
      if (temp != null)
      {
        m_GcRampAttributes.IsoTimeRound = (double)temp;
      }
      
      // IsoTimeEpsilon
      attrValue = m_SymbolWithGcAttributes.GetAttribute(AttributeCategory.Syntax, GcRampAttributeNames.IsoTimeEpsilon);
      if (attrValue != null)
      {
        gcAttributeFound = true;
      }
      temp = ConvertAttributeToDouble(attrValue);
      if (temp != null)
      {
        m_GcRampAttributes.IsoTimeEpsilon = (double)temp;
      }
      
      // IsoTimeMax
      attrValue = m_SymbolWithGcAttributes.GetAttribute(AttributeCategory.Syntax, GcRampAttributeNames.IsoTimeMax);
      if (attrValue != null)
      {
        gcAttributeFound = true;
      }
      temp = ConvertAttributeToDouble(attrValue);
      if (temp != null)
      {
        m_GcRampAttributes.IsoTimeMax = (double)temp;
      }

      // TotalTimeMax
      attrValue = m_SymbolWithGcAttributes.GetAttribute(AttributeCategory.Syntax, GcRampAttributeNames.TotalTimeMax);
      if (attrValue != null)
      {
        gcAttributeFound = true;
      }
      temp = ConvertAttributeToDouble(attrValue);
      if (temp != null)
      {
        m_GcRampAttributes.TotalTimeMax = (double)temp;
      }

      // Checked only after every read, so the decision covers all keys at once, and the exception
      // propagates out of the constructor.
      if (!gcAttributeFound)
      {
        throw new ArgumentException("Symbol does not have GcRampAttribute syntax");
      }
    }

    #endregion

    #region Internal Class Attributes
    /// <summary>
    /// Internal Class
    /// </summary>
    internal class GcRampAttributeNames
    {
      /// <summary>
      /// Each constant is the attribute key passed to GetAttribute in the Syntax category. Several
      /// constant names differ from their keys, for example IsoTimeMax reads "RampIsoTimeMax".
      /// </summary>
      internal const string MaxRampNo = "MaxRampNo";
      internal const string RampRateDigits = "RampRateDigits";
      internal const string RampRateStep = "RampRateStep";
      internal const string RampRateRound = "RampRateRound";
      internal const string RampRateEpsilon = "RampRateEpsilon";
      internal const string RampRateMaxValue = "RampRateMax";
      internal const string IsoTimeDigits = "RampIsoTimeDigits";
      internal const string IsoTimeStep = "RampIsoTimeStep";
      internal const string IsoTimeRound = "RampIsoTimeRound";
      internal const string IsoTimeEpsilon = "RampIsoTimeEpsilon";
      internal const string IsoTimeMax = "RampIsoTimeMax";
      internal const string TotalTimeMax = "RampTotalTimeMax";
      internal const string AlternativeRampSymbolName = "AlternativeRampSymbolName";
      internal const string CoolingRateMax = "RampCoolingRateMax";

      /// <summary>
      /// The private constructor keeps this holder of constants from being instantiated.
      /// </summary>
      private GcRampAttributeNames()
      {
      }
    }
    #endregion
  }

}
