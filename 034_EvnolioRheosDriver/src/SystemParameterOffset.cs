/*
 * Names fixed positions in the Flash map as UInt16 constants, one per system parameter, so a
 * parameter can be addressed by name rather than by a raw offset. There are two separate ranges: a
 * parameter block from 50 through 254 and a statistics block from 862 through 890. The gap from
 * one offset to the next is the room that entry has. Inserting or widening an entry therefore
 * means shifting every later offset, or the entries would overlap.
 */
namespace Evnolio.Rheos.Driver
{
    using System;

    /// <summary>
    /// Describe all the system parameters offset
    /// in the Flash map
    /// </summary>
    internal struct SystemParameterOffset
    {
        /// <summary>
        /// The first parameter sits at 50 and the next named one at 114, leaving 64 offsets between
        /// them with no name here.
        /// </summary>
        public const UInt16 PosErrorMax = 50;
        public const UInt16 BoardNumber = 114;
        public const UInt16 SerialNumber = 118;
        public const UInt16 TransferVolume = 120;
        public const UInt16 MinFlowRate = 122;
        public const UInt16 MaxFlowRate = 124;
        public const UInt16 HomePosition = 126;
        public const UInt16 PrecompStart = 128;
        public const UInt16 PrecompRange = 130;
        public const UInt16 AngleG = 132;
        public const UInt16 PcaFlowDecrease = 134;
        public const UInt16 PcaDeceleration = 136;
        public const UInt16 LowPressureCutout = 138;
        public const UInt16 LowPressureWarning = 140;
        public const UInt16 HighPressureCutout = 142;
        public const UInt16 HighPressureWarning = 144;
        public const UInt16 PressureScaling = 146;
        public const UInt16 PressureOffset = 148;
        /// <summary>
        /// The three filter entries step by one byte (150, 151, 152), and PressureFilterC then
        /// leaves two before DigIn1Mode at 154.
        /// </summary>
        public const UInt16 PressureFilterA = 150;
        public const UInt16 PressureFilterB = 151;
        public const UInt16 PressureFilterC = 152;
        /// <summary>
        /// One-byte steps also hold for the paired modes and valve delays: 154 and 155, 160 through
        /// 163, 164 and 165.
        /// </summary>
        public const UInt16 DigIn1Mode = 154;
        public const UInt16 DigIn2Mode = 155;
        public const UInt16 DigIn1Jump = 156;
        public const UInt16 DigIn2Jump = 158;
        public const UInt16 DigOut1Mode = 160;
        public const UInt16 DigOut2Mode = 161;
        public const UInt16 DigOut3Mode = 162;
        public const UInt16 DigOut4Mode = 163;
        public const UInt16 ValveOpenDelay = 164;
        public const UInt16 ValveCloseDelay = 165;
        public const UInt16 PurgeType = 166;
        public const UInt16 PurgeMotorDuty = 167;
        public const UInt16 PurgeMotorTimeout = 168;
        public const UInt16 PurgeRampTime = 170;
        public const UInt16 Config = 172;
        public const UInt16 ValveWarmupPeriod = 174;
        public const UInt16 ValveWarmupCycles = 176;
        public const UInt16 Flowrate1 = 178;
        public const UInt16 Flowrate2 = 180;
        public const UInt16 DigOut1Timer = 182;
        public const UInt16 DigOut2Timer = 184;
        public const UInt16 DigOut3Timer = 186;
        public const UInt16 DigOut4Timer = 188;
        public const UInt16 ValveHitDuty = 190;
        public const UInt16 ValveHoldDuty = 191;
        public const UInt16 ValveHitTime = 192;
        public const UInt16 PurgeHitDuty = 194;
        public const UInt16 PurgeHoldDuty = 195;
        public const UInt16 PurgeHitTime = 196;
        public const UInt16 PressureSensorOffset = 198;
        public const UInt16 SensorConfig = 200;
        public const UInt16 PumpID = 202;
        public const UInt16 PressureLevel1 = 204;
        public const UInt16 PressureLevel2 = 206;
        public const UInt16 PressureLevel3 = 208;
        public const UInt16 DigOut5Timer = 210;
        public const UInt16 DigOut6Timer = 212;
        public const UInt16 DigOut5Mode = 214;
        public const UInt16 DigOut6Mode = 215;
        public const UInt16 CamIndexWidth = 216;
        /// <summary>
        /// Nine reserved entries span 218 to 234 in steps of two, and Host0 follows at 236.
        /// </summary>
        public const UInt16 T_UsrParamReserve0 = 218;
        public const UInt16 T_UsrParamReserve1 = 220;
        public const UInt16 T_UsrParamReserve2 = 222;
        public const UInt16 T_UsrParamReserve3 = 224;
        public const UInt16 T_UsrParamReserve4 = 226;
        public const UInt16 T_UsrParamReserve5 = 228;
        public const UInt16 T_UsrParamReserve6 = 230;
        public const UInt16 T_UsrParamReserve7 = 232;
        public const UInt16 T_UsrParamReserve8 = 234;
        public const UInt16 Host0 = 236;
        public const UInt16 Host1 = 238;
        public const UInt16 Host2 = 240;
        public const UInt16 Host3 = 242;
        public const UInt16 Host4 = 244;
        public const UInt16 Host5 = 246;
        public const UInt16 Host6 = 248;
        public const UInt16 Host7 = 250;
        public const UInt16 Host8 = 252;
        /// <summary>
        /// Host9 at 254 closes the parameter block, and the next named offset is 862.
        /// </summary>
        public const UInt16 Host9 = 254;

        /// <summary>
        /// The statistics block starts here. PumpingTime, TotalTime and StrokeCount step by four
        /// (862, 866, 870), and the entries from 874 on step by two.
        /// </summary>
        public const UInt16 PumpingTime = 862;
        public const UInt16 TotalTime = 866;
        public const UInt16 StrokeCount = 870;
        public const UInt16 NbOfPowerUp = 874;
        public const UInt16 NbOfPowerDown = 876;
        public const UInt16 MaxMotorCurrent = 878;
        public const UInt16 T_StatisticsReserve0 = 880;
        public const UInt16 T_StatisticsReserve1 = 882;
        public const UInt16 T_StatisticsReserve2 = 884;
        public const UInt16 T_StatisticsReserve3 = 886;
        public const UInt16 T_StatisticsReserve4 = 888;
        /// <summary>
        /// Tag at 890 is the highest offset listed, and nothing here bounds its width.
        /// </summary>
        public const UInt16 Tag = 890;
    }
}
