/*
 * Builds a tab-indented, plain-text report of a sampler configuration from a parsed configuration
 * and looks up attached instrument names through an instrument info source. ToString creates a new
 * shared StringBuilder and then appends the general, relay and input sections in that order, with
 * each private generator writing into that same buffer. The general section branches on the number
 * of injection units: exactly one unit gets a single block, and any other count is reported as a
 * left/right pair. The relay and input sections walk XML node lists, print only enabled entries
 * that are not hidden, and fall back to a "none" line when nothing qualifies.
 */
using System;
using System.Diagnostics;
using System.Text;
using System.Xml;
using Brimerel.Vanquish.Sampler.Config.Properties;
using Brimerel.Vanquish.Utils;
using Mivotor.Chromeleon.DDK;

namespace Brimerel.Vanquish.Sampler.Config
{
	/// <summary>
	/// Holds the parser and instrument lookup passed to the constructor, and rebuilds the report
	/// text on every ToString call.
	/// </summary>
	class ReportGenerator
	{
		#region Variables

		readonly SamplerConfigurationParser m_cfg;
		/// <summary>
		/// Set only by ToString, so the private generators fail with a null reference if they are
		/// called before it.
		/// </summary>
		StringBuilder m_cfgStr;
		readonly IInstrumentInfo m_instrumentList;
		
		#endregion Variables

		#region Constructor

		internal ReportGenerator(SamplerConfigurationParser cfg, IInstrumentInfo instrumentList)
		{
			m_cfg = cfg;
            m_instrumentList = instrumentList;
        }

		#endregion Constructor

		#region Methods

		#region Public methods

		public override string ToString()
		{
			// A fresh builder makes each call return one complete report instead of adding to the
			// text from an earlier call.
			m_cfgStr = new StringBuilder();
			GenerateGeneralSection();
			GenerateRelaysSection();
			GenerateInputsSection();
			return m_cfgStr.ToString();
		}

		#endregion Public methods

		#region Private methods

