/*
 * Builds the Chromeleon DDK symbols for the Trace1300 driver: devices, dual devices and channels,
 * plus the integer, double, string, enum and struct properties that link each symbol to its read
 * and write method parameters. For each module, GetTimebaseVector picks a timebase from the
 * module's front or back location. IsGcShared then decides whether the symbol is created on the
 * instrument with that vector or as a plain symbol. After creation, the GC side attribute, owner
 * and the read-only location and type properties are attached. Each property factory creates the
 * CM property, sets a default value and wraps it with its parameters.
 */
namespace Trace1300.Driver.Utils
{
  using System;
  using Mivotor.Chromeleon.DDK;
  using Mivotor.Chromeleon.Symbols;
  using CmSymbols;
  using CmHelpers;
  using ExtendedProperties;
  using GcDr = GcUtils.Defines;
  using MethodParameters = Trace1300.Driver.MethodParameters;
  using GcCfg = GcUtils.ConfigurationHelper;
  using Param = Trace1300.Driver.MethodParameters;
  using Properties = Trace1300.Driver.Properties;
  using GcUtils;
  using Trace1300Utils;

  /// <summary>
  /// Factory to create parameters and symbols for the detectors.
  /// </summary>
  static internal class SymbolFactory
  {
    #region Device

    /// <summary>
    /// Factory function to create a device symbol.
    /// </summary>
    /// <param name="ddk"></param>
    /// <param name="cfg"></param>
    /// <param name="gcCfg"></param>
    /// <param name="owner"></param>
    /// <param name="helpText"></param>
    /// <param name="newModuleName"></param>
    /// <returns></returns>
    internal static IDevice CreateDevice(
      IDDK ddk,
      GcCfg.ModuleConfig cfg,
      Trace1300Config gcCfg,
      IDevice owner,
      string helpText,
      string newModuleName)
    {
      // All three inputs are required; a null for any of them yields null instead of a partial
      // device.
      if ((ddk == null) || (cfg == null) || (gcCfg == null))
      {
        return null;
      }

      // Worked first, because the shared path needs it: a module at Back gets BackTimebaseVector,
      // and one at Front and Back gets both vectors OR-ed together.
      long vector = GetTimebaseVector(cfg, gcCfg);

      // Create the panel.
      IDevice device;
      // When the front and back timebases differ, the device is bound to the vector so the CM can
      // tell the side itself; otherwise a plain device is made and the vector is not used.
      if (IsGcShared(gcCfg))
      {
        device = ddk.CreateDeviceOnInstrument(newModuleName, helpText, vector);
      }
      else
      {
        device = ddk.CreateDevice(newModuleName, helpText);
      }

      // A failed creation returns null, and none of the attributes or properties below are
      // attached.
      if (device != null)
      {
        SetGcSideAttribute(device, cfg);
        if (owner != null)
        {
          device.SetOwner(owner);
        }

        // Create a special property here that is not available outside the DDK.
        CreateLocationProperty(ddk, device, cfg);
        // The location property and then the type property are added to the device itself, so both
        // appear as child properties of the new symbol.
        CreateTypeProperty(ddk, device, cfg);
      }

      return device;
    }

    /// <summary>
    /// Overloaded factory function to create a device symbol.
    /// </summary>
    /// <param name="ddk"></param>
    /// <param name="cfg"></param>
    /// <param name="gcCfg"></param>
    /// <param name="owner"></param>
    /// <param name="helpText"></param>
    /// <returns></returns>
    internal static IDevice CreateDevice(
      IDDK ddk,
      GcCfg.ModuleConfig cfg,
      Trace1300Config gcCfg,
      IDevice owner,
      string helpText)
    {
      // With a null cfg an empty name is passed, but the main overload then returns null on the
      // cfg check anyway.
      return CreateDevice(ddk, cfg, gcCfg, owner, helpText, (cfg != null) ? cfg.ModuleName : string.Empty);
    }

