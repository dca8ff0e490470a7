/*
 * Base for enum-valued parameters: it passes 1 and PhysUnitEnum.None for both units to
 * NumericParam<int>, so the value is a plain unitless int that subclasses map to an enum.
 */
using System;
using GcUtils.Defines;
using static CmHelpers.UnitConversion;
using Trace1300.Driver.Utils;

namespace Trace1300.Driver.MethodParameters
{
  [Serializable]
  internal abstract class BaseEnumerationParam : NumericParam<int>
  {
    protected BaseEnumerationParam(GroupID groupID, ParamID paramID)
      : base(groupID, paramID, 1, PhysUnitEnum.None, PhysUnitEnum.None)
    {
    }

    protected BaseEnumerationParam(Location location, GroupID frontGroupID, GroupID backGroupID, ParamID paramID)
      : base(location, frontGroupID, backGroupID, paramID, 1, PhysUnitEnum.None, PhysUnitEnum.None)
    {
    }

    /// <summary>
    /// Lets callers handle any enum parameter as an int without knowing its enum type;
    /// EnumerationParam&lt;T&gt; implements it by converting through Value.
    /// </summary>
    public abstract int EnumAsInteger { get; set; }
  }
}