		private void GenerateGeneralSection()
		{
			m_cfgStr.AppendLine($"\t\t{string.Format(Resources.ReportDeviceType, m_cfg.DriverParameter("Subtype", Resources.Unknown))}");
			m_cfgStr.AppendLine($"\t\t{string.Format(Resources.ReportDeviceNameMain, m_cfg.GetDeviceName("MainDevice"))}");
			m_cfgStr.AppendLine($"\t\t{string.Format(Resources.ReportNumberOfInjectionUnits, m_cfg.NumberOfInjectionUnits.ToString())}");
			// When relay 2 is enabled as a relay, every unit reports no inject response signal.
			// Otherwise the single or left unit reports relay 2.
			bool shouldnotbeinjected = m_cfg.RelayEnabled("sampler_relay_2");
			if (m_cfg.NumberOfInjectionUnits == 1)
			{
				m_cfgStr.AppendLine($"\t\t{string.Format(Resources.ReportDeviceNameInjectionUnit, m_cfg.GetDeviceName("Sampler1"))}");
				m_cfgStr.AppendLine($"\t\t\t{string.Format(Resources.ReportInjectResponseSignal, shouldnotbeinjected ? Resources.ReportRelayNone : Resources.ReportRelay2)}");

				//HPG stroke synchronization
				bool hpgSync = bool.Parse(m_cfg.DeviceParameter("Sampler1", "HPG Sync", "False"));
				m_cfgStr.AppendLine($"\t\t\t{string.Format(Resources.ReportHPGStrokeSync, hpgSync ? Resources.ReportYes : Resources.ReportNo)}");
			}
			else
			{
				// Only a value of 0 selects relay 1 for the right unit. A missing parameter
				// defaults to 1, which gives relay 2.
				int injectResponseMode = m_cfg.IntDeviceParameter("Sampler2", "InjectResponseMode", 1);
				// A missing parameter uses "0". Text that is not numeric makes Convert.ToInt32
				// throw a FormatException.
				var left = (InstrumentID)Convert.ToInt32(m_cfg.DeviceParameter("Sampler1", "Instruments", "0"));
				m_cfgStr.AppendLine($"\t\t{Resources.ReportDeviceNameLeftInjectionUnit}");
				m_cfgStr.AppendLine($"\t\t\t{string.Format(Resources.ReportDeviceNameAttachedTo, m_cfg.GetDeviceName("Sampler1"), m_instrumentList.GetInstrumentName(left))}");
				m_cfgStr.AppendLine($"\t\t\t{string.Format(Resources.ReportInjectResponseSignal, shouldnotbeinjected ? Resources.ReportRelayNone : Resources.ReportRelay2)}");
				
				//HPG stroke synchronization
				bool hpgSync = bool.Parse(m_cfg.DeviceParameter("Sampler1", "HPG Sync", "False"));
				m_cfgStr.AppendLine($"\t\t\t{string.Format(Resources.ReportHPGStrokeSync, hpgSync ? Resources.ReportYes : Resources.ReportNo)}");

				//Next unit
				var right = (InstrumentID)Convert.ToInt32(m_cfg.DeviceParameter("Sampler2", "Instruments", "0"));
				m_cfgStr.AppendLine($"\t\t{Resources.ReportDeviceNameRightInjectionUnit}");
				m_cfgStr.AppendLine($"\t\t\t{string.Format(Resources.ReportDeviceNameAttachedTo, m_cfg.GetDeviceName("Sampler2"), m_instrumentList.GetInstrumentName(right))}");
				string responseSignal;
				// Example: with relay 2 disabled as a relay and InjectResponseMode 0, the right
				// unit reports relay 1, while the left unit still reports relay 2.
				if (shouldnotbeinjected)
					responseSignal = Resources.ReportRelayNone;
				else
					if (injectResponseMode == 0)
						responseSignal = Resources.ReportRelay1;
					else
						responseSignal = Resources.ReportRelay2;
				m_cfgStr.AppendLine($"\t\t\t{string.Format(Resources.ReportInjectResponseSignal, responseSignal)}");

				//HPG stroke synchronization
				hpgSync = bool.Parse(m_cfg.DeviceParameter("Sampler2", "HPG Sync", "False"));
				m_cfgStr.AppendLine($"\t\t\t{string.Format(Resources.ReportHPGStrokeSync, hpgSync ? Resources.ReportYes : Resources.ReportNo)}");
			}
			// In demo mode the USB address line is left out.
			if (m_cfg.IsDemoMode)
				m_cfgStr.AppendLine($"\t\t{Resources.ReportVirtualModeOn}");
			else
			{
				m_cfgStr.AppendLine($"\t\t{Resources.ReportVirtualModeOff}");
				m_cfgStr.AppendLine($"\t\t{string.Format(Resources.ReportUsbAddress, m_cfg.CommunicationParameter("Address", ""))}");
			}
			m_cfgStr.AppendLine($"\t\t{Resources.ReportTemperatureControl}{(m_cfg.HasTemperatureControl ? Resources.ReportEnabled : Resources.ReportDisabled)}");
			m_cfgStr.AppendLine($"\t\t{Resources.ReportBarcodeControl}{(m_cfg.HasBarcodeReader ? Resources.ReportYes : Resources.ReportNo)}");

            //Pump Stroke Synchronization
            string pumpSyncState = m_cfg.DeviceParameter("Sampler1", "Pump Stroke Sync Port", "");
            // A missing or empty port is shown as the localized "none" text.
            if (string.IsNullOrEmpty(pumpSyncState))
                pumpSyncState = Resources.ReportPumpLinkNone;
            // The "left" caption is used for any count other than 1, but the right-unit line below
            // is added only when the count is exactly 2.
            string pumpLinkCaption = m_cfg.NumberOfInjectionUnits == 1 ? Resources.ReportPumpLink : Resources.ReportPumpLinkLeft;
            m_cfgStr.AppendLine($"\t\t{pumpLinkCaption}{pumpSyncState}");
			if (m_cfg.NumberOfInjectionUnits == 2)
            {
                pumpSyncState = m_cfg.DeviceParameter("Sampler2", "Pump Stroke Sync Port", "");
                if (string.IsNullOrEmpty(pumpSyncState))
                    pumpSyncState = Resources.ReportPumpLinkNone;
                m_cfgStr.AppendLine($"\t\t{Resources.ReportPumpLinkRight}{pumpSyncState}");
			}
			m_cfgStr.AppendLine($"\t\t{Resources.ReportChargerSupport}");
            m_cfgStr.AppendLine($"\t\t\t{string.Format(Resources.ReportEnabled_F, m_cfg.ChargerEnabled ? Resources.ReportYes : Resources.ReportNo)}");
            if (m_cfg.ChargerEnabled)
            {
                m_cfgStr.AppendLine($"\t\t\t{string.Format(Resources.ReportDeviceNameCharger_F, m_cfg.DeviceParameter("Charger", "Device Name", ""))}");
				if (!m_cfg.IsDemoMode)
					m_cfgStr.AppendLine($"\t\t\t{string.Format(Resources.ReportChargerCOMPort_F, m_cfg.ChargerCOMPort)}");
				// The rack text is indexed by reservedRacks - 1, so values 1 to 4 map to "Y"
				// through "YBGR". For example, 3 gives "YBG". Any value outside 1 to 4 throws
				// IndexOutOfRangeException.
				string[] racks= { "Y", "YB", "YBG", "YBGR" };
				int reservedRacks = m_cfg.IntDeviceParameter("Charger", "CarouselRacksForCharger", 1); 
				m_cfgStr.AppendLine($"\t\t\t{string.Format(Resources.ReportChargerReservedRacks, reservedRacks, racks[reservedRacks -1])}");
				// A missing SIIDelay parameter is reported as 10.
				int siiDelay = m_cfg.IntDeviceParameter("Charger", "SIIDelay", 10);
				m_cfgStr.AppendLine($"\t\t\t{string.Format(Resources.ReportSIIModeDelay, siiDelay)}");
			}
			else
			{
				// Without a charger, external rack transfer support is reported instead.
				// bool.Parse throws on any stored text that is not a boolean literal, and a
				// missing value defaults to "False".
				bool smcEnabled = bool.Parse(m_cfg.DeviceParameter("MainDevice", "ExternalRackTransfer", "False"));
				m_cfgStr.AppendLine($"\t\t{string.Format(Resources.ReportExternalRackTransferSupport_F, smcEnabled ? Resources.ReportEnabled : Resources.ReportDisabled)}");
			}
		}