    /// <summary>
    /// Factory function to create a dual device symbol.
    /// </summary>
    /// <param name="ddk"></param>
    /// <param name="cfg"></param>
    /// <param name="gcCfg"></param>
    /// <param name="owner"></param>
    /// <param name="onCompareCallback"></param>
    /// <returns></returns>
    internal static IDevice CreateDualDevice(
      IDDK ddk,
      GcCfg.ModuleConfig cfg,
      Trace1300Config gcCfg,
      IDevice owner,
      CompareProgramsEventHandler onCompareCallback)
    {
      // Same null rule as CreateDevice: any missing input returns null.
      if ((ddk == null) || (cfg == null) || (gcCfg == null))
      {
        return null;
      }

      // Create the device.
      IDevice panel;
      if (IsGcShared(gcCfg))
      {
        // The vector array and the name array are parallel and both list Back first, so index 0 is
        // the back side and index 1 the front; the two must stay in the same order.
        IGCDualDevice dualDevice = ddk.CreateGCDualDevice(
          cfg.ModuleName,
          Properties.PropertyHelpText.HID_GC,
          new long[2] { gcCfg.BackTimebaseVector, gcCfg.FrontTimebaseVector },
          new string[2] { "Back", "Front" },
          onCompareCallback);

        panel = dualDevice;

        // The dual timeout is only pushed into the dual device when flexible dual control is
        // configured; otherwise the property keeps whatever value the DDK gave it.
        if (gcCfg.EnableFlexibleDualControl)
        {
          dualDevice.DualTimeoutProperty.Update(gcCfg.DualTimeout);
        }
      }
      else
      {
        // With equal front and back timebases there is no dual device, and the result is an
        // ordinary device named after the module.
        panel = ddk.CreateDevice(cfg.ModuleName, Properties.PropertyHelpText.HID_GC);
      }

      return panel;
    }

    #endregion

    #region Channel

    /// <summary>
    /// Factory function to create a channel symbol.
    /// </summary>
    /// <param name="ddk"></param>
    /// <param name="cfg"></param>
    /// <param name="gcCfg"></param>
    /// <param name="owner"></param>
    /// <param name="signalType"></param>
    /// <param name="helpText"></param>
    /// <returns></returns>
    internal static IChannel CreateChannel(
      IDDK ddk,
      GcCfg.BasicDetectorConfig cfg,
      Trace1300Config gcCfg,
      IDevice owner,
      IType signalType,
      string helpText)
    {
      // Unlike the device factories, a null signal type also aborts, because the channel cannot be
      // typed without it.
      if ((ddk == null) || (cfg == null) || (gcCfg == null) || (signalType == null))
      {
        return null;
      }

      long vector = GetTimebaseVector(cfg, gcCfg);

      // Create the channel.
      IChannel channel;
      // Same shared/plain choice as CreateDevice, using the vector that GetTimebaseVector derived
      // from the detector's location.
      if (IsGcShared(gcCfg))
      {
        channel = ddk.CreateChannelOnInstrument(cfg.ModuleName, helpText, signalType, vector);
      }
      else
      {
        channel = ddk.CreateChannel(cfg.ModuleName, helpText, signalType);
      }

      // The owner is set before the attributes and properties; a null owner just leaves the
      // channel without one.
      if ((owner != null) && (channel != null))
      {
        channel.SetOwner(owner);
      }

      // Channels get the same GC side attribute and the same location and detector type properties
      // as devices, so both look alike to the CM.
      if (channel != null)
      {
        SetGcSideAttribute(channel, cfg);

        // Create a special property here that is not available outside the DDK.
        CreateLocationProperty(ddk, channel, cfg);
        CreateTypeProperty(ddk, channel, cfg);
      }

      return channel;
    }

    #endregion

    #region Misc Methods

    #region Public

