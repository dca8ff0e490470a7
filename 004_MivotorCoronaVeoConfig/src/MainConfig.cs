/*
 * Declares two enums without explicit values, so their members number from zero in declaration
 * order.
 */
namespace Mivotor.CoronaVeo.Config
{
    public enum BrowseState
    {
        Begin,
        Poll
    }

    public enum DialogState
    {
        DialogOk,
        ThreadsRunning,
        VirtualFileNoLongerAvailable,
        SerialNumberEmpty,
        FirmwareDownload,
        VirtualFileListEmpty,
        VirtualFileListError
    }
}
