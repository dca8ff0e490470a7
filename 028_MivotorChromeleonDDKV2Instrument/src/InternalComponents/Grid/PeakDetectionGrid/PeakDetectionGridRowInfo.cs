/*
 * Describes one row of the peak-detection grid: which channel property it edits, the label shown
 * for it, whether it appears only with advanced settings on, and an optional default value used
 * when a channel column is filled with defaults.
 */
namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents.Grid.PeakDetectionGrid
{
    public class PeakDetectionGridRowInfo
    {
        private readonly string m_PropertyName;
        private readonly string m_DisplayName;
        private readonly bool m_Advanced;
        private readonly string m_DefaultValue;

        /// <summary>
        /// An empty or null propertyName makes the row a group heading rather than an editable
        /// property row. The defaultValue is applied only to values that are still empty.
        /// </summary>
        public PeakDetectionGridRowInfo(string propertyName, string displayName, bool advanced, string defaultValue = null)
        {
            m_PropertyName = propertyName;
            m_DisplayName = displayName;
            m_Advanced = advanced;
            m_DefaultValue = defaultValue;
        }

        public string PropertyName
        {
            get
            {
                return m_PropertyName;
            }
        }

        public string DisplayName
        {
            get
            {
                return m_DisplayName;
            }
        }

        public bool Advanced
        {
            get
            {
                return m_Advanced;
            }
        }

        public string DefaultValue
        {
            get
            {
                return m_DefaultValue;
            }
        }
    }
}
