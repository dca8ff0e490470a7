/*
 * Builds a transfer action that sets the "0:PCC" target to a shared safe temperature, described by
 * a formatted resource string.
 */
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodTransfer;
using Mivotor.DDK.V2.VTCC.EditorPlugIn.Properties;

namespace Mivotor.DDK.V2.VTCC.EditorPlugIn.MethodTransfer
{

  internal class ReduceCoolerTemperatureAction : SetTemperatureAction, IMethodTransferAction
  {
    internal ReduceCoolerTemperatureAction(string sourceDriverId) : base(sourceDriverId, "0:PCC", SafeTemperature) { }


    public string Description
    {
      get
      {
        return string.Format(Resources.TranslationActionVDADProtection, SafeTemperature);
      }
    }

    /// <summary>
    /// Mutable static, read at construction and again on each Description call.
    /// </summary>
    internal static double SafeTemperature = 55;
  }
}
