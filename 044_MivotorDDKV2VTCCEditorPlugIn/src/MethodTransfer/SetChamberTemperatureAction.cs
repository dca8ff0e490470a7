/*
 * Describes a transfer action for one of two preheater chambers, choosing an on or off message and
 * naming the left or right preheater from the internal name.
 */
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodTransfer;
using Mivotor.DDK.V2.VTCC.EditorPlugIn.Properties;
using System;

namespace Mivotor.DDK.V2.VTCC.EditorPlugIn.MethodTransfer
{
  internal class SetChamberTemperatureAction : SetTemperatureAction, IMethodTransferAction
  {
    internal SetChamberTemperatureAction(string sourceDriverId, string internalName) : base(sourceDriverId, internalName) { }


    internal SetChamberTemperatureAction(string sourceDriverId, string internalName, double temperature) : base(sourceDriverId, internalName, temperature) { }

    public string Description
    {
      get
      {
        var actionTranslation = m_SetTemperature ? Resources.TranslationActionPreheaterChamberTemp : Resources.TranslationActionPreheaterOff;
        // Keeps the text after the first colon, so "0:PREH.A" gives "PREH.A"; with no colon
        // IndexOf returns -1 and the whole name is kept.
        var chamberName = m_InternalName.Substring(m_InternalName.IndexOf(':') + 1);
        if (chamberName.Equals("PREH.A", StringComparison.InvariantCulture))
        {
          return string.Format(actionTranslation, Resources.TranslationActionLeftPreheater);
        }
        else if (chamberName.Equals("PREH.B", StringComparison.InvariantCulture))
        {
          return string.Format(actionTranslation, Resources.TranslationActionRightPreheater);
        }
        // Any other chamber name yields an empty description.
        return string.Empty;
      }
    }
  }
}
