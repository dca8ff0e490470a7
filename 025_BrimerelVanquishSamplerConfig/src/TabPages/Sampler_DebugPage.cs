/*
 * Declares an empty internal class with no members or behavior.
 */
namespace Brimerel.Vanquish.Sampler.Config.TabPages {
  class Sampler_DebugPage {
  }
}
