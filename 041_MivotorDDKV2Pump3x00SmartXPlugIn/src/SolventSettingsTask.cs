/*
 * A SmartX task that writes the purge solvent composition into the method. OnDefineStages
 * registers the method stage at time zero. OnCreateSteps writes into the first time step of the
 * stage it receives. The settings node decides whether steps can be created.
 */
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.SmartX;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.SmartX.StartupComponents;
using Mivotor.Chromeleon.DDK.V2.Symbols;

namespace Mivotor.DDK.V2.Pump3x00.SmartXPlugIn
{
	internal class SolventSettingsTask : ISmartXTask
	{
		private readonly ISmartXSettingsNode m_Settings;
		private readonly PurgeSolventSettings m_PurgeSolventSettings;
		private readonly PumpSolventState m_PumpSolventState;

		internal SolventSettingsTask(
			ISmartXSettingsNode settings,
			PurgeSolventSettings purgeSolventSettings,
			PumpSolventState pumpPumpSolventState)
		{
			m_Settings = settings;
			m_PurgeSolventSettings = purgeSolventSettings;
			m_PumpSolventState = pumpPumpSolventState;
		}

		public bool CanCreateSteps => m_Settings.CanCreateSteps;

		public void OnCreateSteps(SmartXCreateStepsArgs args)
		{
			var method = args.Method;
			// The stage must hold at least one time step.
			var initialTimeStep = args.Stage.TimeSteps[0];

			// If there are no purge settings, nothing is written, but the stage is still
			// registered.
			if (m_PurgeSolventSettings != null)
			{
				m_PumpSolventState.WritePumpPurgeSolventComposition(method, initialTimeStep, m_PurgeSolventSettings.GetFirstSolventsToPurge());
			}
		}

		public void OnDefineStages(SmartXDefineStageArgs args)
		{
			args.RegisterStage(SmartStartupStage.MethodStage, MethodTime.Zero);
		}
	}
}
