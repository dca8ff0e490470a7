#region Usings

using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.SmartX;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.SmartX.ShutdownComponents;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;

#endregion

namespace Mivotor.DDK.V2.Pump3x00.SmartXPlugIn
{
    /// <summary>
    /// Controls the Shutdown settings of a DualPump device.
    /// </summary>
    class ShutdownFlowDevice
    {
        /// <summary>
        /// This stays false until the first BaseMethodChanged, and it is only ever updated for dual
        /// gradient pumps.
        /// </summary>
        private bool m_IsDeviceEnabledByDefault;

        #region Properties

        /// <summary>
        /// Gets or sets the shutdown settings.
        /// </summary>
        private ISmartXSettings ShutdownSettings { get; set; }

        /// <summary>
        /// Gets or sets the standby settings.
        /// </summary>
        private ISmartXSettings StandbySettings { get; set; }

        /// <summary>
        /// Gets or sets the device symbol.
        /// </summary>
        private ISymbol DeviceSymbol { get; set; }

        /// <summary>
        /// Gets or sets the device node for the shutdown panel.
        /// </summary>
        private ISmartXDeviceNode ShutdownDeviceNode { get; set; }

        /// <summary>
        /// Gets or sets the device node for the standby panel.
        /// </summary>
        private ISmartXDeviceNode StandbyDeviceNode { get; set; }

        #endregion

        #region ctor

        /// <summary>
        /// Initializes a new instance of the <see cref="ShutdownFlowDevice"/> class.
        /// </summary>
        /// <param name="plugIn">Used to fill settings.</param>
        /// <param name="symbol">The symbol.</param>
        public ShutdownFlowDevice(ISmartXPlugIn plugIn, ISymbol symbol)
        {
            DeviceSymbol = symbol;

            ShutdownSettings = plugIn.SmartShutdown.Settings;
            StandbySettings = plugIn.SmartStandby.Settings;

            ShutdownDeviceNode = ShutdownSettings.RegisterDevice(DeviceCategory.Pump, symbol);
            StandbyDeviceNode = StandbySettings.RegisterDevice(DeviceCategory.Pump, symbol);

            // The components are built on the nodes registered above, so registration must come
            // first.
            PumpFlowDeviceComponent flowDevice = new PumpFlowDeviceComponent(plugIn, symbol, ShutdownDeviceNode, StandbyDeviceNode);

            flowDevice.CreateComponents();

            // Only dual gradient pumps make the default selection follow the current method. Other
            // pumps keep the nodes' own default.
            if (PlugInCommon.IsDualGradientPump(plugIn.Symbol))
            {
                plugIn.BaseMethodChanged += PlugIn_BaseMethodChanged;
                ShutdownDeviceNode.OnUpdateSelected += DeviceNode_OnUpdateSelected;
                StandbyDeviceNode.OnUpdateSelected += DeviceNode_OnUpdateSelected;
            }
        }

        #endregion

        #region methods

        /// <summary>
        /// Handles the update of the selection state of a device node by applying the default selection.
        /// </summary>
        /// <param name="sender">The device node sending the event.</param>
        /// <param name="e">Settings Update eventArgs.</param>
        private void DeviceNode_OnUpdateSelected(object sender, SmartXUpdateValueArgs e)
        {
            (sender as ISmartXDeviceNode).UpdateDefaultSelected(m_IsDeviceEnabledByDefault);
            // Both panels share this handler, so the shutdown and standby defaults always agree.
            e.Handled = true;
        }

        /// <summary>
        /// Handles the BaseMethodChanged event of the plug-in.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The event data carrying the changed method.</param>
        private void PlugIn_BaseMethodChanged(object sender, SmartXMethodChangedArgs e)
        {
            // This only stores the value. The nodes pick it up on their next OnUpdateSelected, not
            // when the method changes.
            m_IsDeviceEnabledByDefault = PlugInCommon.IsFlowDeviceUsed(DeviceSymbol, e.Method);
        }
        #endregion
    }
}
