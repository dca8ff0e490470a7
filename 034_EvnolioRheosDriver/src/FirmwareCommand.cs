/*
 * Maps each device operation to the short ASCII mnemonic sent to the pump firmware. Reads are
 * usually the two-letter mnemonic prefixed with '?', and writes, resets and actions the bare two
 * letters, so GetFlowRate is "?FR" and SetFlowRate is "FR". Every member is a read-only static
 * property returning a string literal, so callers cannot alter the table. The strings carry no
 * arguments or terminators themselves. The class is internal, keeping these mnemonics out of the
 * public API.
 */
namespace Evnolio.Rheos.Driver
{
	internal static class FirmwareCommand
	{
		public static string GetSerialNumber { get { return "?SN"; } }
		public static string SetSerialNumber { get { return "SN"; } }
		
		public static string GetBoardNumber { get { return "?BN"; } }
		public static string SetBoardNumber { get { return "BN"; } }
		
		public static string GetFirmwareVersion { get { return "?FW"; } }
		
		public static string GetHardwareVersion { get { return "?HW"; } }
		
		/// <summary>
		/// SU has no query form; it is an action only.
		/// </summary>
		public static string SetSaveUserSettings { get { return "SU"; } }
		
		public static string GetPumpName { get { return "?NA"; } }
		public static string SetPumpName { get { return "NA"; } }
		
		/// <summary>
		/// UP likewise exists only in its bare form.
		/// </summary>
		public static string SetUpgradeFirmware { get { return "UP"; } }
		
		public static string GetFlowRate { get { return "?FR"; } }
		public static string SetFlowRate { get { return "FR"; } }
		
		/// <summary>
		/// Pause and resume are separate mnemonics, PP and PR, rather than one setting written with
		/// a value.
		/// </summary>
		public static string SetPausePump { get { return "PP"; } }
		public static string SetResumePump { get { return "PR"; } }
		
		public static string GetAccelDecel { get { return "?XA"; } }
		public static string SetAccelDecel { get { return "XA"; } }
		
		/// <summary>
		/// ?PR reads pressure while the bare PR above resumes the pump, so stripping the '?' from a
		/// read does not always give its matching write.
		/// </summary>
		public static string GetPressure { get { return "?PR"; } }
		
		public static string GetPressureSamplingTime { get { return "?SD"; } }
		public static string SetPressureSamplingTime { get { return "SD"; } }
		
		public static string GetForceSensors { get { return "?FS"; } }
		
		public static string GetPressureLimits { get { return "?PM"; } }
		public static string SetPressureLimits { get { return "PM"; } }
		
		/// <summary>
		/// AZ is an action with no read form.
		/// </summary>
		public static string SetAutoZeroSensors { get { return "AZ"; } }
		
		/// <summary>
		/// Here the write is declared before the read; the mnemonics still follow the '?' pattern.
		/// </summary>
		public static string SetPressureScaling { get { return "PS"; } }
		public static string GetPressureScaling { get { return "?PS"; } }
		
		public static string SetPressureZeroOffset { get { return "PZ"; } }
		public static string GetPressureZeroOffset { get { return "?PZ"; } }

		/// <summary>
		/// EE addresses system parameters and SV system variables; RP below resets the parameters
		/// and has no read form.
		/// </summary>
		public static string GetSystemParameter { get { return "?EE"; } }
		public static string SetSystemParameter { get { return "EE"; } }
		
		public static string GetSystemVariable { get { return "?SV"; } }
		public static string SetSystemVariable { get { return "SV"; } }

		public static string ResetSystemParameters { get { return "RP"; } }

		public static string GetCanOpenVariable { get { return "?OD"; } }
		public static string SetCanOpenVariable { get { return "OD"; } }
		
		public static string GetRunTime { get { return "?TI"; } }
		
		public static string GetStatus { get { return "?ST"; } }
		
		public static string GetError { get { return "?RE"; } }
		/// <summary>
		/// Errors are cleared with CE, not with the bare form of ?RE.
		/// </summary>
		public static string ClearError { get { return "CE"; } }
		
		public static string GetMotorCurrent { get { return "?CU"; } }
		
		public static string GetCompoundA { get { return "?QA"; } }
		
