// Stand-in for the data system's common alarm text item (namespace CM.Common): an alarm's
// English text and its localized text. Written from the callers (part 014).
namespace CM.Common
{
    public class AlarmCodeItem
    {
        public AlarmCodeItem(string text, string localizedText) { Text = text; LocalizedText = localizedText; }
        public string Text { get; }
        public string LocalizedText { get; }
    }
}
