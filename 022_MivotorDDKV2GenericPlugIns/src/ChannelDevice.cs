using Mivotor.Chromeleon.DDK.V2.Driver;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;

namespace Mivotor.DDK.V2.GenericPlugIns
{
    [DriverID("Mivotor.Generic.Channel")]
    public class ChannelDevice : IInitEditorPlugIn
    {
        /// <summary>
        /// The channel is added under the plug-in's symbol, and no device model is created for it.
        /// </summary>
        public void Initialize(IEditorPlugIn plugIn)
        {
            // Create a new Channel device to the Channel devices of the IC Edit Method sytem.
            plugIn.System.DataAcquisition.Channels.Add(plugIn.Symbol);
        }
    }
}
