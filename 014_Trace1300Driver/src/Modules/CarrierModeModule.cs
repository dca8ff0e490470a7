using Mivotor.Chromeleon.Symbols;
using GcUtils.Modules;
using Trace1300.Driver.MethodParameters;
using Trace1300.Driver.Properties;
using Trace1300Utils;

namespace Trace1300.Driver.Modules
{
    /// <summary>
    /// One carrier channel, either a split inlet or an aux carrier, with one pressure ramp module
    /// and one flow ramp module. Either module stays null when its config is missing, and callers
    /// of the accessors must allow for that.
    /// </summary>
    class CarrierModeModule
    {
        #region private members
        private readonly GcMain m_GcMain;
        private readonly IDevice m_Device;
        private PressureRampModule m_PressureRampModule;
        private FlowRampModule m_FlowRampModule;
        #endregion private members

        #region constructsdestructs

        /// <summary>
        /// constructor for carrier corresponding to split inlet
        /// </summary>
        /// <param name="cfg">config passthrough</param>
        /// <param name="owner">parent device</param>
        /// <param name="gcMain">main module, could be null</param>
        internal CarrierModeModule(TraceInletConfig cfg, IDevice owner, GcMain gcMain)
        {
            // Both fields are set before the create calls, because those calls read
            // m_GcMain.Driver and m_Device.
            m_GcMain = gcMain;
            m_Device = owner;
            CreatePressureModule(cfg); // this just creates the objects
            CreateFlowModule(cfg);
        }

        /// <summary>
        /// constructor for carrier corresponding to aux carriers
        /// </summary>
        /// <param name="cfg">config passthrough</param>
        /// <param name="owner">parent device</param>
        /// <param name="gcMain">main module, could be null</param>
        /// <param name="index">index for positioning pressure or flow into activation list</param>
        internal CarrierModeModule(AuxCarrierConfig cfg, IDevice owner, GcMain gcMain, int index)
        {
            // As in the inlet constructor, the fields must be assigned before the create calls,
            // which dereference m_GcMain.Driver.
            m_Device = owner;
            m_GcMain = gcMain;
            CreatePressureModule(cfg, index);
            CreateFlowModule(cfg, index);
        }

        #endregion constructsdestructs
        #region private methods

        /// <summary>
        /// if config is valid, then creates a pressure ramp module for this channel
        /// </summary>
        /// <param name="inletConfig">pressure parameters used in ramp</param>
        private void CreatePressureModule(TraceInletConfig inletConfig)
        {
            // A null config leaves m_PressureRampModule null. Connect and Disconnect then skip it
            // instead of failing.
            if (inletConfig != null)
            {
                m_PressureRampModule =
                    new InletPressureRampModule(inletConfig, m_GcMain.Driver, m_Device);
                m_PressureRampModule.Init(m_GcMain.Driver, m_Device); // trigger creation of custom symbols
            }
            else
            {
                // The audit message needs a device, so it is skipped without one. The trace dump
                // is written in either case.
                if (m_Device != null)
                {
                    m_Device.AuditMessage(AuditLevel.Error, ErrorMessages.IncompleteConfiguration);
                }
                m_GcMain.Driver.DumpWithTime("CfgTrace: Inlet pressure config incomplete.");
            }
        }

        /// <summary>
        /// if config is valid, then creates a flow ramp module for this channel
        /// </summary>
        /// <param name="inletConfig">flow parameters used in ramp</param>
        private void CreateFlowModule(TraceInletConfig inletConfig)
        {
            if (inletConfig != null)
            {
                m_FlowRampModule =
                    new InletFlowRampModule(inletConfig, m_GcMain.Driver, m_Device);
                m_FlowRampModule.Init(m_GcMain.Driver, m_Device);
            }
            else
            {
                if (m_Device != null)
                {
                    m_Device.AuditMessage(AuditLevel.Error, ErrorMessages.IncompleteConfiguration);
                }
                m_GcMain.Driver.DumpWithTime("CfgTrace: Inlet flow config incomplete.");
            }
        }

        /// <summary>
        /// if aux config exists, create pressure ramp module of specific aux index
        /// </summary>
        /// <param name="auxCfg">pressure info used in ramping</param>
        /// <param name="index">aux index</param>
        private void CreatePressureModule(AuxCarrierConfig auxCfg, int index)
        {
            // The aux index is handed to the ramp module so it can place its pressure symbols in
            // the activation list.
            if (auxCfg != null)
            {
                m_PressureRampModule =
                    new AuxCarrierPressureRampModule(auxCfg, m_GcMain.Driver, m_Device, index);
                m_PressureRampModule.Init(m_GcMain.Driver, m_Device); // trigger pressure symbols init
            }
            else
            {
                if (m_Device != null)
                {
                    m_Device.AuditMessage(AuditLevel.Error, ErrorMessages.IncompleteConfiguration);
                }
                m_GcMain.Driver.DumpWithTime("CfgTrace: Aux pressure config incomplete.");
            }
        }

        /// <summary>
        /// if aux config exists, create flow ramp module of specific aux index
        /// </summary>
        /// <param name="auxCfg">flow info used in ramping</param>
        /// <param name="index">aux index</param>
        private void CreateFlowModule(AuxCarrierConfig auxCfg, int index)
        {
            if (auxCfg != null)
            {
                m_FlowRampModule =
                    new AuxCarrierFlowRampModule(auxCfg, m_GcMain.Driver, m_Device, index);
                m_FlowRampModule.Init(m_GcMain.Driver, m_Device);
            }
            else
            {
                if (m_Device != null)
                {
                    m_Device.AuditMessage(AuditLevel.Error, ErrorMessages.IncompleteConfiguration);
                }
                m_GcMain.Driver.DumpWithTime("CfgTrace: Aux flow config incomplete.");
            }
        }

        #endregion private methods
        #region internal interface

        /// <summary>
        /// accessor for pressure functionality module
        /// </summary>
        internal PressureRampModule PressureRampModule { get { return m_PressureRampModule; } }


        /// <summary>
        /// accessor for flow functionality
        /// </summary>
        internal FlowRampModule FlowRampModule { get { return m_FlowRampModule; } }

        /// <summary>
        /// for manually triggered additional actions when the driver connects
        /// </summary>
        /// <returns>true:everything ok, false:an error occurred</returns>
        internal bool Connect()
        {
            // The && short-circuits, so after the first false the remaining modules are not
            // connected. Flow always goes before pressure, so a failed flow connect leaves
            // pressure unconnected.
            var connectSuccessful = true;
            if (m_FlowRampModule != null)
            {
                connectSuccessful = connectSuccessful && m_FlowRampModule.Connect();
            }
            if (m_PressureRampModule != null)
            {
                connectSuccessful = connectSuccessful && m_PressureRampModule.Connect();
            }
            return connectSuccessful;
        }

        /// <summary>
        /// for manually triggered additional actions when the driver disconnects
        /// </summary>
        /// <returns>true:everything ok, false:an error occurred</returns>
        internal bool Disconnect()
        {
            // Same short-circuit as Connect: a failed flow disconnect means pressure Disconnect is
            // never called.
            var disconnectSuccessful = true;
            if (m_FlowRampModule != null)
            {
                disconnectSuccessful = disconnectSuccessful && m_FlowRampModule.Disconnect();
            }
            if (m_PressureRampModule != null)
            {
                disconnectSuccessful = disconnectSuccessful && m_PressureRampModule.Disconnect();
            }
            return disconnectSuccessful;
        }

        #endregion internal interface
    }
}
