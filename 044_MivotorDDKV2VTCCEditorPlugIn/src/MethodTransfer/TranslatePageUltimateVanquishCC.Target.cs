using System;
using System.Linq;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;

namespace Mivotor.DDK.V2.VTCC.EditorPlugIn.MethodTransfer
{
  public partial class TranslatePageUltimateVanquishCC
  {
    /// <summary>
    /// True when the target instrument has a VWD or DAD detector (its ModelNo or DriverID names
    /// one), whose flow cell the cooler protects.
    /// </summary>
    private bool TargetContainsVDAD()
    {
      if (m_TargetMainDevice == null)
        return false;
      ISymbol root = m_TargetMainDevice;
      while (root.Parent != null)
        root = root.Parent;
      return root.Children.OfType<IDevice>().Any(device => new[] { "ModelNo", "DriverID" }
        .Select(name => (device.Child(name) as IStringProperty)?.Value ?? string.Empty)
        .Any(id => id.IndexOf("VWD", StringComparison.InvariantCultureIgnoreCase) >= 0 || id.IndexOf("DAD", StringComparison.InvariantCultureIgnoreCase) >= 0));
    }
  }
}