		private void GenerateRelaysSection()
		{
			m_cfgStr.AppendLine($"\t\t{Resources.ReportUsedRelays}");
			XmlNodeList psNodeList = m_cfg.GetRelayNodeList();
			// count is the 1-based position among all relay nodes, skipped ones included. For
			// example, if the second relay is disabled, the report lists 1 and 3.
			int count = 1;
			// Counts only the relays that are actually printed. Zero triggers the "none" line at
			// the end.
			int relaysFound = 0;
			foreach (XmlNode node in psNodeList)
			{
				string devName = m_cfg.NodeParameter(node, "Name", "");
				if (m_cfg.FlagNodeParameter(node, "Enabled", false))
				{
					if (!m_cfg.IsHidden(node))
					{
						relaysFound++;
						m_cfgStr.AppendLine($"{"\t\t\t"}{string.Format(Resources.ReportRelayDeviceName, count.ToString(), devName)}");
					}
					else
						System.Diagnostics.Trace.WriteLine($"Relay: {devName} is marked hidden - so skipped");
				}
				else
					System.Diagnostics.Trace.WriteLine($"Relay: {devName} is disabled - so skipped");


				// Advances for every node, whether it was printed or skipped, so each number
				// matches the node's position in the list.
				count++;
			}
			if (relaysFound == 0)
				m_cfgStr.AppendLine($"\t\t\t{Resources.ReportRelayNone}");
		}


		private void GenerateInputsSection()
		{
			m_cfgStr.AppendLine($"\t\t{Resources.ReportUsedInputs}");
			XmlNodeList psNodeList = m_cfg.GetInputNodeList();
			// Numbers inputs by their position in the list, in the same way as the relay section,
			// so skipped inputs leave gaps.
			int count = 1;
			int inputsFound = 0;
			foreach (XmlNode node in psNodeList)
			{
				string devName = m_cfg.NodeParameter(node, "Name", "");
				if (m_cfg.FlagNodeParameter(node, "Enabled", false))
				{
					if (!m_cfg.IsHidden(node))
					{
						inputsFound++;
						m_cfgStr.AppendLine($"{"\t\t\t"}{string.Format(Resources.ReportInputDeviceName, count.ToString(), devName)}");
					}
					else
						System.Diagnostics.Trace.WriteLine($"Input: {devName} is marked hidden - so skipped");
				}
				else
					System.Diagnostics.Trace.WriteLine($"Input: {devName} is disabled - so skipped");


				count++;
			}

			// Printed when every input node is disabled or hidden, or when the list is empty.
			if (inputsFound == 0)
				m_cfgStr.AppendLine($"\t\t\t{Resources.ReportInputNone}");
		}
		#endregion Private methods

		#endregion Methods
	}
}