		public static string GetCompoundB { get { return "?QB"; } }
		
		public static string GetExtendedStatus { get { return "?SE"; } }
		
		public static string GetAutoCCF { get { return "?AC"; } }
		public static string SetAutoCCF { get { return "AC"; } }

		public static string GetCCF { get { return "?CC"; } }
		public static string SetCCF { get { return "CC"; } }
		
		public static string GetPCA { get { return "?PC"; } }
		public static string SetPCA { get { return "PC"; } }

		public static string GetAngleG { get { return "?AG"; } }
		public static string SetAngleG { get { return "AG"; } }
		
		public static string GetAngleP { get { return "?AP"; } }
		public static string SetAngleP { get { return "AP"; } }
		
		public static string GetCamAngle { get { return "?CA"; } }
		
		public static string GetValveStates { get { return "?VO"; } }
		public static string SetValveStates { get { return "VO"; } }
		
		/// <summary>
		/// For counters and accumulated times, the bare form of a read is a reset rather than a
		/// set: NS clears the count read by ?NS, and NP, TP, TT and MC do the same for their reads.
		/// </summary>
		public static string GetStrokeCount { get { return "?NS"; } }
		public static string ResetStrokeCount { get { return "NS"; } }
		
		public static string GetPowerUpDownCounts { get { return "?NP"; } }
		public static string ResetPowerUpDownCounts { get { return "NP"; } }
		
		public static string GetPumpingTime { get { return "?TP"; } }
		public static string ResetPumpingTime { get { return "TP"; } }
		
		public static string GetTotalTime { get { return "?TT"; } }
		public static string ResetTotalTime { get { return "TT"; } }
		
		public static string GetMaxMotorCurrent { get { return "?MC"; } }
		public static string ResetMaxMotorCurrent { get { return "MC"; } }
		
		public static string GetCamIndexInfo { get { return "?CI"; } }
		/// <summary>
		/// CI references the cam index; it does not write the value returned by ?CI.
		/// </summary>
		public static string ReferenceCamIndex { get { return "CI"; } }
		
		public static string GetOperatingTime { get { return "?OT"; } }
		public static string SetOperatingTime { get { return "OT"; } }

		public static string GetStandbyTime { get { return "?YT"; } }
		public static string SetStandbyTime { get { return "YT"; } }
		
		public static string GetPowerOnTime { get { return "?WT"; } }
		public static string SetPowerOnTime { get { return "WT"; } }

		/// <summary>
		/// Valve configuration, valve data and closing time are read-only, with no bare forms.
		/// </summary>
		public static string GetValveConfiguration { get { return "?VP"; } }

		public static string GetValveData { get { return "?VD"; } }

		public static string GetValveClosingTime { get { return "?VC"; } }

		public static string GetSolventProportions { get { return "?VV"; } }
		public static string SetSolventProportions { get { return "VV"; } }

		/// <summary>
		/// ?IO reports input and output counts and has no write form.
		/// </summary>
		public static string GetDigInOutCount { get { return "?IO"; } }

		public static string GetDigInState { get { return "?DI"; } }

		public static string GetDigInProgram { get { return "?PI"; } }
		public static string SetDigInProgram { get { return "PI"; } }
		
		/// <summary>
		/// Output state is read with ?DO but written with SO, so this pair does not follow the '?'
		/// pattern.
		/// </summary>
		public static string GetDigOutState { get { return "?DO"; } }
		public static string SetDigOutState { get { return "SO"; } }

		public static string GetDigOutProgram { get { return "?PO"; } }
		public static string SetDigOutProgram { get { return "PO"; } }

		public static string GetDigOutDuration { get { return "?TO"; } }
		public static string SetDigOutDuration { get { return "TO"; } }

		/// <summary>
		/// ?GT and GT read and write one gradient line and ?GL reads the line count; GS, HG, GP and
		/// GR are actions with no read form.
		/// </summary>
		public static string GetGradientLine { get { return "?GT"; } }
		public static string SetGradientLine { get { return "GT"; } }
		public static string SetStartGradient { get { return "GS"; } }
		public static string SetHomeAndStartGradient { get { return "HG"; } }
		public static string GetGradientLineCount { get { return "?GL"; } }
		public static string SetPauseGradient { get { return "GP"; } }
		public static string SetResumeGradient { get { return "GR"; } }
		
