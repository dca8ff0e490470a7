/*
 * Longer status byte variant: 16 bytes under Main_StatusBytesEnl, with all decoding inherited.
 */
using System;

namespace Trace1300.Driver.MethodParameters
{
    [Serializable]
    internal class Main_StatusBytesEnl : Main_StatusBytes
    {
        internal Main_StatusBytesEnl()
            : base(Trace1300.Driver.Utils.ParamID.Main_StatusBytesEnl, 16)
        {
        }
    }
}
