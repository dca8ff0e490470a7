/*
 * Plain container for the ramp limits read from a symbol's Syntax attributes and filled by
 * FetchRampAttributesFromSymbolTable; the target fields are written later from a property's range.
 * Unset numeric fields stay 0, and CoolingRateMax stays null.
 */
namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.GcComponents
{
  /// <summary>
  /// Holds the gc ramp attributes of a symbol
  /// </summary>
  internal class GcRampAttributes
  {
    #region Fields
    internal int MaxRampNo;
    internal int RampRateDigits;
    internal double RampRateStep;
    internal double RampRateRound;
    internal double RampRateEpsilon;
    internal double RampRateMax;
    internal double? CoolingRateMax;
    internal int IsoTimeDigits;
    internal double IsoTimeStep;
    internal double IsoTimeRound;
    internal double IsoTimeEpsilon;
    internal double IsoTimeMax;
    internal double TotalTimeMax;
    internal double TargetMinValue;
    internal double TargetMaxValue;
    internal int TargetValueDigits;
    #endregion
  }
}
