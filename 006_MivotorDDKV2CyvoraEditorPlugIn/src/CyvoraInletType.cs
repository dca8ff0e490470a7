/*
 * Inlet kinds with fixed integer values; None is -1, below every other member.
 */
namespace Mivotor.DDK.V2.Cyvora.EditorPlugIn {
   public enum CyvoraInletType {
      None = -1,
      EfcOnly = 0,
      T1041OnColumn = 1041,
      T1079UniversalCapillary = 1079,
      T1177SplitSplitlessCapillary = 1177
   }
}
