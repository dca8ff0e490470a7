// The part's string resources (Properties/Resources.resx): the strongly typed class its code reads.
namespace GalleVan.LC200Series.PELC200DADConfig.Properties
{
  internal static class Resources
  {
    static global::System.Resources.ResourceManager resourceMan;

    internal static global::System.Resources.ResourceManager ResourceManager =>
      resourceMan ?? (resourceMan = new global::System.Resources.ResourceManager("GalleVan.LC200Series.PELC200DADConfig.Properties.Resources", typeof(Resources).Assembly));

    internal static global::System.Globalization.CultureInfo Culture { get; set; }

    internal static string MSG_PEDAD_COM_PORT_F => ResourceManager.GetString("MSG_PEDAD_COM_PORT_F", Culture);
    internal static string MSG_PEDAD_REP_CHANNEL_IDX_F => ResourceManager.GetString("MSG_PEDAD_REP_CHANNEL_IDX_F", Culture);
    internal static string MSG_PEDAD_REP_DEMO_OFF => ResourceManager.GetString("MSG_PEDAD_REP_DEMO_OFF", Culture);
    internal static string MSG_PEDAD_REP_DEMO_ON => ResourceManager.GetString("MSG_PEDAD_REP_DEMO_ON", Culture);
    internal static string MSG_PEDAD_REP_DEVICE_NAME_F => ResourceManager.GetString("MSG_PEDAD_REP_DEVICE_NAME_F", Culture);
    internal static string MSG_PEDAD_REP_FACTOR_F => ResourceManager.GetString("MSG_PEDAD_REP_FACTOR_F", Culture);
    internal static string MSG_PEDAD_REP_NOT_USED => ResourceManager.GetString("MSG_PEDAD_REP_NOT_USED", Culture);
    internal static string MSG_PEDAD_REP_OFFSET_F => ResourceManager.GetString("MSG_PEDAD_REP_OFFSET_F", Culture);
    internal static string MSG_PEDAD_REP_UNIT_F => ResourceManager.GetString("MSG_PEDAD_REP_UNIT_F", Culture);
    internal static string MSG_PEDAD_REP_WRITE_DEMO_FILE_F => ResourceManager.GetString("MSG_PEDAD_REP_WRITE_DEMO_FILE_F", Culture);
    internal static string MSG_PEDAD_WRONG_COM_PORT => ResourceManager.GetString("MSG_PEDAD_WRONG_COM_PORT", Culture);
    internal static string PEDAD_CFG_CHL_ERROR_CAPTION => ResourceManager.GetString("PEDAD_CFG_CHL_ERROR_CAPTION", Culture);
    internal static string PEDAD_CFG_CHL_NO_NUMBER_F => ResourceManager.GetString("PEDAD_CFG_CHL_NO_NUMBER_F", Culture);
    internal static string PEDAD_CFG_DEMO_READ_NO_EX_FILE_F => ResourceManager.GetString("PEDAD_CFG_DEMO_READ_NO_EX_FILE_F", Culture);
    internal static string PEDAD_CFG_DEVICENAME_INVALID_F => ResourceManager.GetString("PEDAD_CFG_DEVICENAME_INVALID_F", Culture);
    internal static string PEDAD_CFG_DEVICENAME_TO_LONG_F => ResourceManager.GetString("PEDAD_CFG_DEVICENAME_TO_LONG_F", Culture);
    internal static string PEDAD_CFG_DUPLICATE_DEVICE_NAMES => ResourceManager.GetString("PEDAD_CFG_DUPLICATE_DEVICE_NAMES", Culture);
    internal static string PEDAD_CFG_NO_DEVICE_NAME => ResourceManager.GetString("PEDAD_CFG_NO_DEVICE_NAME", Culture);
    internal static string PEDAD_CFG_WRITE_NO_DEF_DEMO => ResourceManager.GetString("PEDAD_CFG_WRITE_NO_DEF_DEMO", Culture);
  }
}
