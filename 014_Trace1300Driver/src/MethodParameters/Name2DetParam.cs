/*
 * Defines one small serializable parameter class per detector setting, grouped by detector kind,
 * and each class only fixes the constructor arguments of a shared base type. Every constructor
 * takes a Location and, for numeric settings, a PhysUnitEnum. It asks DetectorGroupIdHelper for a
 * front/right and a back/left group ID, each derived from that location and one of the detector's
 * two GroupID values, and passes both to the base along with a single ParamID. The base types hold
 * all the behaviour, so the kind of value a setting carries is chosen by which base its class
 * extends. Many raw ParamID numbers recur across detector kinds, so the group IDs are the only
 * arguments that tell such classes apart.
 */
using System;
using Trace1300.Driver.Utils;
using GcUtils.Defines;
using static CmHelpers.UnitConversion;

namespace Trace1300.Driver.MethodParameters
{
	#region FID
	/// <summary>
	/// Both group IDs are computed from the same loc before the base constructor runs. The class
	/// declares no fields of its own, so storing loc, the group IDs, the parameter ID and the unit
	/// is left entirely to TemperatureParam.
	/// </summary>
	[Serializable]
	class FID_TemperatureSet : TemperatureParam
	{
		/// <summary>
		/// The unit is forwarded unchanged to the base. The raw ID 0x11 is also used by
		/// ECD_TemperatureSet, NPD_TemperatureSet and TCD_TemperatureSet, which differ from this
		/// class only in the GroupID values they pass.
		/// </summary>
		internal FID_TemperatureSet(Location loc, PhysUnitEnum unit)
			: base(loc
					, DetectorGroupIdHelper.GetFrontRightGroupId(loc, GroupID.FID_Front)
					, DetectorGroupIdHelper.GetBackLeftGroupId(loc, GroupID.FID_Back)
					, (ParamID)0x11
					, unit)
		{
		}
	}

	/// <summary>
	/// Identical to FID_TemperatureSet except for the ParamID, 0x17 instead of 0x11. The same
	/// 0x11/0x17 pairing repeats in each detector region, so changing one number here without the
	/// others breaks that symmetry.
	/// </summary>
	[Serializable]
	class FID_TemperatureAct : TemperatureParam
	{
		internal FID_TemperatureAct(Location loc, PhysUnitEnum unit)
			: base(loc
					, DetectorGroupIdHelper.GetFrontRightGroupId(loc, GroupID.FID_Front)
					, DetectorGroupIdHelper.GetBackLeftGroupId(loc, GroupID.FID_Back)
					, (ParamID)0x17
					, unit)
		{
		}
	}

	/// <summary>
	/// Uses 0x2A, the same raw ID as the manifold classes in the ECD, NPD and TCD regions.
	/// </summary>
	[Serializable]
	class FID_ManifoldTemperatureAct : TemperatureParam
	{
		internal FID_ManifoldTemperatureAct(Location loc, PhysUnitEnum unit)
			: base(loc
					, DetectorGroupIdHelper.GetFrontRightGroupId(loc, GroupID.FID_Front)
					, DetectorGroupIdHelper.GetBackLeftGroupId(loc, GroupID.FID_Back)
					, (ParamID)0x2A
					, unit)
		{
		}
	}

	/// <summary>
	/// OnOffParam takes no unit, so this constructor has only loc and the base call ends after the
	/// ParamID. The hydrogen classes use 0x33, 0x31 and 0x37 for on, set and actual.
	/// </summary>
	[Serializable]
	class FID_HydrogenFlowOn : OnOffParam
	{
		internal FID_HydrogenFlowOn(Location loc)
			: base(loc
					, DetectorGroupIdHelper.GetFrontRightGroupId(loc, GroupID.FID_Front)
					, DetectorGroupIdHelper.GetBackLeftGroupId(loc, GroupID.FID_Back)
					, (ParamID)0x33)
		{
		}
	}

	/// <summary>
	/// Shares the FID group IDs with every other class in this region. Only the ParamID 0x31 and
	/// the FlowParam base set it apart from FID_HydrogenFlowAct.
	/// </summary>
	[Serializable]
	class FID_HydrogenFlowSet : FlowParam
	{
		internal FID_HydrogenFlowSet(Location loc, PhysUnitEnum unit)
			: base(loc
					, DetectorGroupIdHelper.GetFrontRightGroupId(loc, GroupID.FID_Front)
					, DetectorGroupIdHelper.GetBackLeftGroupId(loc, GroupID.FID_Back)
					, (ParamID)0x31
					, unit)
		{
		}
	}