    /// <summary>
    /// Modules can be shared if they have two addresses. One address for back and one address for front.
    /// The CM needs to know that the gc side (back/front) must be implicitly determined in this case.
    /// </summary>
    /// <param name="gcCfg"></param>
    /// <returns></returns>
    internal static bool IsGcShared(Trace1300Config gcCfg)
    {
      // A null config counts as not shared. For example, front 1 and back 2 is shared, while 1 and
      // 1 is not.
      return (gcCfg != null) && (gcCfg.FrontTimebaseVector != gcCfg.BackTimebaseVector);
    }

    /// <summary>
    /// Checks if this module is shared.
    /// </summary>
    /// <param name="cfg"></param>
    /// <returns></returns>
    internal static bool IsModuleShared(GcCfg.ModuleConfig cfg)
    {
      if (cfg != null)
      {
        // Shared means both Front and Back flags are set, or both ProcessFront and ProcessBack; a
        // mix such as Front with ProcessBack is not shared.
        if ((((cfg.Location & GcUtils.Defines.Location.Front) != 0 && (cfg.Location & GcUtils.Defines.Location.Back) != 0) ||
             ((cfg.Location & GcUtils.Defines.Location.ProcessBack) != 0 && (cfg.Location & GcUtils.Defines.Location.ProcessFront) != 0)))
        {
          return true;
        }
      }

      return false;
    }

    #endregion

    #region Param

    /// <summary>
    /// Builds a writeable On/Off property whose value type is the OnOff enum and ties it to
    /// separate read and write integer parameters.
    /// </summary>
    internal static IntegerPropertyEx CreateControlllerProperty(
      IDDK ddk,
      IDevice parentDevice,
      string name,
      Param.NumericParam<int> readParam,
      Param.NumericParam<int> writeParam,
      AuditLevel level)
    {
      // If this is a gas controller we need the off-on property.
      if ((ddk != null) && (readParam != null) && (writeParam != null))
      {
        // The parent device is not checked here; the help text is looked up in the resource
        // manager by the property name.
        IIntProperty cmProperty = PropertyHelpers.CreateIntProperty(
            ddk,
            parentDevice,
            name,
            PropertyHelpers.GetHelpTextForSymbol(name, Properties.PropertyHelpText.ResourceManager),
            level,
            typeof(GcUtils.Defines.OnOff),
            true);

        if (cmProperty != null)
        {
          // Default to off.
          cmProperty.Update(Convert.ToInt32(GcUtils.Defines.OnOff.Off));

          // The wrapper keeps the CM property together with both parameters, so reads and writes
          // go through different parameter objects.
          IntegerPropertyEx exProperty = new IntegerPropertyEx(cmProperty, readParam, writeParam);

          return exProperty;
        }
      }

      return null;
    }

