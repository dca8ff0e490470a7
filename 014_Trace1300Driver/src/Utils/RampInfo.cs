namespace Trace1300.Driver.Utils
{
  using GcUtils;
  using MethodParameters;
  using GcRampHelper = GcUtils.GcRampHelper;

  /// <summary>
  /// Helper class to gather ramp information.
  /// </summary>
  internal class RampInfo
  {
    /// <summary>
    /// Null means no on/off state has been recorded, which keeps "not set" apart from Off.
    /// </summary>
    internal GcUtils.Defines.OnOff? ControllerOnOff = null;

    internal GcRampHelper.Ramp Ramp = null;
  }
}