	/// <summary>
	/// Set and actual flows share the FlowParam base and the same constructor shape, so swapping
	/// the two IDs would silently swap which value each class addresses.
	/// </summary>
	[Serializable]
	class FID_HydrogenFlowAct : FlowParam
	{
		internal FID_HydrogenFlowAct(Location loc, PhysUnitEnum unit)
			: base(loc
					, DetectorGroupIdHelper.GetFrontRightGroupId(loc, GroupID.FID_Front)
					, DetectorGroupIdHelper.GetBackLeftGroupId(loc, GroupID.FID_Back)
					, (ParamID)0x37
					, unit)
		{
		}
	}

	/// <summary>
	/// The air flow IDs follow the hydrogen ones with a different high digit: 0x53, 0x51 and 0x57
	/// against 0x33, 0x31 and 0x37.
	/// </summary>
	[Serializable]
	class FID_AirFlowOn : OnOffParam
	{
		internal FID_AirFlowOn(Location loc)
			: base(loc
					, DetectorGroupIdHelper.GetFrontRightGroupId(loc, GroupID.FID_Front)
					, DetectorGroupIdHelper.GetBackLeftGroupId(loc, GroupID.FID_Back)
					, (ParamID)0x53)
		{
		}
	}

	/// <summary>
	/// Same shape as FID_HydrogenFlowSet, with ID 0x51.
	/// </summary>
	[Serializable]
	class FID_AirFlowSet : FlowParam
	{
		internal FID_AirFlowSet(Location loc, PhysUnitEnum unit)
			: base(loc
					, DetectorGroupIdHelper.GetFrontRightGroupId(loc, GroupID.FID_Front)
					, DetectorGroupIdHelper.GetBackLeftGroupId(loc, GroupID.FID_Back)
					, (ParamID)0x51
					, unit)
		{
		}
	}

	[Serializable]
	class FID_AirFlowAct : FlowParam
	{
		internal FID_AirFlowAct(Location loc, PhysUnitEnum unit)
			: base(loc
					, DetectorGroupIdHelper.GetFrontRightGroupId(loc, GroupID.FID_Front)
					, DetectorGroupIdHelper.GetBackLeftGroupId(loc, GroupID.FID_Back)
					, (ParamID)0x57
					, unit)
		{
		}
	}

	/// <summary>
	/// Makeup flow continues the pattern with 0x73, 0x71 and 0x77 for on, set and actual.
	/// </summary>
	[Serializable]
	class FID_MakeupFlowOn : OnOffParam
	{
		internal FID_MakeupFlowOn(Location loc)
			: base(loc
					, DetectorGroupIdHelper.GetFrontRightGroupId(loc, GroupID.FID_Front)
					, DetectorGroupIdHelper.GetBackLeftGroupId(loc, GroupID.FID_Back)
					, (ParamID)0x73)
		{
		}
	}

	[Serializable]
	class FID_MakeupFlowSet : FlowParam
	{
		internal FID_MakeupFlowSet(Location loc, PhysUnitEnum unit)
			: base(loc
					, DetectorGroupIdHelper.GetFrontRightGroupId(loc, GroupID.FID_Front)
					, DetectorGroupIdHelper.GetBackLeftGroupId(loc, GroupID.FID_Back)
					, (ParamID)0x71
					, unit)
		{
		}
	}

	[Serializable]
	class FID_MakeupFlowAct : FlowParam
	{
		internal FID_MakeupFlowAct(Location loc, PhysUnitEnum unit)
			: base(loc
					, DetectorGroupIdHelper.GetFrontRightGroupId(loc, GroupID.FID_Front)
					, DetectorGroupIdHelper.GetBackLeftGroupId(loc, GroupID.FID_Back)
					, (ParamID)0x77
					, unit)
		{
		}
	}