    /// <summary>
    /// Builds a struct property with limits that holds a settable nominal value and a read-only
    /// actual value. All three parameters and the config are required, or null is returned.
    /// </summary>
    internal static StructEx CreateStructProperty(
      IDDK ddk,
      IDevice parentDevice,
      string name,
      Param.IParam readParamNominal,
      Param.IParam writeParamNominal,
      Param.IParam readParamValue,
      GcCfg.PropertyConfig propCfg,
      AuditLevel level)
    {
      // Create the display struct property.
      // This property has a get and set property.
      if ((ddk != null) && (propCfg != null) && readParamNominal != null && writeParamNominal != null && readParamValue != null)
      {
        // Limits, digits and unit come from propCfg; the has-limit flags decide whether the struct
        // exposes lower and upper limit sub-properties.
        IStructWithLimits displayStruct = PropertyHelpers.CreateStruct(
          ddk,
          parentDevice,
          name,
          PropertyHelpers.GetHelpTextForSymbol(name, Properties.PropertyHelpText.ResourceManager),
          level,
          propCfg.LowerLimit,
          propCfg.UpperLimit,
          propCfg.Digits,
          GetUnitName(propCfg.UserDefinedUnit),
          true,
          propCfg.HasLowerLimitProperty,
          propCfg.HasUpperLimitProperty,
          false);

        if (displayStruct != null)
        {
          // The struct's set property is wrapped with the nominal read and write parameters, so it
          // carries the value the user sets.
          DoublePropertyEx getDoublePropertyEx = new DoublePropertyEx(
            displayStruct.DefaultSetProperty as IDoubleProperty, 
            readParamNominal,
            writeParamNominal
            );

          // The struct's get property is wrapped with only the value read parameter, so it carries
          // the value reported back.
          DoublePropertyEx setDoublePropertyEx = new DoublePropertyEx(
            displayStruct.DefaultGetProperty as IDoubleProperty, 
            readParamValue
            );

          // Update and set appropriate help text.
          if (getDoublePropertyEx.CmProperty != null)
          {
            getDoublePropertyEx.CmProperty.HelpText = PropertyHelpers.GetHelpTextForSymbol(
              displayStruct.DefaultSetProperty.Name,
              Properties.PropertyHelpText.ResourceManager);

            // The nominal value starts at the configured lower limit, so its first value is inside
            // the limits; the reported value starts at zero below.
            getDoublePropertyEx.CmProperty.Update(propCfg.LowerLimit);
          }

          if (setDoublePropertyEx.CmProperty != null)
          {
            setDoublePropertyEx.CmProperty.HelpText = PropertyHelpers.GetHelpTextForSymbol(
              displayStruct.DefaultGetProperty.Name,
              Properties.PropertyHelpText.ResourceManager);

            setDoublePropertyEx.CmProperty.Update(0);
          }

          // The returned wrapper holds the struct and both wrapped sub-properties, so callers can
          // reach each side.
          StructEx structEx = new StructEx(displayStruct, getDoublePropertyEx, setDoublePropertyEx);

          return structEx;
        }
      }

      return null;
    }

    internal static IntegerPropertyEx CreateEnumProperty<T>(
      IDDK ddk,
      IDevice parentDevice,
      string name,
      Param.EnumerationParam<T> param,
      T defValue,
      bool writeable,
      AuditLevel level)
    {
      // Passes null valid values, so no subset restriction reaches PropertyHelpers.
      return CreateEnumProperty<T>(ddk, parentDevice, name, param, defValue, writeable, level, null);
    }

    /// <summary>
    /// Enumerations may just contain a number of values that can be set.
    /// </summary>
    /// <param name="ddk"></param>
    /// <param name="parentDevice"></param>
    /// <param name="name"></param>
    /// <param name="param"></param>
    /// <param name="defValue"></param>
    /// <param name="writeable"></param>
    /// <param name="level"></param>
    /// <param name="validValues"></param>
    /// <returns></returns>
    internal static IntegerPropertyEx CreateEnumProperty<T>(
      IDDK ddk,
      IDevice parentDevice,
      string name,
      Param.EnumerationParam<T> param,
      T defValue,
      bool writeable,
      AuditLevel level,
      T[] validValues)
    {
      // Only the DDK and parameter are required; the parent device is passed through unchecked.
      if ((ddk != null) && (param != null))
      {
        int[] valVals = null;
        // Each enum value is turned into its integer with Convert.ToInt32, for example {A, C} with
        // values 0 and 2 gives {0, 2}. With null, valVals stays null and no list is passed on.
        if (validValues != null)
        {
          valVals = new int[validValues.Length];
          for (int ii = 0; ii < validValues.Length; ii++)
          {
            valVals[ii] = Convert.ToInt32(validValues[ii]);
          }
        }

        // The value type is the enum type T, so the property shows the enum's names; writeable
        // decides whether the user can set it.
        IIntProperty cmProperty = PropertyHelpers.CreateIntProperty(
          ddk,
          parentDevice,
          name,
          PropertyHelpers.GetHelpTextForSymbol(name, Properties.PropertyHelpText.ResourceManager),
          level,
          typeof(T),
          writeable,
          valVals);

        if (cmProperty != null)
        {
          // The default is stored as its integer value, matching the int property the enum is
          // mapped onto.
          cmProperty.Update(Convert.ToInt32(defValue));

          IntegerPropertyEx exProperty = new IntegerPropertyEx(cmProperty, param);

          return exProperty;
        }
      }

      return null;
    }

