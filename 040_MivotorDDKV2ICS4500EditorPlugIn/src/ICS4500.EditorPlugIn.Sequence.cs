namespace Mivotor.DDK.V2.ICS4500.EditorPlugIn
{
  /// <summary>
  /// Child symbol names under a power supply device. Values must equal the device's symbol names;
  /// CurrentSetPoint and VoltageSetPoint hold "CurrentSet" and "VoltageSet", not their member
  /// names.
  /// </summary>
  public static class PsSymbols
  {
    /// <summary>
    /// PowerSupplyType,PSType
    /// </summary>
    public const string PsType = "PowerSupplyType";
    /// <summary>
    /// Mode,PSType
    /// </summary>
    public const string Mode = "Mode";
    /// <summary>
    /// CurrentSetPoint,PSCurrent
    /// </summary>
    public const string CurrentSetPoint = "CurrentSet";
    /// <summary>
    /// VoltageSetPoint,PSVoltage
    /// </summary>
    public const string VoltageSetPoint = "VoltageSet";
    /// <summary>
    /// Current,PSCurrent
    /// </summary>
    public const string InstantCurrent = "Current";
    /// <summary>
    /// Voltage,PSVoltage
    /// </summary>
    public const string InstantVoltage = "Voltage";
    /// <summary>
    /// Configuration,PSConfiguration
    /// </summary>
    public const string Configuration = "Configuration";
    /// <summary>
    /// AUX_PS_1,PSConfiguration
    /// </summary>
    public const string AUX_PS_1 = "AUX_PS_1";
    /// <summary>
    /// AUX_PS_2,PSConfiguration
    /// </summary>
    public const string AUX_PS_2 = "AUX_PS_2";
  }
}