	/// <summary>
	/// Unlike most classes here, this one passes a named ParamID member rather than a cast number.
	/// Its numeric value therefore comes from the ParamID enum definition, not from this file.
	/// </summary>
	[Serializable]
	class FID_MakeupGasType : MakeupGasTypeParam
	{
		internal FID_MakeupGasType(Location loc)
			: base(loc
					, DetectorGroupIdHelper.GetFrontRightGroupId(loc, GroupID.FID_Front)
					, DetectorGroupIdHelper.GetBackLeftGroupId(loc, GroupID.FID_Back)
					, ParamID.FID_Gas3_GasType)
		{
		}
	}

	/// <summary>
	/// A FloatParam with a unit, for a value that is neither a temperature nor a flow. The raw ID
	/// 0x9B is also used by NPD_SignalLevel.
	/// </summary>
	[Serializable]
	class FID_SignalLevel : FloatParam
	{
		internal FID_SignalLevel(Location loc, PhysUnitEnum unit)
			: base(loc
					, DetectorGroupIdHelper.GetFrontRightGroupId(loc, GroupID.FID_Front)
					, DetectorGroupIdHelper.GetBackLeftGroupId(loc, GroupID.FID_Back)
					, (ParamID)0x9B
					, unit)
		{
		}
	}

	/// <summary>
	/// FlameStatusParam takes no unit. The ID is the named member ParamID.FID_FlameOn.
	/// </summary>
	[Serializable]
	class FID_FlameOn : FlameStatusParam
	{
		internal FID_FlameOn(Location loc)
			: base(loc
					, DetectorGroupIdHelper.GetFrontRightGroupId(loc, GroupID.FID_Front)
					, DetectorGroupIdHelper.GetBackLeftGroupId(loc, GroupID.FID_Back)
					, ParamID.FID_FlameOn)
		{
		}
	}
	#endregion

	#region ECD
	/// <summary>
	/// The ECD region passes GroupID.ECD_Front and GroupID.ECD_Back to the helpers. Serial number
	/// and firmware version classes take no unit and use named ParamID members.
	/// </summary>
	[Serializable]
	class ECD_SerialNumber : SerialNumberParam
	{
		internal ECD_SerialNumber(Location loc)
			: base(loc
					,DetectorGroupIdHelper.GetFrontRightGroupId(loc,GroupID.ECD_Front)
					,DetectorGroupIdHelper.GetBackLeftGroupId(loc,GroupID.ECD_Back)
					,ParamID.ECD_SerialNumber)
		{
		}
	}

	/// <summary>
	/// Same constructor shape as ECD_SerialNumber, differing only in base type and ParamID.
	/// </summary>
	[Serializable]
	class ECD_FirmwareVersion : FirmwareVersionParam
	{
		internal ECD_FirmwareVersion(Location loc)
			: base(loc
					,DetectorGroupIdHelper.GetFrontRightGroupId(loc,GroupID.ECD_Front)
					,DetectorGroupIdHelper.GetBackLeftGroupId(loc,GroupID.ECD_Back)
					,ParamID.ECD_FirmwareVersion)
		{
		}
	}

	/// <summary>
	/// The on/off switch for temperature uses a named ID, while the set and actual temperatures
	/// below use cast numbers.
	/// </summary>
	[Serializable]
	class ECD_TemperatureOn : OnOffParam
	{
		internal ECD_TemperatureOn(Location loc)
			: base(loc
					,DetectorGroupIdHelper.GetFrontRightGroupId(loc,GroupID.ECD_Front)
					,DetectorGroupIdHelper.GetBackLeftGroupId(loc,GroupID.ECD_Back)
					,ParamID.ECD_TemperatureOn)
		{
		}
	}

	/// <summary>
	/// Passes the same 0x11 as FID_TemperatureSet; only the ECD group IDs distinguish the two.
	/// </summary>
	[Serializable]
	class ECD_TemperatureSet : TemperatureParam
	{
		internal ECD_TemperatureSet(Location loc, PhysUnitEnum unit)
			: base(loc
					,DetectorGroupIdHelper.GetFrontRightGroupId(loc,GroupID.ECD_Front)
					,DetectorGroupIdHelper.GetBackLeftGroupId(loc,GroupID.ECD_Back)
					,(ParamID)0x11
					, unit)
		{
		}
	}

