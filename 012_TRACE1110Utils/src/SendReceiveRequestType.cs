/*
 * Kinds of send or receive request. Values are implicit from zero, so reordering renumbers them.
 */
using GcUtils;
using GcUtils.ConfigurationHelper;

namespace TRACE1110Utils {
    public enum SendReceiveRequestType {
        GetDemoFiles,
        LanTest,
        GetConfiguration,
        SendConfigurataion,
        ListComPorts
    }
}
