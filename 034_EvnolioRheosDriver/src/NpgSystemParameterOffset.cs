/*
 * Named offsets into the pump's system parameter area, held as ushort constants so they work in
 * switch cases and other constant expressions. Offsets never decrease from 50 up to 1020, and the
 * gap to the next entry bounds how wide each can be: BoardNumber at 80 and SerialNumber at 84
 * leave 4 units, while ValveOpenDelay through PurgeHitTime step by 1.
 */
namespace Evnolio.Rheos.Driver
{
	/// <summary>
	/// Declared without an access modifier, so it is internal to the assembly.
	/// </summary>
	struct NpgSystemParameterOffset
	{
		public const ushort PosErrorMax = 50;
		public const ushort BoardNumber = 80;
		public const ushort SerialNumber = 84;
		public const ushort TransferVolume = 86;
		public const ushort MinFlowRate = 88;
		public const ushort MaxFlowRate = 90;
		public const ushort HomingFlowrate = 92;
		public const ushort CamIndexWidth = 94;
		public const ushort CamIndexRefAngle = 96;
		/// <summary>
		/// HomePosition spans 4 units up to DeadVolume at 102, unlike its 2-unit neighbours.
		/// </summary>
		public const ushort HomePosition = 98;
		public const ushort DeadVolume = 102;
		public const ushort DeadVolumeDecomp = 104;
		public const ushort SealCompressionAngle = 106;
		public const ushort SealDecompressionAngle = 108;
		public const ushort PcaDeceleration = 110;
		public const ushort PressureFactor = 112;
		public const ushort MaxPressure = 114;
		public const ushort LowPressureCutout = 116;
		public const ushort LowPressureWarning = 118;
		public const ushort HighPressureCutout = 120;
		public const ushort HighPressureWarning = 122;
		public const ushort SensorConfig = 124;
		public const ushort PressureScaling = 126;
		public const ushort PressureOffset = 128;
		public const ushort PressureSensorOffset = 130;
		public const ushort Force1Scaling = 132;
		public const ushort Force2Scaling = 134;
		public const ushort Force1Offset = 136;
		public const ushort Force2Offset = 138;
		public const ushort ForceSensor1Offset = 140;
		public const ushort ForceSensor2Offset = 142;
		public const ushort MixDecompOffsetAngle = 144;
		public const ushort MixDecompOffsetTime = 146;
		/// <summary>
		/// PurgeType at 147 sits one unit after MixDecompOffsetTime, so both are single-unit
		/// entries.
		/// </summary>
		public const ushort PurgeType = 147;
		/// <summary>
		/// Only the first digital input and output have named offsets; DigIn1Mode leaves 6 units
		/// before DigIn1Jump, which leaves 12 before DigOut1Mode.
		/// </summary>
		public const ushort DigIn1Mode = 148;
		public const ushort DigIn1Jump = 154;
		public const ushort DigOut1Mode = 166;
		public const ushort DigOut1Timer = 174;
		/// <summary>
		/// ValveOpenDelay through PurgeHitTime occupy consecutive single units from 190 to 199.
		/// </summary>
		public const ushort ValveOpenDelay = 190;
		public const ushort ValveCloseDelay = 191;
		public const ushort ValveHitDuty = 192;
		public const ushort ValveHoldDuty = 193;
		public const ushort ValveHitTime = 194;
		public const ushort ValveTimeOff = 195;
		public const ushort ValveCurrentThreshold = 196;
		public const ushort PurgeHitDuty = 197;
		public const ushort PurgeHoldDuty = 198;
		public const ushort PurgeHitTime = 199;
		public const ushort Config = 200;
		public const ushort PumpId = 202;
		public const ushort ValveWarmupCycles = 204;
		public const ushort ValveWarmupPeriod = 206;
		public const ushort StablePressureSDev0 = 208;
		public const ushort StablePressureSDevHp = 209;
		public const ushort CompAngleNbSamplesAvg = 210;
		public const ushort StableCompressionSDev = 211;
		public const ushort ValveFailCount = 212;
		public const ushort PositionErrorCount = 213;
		public const ushort SubPropFlowrate = 214;
		public const ushort MinSubProp = 216;
		public const ushort MaxSubPropRatio = 217;
		public const ushort PurgePumpOnTime = 218;
		public const ushort PurgePumpOffTime = 220;
		public const ushort SDevPeriod = 222;
		public const ushort CcfDecompOffsetAngle = 224;
		public const ushort CcfDecompOffsetTime = 226;
		public const ushort MixOffset = 227;
		public const ushort MinPropAlernateValves = 228;
		public const ushort Free1 = 229;
		public const ushort CcfDecompOffsetPressure = 230;
		public const ushort MixDecompOffsetPressure = 232;
		public const ushort ReservedBlock1 = 234;
		/// <summary>
		/// HostParameterBlock runs from 236 up to 492, a 256-unit region.
		/// </summary>
		public const ushort HostParameterBlock = 236;
		public const ushort ReservedBlock2 = 492;
		/// <summary>
		/// MinFlowrateSlope starts at the same offset as ReservedBlock2, so the four slope entries
		/// lie at the start of that region.
		/// </summary>
		public const ushort MinFlowrateSlope = 492;
		public const ushort MaxFlowrateSlope = 494;
		public const ushort FlowrateSlopeFlowUp = 496;
		public const ushort FlowrateSlopeFlowDown = 498;
		/// <summary>
		/// PumpingTime, TotalTime, StrokeCount and NbOfPowerUp are 4 units apart; the entries from
		/// NbOfPowerUp through ValveASwitchings are 2 apart.
		/// </summary>
		public const ushort PumpingTime = 862;
		public const ushort TotalTime = 866;
		public const ushort StrokeCount = 870;
		public const ushort NbOfPowerUp = 874;
		public const ushort NbOfPowerDown = 876;
		public const ushort MaxMotorCurrent = 878;
		public const ushort ValveASwitchings = 880;
		public const ushort MixerOnTime = 896;
		public const ushort PurgeOnTime = 900;
		public const ushort ReservedBlock3 = 904;
		/// <summary>
		/// ReservedBlock3 spans 116 units, from 904 up to Tag at 1020.
		/// </summary>
		public const ushort Tag = 1020;
	}
}