    /// <summary>
    /// This overload gives the enum property an integer range and an empty unit instead of a list
    /// of valid values.
    /// </summary>
    internal static IntegerPropertyEx CreateEnumProperty<T>(
      IDDK ddk,
      IDevice parentDevice,
      string name,
      Param.EnumerationParam<T> param,
      T defValue,
      int min,
      int max,
      bool writeable,
      AuditLevel level)
    {
      if ((ddk != null) && (param != null))
      {
        IIntProperty cmProperty = PropertyHelpers.CreateIntProperty(
          ddk,
          parentDevice,
          name,
          PropertyHelpers.GetHelpTextForSymbol(name, Properties.PropertyHelpText.ResourceManager),
          level,
          min,
          max,
          string.Empty,
          typeof(T),
          writeable);

        if (cmProperty != null)
        {
          cmProperty.Update(Convert.ToInt32(defValue));

          IntegerPropertyEx exProperty = new IntegerPropertyEx(cmProperty, param);

          return exProperty;
        }
      }

      return null;
    }

    /// <summary>
    /// Creates a text property with a maximum length and sets it to defValue before wrapping it
    /// with its text parameter.
    /// </summary>
    internal static StringPropertyEx CreateStringProperty(
      IDDK ddk,
      IDevice parentDevice,
      string name,
      Param.TextParam param,
      string defValue,
      int length,
      bool writeable,
      AuditLevel level)
    {
      if ((ddk != null) && (param != null))
      {
        IStringProperty cmProperty = PropertyHelpers.CreateStringProperty(
          ddk,
          parentDevice,
          name,
          PropertyHelpers.GetHelpTextForSymbol(name, Properties.PropertyHelpText.ResourceManager),
          level,
          length,
          writeable);

        if (cmProperty != null)
        {
          cmProperty.Update(defValue);

          StringPropertyEx exProperty = new StringPropertyEx(cmProperty, param);

          return exProperty;
        }
      }

      return null;
    }

    /// <summary>
    /// Limits, digits and unit come from propCfg, which is required along with the DDK and
    /// parameter.
    /// </summary>
    internal static DoublePropertyEx CreateFloatProperty(
      IDDK ddk,
      IDevice parentDevice,
      string name,
      Param.FloatParam param,
      float defValue,
      GcCfg.PropertyConfig propCfg,
      bool writeable,
      AuditLevel level)
    {
      if ((ddk != null) && (param != null) && (propCfg != null))
      {
        IDoubleProperty cmProperty = PropertyHelpers.CreateDoubleProperty(
          ddk,
          parentDevice,
          name,
          PropertyHelpers.GetHelpTextForSymbol(name, Properties.PropertyHelpText.ResourceManager),
          level,
          propCfg.LowerLimit,
          propCfg.UpperLimit,
          propCfg.Digits,
          GetUnitName(propCfg.UserDefinedUnit),
          writeable);

        if (cmProperty != null)
        {
          // The float default is widened to double for the CM double property.
          cmProperty.Update(defValue);

          DoublePropertyEx exProperty = new DoublePropertyEx(cmProperty, param);

          return exProperty;
        }
      }

      return null;
    }

