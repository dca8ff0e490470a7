using System;
using System.Collections.Generic;
using System.Linq;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.SmartX;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.SmartX.Components;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.SmartX.StartupComponents;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using Mivotor.Chromeleon.DDK.V2.Symbols.DeviceHelper;
using Mivotor.Chromeleon.DDK.V2.Symbols.TypeHelper;

namespace Mivotor.DDK.V2.Pump3x00.SmartXPlugIn
{
	/// <summary>
	/// Component class for the pump auto-purge startup component.
	/// This similar but separate component to the PumpAutoPurgeComponent as it supports the PurgeViaSamplerAvailable symbol.
	/// </summary>
    class PumpAutoPurgeComponentVanquish :
        StartupComponentBase
    {
        private const DeviceCategory Category = DeviceCategory.Startup;

        private static class SymbolName
        {
            public const string PurgeViaSamplerAvailable = "PurgeViaSamplerAvailable";
        }

        private readonly PurgeSolventSettings m_SolventSettings;
        private readonly ISymbol m_DeviceSymbol;

        /// <summary>
        /// Starting value is 90 seconds.
        /// </summary>
        private const double PurgeDefaultDurationSeconds = 90;

        private readonly ISmartXSettingsNode m_ParentNode;
        private readonly double m_DefaultPurgeFlow;
        private readonly double m_DefaultPurgeTime;

        private readonly IList<IDevice> m_AvailableSamplers;

        private readonly INumericProperty m_PurgeDurationProperty;
        private readonly INumericProperty m_PurgeFlowProperty;

        private readonly PumpSolventState m_SolventState;

        /// <summary>
        /// Indicates whether the pump device set a custom purge flow in addition to the purge time.
        /// </summary>
        private readonly bool m_SetPurgeFlow;

        #region CreateComponents

        /// <summary>
        /// Initializes a new instance of the <see cref="PumpAutoPurgeComponentVanquish"/> class.
        /// </summary>
        /// <exception cref="ArgumentNullException">Thrown if a required parameter is null (so that Code Analysis recognizes unconditional
        /// checking for null).</exception>
        public PumpAutoPurgeComponentVanquish(
            ISmartStartup startup, ISymbol deviceSymbol, PurgeSolventSettings solventSettings,
            ISmartXSettingsNode parentNode, PumpSolventState solventState, IList<IDevice> availableSamplers, double defaultPurgeFlow, bool setPurgeFlow)
            : base(startup)
        {
            if (deviceSymbol == null)
            {
                throw new ArgumentNullException("deviceSymbol");
            }

            if (parentNode == null)
            {
                throw new ArgumentNullException("parentNode");
            }

            // The sampler selector needs at least one entry. The public GetAutoPurgeSamplers
            // returns null when the pump cannot purge via a sampler, and an empty list when no
            // sampler qualifies, so callers must check before constructing.
            if (availableSamplers == null || availableSamplers.Count < 1)
            {
                throw new ArgumentException("Must not be null and must define at least one sampler");
            }

            m_DeviceSymbol = deviceSymbol;
            m_SolventSettings = solventSettings;
            m_ParentNode = parentNode;
            m_SolventState = solventState;
            m_AvailableSamplers = availableSamplers;
            m_SetPurgeFlow = setPurgeFlow;

            // The cast yields null if the pump has no PurgeTime child. CreateComponents reads its
            // DataType unconditionally, so the pump must expose PurgeTime.
            m_PurgeDurationProperty = m_DeviceSymbol.Child("PurgeTime") as INumericProperty;

            // PurgeFlow is read only when setPurgeFlow is true, so pumps without this child must
            // pass false.
            m_PurgeFlowProperty = m_DeviceSymbol.Child("PurgeFlow") as INumericProperty;

            var flowProperty = GenericPump.GetFlowSymbol(m_DeviceSymbol);

            // The caller gives the default flow in ml/min. It is converted to the unit of the
            // pump's flow data type so it matches the units the flow parameter node works in.
            m_DefaultPurgeFlow = TypeHelper.ConvertUnitOfConstant(flowProperty.DataType, "ml/min", defaultPurgeFlow, true);
            // The default duration is always the fixed 90 s, whatever the pump.
            m_DefaultPurgeTime = PurgeDefaultDurationSeconds;

            // This runs last because it reads every field assigned above.
            CreateComponents();
        }

        /// <summary>
        /// Create the device specific settings (if any) which should be added to the SmartX set up method for an auto-purge startup component
        /// for the pump.
        /// </summary>
        private void CreateComponents()
        {
            // This delegate describes: There can be settings nodes added to the recordmethod tree.
            Func<bool> canCreateCheck = () => m_ParentNode.CanCreateSteps;

            SettingsID id;

            // Create the samplers list.
            id = new SettingsID(m_DeviceSymbol, "AutoPurgeSamplerList");
            SymbolSelector componentSamplerList = new SymbolSelector(Settings, id, Properties.Resources.StartupSettingsPurgeSampler, m_AvailableSamplers);

            // With a single sampler there is nothing to choose, so the list is shown but cannot be
            // changed.
            componentSamplerList.DisableOnSingleItem();

            m_ParentNode.Children.Add(componentSamplerList.SettingsNode);

            // Create the duration parameter node
            id = new SettingsID(m_DeviceSymbol, "AutoPurgeDuration");
            ISmartXParameterNode componentParameterPurgeTime = Settings.CreateParameterNode(
                id, Properties.Resources.PumpPurgeDurationDisplayName, m_PurgeDurationProperty.DataType, m_DefaultPurgeTime);

            m_ParentNode.Children.Add(componentParameterPurgeTime);

            ISmartXParameterNode componentParameterPurgeFlow;
            if (m_SetPurgeFlow)
            {
                // Create the flow rate parameter node
                id = new SettingsID(m_DeviceSymbol, "AutoPurgePurgeFlow");
                componentParameterPurgeFlow = Settings.CreateParameterNode(
                    id, Properties.Resources.PumpPurgeFlowDisplayName, m_PurgeFlowProperty.DataType, m_DefaultPurgeFlow);

                // Add the flow rate parameter to the component settings
                m_ParentNode.Children.Add(componentParameterPurgeFlow);
            }
            else
                componentParameterPurgeFlow = null;

            // Create the instrument method task which does the actual purging,
            // giving it access to all components listed above.
            PumpAutoPurgeTask startupTask = new PumpAutoPurgeTask(
                new PumpAutoPurgeTask.PurgeProperties(m_DeviceSymbol), componentSamplerList, m_SolventSettings,
                componentParameterPurgeTime, m_SolventState, canCreateCheck, m_DefaultPurgeFlow,
                componentParameterPurgeFlow);

            // Add the task as an instrument method startup task.
            Tasks.Add(startupTask, DeviceCategory.Startup, StartupScope.StartTime);
        }

        #endregion // CreateComponents

        /// <summary>
        /// Retrieves a list of devices than can be used to purge the pump.
        /// </summary>
        /// <param name="plugIn">The SmartX plugin retrieving the settings</param>
        /// <param name="pumpDevice">The pump flow symbol</param>
        /// <param name="isAutoPurgeSamplerPredicate">Delegate to indicate if a given device can be used as a purge sampler</param>
        /// <returns>A list of devices than can be used to purge the pump.</returns>
        public static IList<IDevice> GetAutoPurgeSamplers(ISmartXPlugIn plugIn, ISymbol pumpDevice, Func<IDevice, bool> isAutoPurgeSamplerPredicate)
        {
            // Null means the pump cannot purge via a sampler, which is different from an empty
            // list (no matching sampler).
            if (!CanAutoPurge(pumpDevice))
            {
                return null;
            }
            // The query is deferred, so copying it here runs GetAllDevices and the predicate once
            // and fixes the result.
            return new List<IDevice>(GetAutoPurgeSamplers(plugIn, isAutoPurgeSamplerPredicate));
        }

        private static bool CanAutoPurge(ISymbol flowUnit)
        {
            if(flowUnit == null)
            {
                throw new ArgumentNullException("flowUnit");
            }
            INumericProperty property = flowUnit.Child(SymbolName.PurgeViaSamplerAvailable) as INumericProperty;
            // The numeric symbol is read as a flag: an OnlineValue of 1 gives true and 0 gives
            // false. A missing symbol counts as not available.
            return property != null && property.OnlineValue > 0.5;
        }

        /// <summary>
        /// Gets the auto Purge samplers.
        /// </summary>
        /// <param name="plugIn">The smart x plug in.</param>
        /// <param name="isAutoPurgeSamplerPredicate">Delegate to indicate if a given device can be used as a purge sampler</param>
        /// <returns>The Purge samplers.</returns>
        private static IEnumerable<IDevice> GetAutoPurgeSamplers(ISmartXPlugIn plugIn, Func<IDevice, bool> isAutoPurgeSamplerPredicate)
        {
            if(plugIn == null)
            {
                throw new ArgumentNullException("plugIn");
            }
            // A device must be an inject device and also pass the caller's predicate.
            return from samplingUnit in plugIn.GetAllDevices()
                   where GenericSampler.IsInjectDevice(samplingUnit) && isAutoPurgeSamplerPredicate(samplingUnit)
                   select samplingUnit;
        }
    }
}
