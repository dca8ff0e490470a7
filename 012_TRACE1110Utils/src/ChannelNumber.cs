/*
 * Names detector channels; Alias attributes give channels 1 to 3 short labels like "Ch.2".
 */
using GcUtils.ConfigurationHelper;

namespace TRACE1110Utils {
    public enum ChannelNumber {
        None = 0,
        [Alias("Ch.1")]
        Channel1 = 1,
        [Alias("Ch.2")]
        Channel2 = 2,
        [Alias("Ch.3")]
        Channel3 = 3
    }
}