    internal static DoublePropertyEx CreateDoubleProperty(
      IDDK ddk,
      IDevice parentDevice,
      string name,
      Param.FixedParam param,
      double defValue,
      GcCfg.PropertyConfig propCfg,
      bool writeable,
      AuditLevel auditLevel)
    {
      // This overload requires a parent device but not propCfg, whose limits, digits and unit are
      // still read below.
      if ((ddk != null) && (parentDevice != null) && (param != null))
      {
        IDoubleProperty cmProperty = PropertyHelpers.CreateDoubleProperty(
          ddk, 
          parentDevice, 
          name, 
          PropertyHelpers.GetHelpTextForSymbol(name, Properties.PropertyHelpText.ResourceManager),
          auditLevel,
          propCfg.LowerLimit,
          propCfg.UpperLimit,
          propCfg.Digits,
          GetUnitName(propCfg.UserDefinedUnit),
          writeable);

        if (cmProperty != null)
        {
          cmProperty.Update(defValue);

          DoublePropertyEx exProperty = new DoublePropertyEx(cmProperty, param);

          return exProperty;
        }
      }

      return null;
    }

    internal static DoublePropertyEx CreateDoubleProperty(
      IDDK ddk,
      IDevice parentDevice,
      string name,
      Param.FixedParam param,
      double defValue,
      double min,
      double max,
      bool writeable,
      AuditLevel auditLevel)
    {
      if ((ddk != null) && (parentDevice != null) && (param != null))
      {
        // Explicit min and max are used with a fixed precision of 2 digits and no unit.
        IDoubleProperty cmProperty = PropertyHelpers.CreateDoubleProperty(
          ddk,
          parentDevice,
          name,
          PropertyHelpers.GetHelpTextForSymbol(name, Properties.PropertyHelpText.ResourceManager),
          auditLevel,
          min,
          max,
          2,
          string.Empty,
          writeable);

        if (cmProperty != null)
        {
          cmProperty.Update(defValue);

          DoublePropertyEx exProperty = new DoublePropertyEx(cmProperty, param);

          return exProperty;
        }
      }

      return null;
    }

    internal static IntegerPropertyEx CreateIntProperty(
      IDDK ddk,
      IDevice parentDevice,
      string name,
      Param.IntegerParam param,
      int defValue,
      GcCfg.PropertyConfig propCfg,
      bool writeable,
      AuditLevel level)
    {
      if ((ddk != null) && (param != null) && (propCfg != null))
      {
        // The config limits go through Convert.ToInt32, which rounds a fractional limit to the
        // nearest integer rather than cutting it off.
        IIntProperty cmProperty = PropertyHelpers.CreateIntProperty(
          ddk,
          parentDevice,
          name,
          PropertyHelpers.GetHelpTextForSymbol(name, Properties.PropertyHelpText.ResourceManager),
          level,
          Convert.ToInt32(propCfg.LowerLimit),
          Convert.ToInt32(propCfg.UpperLimit),
          GetUnitName(propCfg.UserDefinedUnit),
          writeable);

        if (cmProperty != null)
        {
          cmProperty.Update(defValue);

          IntegerPropertyEx exProperty = new IntegerPropertyEx(cmProperty, param);

          return exProperty;
        }
      }

      return null;
    }

    /// <summary>
    /// Same as the config-based overload, but with an explicit range and an empty unit.
    /// </summary>
    internal static IntegerPropertyEx CreateIntProperty(
      IDDK ddk,
      IDevice parentDevice,
      string name,
      Param.IntegerParam param,
      int defValue,
      int min,
      int max,
      bool writeable,
      AuditLevel level)
    {
      if ((ddk != null) && (param != null))
      {
        IIntProperty cmProperty = PropertyHelpers.CreateIntProperty(
          ddk,
          parentDevice,
          name,
          PropertyHelpers.GetHelpTextForSymbol(name, Properties.PropertyHelpText.ResourceManager),
          level,
          min,
          max,
          string.Empty,
          writeable);

        if (cmProperty != null)
        {
          cmProperty.Update(defValue);

          IntegerPropertyEx exProperty = new IntegerPropertyEx(cmProperty, param);

          return exProperty;
        }
      }

      return null;
    }

    #endregion