		public static string GetPurgeValveState { get { return "?PU"; } }
		public static string SetPurgeValveState { get { return "PU"; } }
		
		/// <summary>
		/// SS configures the serial port, while ?SC and SC read and write data through it.
		/// </summary>
		public static string ConfigureSerialPort { get { return "SS"; } }
		public static string ReadSerialPort { get { return "?SC"; } }
		public static string WriteSerialPort { get { return "SC"; } }
		
		public static string GetBrightness { get { return "?BR"; } }
		public static string SetBrightness { get { return "BR"; } }
		
		public static string GetContrast { get { return "?CO"; } }
		public static string SetContrast { get { return "CO"; } }
		
		public static string GetDisplayPressureUnits { get { return "?DP"; } }
		public static string SetDisplayPressureUnits { get { return "DP"; } }
		
		public static string GetLeakSensorStatus { get { return "?LS"; } }
		
		public static string GetLeakSensorMode { get { return "?LM"; } }
		public static string SetLeakSensorMode { get { return "LM"; } }
		
		/// <summary>
		/// Degasser, standby and seal wash status each have a plain read and write pair.
		/// </summary>
		public static string GetDegasserStatus { get { return "?DS"; } }
		public static string SetDegasserStatus { get { return "DS"; } }
		
		public static string GetStandbyStatus { get { return "?YB"; } }
		public static string SetStandbyStatus { get { return "YB"; } }
		
		public static string GetSealWashPumpStatus { get { return "?WS"; } }
		public static string SetSealWashPumpStatus { get { return "WS"; } }
		
		/// <summary>
		/// Purge flow rate, time and status follow the plain '?' pattern.
		/// </summary>
		public static string GetPurgeFlowRate { get { return "?UF"; } }
		public static string SetPurgeFlowRate { get { return "UF"; } }
		
		public static string GetPurgeTime { get { return "?UT"; } }
		public static string SetPurgeTime { get { return "UT"; } }

		public static string GetPurgeStatus { get { return "?US"; } }
		public static string SetPurgeStatus { get { return "US"; } }
		
		/// <summary>
		/// The qualification, service, check-valve and change-date groups below all use the plain
		/// '?XX' and 'XX' pairing.
		/// </summary>
		public static string GetQualificationDateTime { get { return "?QT"; } }
		public static string SetQualificationDateTime { get { return "QT"; } }
		
		public static string GetQualificationOperatorName { get { return "?QO"; } }
		public static string SetQualificationOperatorName { get { return "QO"; } }
		
		public static string GetQualificationWarningPeriod { get { return "?QW"; } }
		public static string SetQualificationWarningPeriod { get { return "QW"; } }
		
		public static string GetQualificationGracePeriod { get { return "?QG"; } }
		public static string SetQualificationGracePeriod { get { return "QG"; } }
		
		public static string GetQualificationInterval { get { return "?QI"; } }
		public static string SetQualificationInterval { get { return "QI"; } }
		
		public static string GetServiceDateTime { get { return "?SL"; } }
		public static string SetServiceDateTime { get { return "SL"; } }
		
		public static string GetServiceWarningPeriod { get { return "?SW"; } }
		public static string SetServiceWarningPeriod { get { return "SW"; } }
		
		public static string GetServiceInterval { get { return "?SI"; } }
		public static string SetServiceInterval { get { return "SI"; } }
		
		public static string GetCheckValveServiceDateTime { get { return "?CT"; } }
		public static string SetCheckValveServiceDateTime { get { return "CT"; } }
		
		public static string GetCheckValveServiceWarningPeriod { get { return "?CW"; } }
		public static string SetCheckValveServiceWarningPeriod { get { return "CW"; } }
		
		public static string GetCheckValveServiceInterval { get { return "?CP"; } }
		public static string SetCheckValveServiceInterval { get { return "CP"; } }
		
		public static string GetPistonChangeDateTime { get { return "?PT"; } }
		public static string SetPistonChangeDateTime { get { return "PT"; } }
		
		public static string GetSealChangeDateTime { get { return "?LT"; } }
		public static string SetSealChangeDateTime { get { return "LT"; } }
	}
}