	[Serializable]
	class ECD_TemperatureAct : TemperatureParam
	{
		internal ECD_TemperatureAct(Location loc, PhysUnitEnum unit)
			: base(loc
					,DetectorGroupIdHelper.GetFrontRightGroupId(loc,GroupID.ECD_Front)
					,DetectorGroupIdHelper.GetBackLeftGroupId(loc,GroupID.ECD_Back)
					,(ParamID)0x17
					, unit)
		{
		}
	}

	/// <summary>
	/// Same 0x2A as the FID manifold class, paired here with the ECD group IDs.
	/// </summary>
	[Serializable]
	class ECD_ManifoldTemperatureAct : TemperatureParam
	{
		internal ECD_ManifoldTemperatureAct(Location loc, PhysUnitEnum unit)
			: base(loc
					,DetectorGroupIdHelper.GetFrontRightGroupId(loc,GroupID.ECD_Front)
					,DetectorGroupIdHelper.GetBackLeftGroupId(loc,GroupID.ECD_Back)
					,(ParamID)0x2A
					, unit)
		{
		}
	}
	/// <summary>
	/// Uses the 0x33/0x31/0x37 triple that the FID and NPD regions give to hydrogen flow. Combined
	/// with the ECD group IDs, these numbers name makeup flow classes instead.
	/// </summary>
	[Serializable]
	class ECD_MakeupFlowOn : OnOffParam
	{
		internal ECD_MakeupFlowOn(Location loc)
			: base(loc
					,DetectorGroupIdHelper.GetFrontRightGroupId(loc,GroupID.ECD_Front)
					,DetectorGroupIdHelper.GetBackLeftGroupId(loc,GroupID.ECD_Back)
					,(ParamID)0x33)
		{
		}
	}

	[Serializable]
	class ECD_MakeupFlowSet : FlowParam
	{
		/// <summary>
		/// Same arguments as FID_HydrogenFlowSet apart from the GroupID values.
		/// </summary>
		internal ECD_MakeupFlowSet(Location loc, PhysUnitEnum unit)
			: base(loc
					,DetectorGroupIdHelper.GetFrontRightGroupId(loc,GroupID.ECD_Front)
					,DetectorGroupIdHelper.GetBackLeftGroupId(loc,GroupID.ECD_Back)
					,(ParamID)0x31
					, unit)
		{
		}
	}

	[Serializable]
	class ECD_MakeupFlowAct : FlowParam
	{
		internal ECD_MakeupFlowAct(Location loc, PhysUnitEnum unit)
			: base(loc
					,DetectorGroupIdHelper.GetFrontRightGroupId(loc,GroupID.ECD_Front)
					,DetectorGroupIdHelper.GetBackLeftGroupId(loc,GroupID.ECD_Back)
					,(ParamID)0x37
					, unit)
		{
		}
	}

	/// <summary>
	/// Takes its ID from ParamID.ECD_Gas1_GasType, which keeps it separate from the
	/// FID_Gas3_GasType member used in the FID and NPD regions.
	/// </summary>
	[Serializable]
	class ECD_MakeupGasType : MakeupGasTypeParam
	{
		internal ECD_MakeupGasType(Location loc)
			: base(loc
					,DetectorGroupIdHelper.GetFrontRightGroupId(loc,GroupID.ECD_Front)
					,DetectorGroupIdHelper.GetBackLeftGroupId(loc,GroupID.ECD_Back)
					,ParamID.ECD_Gas1_GasType)
		{
		}
	}
	
	/// <summary>
	/// The ECD signal level uses 0x5B, whereas FID and NPD use 0x9B and TCD uses 0x6B.
	/// </summary>
	[Serializable]
	class ECD_SignalLevel : FloatParam
	{
		internal ECD_SignalLevel(Location loc, PhysUnitEnum unit)
			: base(loc
					,DetectorGroupIdHelper.GetFrontRightGroupId(loc,GroupID.ECD_Front)
					,DetectorGroupIdHelper.GetBackLeftGroupId(loc,GroupID.ECD_Back)
					,(ParamID)0x5B
					, unit)
		{
		}
	}
	
	#endregion