    /// <summary>
    /// Helper to set special GcSide enum that is secret to the CM. Don't use this attribute
    /// directly please.
    /// </summary>
    /// <param name="symbol"></param>
    /// <param name="cfg"></param>
    private static void SetGcSideAttribute(ISymbol symbol, GcCfg.ModuleConfig cfg)
    {
      // Symbols that don't support attributes are skipped quietly.
      IAttributeDefinition attDef = symbol as IAttributeDefinition;
      if (attDef != null)
      {
        // The location is compared by equality, so only a single side gets a GC side; a shared
        // location such as Front|Back matches neither branch and no attribute is added.
        if ((cfg.Location == GcUtils.Defines.Location.Front) || (cfg.Location == GcUtils.Defines.Location.ProcessFront))
        {
          attDef.AddSmall(GcDr.AttributeDefines.GcSide, (char)GcDr.GcSideEnum.Front);
        }
        else if ((cfg.Location == GcUtils.Defines.Location.Back) || (cfg.Location == GcUtils.Defines.Location.ProcessBack))
        {
          attDef.AddSmall(GcDr.AttributeDefines.GcSide, (char)GcDr.GcSideEnum.Back);
        }
      }
    }

    private static void CreateLocationProperty(
      IDDK ddk,
      IDevice owner,
      GcCfg.ModuleConfig cfg)
    {
      // The location property is read-only and typed by the Location enum, so its value shows as a
      // location name.
      IIntProperty locationProperty = PropertyHelpers.CreateIntProperty(
        ddk,
        owner,
        "Location",
        PropertyHelpers.GetHelpTextForSymbol("Location", Properties.PropertyHelpText.ResourceManager),
        (AuditLevel)unchecked((int)0xFFFFFFF0),
        typeof(GcUtils.Defines.Location),
        false);

      // For a shared module, a named value "Shared" is added to the int type so the combined value
      // has a label.
      if (IsModuleShared(cfg))
      {
        ITypeInt typeInt = locationProperty.ValueType as ITypeInt;
        if (typeInt != null)
        {
          // Back|Front is used even when the shared pair is ProcessFront and ProcessBack, so both
          // kinds of shared module report the same value.
          int value = (((int)(GcUtils.Defines.Location.Back)) | ((int)(GcUtils.Defines.Location.Front)));
          typeInt.AddNamedValue("Shared", value);
          locationProperty.Update(value);
        }
      }
      else
      {
        // A module that is not shared reports its configured location as an integer.
        locationProperty.Update(Convert.ToInt32(cfg.Location));
      }
    }

