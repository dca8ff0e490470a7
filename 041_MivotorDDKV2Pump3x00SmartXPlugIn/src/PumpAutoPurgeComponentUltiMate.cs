/*
 * Adds auto-purge settings and a purge task to a pump's smart startup. Construction immediately
 * adds nodes under the given parent in this order: a sampler selector, a purge-duration parameter
 * and, only when requested, a purge-flow parameter. It then registers a PumpAutoPurgeTask wired to
 * those nodes. GetAutoPurgeSamplers builds the sampler list a caller passes in. It returns null
 * when the pump has no PurgeViaSampler child; otherwise it returns the inject devices that match a
 * family predicate and whose PumpDevice property is set by a step of the base method. The
 * constructor rejects a null or empty list, so callers must check that result first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.SmartX;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.SmartX.Components;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.SmartX.StartupComponents;
using Mivotor.Chromeleon.DDK.V2.Symbols;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using Mivotor.Chromeleon.DDK.V2.Symbols.DeviceHelper;
using Mivotor.Chromeleon.DDK.V2.Symbols.TypeHelper;
using Mivotor.DDK.V2.Pump3x00.SmartXPlugIn.Properties;

namespace Mivotor.DDK.V2.Pump3x00.SmartXPlugIn
{
    #region implementation =======================================================


    /// <summary>
    /// Implements an auto-purge component for pumps.
    /// Used with a WPS 3000 (AutoPurgeSampler device) or Vanquish sampler
    /// </summary>
    internal class PumpAutoPurgeComponentUltiMate : StartupComponentBase
    {
        #region constants ============================================================

        /// <summary>
        /// Child whose presence alone marks the pump as able to auto-purge.
        /// </summary>
        private static class SymbolName
        {
            public const string PurgeViaSampler = "PurgeViaSampler";
        }

        /// <summary>
        /// Category under which the purge task is added to Tasks.
        /// </summary>
        private const DeviceCategory Category = DeviceCategory.Pump;
        /// <summary>
        /// 90 seconds, passed as the duration node's default without unit conversion, unlike the
        /// flow default.
        /// </summary>
        private const double PurgeDefaultDurationSeconds = 1.5 * 60; // 1.5 minutes

        #endregion


        #region private fields =======================================================

        private readonly PurgeSolventSettings m_SolventSettings;
        private readonly ISymbol m_DeviceSymbol;
        private readonly ISmartXSettingsNode m_ParentNode;
        /// <summary>
        /// Default flow in the flow symbol's own unit, converted from the ml/min value the caller
        /// passes.
        /// </summary>
        private readonly double m_DefaultPurgeFlow;
        private readonly double m_DefaultPurgeTime;
        private readonly IList<IDevice> m_AvailableSamplers;
        /// <summary>
        /// Read from the PurgeTime and PurgeFlow children and used only for their data types when
        /// the parameter nodes are created.
        /// </summary>
        private readonly INumericProperty m_PurgeDurationProperty;
        private readonly INumericProperty m_PurgeFlowProperty;
        private readonly PumpSolventState m_SolventState;
        private readonly bool m_SetPurgeFlow;

        #endregion


        #region constructor ==========================================================

        /// <summary>
        /// Initializes a new instance of the PumpAutoPurgeComponentUltiMate class
        /// </summary>
        /// <param name="startup">The current startup object</param>
        /// <param name="deviceSymbol">Device symbol</param>
        /// <param name="solventSettings">Solvent settings</param>
        /// <param name="parentNode">Parent node</param>
        /// <param name="solventState">User defined solvent state</param>
        /// <param name="availableSamplers">List of available samplers with PumpDevice property</param>
        /// <param name="defaultPurgeFlow">Default purge flow (here instead of device to consider old devices)</param>
        /// <param name="setPurgeFlow">True, if the purge flow parameter should be shown</param>
        public PumpAutoPurgeComponentUltiMate( ISmartStartup startup,
                                               ISymbol deviceSymbol, PurgeSolventSettings solventSettings,
                                               ISmartXSettingsNode parentNode, PumpSolventState solventState,
                                               IList<IDevice> availableSamplers,
                                               double defaultPurgeFlow, bool setPurgeFlow )
            : base( startup )
        {
            if (deviceSymbol == null)
                throw new ArgumentNullException("deviceSymbol");
            if (parentNode == null)
                throw new ArgumentNullException("parentNode");
            // An empty list, as GetAutoPurgeSamplers can return, is rejected here.
            if (availableSamplers == null || availableSamplers.Count < 1)
                throw new ArgumentException("Must not be null and must define at least one sampler");

            m_DeviceSymbol = deviceSymbol;
            m_SolventSettings = solventSettings;
            m_ParentNode = parentNode;
            m_SolventState = solventState;
            m_AvailableSamplers = availableSamplers;
            m_SetPurgeFlow = setPurgeFlow;

            m_PurgeDurationProperty = m_DeviceSymbol.Child("PurgeTime") as INumericProperty;
            // Looked up even when setPurgeFlow is false, though then it is not used.
            m_PurgeFlowProperty = m_DeviceSymbol.Child("PurgeFlow") as INumericProperty;

            var flowProperty = GenericPump.GetFlowSymbol(m_DeviceSymbol);
            // The caller's value is taken as ml/min and stored in the unit of the pump's flow data
            // type.
            m_DefaultPurgeFlow = TypeHelper.ConvertUnitOfConstant(flowProperty.DataType, "ml/min", defaultPurgeFlow, true);
            m_DefaultPurgeTime = PurgeDefaultDurationSeconds; // in seconds!

            // Must come last because it reads every field assigned above.
            CreateComponents();
        }

        #endregion


        #region private methods =======================================================

        private void CreateComponents()
        {
            // The lambda defers reading, so the task sees CanCreateSteps as it is when steps are
            // made, not as it was at construction.
            Func<bool> canCreateSteps = () => m_ParentNode.CanCreateSteps;

            // add a component for the sampler
            SettingsID id = new SettingsID(m_DeviceSymbol, "AutoPurgeSamplerList");

            // The settings ID is keyed by the pump symbol plus a fixed name, so each pump gets its
            // own selector setting.
            var symbolSelector = new SymbolSelector(Settings, id, Resources.StartupSettingsPurgeSampler, m_AvailableSamplers);

            symbolSelector.DisableOnSingleItem();

            // The order of these Add calls sets the order of the child nodes: sampler, duration,
            // then flow.
            m_ParentNode.Children.Add(symbolSelector.SettingsNode);


            // add a component for auto purge duration
            id = new SettingsID(m_DeviceSymbol, "AutoPurgeDuration");
            ISmartXParameterNode autoPurgeDurationNode = Settings.CreateParameterNode(id,
                                                                                      Resources.PumpPurgeDurationDisplayName,
                                                                                      m_PurgeDurationProperty.DataType,
                                                                                      m_DefaultPurgeTime);
            m_ParentNode.Children.Add(autoPurgeDurationNode);


            // Stays null when setPurgeFlow is false, and the task then receives null for the flow
            // node.
            ISmartXParameterNode autoPurgePurgeFlowNode = null;
            if (m_SetPurgeFlow)
            {
                // add a component for auto purge flow
                id = new SettingsID(m_DeviceSymbol, "AutoPurgePurgeFlow");
                autoPurgePurgeFlowNode = Settings.CreateParameterNode(id,
                    Resources.PumpPurgeFlowDisplayName,
                    m_PurgeFlowProperty.DataType,
                    m_DefaultPurgeFlow);
                m_ParentNode.Children.Add(autoPurgePurgeFlowNode);
            }


            // add the auto purge task
            var autoPurgeTask = new PumpAutoPurgeTask(new PumpAutoPurgeTask.PurgeProperties(m_DeviceSymbol), symbolSelector, m_SolventSettings, autoPurgeDurationNode,
                                                       m_SolventState, canCreateSteps, m_DefaultPurgeFlow, autoPurgePurgeFlowNode);
            // The task gets the selector, both parameter nodes and the converted default flow, and
            // is added for the active startup scope.
            Tasks.Add(autoPurgeTask, Category, StartupScope.Active);
        }

        #endregion

        #region public methods ========================================================

        /// <summary>
        /// Returns null when the pump lacks PurgeViaSampler, and otherwise a list that may be
        /// empty; the predicate selects the sampler family.
        /// </summary>
        public static IList<IDevice> GetAutoPurgeSamplers(ISmartXPlugIn plugIn, ISymbol pumpDevice, 
            Func<IDevice, bool> isAutoPurgeSamplerPredicate)
        {
            // not all pumps have properties for auto-purge (depends on firmware version)
            if (!CanAutoPurge(pumpDevice))
                return null;

            // find all auto-purge samplers whose PumpDevice property is used in the method
            var samplers = new List<IDevice>(GetAutoPurgeSamplers(plugIn, isAutoPurgeSamplerPredicate)
                .Where(sampler => ExistsSamplerPumpDevicePropertyInMethod(plugIn, sampler)));

            // Copying into a new list runs the method-step search once per candidate sampler, at
            // this call.
            return samplers;
        }

        #endregion

        #region private methods =======================================================

        /// <summary>
        /// Only presence is checked, not the property's value.
        /// </summary>
        private static bool CanAutoPurge(ISymbol pumpDevice)
        {
            if (pumpDevice == null)
                throw new ArgumentNullException("pumpDevice");

            var prop = pumpDevice.Child(SymbolName.PurgeViaSampler);
            return prop != null;
        }

        private static IEnumerable<IDevice> GetAutoPurgeSamplers( ISmartXPlugIn plugIn,
            Func<IDevice, bool> isAutoPurgeSamplerPredicate)
        {
            if (plugIn == null)
                throw new ArgumentNullException("plugIn");
            
            // The result is lazy, and the predicate is called only for devices that already passed
            // IsInjectDevice.
            return plugIn.GetAllDevices().Where( device => GenericSampler.IsInjectDevice(device) && isAutoPurgeSamplerPredicate(device) );
        }

        /// <summary>
        /// Tests whether the specified sampler has a PumpDevice property that is used in the method
        /// </summary>
        private static bool ExistsSamplerPumpDevicePropertyInMethod( ISmartXPlugIn plugIn, ISymbol sampler )
        {
            // A sampler without a PumpDevice property, or a plug-in without a base method, is
            // excluded. A match needs a step whose Symbol is that same property object.
            var poi = sampler.Child("PumpDevice") as IProperty;
            if (poi == null)
                return false;

            var method = plugIn.BaseMethod;
            if (method == null)
                return false;

            return method.GetAllSymbolSteps().Any( step => step.Symbol == poi );
        }
        #endregion
    }

    #endregion
}
