/*
 * Builds the pump grid column list in a fixed order: the flow column first, then one column for
 * each writeable solvent, then the curve column when the pump has one.
 */
using System.Collections.Generic;

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.Grid {
  public static class IPumpDescriptionExtensions {
    public static IList<PumpGridColumnInfoCore> GetColumInfos(this IPumpDescription pumpDescription) {
      List<PumpGridColumnInfoCore> result = new List<PumpGridColumnInfoCore>();
      result.Add(new PumpGridColumnInfoCore(pumpDescription.FlowProperty, true));
      foreach (ISolventProperty solvent in pumpDescription.SolventProperties) {
        if (solvent.IsWriteable) {
          result.Add(new PumpGridColumnInfoCore(solvent, false));
        }
      }

      if (pumpDescription.CurveProperty != null) {
        result.Add(new PumpGridColumnInfoCore(pumpDescription.CurveProperty));
      }

      return result;
    }
  }
}