    /// <summary>
    /// Adds a read-only type property and a device type attribute based on the config's runtime
    /// type. Each check is made on its own, so a config that matches more than one type gets each
    /// of them.
    /// </summary>
    private static void CreateTypeProperty(
      IDDK ddk,
      IDevice owner,
      GcCfg.ModuleConfig cfg)
    {
      Trace1300Utils.Trace1300AuxTemperatureConfig auxTemperatureCfg;

      // Detectors get a DetectorType property from the detector config and the Detector device
      // type attribute.
      GcCfg.BasicDetectorConfig detectorCfg = cfg as GcCfg.BasicDetectorConfig;
      if (detectorCfg != null)
      {
        IIntProperty typeProperty = PropertyHelpers.CreateIntProperty(
          ddk,
          owner,
          "DetectorType",
          PropertyHelpers.GetHelpTextForSymbol("ModuleType", Properties.PropertyHelpText.ResourceManager),
          (AuditLevel)unchecked((int)0xFFFFFFF0),
          typeof(GcUtils.Defines.DetectorType),
          false);

        typeProperty.Update((int)detectorCfg.Type);

        IAttributeDefinition attDef = owner as IAttributeDefinition;
        if (attDef != null)
        {
          attDef.AddSmall(GcDr.AttributeDefines.DeviceType, Convert.ToChar(GcDr.GcDeviceTypeEnum.Detector));
        }
      }

      // Inlets get an InletType property and the Inlet device type attribute, with help text under
      // the same ModuleType key.
      GcCfg.InletConfig inletCfg = cfg as GcCfg.InletConfig;
      if (inletCfg != null)
      {
        IIntProperty typeProperty = PropertyHelpers.CreateIntProperty(
          ddk,
          owner,
          "InletType",
         PropertyHelpers.GetHelpTextForSymbol("ModuleType", Properties.PropertyHelpText.ResourceManager),
          (AuditLevel)unchecked((int)0xFFFFFFF0),
          typeof(GcUtils.Defines.InletType),
          false);

        typeProperty.Update((int)inletCfg.Type);

        IAttributeDefinition attDef = owner as IAttributeDefinition;
        if (attDef != null)
        {
          attDef.AddSmall(GcDr.AttributeDefines.DeviceType, Convert.ToChar(GcDr.GcDeviceTypeEnum.Inlet));
        }
      }

      // Aux pressure modules get only the device type attribute, with no type property.
      if (cfg is GcCfg.AuxPressureConfig)
      {
        IAttributeDefinition attDef = owner as IAttributeDefinition;
        if (attDef != null)
        {
          attDef.AddSmall(GcDr.AttributeDefines.DeviceType, Convert.ToChar(GcDr.GcDeviceTypeEnum.AuxPressure));
        }
      }

      // Aux heaters get a HeaterType property from the configured heater type and the AuxHeater
      // device type attribute.
      auxTemperatureCfg = cfg as Trace1300Utils.Trace1300AuxTemperatureConfig;
      if (auxTemperatureCfg != null)
      {
        IIntProperty typeProperty = PropertyHelpers.CreateIntProperty(
          ddk,
          owner,
          "HeaterType",
          PropertyHelpers.GetHelpTextForSymbol("ModuleType", Properties.PropertyHelpText.ResourceManager),
          (AuditLevel)unchecked((int)0xFFFFFFF0),
          typeof(Trace1300Utils.AuxHeater),
          false);

        typeProperty.Update((int)auxTemperatureCfg.AuxHeaterType);

        IAttributeDefinition attDef = owner as IAttributeDefinition;
        if (attDef != null)
        {
          attDef.AddSmall(GcDr.AttributeDefines.DeviceType, Convert.ToChar(GcDr.GcDeviceTypeEnum.AuxHeater));
        }
      }

    }

    /// <summary>
    /// Maps a module's location to the timebase vector it runs on. The shared case is tested first,
    /// so a location with both sides never falls into the front-only branch.
    /// </summary>
    private static long GetTimebaseVector(GcCfg.ModuleConfig cfg, Trace1300Config gcCfg)
    {
      long vector = 0;
      if (IsModuleShared(cfg))
      {
        // With front vector 1 and back vector 2, a shared module gets 1 | 2 = 3, so it is linked
        // to both timebases.
        vector = (long)gcCfg.FrontTimebaseVector | (long)gcCfg.BackTimebaseVector;
      }
      else if ((cfg.Location & GcUtils.Defines.Location.Front) != 0 ||
               (cfg.Location & GcUtils.Defines.Location.ProcessFront) != 0)
      {
        vector = gcCfg.FrontTimebaseVector;
      }
      else if ((cfg.Location & GcUtils.Defines.Location.Back) != 0 ||
               (cfg.Location & GcUtils.Defines.Location.ProcessBack) != 0)
      {
        vector = gcCfg.BackTimebaseVector;
      }
      else
      {
        // A location with no front or back flag falls back to the front timebase.
        vector = gcCfg.FrontTimebaseVector;
      }

      return vector;
    }

    /// <summary>
    /// 	Gets the unit name.
    /// </summary>
    /// <param name="unit">The unit.</param>
    /// <returns>Unit name.</returns>
    public static string GetUnitName(UnitConversion.PhysUnitEnum unit)
    {
      // No unit gives an empty string; any other unit is converted to its Latin unit text.
      if (unit == UnitConversion.PhysUnitEnum.None)
        return string.Empty;
      return UnitConversionEx.PhysUnitLatin(unit);
    }

    #endregion
  }
}
