namespace GalleVan.LC200Series.PELC200DADUtils
{
  using System.Xml;

  /// <summary>
  /// Reads values from the detector's configuration XML: the demo file and the parameters of the
  /// channels SingleChannel1 and SingleChannel2.
  /// </summary>
  public class PELC200DADConfigParser
  {
    private readonly XmlDocument m_Document = new XmlDocument();

    public PELC200DADConfigParser(string xml)
    {
      m_Document.LoadXml(xml);
    }

    /// <summary>The configured demo file name, or null when the configuration has none.</summary>
    public string DemoFileName()
    {
      XmlNode node = m_Document.SelectSingleNode("/Configuration/Driver/Parameter[@name=\"Demo Filename\"]");
      return node == null ? null : node.InnerText;
    }

    /// <summary>A parameter of channel SingleChannel{channelIndex + 1}, or defaultValue when it is missing.</summary>
    public string ChannelParameter(int channelIndex, string paramName, string defaultValue)
    {
      XmlNode node = m_Document.SelectSingleNode(string.Format(
        "/Configuration/Driver/Channels/Channel[@name=\"SingleChannel{0:d}\"]/Parameter[@name=\"{1}\"]", channelIndex + 1, paramName));
      return node == null ? defaultValue : node.InnerText;
    }
  }
}
