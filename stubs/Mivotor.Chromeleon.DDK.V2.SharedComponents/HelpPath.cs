// Stand-in for the GC editor help helper (namespace GC_EDIT_Helper): help topic ids of the GC pages.
using Mivotor.Chromeleon.Help;

namespace GC_EDIT_Helper
{
    public static class HelpPath
    {
        public const HelpTopicId Inlet_Page = (HelpTopicId)3001;
    }
}
