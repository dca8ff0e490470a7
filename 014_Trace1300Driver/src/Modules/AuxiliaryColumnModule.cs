/*
 * Adds an auxiliary-carrier column on top of Column, with diagnostic properties turned off and a
 * ColumnLocation property created when both configs are present.
 */
using System;
using Trace1300.Driver.MethodParameters;
using Trace1300.Driver.Utils;
using GcUtils.Modules;
using Trace1300Utils;
using Mivotor.Chromeleon.Symbols;

namespace Trace1300.Driver.Modules
{
	internal class AuxiliaryColumnModule : Column
	{
		private readonly AuxColumnConfig m_ColumnConfig;
		private readonly Trace1300Utils.AuxModuleConfig m_AuxModuleConfig;
		/// <summary>
		/// With a null cfg, the base receives ColumnType.Back and m_ColumnConfig stays null.
		/// </summary>
		internal AuxiliaryColumnModule(Trace1300Utils.AuxModuleConfig auxCfg, AuxColumnConfig cfg, GcMain gcMain, string carrierName) : base(cfg, gcMain, cfg != null ? cfg.ColumnType : Trace1300Utils.ColumnType.Back, carrierName)
		{
			if (cfg != null)
			{
				m_ColumnConfig = cfg;
			}
			m_AuxModuleConfig = auxCfg;
			NeedToCreateDiagnosticProperties = false;
		}

		public override void Init(IDriverInfo driver, IDevice owner)
		{
			base.Init(driver, owner);
			if (m_AuxModuleConfig != null)
			{
				if (m_ColumnConfig != null)
				{
					Config_AuxCarrierColumnPos cparam = new Config_AuxCarrierColumnPos(m_AuxModuleConfig.Index, m_ColumnConfig.ColumnType);
					// Addressed by module index and column type; initial value 0.
					CreateEnumProperty<ColumnLocation>("ColumnLocation", cparam, 0, true, AuditLevel.OnlyMethodChange);
				}
			}
		}
	}
}
