/*
 * String constants shared by the editor plug-in: the two driver identifiers it registers for and
 * the names of child symbols it looks up or edits under a detector channel. They are compared by
 * plain string equality, so each must match the driver's symbol names exactly.
 */
namespace Mivotor.DDK.V2.Brimerel.TspFlx.EditorPlugIn
{
  internal static class DriverId
  {
    public const string TspFl2000 = "FL2000";
    public const string TspFl3000 = "FL3000";
  }

  internal static class SymbolName
  {
    public const string EmWavelength = "EmWavelength";
    public const string ExWavelength = "ExWavelength";
    /// <summary>
    /// A channel counts as a detection channel when it has a child symbol with this name.
    /// </summary>
    public const string Response = "Response";
    public const string AutozeroOnWlChange = "AutozeroOnWlChange";
    public const string DetectionMode = "DetectionMode";
    public const string LampFlashRate = "LampFlashRate";
    public const string PmtVoltage = "PmtVoltage";

    public const string ScanMode = "ScanMode";
    public const string ScanStartEmWavelength = "ScanStartEmWavelength";
    public const string ScanStartExWavelength = "ScanStartExWavelength";
    public const string ScanEndEmWavelength = "ScanEndEmWavelength";
    public const string ScanEndExWavelength = "ScanEndExWavelength";
    public const string ScanStepSize = "ScanStepSize";
    public const string NumberOfScans = "NumberOfScans";
    public const string ScanAutozero = "ScanAutozero";
  }
}