	#region NPD
	/// <summary>
	/// The NPD region repeats the FID classes almost one for one, with the same raw IDs, but passes
	/// GroupID.NPD_Front and GroupID.NPD_Back to the helpers.
	/// </summary>
	[Serializable]
	class NPD_SerialNumber : SerialNumberParam
	{
		internal NPD_SerialNumber(Location loc)
			: base(loc
					, DetectorGroupIdHelper.GetFrontRightGroupId(loc, GroupID.NPD_Front)
					, DetectorGroupIdHelper.GetBackLeftGroupId(loc, GroupID.NPD_Back)
					, ParamID.NPD_SerialNumber)
		{
		}
	}

	[Serializable]
	class NPD_FirmwareVersion : FirmwareVersionParam
	{
		internal NPD_FirmwareVersion(Location loc)
			: base(loc
					, DetectorGroupIdHelper.GetFrontRightGroupId(loc, GroupID.NPD_Front)
					, DetectorGroupIdHelper.GetBackLeftGroupId(loc, GroupID.NPD_Back)
					, ParamID.NPD_FirmwareVersion)
		{
		}
	}

	/// <summary>
	/// Named ID like the ECD and TCD temperature switches.
	/// </summary>
	[Serializable]
	class NPD_TemperatureOn : OnOffParam
	{
		internal NPD_TemperatureOn(Location loc)
			: base(loc
					, DetectorGroupIdHelper.GetFrontRightGroupId(loc, GroupID.NPD_Front)
					, DetectorGroupIdHelper.GetBackLeftGroupId(loc, GroupID.NPD_Back)
					, ParamID.NPD_TemperatureOn)
		{
		}
	}

	/// <summary>
	/// Same 0x11 as the other temperature setpoints.
	/// </summary>
	[Serializable]
	class NPD_TemperatureSet : TemperatureParam
	{
		internal NPD_TemperatureSet(Location loc, PhysUnitEnum unit)
			: base(loc
					, DetectorGroupIdHelper.GetFrontRightGroupId(loc, GroupID.NPD_Front)
					, DetectorGroupIdHelper.GetBackLeftGroupId(loc, GroupID.NPD_Back)
					, (ParamID)0x11
					, unit)
		{
		}
	}

	/// <summary>
	/// Same 0x17 as the other actual temperatures.
	/// </summary>
	[Serializable]
	class NPD_TemperatureAct : TemperatureParam
	{
		internal NPD_TemperatureAct(Location loc, PhysUnitEnum unit)
			: base(loc
					, DetectorGroupIdHelper.GetFrontRightGroupId(loc, GroupID.NPD_Front)
					, DetectorGroupIdHelper.GetBackLeftGroupId(loc, GroupID.NPD_Back)
					, (ParamID)0x17
					, unit)
		{
		}
	}

	[Serializable]
	class NPD_ManifoldTemperatureAct : TemperatureParam
	{
		internal NPD_ManifoldTemperatureAct(Location loc, PhysUnitEnum unit)
			: base(loc
					, DetectorGroupIdHelper.GetFrontRightGroupId(loc, GroupID.NPD_Front)
					, DetectorGroupIdHelper.GetBackLeftGroupId(loc, GroupID.NPD_Back)
					, (ParamID)0x2A
					, unit)
		{
		}
	}

	/// <summary>
	/// Same 0x33 as FID_HydrogenFlowOn; only the group IDs differ.
	/// </summary>
	[Serializable]
	class NPD_HydrogenFlowOn : OnOffParam
	{
		internal NPD_HydrogenFlowOn(Location loc)
			: base(loc
					, DetectorGroupIdHelper.GetFrontRightGroupId(loc, GroupID.NPD_Front)
					, DetectorGroupIdHelper.GetBackLeftGroupId(loc, GroupID.NPD_Back)
					, (ParamID)0x33)
		{
		}
	}

	[Serializable]
	class NPD_HydrogenFlowSet : FlowParam
	{
		internal NPD_HydrogenFlowSet(Location loc, PhysUnitEnum unit)
			: base(loc
					, DetectorGroupIdHelper.GetFrontRightGroupId(loc, GroupID.NPD_Front)
					, DetectorGroupIdHelper.GetBackLeftGroupId(loc, GroupID.NPD_Back)
					, (ParamID)0x31
					, unit)
		{
		}
	}

