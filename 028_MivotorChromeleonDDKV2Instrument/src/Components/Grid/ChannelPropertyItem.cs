/*
 * Wraps a grid property cell for one channel so that it follows that channel's activation. When an
 * activation change updates the script, deactivation removes the cell's step and activation may
 * apply a default value. The same default is applied at construction if the channel is already
 * active and no step exists yet.
 */
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using System;

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.Grid
{
    internal class ChannelPropertyItem : PropertyStepItem, IDisposable
    {
        private IChannelEditor m_ChannelEditor;

        public ChannelPropertyItem(IChannelEditor editor, GridDataManager dataManager, double time, IProperty property, bool applyDefaultValueOnChannelActivated)
            : base(dataManager, time, property)
        {
            m_ChannelEditor = editor;
            // Unsubscribed only in Dispose.
            m_ChannelEditor.Component.IsActiveChanged += OnComponentActiveChanged;

            ApplyDefaultValueOnChannelActivated = applyDefaultValueOnChannelActivated;

            if (ApplyDefaultValueOnChannelActivated && !IsSymbolStepCreated && m_ChannelEditor.Activated)
            {
                TryApplyDefaultValue();
            }
        }

        public bool ApplyDefaultValueOnChannelActivated { get; private set; }

        private void OnComponentActiveChanged(object sender, ActiveChangedEventArgs e)
        {
            // Activation changes that don't update the script are ignored.
            if (e.UpdateScript)
            {
                if (m_ChannelEditor.Component.IsActive == false)
                {
                    Remove();
                }

                if (m_ChannelEditor.Component.IsActive == true && ApplyDefaultValueOnChannelActivated && !IsSymbolStepCreated)
                {
                    TryApplyDefaultValue();
                }
            }
        }

        #region IDisposable implementation
        public void Dispose()
        {
            m_ChannelEditor.Component.IsActiveChanged -= OnComponentActiveChanged;
        }
        #endregion
    }
}