	[Serializable]
	class NPD_HydrogenFlowAct : FlowParam
	{
		internal NPD_HydrogenFlowAct(Location loc, PhysUnitEnum unit)
			: base(loc
					, DetectorGroupIdHelper.GetFrontRightGroupId(loc, GroupID.NPD_Front)
					, DetectorGroupIdHelper.GetBackLeftGroupId(loc, GroupID.NPD_Back)
					, (ParamID)0x37
					, unit)
		{
		}
	}

	/// <summary>
	/// Air flow on/set/actual use 0x53, 0x51 and 0x57, exactly as in the FID region.
	/// </summary>
	[Serializable]
	class NPD_AirFlowOn : OnOffParam
	{
		internal NPD_AirFlowOn(Location loc)
			: base(loc
					, DetectorGroupIdHelper.GetFrontRightGroupId(loc, GroupID.NPD_Front)
					, DetectorGroupIdHelper.GetBackLeftGroupId(loc, GroupID.NPD_Back)
					, (ParamID)0x53)
		{
		}
	}

	[Serializable]
	class NPD_AirFlowSet : FlowParam
	{
		internal NPD_AirFlowSet(Location loc, PhysUnitEnum unit)
			: base(loc
					, DetectorGroupIdHelper.GetFrontRightGroupId(loc, GroupID.NPD_Front)
					, DetectorGroupIdHelper.GetBackLeftGroupId(loc, GroupID.NPD_Back)
					, (ParamID)0x51
					, unit)
		{
		}
	}

	[Serializable]
	class NPD_AirFlowAct : FlowParam
	{
		internal NPD_AirFlowAct(Location loc, PhysUnitEnum unit)
			: base(loc
					, DetectorGroupIdHelper.GetFrontRightGroupId(loc, GroupID.NPD_Front)
					, DetectorGroupIdHelper.GetBackLeftGroupId(loc, GroupID.NPD_Back)
					, (ParamID)0x57
					, unit)
		{
		}
	}

	/// <summary>
	/// Makeup flow on/set/actual use 0x73, 0x71 and 0x77, exactly as in the FID region.
	/// </summary>
	[Serializable]
	class NPD_MakeupFlowOn : OnOffParam
	{
		internal NPD_MakeupFlowOn(Location loc)
			: base(loc
					, DetectorGroupIdHelper.GetFrontRightGroupId(loc, GroupID.NPD_Front)
					, DetectorGroupIdHelper.GetBackLeftGroupId(loc, GroupID.NPD_Back)
					, (ParamID)0x73)
		{
		}
	}

	[Serializable]
	class NPD_MakeupFlowSet : FlowParam
	{
		internal NPD_MakeupFlowSet(Location loc, PhysUnitEnum unit)
			: base(loc
					, DetectorGroupIdHelper.GetFrontRightGroupId(loc, GroupID.NPD_Front)
					, DetectorGroupIdHelper.GetBackLeftGroupId(loc, GroupID.NPD_Back)
					, (ParamID)0x71
					, unit)
		{
		}
	}

	[Serializable]
	class NPD_MakeupFlowAct : FlowParam
	{
		internal NPD_MakeupFlowAct(Location loc, PhysUnitEnum unit)
			: base(loc
					, DetectorGroupIdHelper.GetFrontRightGroupId(loc, GroupID.NPD_Front)
					, DetectorGroupIdHelper.GetBackLeftGroupId(loc, GroupID.NPD_Back)
					, (ParamID)0x77
					, unit)
		{
		}
	}

	/// <summary>
	/// Passes the same ParamID member, FID_Gas3_GasType, as FID_MakeupGasType, paired here with the
	/// NPD group IDs.
	/// </summary>
	[Serializable]
	class NPD_MakeupGasType : MakeupGasTypeParam
	{
		internal NPD_MakeupGasType(Location loc)
			: base(loc
					, DetectorGroupIdHelper.GetFrontRightGroupId(loc, GroupID.NPD_Front)
					, DetectorGroupIdHelper.GetBackLeftGroupId(loc, GroupID.NPD_Back)
					, ParamID.FID_Gas3_GasType)
		{
		}
	}

	/// <summary>
	/// Same 0x9B and FloatParam base as FID_SignalLevel.
	/// </summary>
	[Serializable]
	class NPD_SignalLevel : FloatParam
	{
		internal NPD_SignalLevel(Location loc, PhysUnitEnum unit)
			: base(loc
					, DetectorGroupIdHelper.GetFrontRightGroupId(loc, GroupID.NPD_Front)
					, DetectorGroupIdHelper.GetBackLeftGroupId(loc, GroupID.NPD_Back)
					, (ParamID)0x9B
					, unit)
		{
		}
	}
	
	/// <summary>
	/// EnumerationParam is typed with BeadStatus, so the value is exposed as that enum type. It
	/// takes no unit, and its ID is the cast number 0xB1.
	/// </summary>
	[Serializable]
	class NPD_BeadStatus : EnumerationParam<BeadStatus>
	{
		internal NPD_BeadStatus(Location loc)
			: base(loc
					, DetectorGroupIdHelper.GetFrontRightGroupId(loc, GroupID.NPD_Front)
					, DetectorGroupIdHelper.GetBackLeftGroupId(loc, GroupID.NPD_Back)
					, (ParamID)0xB1)
		{
		}
	}
	
	#endregion

	#region TCD
	/// <summary>
	/// The TCD region passes GroupID.TCD_Front and GroupID.TCD_Back. Its serial number and firmware
	/// version use named ParamID members, as in the ECD and NPD regions.
	/// </summary>
	[Serializable]
	class TCD_SerialNumber : SerialNumberParam
	{
		internal TCD_SerialNumber(Location loc)
			: base(loc
					,DetectorGroupIdHelper.GetFrontRightGroupId(loc,GroupID.TCD_Front)
					,DetectorGroupIdHelper.GetBackLeftGroupId(loc,GroupID.TCD_Back)
					,ParamID.TCD_SerialNumber)
		{
		}
	}

	[Serializable]
	class TCD_FirmwareVersion : FirmwareVersionParam
	{
		internal TCD_FirmwareVersion(Location loc)
			: base(loc
					,DetectorGroupIdHelper.GetFrontRightGroupId(loc,GroupID.TCD_Front)
					,DetectorGroupIdHelper.GetBackLeftGroupId(loc,GroupID.TCD_Back)
					,ParamID.TCD_FirmwareVersion)
		{
		}
	}

	/// <summary>
	/// Named ID for the temperature switch, unlike the cast numbers used for set and actual.
	/// </summary>
	[Serializable]
	class TCD_TemperatureOn : OnOffParam
	{
		internal TCD_TemperatureOn(Location loc)
			: base(loc
					,DetectorGroupIdHelper.GetFrontRightGroupId(loc,GroupID.TCD_Front)
					,DetectorGroupIdHelper.GetBackLeftGroupId(loc,GroupID.TCD_Back)
					,ParamID.TCD_TemperatureOn)
		{
		}
	}

	/// <summary>
	/// Same 0x11 as the other detector setpoints.
	/// </summary>
	[Serializable]
	class TCD_TemperatureSet : TemperatureParam
	{
		internal TCD_TemperatureSet(Location loc, PhysUnitEnum unit)
			: base(loc
					,DetectorGroupIdHelper.GetFrontRightGroupId(loc,GroupID.TCD_Front)
					,DetectorGroupIdHelper.GetBackLeftGroupId(loc,GroupID.TCD_Back)
					,(ParamID)0x11
					, unit)
		{
		}
	}

	[Serializable]
	class TCD_TemperatureAct : TemperatureParam
	{
		internal TCD_TemperatureAct(Location loc, PhysUnitEnum unit)
			: base(loc
					,DetectorGroupIdHelper.GetFrontRightGroupId(loc,GroupID.TCD_Front)
					,DetectorGroupIdHelper.GetBackLeftGroupId(loc,GroupID.TCD_Back)
					,(ParamID)0x17
					, unit)
		{
		}
	}

	/// <summary>
	/// Same 0x2A as the other manifold classes.
	/// </summary>
	[Serializable]
	class TCD_ManifoldTemperatureAct : TemperatureParam
	{
		internal TCD_ManifoldTemperatureAct(Location loc, PhysUnitEnum unit)
			: base(loc
					,DetectorGroupIdHelper.GetFrontRightGroupId(loc,GroupID.TCD_Front)
					,DetectorGroupIdHelper.GetBackLeftGroupId(loc,GroupID.TCD_Back)
					,(ParamID)0x2A
					, unit)
		{
		}
	}
	/// <summary>
	/// Reference flow takes the 0x33/0x31/0x37 triple, which other regions give to hydrogen flow
	/// (FID, NPD) or makeup flow (ECD).
	/// </summary>
	[Serializable]
	class TCD_ReferenceFlowOn : OnOffParam
	{
		internal TCD_ReferenceFlowOn(Location loc)
			: base(loc
					,DetectorGroupIdHelper.GetFrontRightGroupId(loc,GroupID.TCD_Front)
					,DetectorGroupIdHelper.GetBackLeftGroupId(loc,GroupID.TCD_Back)
					,(ParamID)0x33)
		{
		}
	}

	/// <summary>
	/// Same arguments as ECD_MakeupFlowSet apart from the TCD group IDs.
	/// </summary>
	[Serializable]
	class TCD_ReferenceFlowSet : FlowParam
	{
		internal TCD_ReferenceFlowSet(Location loc, PhysUnitEnum unit)
			: base(loc
					, DetectorGroupIdHelper.GetFrontRightGroupId(loc, GroupID.TCD_Front)
					, DetectorGroupIdHelper.GetBackLeftGroupId(loc, GroupID.TCD_Back)
					, (ParamID)0x31
					, unit)
		{
		}
	}

	[Serializable]
	class TCD_ReferenceFlowAct : FlowParam
	{
		internal TCD_ReferenceFlowAct(Location loc, PhysUnitEnum unit)
			: base(loc
					,DetectorGroupIdHelper.GetFrontRightGroupId(loc,GroupID.TCD_Front)
					,DetectorGroupIdHelper.GetBackLeftGroupId(loc,GroupID.TCD_Back)
					,(ParamID)0x37
					, unit)
		{
		}
	}

	/// <summary>
	/// Extends MakeupGasTypeParam even though the class is named for reference gas, so it inherits
	/// exactly the same gas-type handling. Its ID comes from ParamID.TCD_Gas1_GasType.
	/// </summary>
	[Serializable]
	class TCD_ReferenceGasType : MakeupGasTypeParam
	{
		internal TCD_ReferenceGasType(Location loc)
			: base(loc
					,DetectorGroupIdHelper.GetFrontRightGroupId(loc,GroupID.TCD_Front)
					,DetectorGroupIdHelper.GetBackLeftGroupId(loc,GroupID.TCD_Back)
					,ParamID.TCD_Gas1_GasType)
		{
		}
	}
	
	/// <summary>
	/// Signal level for TCD uses 0x6B, distinct from the other detectors' signal IDs.
	/// </summary>
	[Serializable]
	class TCD_SignalLevel : FloatParam
	{
		internal TCD_SignalLevel(Location loc, PhysUnitEnum unit)
			: base(loc
					,DetectorGroupIdHelper.GetFrontRightGroupId(loc,GroupID.TCD_Front)
					,DetectorGroupIdHelper.GetBackLeftGroupId(loc,GroupID.TCD_Back)
					,(ParamID)0x6B
					, unit)
		{
		}
	}
	
	/// <summary>
	/// EnumerationParam is typed with FilamentStatus; the ID is the named member
	/// ParamID.TCD_FilamentStatus.
	/// </summary>
	[Serializable]
	class TCD_FilamentStatus : EnumerationParam<FilamentStatus>
	{
		internal TCD_FilamentStatus(Location loc)
			: base(loc
					,DetectorGroupIdHelper.GetFrontRightGroupId(loc,GroupID.TCD_Front)
					,DetectorGroupIdHelper.GetBackLeftGroupId(loc,GroupID.TCD_Back)
					,ParamID.TCD_FilamentStatus)
		{
		}
	}
	
	/// <summary>
	/// Also an EnumerationParam, typed with AutozeroStatus, but its ID is the cast number 0x70
	/// rather than a named member.
	/// </summary>
	[Serializable]
	class TCD_AutozeroStatus : EnumerationParam<AutozeroStatus>
	{
		internal TCD_AutozeroStatus(Location loc)
			: base(loc
					,DetectorGroupIdHelper.GetFrontRightGroupId(loc,GroupID.TCD_Front)
					,DetectorGroupIdHelper.GetBackLeftGroupId(loc,GroupID.TCD_Back)
					,(ParamID)0x70)
		{
		}
	}
	
	#endregion
}
