using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Mivotor.Chromeleon.DDK.V2.Symbols;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.GcComponents;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents.Properties;

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents.Grid.GcRampGrid
{
    /// <summary>
    /// This class is used to inject parameter specific information into the GC ramp grid (property names, mode settings etc.).
    /// </summary>
    public class GcRampDescription : IEquatable<GcRampDescription>
    {
        #region Nested classes

        internal class Properties
        {
            public const string Nominal = "Nominal";
            public const string Flow = "Flow";
            public const string Pressure = "Pressure";
            public const string Velocity = "Velocity";
            public const string PressCtrl = "PressCtrl";
            public const string PressureCtrl = "PressureCtrl";
            public const string FlowCtrl = "FlowCtrl";
            public const string VelocityCtrl = "VelocityCtrl";
            public const string TempCtrl = "TempCtrl";
            public const string Temperature = "Temperature";
            public const string EquilibrationTime = "EquilibrationTime";
            public const string FlowMode = "FlowMode";
        }

        #endregion Nested classes

        #region Fields

        /// <summary>
        /// This dictionary is created on the first add, so null means no mode has been added yet.
        /// </summary>
        private Dictionary<RampTypes, string> m_RampTypeDisplayNameDictionary;
        /// <summary>
        /// Item1 is the mode On value and Item2 the optional Off value. Only types added with mode
        /// values have an entry.
        /// </summary>
        private Dictionary<RampTypes, Tuple<int, int?>> m_RampTypeControllerValueDictionary;
        /// <summary>
        /// This is a list, not a set: a stage appears once for each nominal step in it. Removing
        /// one step therefore keeps the stage counted while other nominal steps remain there.
        /// </summary>
        private readonly List<SeparationMethodStage> m_ListOfNominalStepStages;
        private RampTypes? m_DefaultWizardRampType;
        private string m_GradientPlotDisplayName;
        /// <summary>
        /// This list contains all stages where constant ramps must consist of two steps (the step on the nominal value and a
        /// step on the controller property).
        /// Note: Do not simply add a stage to this list to reach the state where settings are error free but fix the root cause:
        /// A pair of nominal value steps and controller property steps consist together a ramp. The ChromeleonGlobalComponent is supposed to resolve
        /// this ramp to a start and an end value (two constant ramps) limited by optional sampling rate as we do not run inside the
        /// non-realtime level. Having a constant ramp in between is theoretically possible but Chromeleon does not support it at the moment and
        /// it is not very likely that it will be implemented.
        /// </summary>
        private readonly HashSet<SeparationMethodStage> m_HashSetStagesOfConstantRampSteps;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// These are the defaults shared by every constructor: controller On 1, Off 0, and demanded
        /// stages Custom3 and FinalTime. SetStagesOfConstantRampSteps can replace the stages.
        /// </summary>
        internal GcRampDescription()
        {
            ControllerPropertyOnValue = 1;
            ControllerPropertyOffValue = 0;

            m_ListOfNominalStepStages = new List<SeparationMethodStage>();

            //using automatic exclusion of last step
            m_HashSetStagesOfConstantRampSteps = new HashSet<SeparationMethodStage> { SeparationMethodStage.Custom3, SeparationMethodStage.FinalTime };
        }

        /// <summary>
        /// Constructor the <see cref="GcRampDescription"/>.
        /// </summary>
        /// <param name="symbolWithGcRampAttributes">The <see cref="ISymbol"/> owning the controller property.</param>
        /// <param name="controllerProperty">The control property e.g. temp?Ctrl.</param>
        /// <param name="nominalValueProperty">The nominal property e.g. temp?/Nominal/Const.</param>
        public GcRampDescription(ISymbol symbolWithGcRampAttributes, INumericProperty controllerProperty, INumericProperty nominalValueProperty)
            : this()
        {
            // The ramp attribute symbol and the controller property are stored unchecked and may
            // be null. Only the nominal property is mandatory.
            SymbolWithRampAttributes = symbolWithGcRampAttributes;
            ControllerProperty = controllerProperty;

            if (nominalValueProperty == null)
                throw new ArgumentNullException("nominalValueProperty");

            NominalValueProperty = nominalValueProperty;
        }

        /// <summary>
        /// Constructor the <see cref="GcRampDescription"/>.
        /// </summary>
        /// <param name="symbolWithGcRampAttributes">The <see cref="ISymbol"/> owning the controller property.</param>
        /// <param name="controllerProperty">The control property e.g. temp?Ctrl.</param>
        /// <param name="nominalValueProperty">The nominal property e.g. temp?/Nominal/Const.</param>
        /// <param name="modeProperty">The mode property e.g. flow/FlowMode</param>
        public GcRampDescription(ISymbol symbolWithGcRampAttributes, INumericProperty controllerProperty, INumericProperty nominalValueProperty, INumericProperty modeProperty)
            : this(symbolWithGcRampAttributes, controllerProperty, nominalValueProperty)
        {
            // This overload requires a mode property; use the three-argument constructor when
            // there is none.
            if (modeProperty == null)
                throw new ArgumentNullException("modeProperty");

            ModeControlProperty = modeProperty;
        }

        /// <summary>
        /// Constructor for the <see cref="GcRampDescription"/>.
        /// </summary>
        /// <param name="device">The device owning all other symbols.</param>
        /// <param name="pathToSymbolWithGcRampAttributes">The name of the child symbol owning the controller property.</param>
        /// <param name="pathToControllerProperty">The relative path name of the child property controlling the device e.g. /Temperature/TempCtrl</param>
        /// <param name="pathToNominalValueProperty">The relative path name of the child property containing the nominal value property e.g. /Temperature/Nominal/Const</param>
        public GcRampDescription(ISymbol device, string pathToSymbolWithGcRampAttributes, string pathToControllerProperty, string pathToNominalValueProperty)
            : this()
        {
            if (device == null)
                throw new ArgumentNullException("device");

            // This value is stored without a null check. A null value later makes DoAddRampTypes
            // reject Ramped.
            SymbolWithRampAttributes = device.Child(pathToSymbolWithGcRampAttributes);

            var symbolFromChild = device.Child(pathToControllerProperty);
            // A child of another type gives a null controller instead of an exception.
            ControllerProperty = symbolFromChild as INumericProperty;

            // The nominal path must be non-empty, resolve to a child, and be an INumericProperty.
            // Each failure raises ArgumentException.
            ThrowExceptionIfNullOrEmpty(pathToNominalValueProperty, "pathToNominalValueProperty");
            symbolFromChild = device.Child(pathToNominalValueProperty);

            ThrowExceptionIfSymbolIsNull(symbolFromChild, pathToNominalValueProperty);
            ThrowExceptionIsTypeDoesNotMatch<INumericProperty>(symbolFromChild, pathToNominalValueProperty);

            NominalValueProperty = symbolFromChild as INumericProperty;
        }

        /// <summary>
        /// Constructor for the <see cref="GcRampDescription"/>.
        /// </summary>
        /// <param name="device">The device owning all other symbols.</param>
        /// <param name="pathToSymbolWithGcRampAttributes">The name of the child symbol owning the controller property.</param>
        /// <param name="pathToControllerProperty">The relative path name of the child property controlling the device e.g. /Temperature/TempCtrl</param>
        /// <param name="pathToNominalValueProperty">The relative path name of the child property containing the nominal value property e.g. /Temperature/Nominal/Const</param>
        /// <param name="pathToModeProperty">The relative path name of the child property containing the mode property e.g. /flow/FlowMode</param>
        public GcRampDescription(ISymbol device, string pathToSymbolWithGcRampAttributes, string pathToControllerProperty, string pathToNominalValueProperty, string pathToModeProperty)
            : this(device, pathToSymbolWithGcRampAttributes, pathToControllerProperty, pathToNominalValueProperty)
        {
            // The mode path is held to the same three checks as the nominal path.
            ThrowExceptionIfNullOrEmpty(pathToModeProperty, "pathToModeProperty");

            var symbolFromChild = device.Child(pathToModeProperty);

            ThrowExceptionIfSymbolIsNull(symbolFromChild, pathToModeProperty);
            ThrowExceptionIsTypeDoesNotMatch<INumericProperty>(symbolFromChild, pathToModeProperty);

            ModeControlProperty = symbolFromChild as INumericProperty;
        }

        /// <summary>
        /// Constructor for the <see cref="GcRampDescription"/>.
        /// </summary>
        /// <param name="device">The device owning all other symbols.</param>
        /// <param name="pathToSymbolWithGcRampAttributes">The name of the child symbol owning the controller property.</param>
        /// <param name="pathToControllerProperty">The relative path name of the child property controlling the device e.g. /Temperature/TempCtrl</param>
        /// <param name="pathToNominalValueProperty">The relative path name of the child property containing the nominal value property e.g. /Temperature/Nominal/Const</param>
        /// <param name="pathToModeProperty">The relative path name of the child property containing the mode property e.g. /flow/FlowMode</param>
        /// <param name="gradientPlotDisplayName">The optional name to be used in the gradient plot.</param>
        public GcRampDescription(ISymbol device, string pathToSymbolWithGcRampAttributes, string pathToControllerProperty, string pathToNominalValueProperty, string pathToModeProperty, string gradientPlotDisplayName)
            : this(device, pathToSymbolWithGcRampAttributes, pathToControllerProperty, pathToNominalValueProperty, pathToModeProperty)
        {
            ThrowExceptionIfNullOrEmpty(pathToModeProperty, "gradientPlotDisplayName");

            // An empty value here is replaced on first read by the name of the nominal property's
            // parent.
            m_GradientPlotDisplayName = gradientPlotDisplayName;
        }

        #endregion Constructors

        #region Public function

        /// <summary>
        /// Adds a supported ramp type to the description.
        /// </summary>
        /// <param name="rampType">A user definable ramp type.</param>
        /// <param name="displayName">The name of the item in the combo box.</param>
        public void AddSupportedRampMode(RampTypes rampType, string displayName)
        {
            // No mode values are recorded here, so NeedToSetModeControlProperty returns false for
            // this type.
            DoAddRampTypes(rampType, displayName);
        }

        /// <summary>
        /// Adds a supported ramp type to the description.
        /// </summary>
        /// <param name="rampType">A user definable ramp type.</param>
        /// <param name="displayName">The name of the item in the combo box.</param>
        /// <param name="onValue">The value for the mode control</param>
        /// <param name="OffValue">The value for the mode control</param>
        public void AddSupportedRampMode(RampTypes rampType, string displayName, int onValue, int? OffValue)
        {
            // The display name is added first, so an invalid type or empty name throws before the
            // value dictionary changes.
            DoAddRampTypes(rampType, displayName);

            if (m_RampTypeControllerValueDictionary == null)
                m_RampTypeControllerValueDictionary = new Dictionary<RampTypes, Tuple<int, int?>>();

            // Either branch leaves one entry per ramp type; adding the same type again replaces
            // its On/Off pair.
            if (m_RampTypeDisplayNameDictionary.ContainsKey(rampType))
                m_RampTypeControllerValueDictionary[rampType] = new Tuple<int, int?>(onValue, OffValue);
            else
                m_RampTypeControllerValueDictionary.Add(rampType, new Tuple<int, int?>(onValue, OffValue));
        }

        #endregion Public function

        #region Public properties

        /// <summary>
        /// The ON-Value (default value is 1).
        /// </summary>
        public int? ControllerPropertyOnValue { get; set; }

        /// <summary>
        /// The OFF-Value (default value 0).
        /// </summary>
        public int? ControllerPropertyOffValue { get; set; }

        /// <summary>
        /// Defines the default ramp type the mode editor starts with.
        /// </summary>
        public RampTypes? DefaultWizardRampType
        {
            internal get { return m_DefaultWizardRampType; }
            set
            {
                // Modes have to be added before a default is set; null is always accepted.
                if (value.HasValue && !GcHelper.IsFlagInEnumSet(SupportedRampTypes, value.Value))
                    throw new ArgumentException("The default ramp type is not supported.");

                m_DefaultWizardRampType = value;
            }
        }

        /// <summary>
        /// The symbol used for controlling the temperature.
        /// </summary>
        public INumericProperty ControllerProperty { get; set; }

        #endregion Public properties

        #region Public Methods

        /// <summary>
        /// Defines which stages of the method must contain steps for the nominal value property.
        /// The method is used by the DDK and ignored by InstrumentMethodEditor. The default value is system.exceptFinalStage.
        /// </summary>
        /// <param name="stages">The stages of the method which must contain steps.</param>
        public void SetStagesOfConstantRampSteps(params SeparationMethodStage[] stages)
        {
            // Null and empty input are rejected, so at least one stage is always demanded.
            if (stages == null)
                throw new ArgumentNullException();

            if (stages.Length == 0)
                throw new ArgumentException(GcResources.Err_NoStageForConstantRampsSteps);

            // Every stage is validated before the set is cleared, so invalid input leaves the
            // previous stages in place.
            foreach (var stage in stages)
            {
                if (!Enum.IsDefined(typeof(SeparationMethodStage), stage))
                    throw new ArgumentException(GcResources.Err_UnsupportedStageType);
            }

            // The new stages replace the old ones instead of merging with them; duplicates in the
            // input collapse in the set.
            m_HashSetStagesOfConstantRampSteps.Clear();
            foreach (var stage in stages)
            {
                m_HashSetStagesOfConstantRampSteps.Add(stage);
            }
        }

        #endregion Public Methods

        #region Internal Methods

        /// <summary>
        /// Gets all supported <see cref="RampTypes"/>.
        /// </summary>
        /// <returns>The calculated <see cref="RampTypes"/>.</returns>
        public RampTypes GetSupportedRampTypes()
        {
            if (m_RampTypeControllerValueDictionary == null || m_RampTypeControllerValueDictionary.Count == 0)
                return RampTypes.Undefined;

            RampTypes supportedRampTypes = RampTypes.Undefined;

            foreach (var rampType in m_RampTypeControllerValueDictionary.Keys)
            {
                supportedRampTypes |= rampType;
            }

            return supportedRampTypes;
        }

        /// <summary>
        /// Creates the default <see cref="GcRampDescription"/> for a temperature.
        /// </summary>
        /// <param name="device">The device owning all other symbols.</param>
        /// <returns>A new <see cref="GcRampDescription"/>.</returns>
        public static GcRampDescription CreateDefaultTemperatureRampDescription(ISymbol device)
        {
            // A null device yields null rather than an exception.
            if (device != null)
            {
                //Try to find the structure containing the attributes used for the ramp
                var tempWithRampAttributes = device.Child(Properties.Temperature) as IStruct;
                // Constructing FetchRampAttributesFromSymbolTable serves as a probe. An
                // ArgumentException means the struct lacks ramp attributes, and Ramped is then not
                // offered.
                var rampedControlSupported = true;
                INumericProperty nominal;
                // In the struct form the nominal value is its Nominal child. Otherwise Temperature
                // itself is read as a numeric property and no symbol owns ramp attributes.
                if (tempWithRampAttributes != null)
                {
                    //Struct found, check if it has attributes
                    nominal = tempWithRampAttributes.Child(Properties.Nominal) as INumericProperty;

                    //Try fetch ramp attributes
                    try
                    {
                        // ReSharper disable once UnusedVariable
                        var attributes = new FetchRampAttributesFromSymbolTable(tempWithRampAttributes);
                    }
                    catch (ArgumentException)
                    {
                        //Ramp parameters not found, symbol does not support ramping
                        rampedControlSupported = false;
                    }
                }
                else
                    nominal = device.Child(Properties.Temperature) as INumericProperty; //If a struct is not found, search for a double

                try
                {
                    // TempCtrl is optional. The as-cast yields null when it is absent or of
                    // another type, and the description then has no controller property.
                    var tempCtrl = device.Child(Properties.TempCtrl) as INumericProperty;
                    
                    if (nominal == null)
                        return null; //We should have found something by now
                    
                    // No mode property is used for temperature, so none of its modes writes a mode
                    // value.
                    var temperatureRampDescription = new GcRampDescription(tempWithRampAttributes, tempCtrl, nominal);

                    // Constant, Disabled and UseCurrentSettings are always offered; Ramped is
                    // offered only for the struct form, when the probe succeeded.
                    temperatureRampDescription.AddSupportedRampMode(RampTypes.Constant, GcResources.Text_ConstTemp);

                    if (rampedControlSupported && tempWithRampAttributes != null)
                        temperatureRampDescription.AddSupportedRampMode(RampTypes.Ramped, GcResources.Text_RampedTemp);

                    temperatureRampDescription.AddSupportedRampMode(RampTypes.Disabled, GcResources.Text_NotControlled);

                    temperatureRampDescription.AddSupportedRampMode(RampTypes.UseCurrentSettings, GcResources.Text_UseCurrentSettings);

                    return temperatureRampDescription;
                }
                catch (ArgumentException)
                {
                    //Temperature nominal not found
                }
            }
            return null;
        }

        /// <summary>
        /// Creates the default <see cref="GcRampDescription"/> for flows.
        /// </summary>
        /// <param name="device">The device owning all other symbols.</param>
        /// <param name="flowModeOnValue">The value of the FlowMode controller when ramped flow or constant flow ramp mode is set.</param>
        /// <param name="flowModeOffValue">The value of the FlowMode controller when constant pressure, constant velocity, constant linear velocity or constant flow ramp mode is set.</param>
        /// <returns>A new <see cref="GcRampDescription"/>.</returns>
        public static GcRampDescription CreateDefaultFlowRampDescription(ISymbol device, int flowModeOnValue, int? flowModeOffValue)
        {
            if (device != null)
            {
                //Try to find the structure containing the attributes used for the ramp
                var flowWithRampAttributes = device.Child(Properties.Flow) as IStruct;
                var rampedControlSupported = true;
                INumericProperty nominal;
                if (flowWithRampAttributes != null)
                {
                    //Struct found, check if it has attributes
                    nominal = flowWithRampAttributes.Child(Properties.Nominal) as INumericProperty;

                    //Try fetch ramp attributes
                    try
                    {
                        // ReSharper disable once UnusedVariable
                        var attributes = new FetchRampAttributesFromSymbolTable(flowWithRampAttributes);
                    }
                    catch (ArgumentException)
                    {
                        //Ramp parameters not found, symbol does not support ramping
                        rampedControlSupported = false;
                    }
                }
                else
                    nominal = device.Child(Properties.Flow) as INumericProperty; //If a struct is not found, search for a double

                if (nominal == null)
                    return null; //We should have found something by now

                try
                {
                    //Try to find a controller property and mode symbol
                    var flowCtrl = device.Child(Properties.FlowCtrl) as INumericProperty;
                    // FlowMode is mandatory here: if it is missing, the four-argument constructor
                    // throws ArgumentNullException. That is an ArgumentException and is caught
                    // below, so such a device gets no flow description at all.
                    var flowMode = device.Child(Properties.FlowMode) as INumericProperty;

                    var flowRampDescription = new GcRampDescription(flowWithRampAttributes, flowCtrl, nominal, flowMode);

                    // Constant and Ramped share the same On/Off pair, so a mode value alone cannot
                    // tell them apart. SetActiveRampTypeToModeRampType then decides by the ramp
                    // type it is given.
                    flowRampDescription.AddSupportedRampMode(RampTypes.Constant, GcResources.Text_ConstFlow, flowModeOnValue, flowModeOffValue);

                    if (rampedControlSupported && flowWithRampAttributes != null)
                        flowRampDescription.AddSupportedRampMode(RampTypes.Ramped, GcResources.Text_RampedFlow, flowModeOnValue, flowModeOffValue);

                    // Disabled and UseCurrentSettings carry no mode values, so selecting them
                    // never writes FlowMode.
                    flowRampDescription.AddSupportedRampMode(RampTypes.Disabled, GcResources.Text_NotControlled);

                    flowRampDescription.AddSupportedRampMode(RampTypes.UseCurrentSettings, GcResources.Text_UseCurrentSettings);

                    return flowRampDescription;
                }
                catch (ArgumentException)
                {
                    //Flow symbols not usable
                }
            }
            return null;
        }

        /// <summary>
        /// Creates the default <see cref="GcRampDescription"/> for pressure.
        /// </summary>
        /// <param name="device">The device owning all other symbols.</param>
        /// <param name="pressureModeOnValue">The value of the FlowMode controller when ramped pressure or constant pressure ramp mode is set.</param>
        /// <param name="pressureModeOffValue">The value of the FlowMode controller when constant flow, constant velocity, or constant linear velocity ramp mode is set.</param>
        /// <returns>A new <see cref="GcRampDescription"/>.</returns>
        public static GcRampDescription CreateDefaultPressureRampDescription(ISymbol device, int pressureModeOnValue, int? pressureModeOffValue)
        {
            if (device != null)
            {
                //Try to find the structure containing the attributes used for the ramp
                var pressureWithRampAttributes = device.Child(Properties.Pressure) as IStruct;
                var rampedControlSupported = true;
                INumericProperty nominal;
                if (pressureWithRampAttributes != null)
                {
                    //Struct found, check if it has attributes
                    nominal = pressureWithRampAttributes.Child(Properties.Nominal) as INumericProperty;

                    //Try fetch ramp attributes
                    try
                    {
                        // ReSharper disable once UnusedVariable
                        var attributes = new FetchRampAttributesFromSymbolTable(pressureWithRampAttributes);
                    }
                    catch (ArgumentException)
                    {
                        //Ramp parameters not found, symbol does not support ramping
                        rampedControlSupported = false;
                    }
                }
                else
                    nominal = device.Child(Properties.Pressure) as INumericProperty; //If a struct is not found, search for a double

                if (nominal == null)
                    return null; //We should have found something by now

                try
                {
                    //Try to find a controller property and mode symbol

                    var pressureCtrl = device.Child(Properties.PressCtrl) as INumericProperty;
                    // PressCtrl is tried first and PressureCtrl second. If both are missing, the
                    // controller stays null.
                    if (pressureCtrl == null)
                        pressureCtrl = device.Child(Properties.PressureCtrl) as INumericProperty;

                    // Flow, pressure and velocity all use the same FlowMode symbol; their On
                    // values are what distinguishes them on a shared device.
                    var flowMode = device.Child(Properties.FlowMode) as INumericProperty;

                    var pressureRampDescription = new GcRampDescription(pressureWithRampAttributes, pressureCtrl, nominal, flowMode);

                    pressureRampDescription.AddSupportedRampMode(RampTypes.Constant, GcResources.Text_ConstPressure, pressureModeOnValue, pressureModeOffValue);

                    if (rampedControlSupported && pressureWithRampAttributes != null)
                        pressureRampDescription.AddSupportedRampMode(RampTypes.Ramped, GcResources.Text_RampedPressure, pressureModeOnValue, pressureModeOffValue);

                    pressureRampDescription.AddSupportedRampMode(RampTypes.Disabled, GcResources.Text_NotControlled);

                    pressureRampDescription.AddSupportedRampMode(RampTypes.UseCurrentSettings, GcResources.Text_UseCurrentSettings);

                    return pressureRampDescription;
                }
                catch (ArgumentException)
                {
                    //Pressure symbols not usable
                }
            }
            return null;
        }

        /// <summary>
        /// Creates the default <see cref="GcRampDescription"/> for velocity.
        /// </summary>
        /// <param name="device">The device owning all other symbols.</param>
        /// <param name="velocityModeOnValue">The value of the FlowMode controller when ramped velocity or constant velocity ramp mode is set.</param>
        /// <param name="velocityModeOffValue">The value of the FlowMode controller when constant pressure, constant flow, constant linear velocity, or constant flow ramp mode is set.</param>
        /// <returns>A new <see cref="GcRampDescription"/>.</returns>
        public static GcRampDescription CreateDefaultVelocityRampDescription(ISymbol device, int velocityModeOnValue, int? velocityModeOffValue)
        {
            if (device != null)
            {
                //Try to find the structure containing the attributes used for the ramp
                var velocityWithRampAttributes = device.Child(Properties.Velocity) as IStruct;
                var rampedControlSupported = true;
                INumericProperty nominal;
                if (velocityWithRampAttributes != null)
                {
                    //Struct found, check if it has attributes
                    nominal = velocityWithRampAttributes.Child(Properties.Nominal) as INumericProperty;

                    //Try fetch ramp attributes
                    try
                    {
                        // ReSharper disable once UnusedVariable
                        var attributes = new FetchRampAttributesFromSymbolTable(velocityWithRampAttributes);
                    }
                    catch (ArgumentException)
                    {
                        //Ramp parameters not found, symbol does not support ramping
                        rampedControlSupported = false;
                    }
                }
                else
                    nominal = device.Child(Properties.Velocity) as INumericProperty; //If a struct is not found, search for a double

                if (nominal == null)
                    return null; //We should have found something by now

                try
                {
                    //Try to find a controller property and mode symbol
                    var velocityCtrl = device.Child(Properties.VelocityCtrl) as INumericProperty;
                    // As with flow, a missing FlowMode makes the constructor throw, and the method
                    // then returns null.
                    var flowMode = device.Child(Properties.FlowMode) as INumericProperty;

                    var velocityRampDescription = new GcRampDescription(velocityWithRampAttributes, velocityCtrl, nominal, flowMode);

                    velocityRampDescription.AddSupportedRampMode(RampTypes.Constant, GcResources.Text_ConstVelocity, velocityModeOnValue, velocityModeOffValue);

                    if (rampedControlSupported && velocityWithRampAttributes != null)
                        velocityRampDescription.AddSupportedRampMode(RampTypes.Ramped, GcResources.Text_RampedVelocity, velocityModeOnValue, velocityModeOffValue);

                    velocityRampDescription.AddSupportedRampMode(RampTypes.Disabled, GcResources.Text_NotControlled);

                    velocityRampDescription.AddSupportedRampMode(RampTypes.UseCurrentSettings, GcResources.Text_UseCurrentSettings);

                    return velocityRampDescription;
                }
                catch (ArgumentException)
                {
                    //Velocity symbols not usable
                }
            }
            return null;
        }
        /// <summary>
        /// This description has no symbols. SymbolWithRampAttributes is null here, so Ramped could
        /// never be added to it.
        /// </summary>
        internal static GcRampDescription CreateUseCurrentSettingsDescription()
        {
            var gcRampDescription = new GcRampDescription();
            gcRampDescription.AddSupportedRampMode(RampTypes.UseCurrentSettings, GcResources.Text_UseCurrentSettings);
            return gcRampDescription;
        }
        #endregion Public Methods

        #region Internal Properties
        internal string GradientPlotDisplayName
        {
            get
            {
                // For a nominal property at Temperature/Nominal, this yields the name of the
                // Temperature struct. The result is cached; an empty result is recomputed on each
                // read.
                if (string.IsNullOrEmpty(m_GradientPlotDisplayName))
                {
                    m_GradientPlotDisplayName = NominalValueProperty != null ? NominalValueProperty.Parent.Name : string.Empty;
                }

                return m_GradientPlotDisplayName;
            }

            set { m_GradientPlotDisplayName = value; }
        }

        /// <summary>
        /// The property owning the ramp attributes. In most cases the same symbol as the controller symbol but not necessarily true for syringe pump e.g. sequence valves have ramp attributes but not controller properties.
        /// </summary>
        internal ISymbol SymbolWithRampAttributes { get; private set; }

        /// <summary>
        /// The property controlling the nominal value to ramp e.g. Temperature/Nominal/Const.
        /// </summary>
        internal INumericProperty NominalValueProperty { get; private set; }

        /// <summary>
        /// The currently active ramp type.
        /// </summary>
        internal RampTypes ActiveRampType { get; set; }

        /// <summary>
        /// Synchronizes the ramp types defined by the method and the active ramp type.
        /// </summary>
        internal void SyncRampTypes()
        {
            // Call this once the method's ramp type is applied, so that both properties compare
            // equal.
            RampTypeDefinedByMethod = ActiveRampType;
        }

        /// <summary>
        /// The ramp type defined by the method.
        /// </summary>
        internal RampTypes RampTypeDefinedByMethod { get; set; }

        /// <summary>
        /// All supported ramp types for this GC parameter.
        /// </summary>
        internal RampTypes SupportedRampTypes { get; private set; }

        /// <summary>
        /// The mode controll property e.g. FlowMode can be null if not defined.
        /// </summary>
        internal INumericProperty ModeControlProperty { get; private set; }

        /// <summary>
        /// The <see cref="IPropertyStep"/> of the controller symbol.
        /// </summary>
        internal IPropertyStep ControllerPropertyStep { set; get; }

        /// <summary>
        /// The <see cref="IPropertyStep"/> of the mode control symbol.
        /// </summary>
        internal IPropertyStep ModeControlPropertyStep { set; get; }

        /// <summary>
        /// Reset all symbol and time properties to null.
        /// </summary>
        internal void ResetSymbolSteps()
        {
            // This clears per-scan state only; the symbols and ramp modes stay. Call it before
            // rescanning steps so stage entries do not accumulate.
            ControllerPropertyStep = null;
            ModeControlPropertyStep = null;
            FoundNominalPropertyStep = false;
            Message = string.Empty;
            m_ListOfNominalStepStages.Clear();
        }

        /// <summary>
        /// Validates the configuration of the <see cref="GcRampDescription"/>. Any failure will throw a <see cref="InvalidOperationException"/>.
        /// </summary>
        internal void IsValid()
        {
            if (NominalValueProperty == null && (SupportedRampTypes | RampTypes.Undefined) != RampTypes.Undefined)
                throw new InvalidOperationException("NominalValueProperty is null but ramp types are defined");
            if (NominalValueProperty != null && (SupportedRampTypes | RampTypes.Undefined) == RampTypes.Undefined)
                throw new InvalidOperationException("NominalValueProperty is not null but ramp types are undefined");

            // ControllerPropertyOffValue defaults to 0. This check fails only when it was set to
            // null and no ramp type carries an Off value.
            if (GcHelper.IsFlagInEnumSet(SupportedRampTypes, RampTypes.Disabled))
            {
                //If disabled ramp type is set an event must be defined. The authors could also leave the controller property null which then avoids the need for the event.
                if (!ControllerPropertyOffValue.HasValue
                    && (m_RampTypeControllerValueDictionary == null
                    || m_RampTypeControllerValueDictionary.Count(elem => (elem.Value != null) && elem.Value.Item2.HasValue) == 0))
                    throw new InvalidOperationException("If disabled ramp type is defined off values for the controller property or the mode property needs to be defined");
            }

            // Make sure the symbol has valid ramp attributes. If not then set it to null so that the user will not be able to select the "Ramped" ramp type later on.
            if (SymbolWithRampAttributes != null)
            {
                // The symbol is cleared only after the modes were added. Any AddSupportedRampMode
                // call with Ramped made after this point throws.
                try
                {
                    // ReSharper disable once ObjectCreationAsStatement
                    new FetchRampAttributesFromSymbolTable(SymbolWithRampAttributes);
                }
                catch (ArgumentException)
                {
                    // The "Ramped" ramp type will be removed and we display a "UseCurrentSettings" ramp type instead
                    SymbolWithRampAttributes = null;
                }
            }

            // IsValid also fills in modes, so UseCurrentSettings and Undefined are present
            // afterwards. Repeated calls add no duplicates because both dictionaries overwrite
            // existing keys.
            if (!GcHelper.IsFlagInEnumSet(SupportedRampTypes, RampTypes.UseCurrentSettings))
                AddSupportedRampMode(RampTypes.UseCurrentSettings, GcResources.Text_UseCurrentSettings);
            
            if (!GcHelper.IsFlagInEnumSet(SupportedRampTypes, RampTypes.Undefined))
                AddSupportedRampMode(RampTypes.Undefined, GcResources.Text_Undefined);
        }

        /// <summary>
        /// Gets the display name for a specific <see cref="RampTypes"/>.
        /// </summary>
        /// <param name="rampType">The ramp type for which the display name is requested.</param>
        /// <returns>The display name for the given ramp type.</returns>
        internal string GetDisplayName(RampTypes rampType)
        {
            // A registered name wins. Otherwise the Undefined text is used when rampType contains
            // all Undefined bits, and an empty string otherwise.
            if (m_RampTypeDisplayNameDictionary != null && m_RampTypeDisplayNameDictionary.ContainsKey(rampType))
                return m_RampTypeDisplayNameDictionary[rampType];
            if ((rampType & RampTypes.Undefined) == RampTypes.Undefined)
                return GcResources.Text_Undefined;
            return string.Empty;
        }

        /// <summary>
        /// Indicates that at least one step of the nominal property has been found.
        /// </summary>
        internal bool FoundNominalPropertyStep { get; set; }

        /// <summary>
        /// Adds a step to the internal list for managing steps of the nominal property.
        /// </summary>
        /// <param name="step">The <see cref="ISymbolStep"/> which shall be added.</param>
        internal void AddNominalStep(ISymbolStep step)
        {
            // A null step is ignored. A step without a time step still sets
            // FoundNominalPropertyStep but adds no stage. If it is the only one, the stage list
            // stays empty and AreNominalStepsInExpectedStage returns false.
            if (step != null)
            {
                FoundNominalPropertyStep = true;
                if (step.TimeStep != null)
                {
                    //Get the stage for that step
                    var stage = GetStageFromName(step.TimeStep.Stage.Name);
                    if (stage.HasValue)
                        m_ListOfNominalStepStages.Add(stage.Value);
                }
            }
        }

        /// <summary>
        /// Removes a step from the internal list for managing steps of the nominal property.
        /// </summary>
        /// <param name="step">The <see cref="ISymbolStep"/> which is about to be removed.</param>
        internal void RemoveNominalStep(ISymbolStep step)
        {
            // Only steps of NominalValueProperty are taken off. FoundNominalPropertyStep stays
            // true even when the stage list becomes empty; only ResetSymbolSteps clears it.
            if (step != null && step.TimeStep != null && step.Symbol == NominalValueProperty)
            {
                //Get the stage for that step
                var stage = GetStageFromName(step.TimeStep.Stage.Name);
                if (stage.HasValue)
                    m_ListOfNominalStepStages.Remove(stage.Value);
            }
        }

        /// <summary>
        /// Sets the currently active <see cref="RampTypes"/> depending on the parameter values.
        /// </summary>
        /// <param name="rampType">The ramp type.</param>
        /// <param name="mode">The current value the mode property.</param>
        /// <param name="warningMessage">The warning message if the description could not be set to active.</param>
        /// <returns></returns>
        internal bool SetActiveRampTypeToModeRampType(RampTypes rampType, int mode, out string warningMessage)
        {
            // Resolution order: a mode value used as the On value of exactly one ramp type wins
            // outright. Otherwise a value used only as an Off value selects Disabled, if Disabled
            // is supported. Otherwise the requested rampType is taken when its own On value
            // matches. For example, a flow description has Constant and Ramped both with On 1 and
            // Off 0. Mode 1 matches twice and so follows the requested type, while mode 0 selects
            // Disabled.
            warningMessage = string.Empty;

            if (IsModeValueDefined(mode) && m_RampTypeControllerValueDictionary != null)
            {
                //If more than one mode definition matches the mode value we must rely on the ramp type to be able to decide what the user wants to control.
                var countModeValues = m_RampTypeControllerValueDictionary.Values.Count(elem => elem.Item1 == mode);

                if (countModeValues == 1)
                {
                    ActiveRampType = m_RampTypeControllerValueDictionary.FirstOrDefault(elem => elem.Value.Item1 == mode).Key;
                    return true;
                }
                if (IsModeControlOff(mode) && GcHelper.IsFlagInEnumSet(SupportedRampTypes, RampTypes.Disabled))
                {
                    ActiveRampType = RampTypes.Disabled;
                    return true;
                }
                // This is reached when the value is only an Off value and Disabled is not
                // supported.
                if (countModeValues == 0)
                    return false;

                if (m_RampTypeControllerValueDictionary.ContainsKey(rampType) && m_RampTypeControllerValueDictionary[rampType].Item1 == mode)
                {
                    ActiveRampType = rampType;
                    return true;
                }

                switch (rampType)
                {
                    case RampTypes.UseCurrentSettings:
                    case RampTypes.Disabled:
                        //Block this case here as we don't want to create any warnings for the two ramp types above
                        break;
                    default:
                        if (ModeControlProperty != null)
                            warningMessage = string.Format(CultureInfo.CurrentCulture, GcResources.Warning_FlowModeDoesNotMatchRamp, ModeControlProperty.Name);
                        else
                            warningMessage = GcResources.Warning_UnknownRampFoundInMethod;
                        break;
                }
            }

            // A false result leaves ActiveRampType unchanged.
            return false;
        }

        /// <summary>
        /// Checks if the parameter depends on a mode control property for the given <see cref="RampTypes"/>.
        /// </summary>
        /// <param name="rampType">The type of the ramp that will set.</param>
        /// <returns>True if it the setter should update the mode control property.</returns>
        internal bool NeedToSetModeControlProperty(RampTypes rampType)
        {
            // This is true only for types added with mode values.
            return m_RampTypeControllerValueDictionary != null &&  m_RampTypeControllerValueDictionary.ContainsKey(rampType);
        }

        /// <summary>
        /// Checks if the value is defined in the dictionary for the ramp types. If the definition is invalid != null and the on (valueOff, valueOn) values has been set to a non nullable value this function ignores the value.
        /// </summary>
        /// <param name="modeValue">A defined value.</param>
        /// <returns></returns>
        internal bool IsModeValueDefined(int modeValue)
        {
            // A value matches as the On or the Off value of any ramp type.
            return m_RampTypeControllerValueDictionary != null && m_RampTypeControllerValueDictionary.Values.Count(elem => elem.Item1 == modeValue || (elem.Item2.HasValue && elem.Item2.Value == modeValue)) > 0;
        }

        /// <summary>
        /// Checks if all nominal steps are in the stage to which the nominal value steps must be added for a proper operation.
        /// </summary>
        /// <returns>True if all nominal steps are in the expected stage.</returns>
        internal bool AreNominalStepsInExpectedStage()
        {
            // Every demanded stage must hold at least one nominal step; extra stages are allowed.
            // With the default set, steps in Custom3 and FinalTime give true, and steps only in
            // FinalTime give false.
            if (FoundNominalPropertyStep && m_ListOfNominalStepStages != null)
            {
                if (m_ListOfNominalStepStages.Count == 0)
                    return false;

                foreach (var stageOfEditablePart in m_HashSetStagesOfConstantRampSteps)
                {
                    if (!m_ListOfNominalStepStages.Contains(stageOfEditablePart))
                        return false;
                }

                return true;
            }
            return false;
        }

        /// <summary>
        /// Gets the demanded stages for steps describing constant ramp parts.
        /// </summary>
        /// <returns>The stages which needs to contain nominal steps to describe constant ramps.</returns>
        internal HashSet<SeparationMethodStage> GetDemandedStagesForConstantNominalSteps()
        {
            // This returns the live set, not a copy. A caller that changes it changes this
            // description's demanded stages, its equality and its hash code.
            return m_HashSetStagesOfConstantRampSteps;
        }

        /// <summary>
        /// Gets the stages which are missing steps against a constant ramp that must be resolved.
        /// </summary>
        /// <returns>The stages missing steps.</returns>
        internal HashSet<SeparationMethodStage> GetMissingStages()
        {
            // The result is empty when no nominal step was found at all. An empty result therefore
            // does not mean the demanded stages are covered; AreNominalStepsInExpectedStage
            // answers that.
            var result = new HashSet<SeparationMethodStage>();
            if (FoundNominalPropertyStep && m_ListOfNominalStepStages != null && m_HashSetStagesOfConstantRampSteps != null)
            {
                foreach (var stage in m_HashSetStagesOfConstantRampSteps)
                {
                    if (!m_ListOfNominalStepStages.Contains(stage))
                        result.Add(stage);
                }
            }

            return result;
        }

        internal int? GetModeControlPropertyValueForActiveRampType()
        {
            // Returns null when the active type carries no mode values.
            if (NeedToSetModeControlProperty(ActiveRampType))
                return m_RampTypeControllerValueDictionary[ActiveRampType].Item1;

            return null;
        }

        internal int? GetModeControlOffValue(RampTypes rampType)
        {
            if (m_RampTypeControllerValueDictionary != null && m_RampTypeControllerValueDictionary.ContainsKey(rampType))
                return m_RampTypeControllerValueDictionary[rampType].Item2;
            return null;
        }

        internal int? GetModeControlOnValue(RampTypes rampType)
        {
            if (m_RampTypeControllerValueDictionary != null && m_RampTypeControllerValueDictionary.ContainsKey(rampType))
                return m_RampTypeControllerValueDictionary[rampType].Item1;
            return null;
        }

        internal static string GetUndefinedRampTypeDisplayName()
        {
            return GcResources.Text_Undefined;
        }

        /// <summary>
        /// A value counts as Off only if some ramp type uses it as Off and none uses it as On. With
        /// On 1 and Off 0 for Constant and Ramped, 0 is off. If another type used 0 as its On
        /// value, 0 would no longer count as off.
        /// </summary>
        internal bool IsModeControlOff(int value)
        {
            if (m_RampTypeControllerValueDictionary != null)
            {
                //What about offvalues which are nullable? We should have left this dictionary empty then.
                return m_RampTypeControllerValueDictionary.Values.Count(elem => elem.Item2.HasValue && elem.Item2.Value == value) > 0 &&
                       m_RampTypeControllerValueDictionary.Values.Count(elem => elem.Item1 == value) == 0;
            }
            return false;
        }

        internal RampTypes GetRampTypesForModeValue(int modeValue)
        {
            // ReSharper disable once ConvertIfStatementToReturnStatement
            if (!IsModeValueDefined(modeValue))
                return RampTypes.Undefined;

            if (m_RampTypeControllerValueDictionary != null)
            {
                // On-value matches take precedence, and Off values are searched only when nothing
                // matches as On. For mode 1 with Constant and Ramped both On 1, the result is
                // Constant | Ramped.
                var result = m_RampTypeControllerValueDictionary.Where(elem => elem.Value.Item1 == modeValue).Select(item => item.Key).ToList();

                if (result.Count == 0)
                {
                    result = m_RampTypeControllerValueDictionary.Where(elem => elem.Value.Item2.HasValue && elem.Value.Item2.Value == modeValue).Select(item => item.Key).ToList();
                    if (result.Count == 0)
                        return RampTypes.Undefined;
                }

                // Using the aggregate function to concatenate the flags of the found entries into a single RampType
                // Choose the left .Aggregate function overload without a seed so the first ramp type is used for the aggregation
                // ReSharper disable once ArrangeStaticMemberQualifier
#pragma warning disable 675
                return result.Aggregate((current, entry) => current | entry);
#pragma warning restore 675
            }
            return RampTypes.Undefined;
        }

        /// <summary>
        /// Indicates that the description does not manage any symbols.
        /// </summary>
        internal bool HasSteps { get { return FoundNominalPropertyStep || ControllerPropertyStep != null || ModeControlPropertyStep != null; } }

        /// <summary>
        /// Indicates if the symbol step of the controller property is not null and set to the value of <see cref="ControllerPropertyOnValue"/>.
        /// </summary>
        /// <returns>True if controller property step is set to ON-Value otherwise false.</returns>
        internal bool IsControllerPropertyStepSetToOn()
        {
            return IsControllerSetTo(ControllerPropertyOnValue);
        }

        /// <summary>
        /// Indicates if the symbol step of the controller property is not null and set to the value of <see cref="ControllerPropertyOffValue"/>.
        /// </summary>
        /// <returns>True if controller property step is set to OFF-Value otherwise false.</returns>
        internal bool IsControllerPropertyStepSetToOff()
        {
            return IsControllerSetTo(ControllerPropertyOffValue);
        }

        /// <summary>
        /// Indicates if the symbol <see cref="ControllerProperty"/> is not null and set to the value of <see cref="ControllerPropertyOnValue"/>.
        /// </summary>
        /// <returns>True if controller property is set to ON-Value otherwise false.</returns>
        internal bool IsControllerPropertyOnlineValueSetToOn()
        {
            // Without a controller the parameter counts as on. A controller without a value, or a
            // null On value, gives false; the value is compared after an int cast.
            if (ControllerProperty != null)
            {
                if(ControllerProperty.Value.HasValue)
                {
                    if(ControllerPropertyOnValue.HasValue)
                        return (int)ControllerProperty.Value.Value == ControllerPropertyOnValue.Value;
                }
                
                return false;
            }
            return true;
        }

        /// <summary>
        ///  A message about the validity of the settings for this parameter which will be used in the GcRampGrid.
        /// </summary>
        internal string Message { get; set; }

        #endregion Internal Properties

        #region Private Methods

        /// <summary>
        /// Checks the symbol step of the controller symbol for the given value.
        /// </summary>
        /// <param name="value">The value to check against the symbol step.</param>
        /// <returns>True if step value equals given value otherwise false.</returns>
        private bool IsControllerSetTo(int? value)
        {
            // A null target or a missing step gives false. A numeric step whose value is unset is
            // treated as a match for any target, so both the On check and the Off check return
            // true for it.
            if (!value.HasValue || ControllerPropertyStep == null)
                return false;

            if (ControllerPropertyStep.SymbolValue == null)
                return false;

            var controllerStepValue = ControllerPropertyStep.SymbolValue as INumericSymbolValue;
            if (controllerStepValue == null)
                return false;
            //down cast IPropertyStep.SymbolValue to INumericSymbolValue

            if (!controllerStepValue.Value.HasValue)
                return true;

            if ((int)controllerStepValue.Value.Value == value.Value)
                return true;

            return false;
        }

        private void DoAddRampTypes(RampTypes rampType, string displayName)
        {
            // The ramp type must also be a single flag. i & (i - 1) clears the lowest set bit, so
            // 6 & 5 = 4 is rejected while 4 & 3 = 0 passes. Zero and negative values skip the
            // test. An empty display name raises ArgumentNullException, which callers catching
            // ArgumentException also catch.
            if (string.IsNullOrEmpty(displayName))
                throw new ArgumentNullException("displayName");

            // Check if only one bit is set
            int i = Convert.ToInt32(rampType);

            // ReSharper disable once CSharpWarnings::CS0675
            if (i > 0 && ((i & (i - 1)) != 0))
                throw new ArgumentException("RampType should not define more than one type.");

            // Ramped requires SymbolWithRampAttributes, so that symbol has to be set before modes
            // are added. Every constructor sets it first.
            if (SymbolWithRampAttributes == null && ((rampType & RampTypes.Ramped) != 0))
                throw new InvalidOperationException("The ramp type 'Ramped' is not allowed if the symbol does not define ramp attributes.");

            if (m_RampTypeDisplayNameDictionary == null)
                m_RampTypeDisplayNameDictionary = new Dictionary<RampTypes, string>();

            if (m_RampTypeDisplayNameDictionary.ContainsKey(rampType))
                m_RampTypeDisplayNameDictionary[rampType] = displayName;
            else
                m_RampTypeDisplayNameDictionary.Add(rampType, displayName);

            // Adding the same type again leaves SupportedRampTypes unchanged, since OR is
            // idempotent.
            SupportedRampTypes |= rampType;
        }

        private static void ThrowExceptionIfNullOrEmpty(string s, string parameterName)
        {
            if (string.IsNullOrEmpty(s))
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, "The parameter {0} must not be null or empty.", parameterName));
        }

        private static void ThrowExceptionIfSymbolIsNull(ISymbol symbol, string symbolName)
        {
            if (symbol == null)
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, "The device does not contain a child with name {0}.", symbolName));
        }

        private static void ThrowExceptionIsTypeDoesNotMatch<T>(object o, string symbolName) where T : class
        {
            if (!(o is T))
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, "The device does not contain a child with name {0} and the correct type {1}.", symbolName, typeof(T)));
        }

        //Convert method type string to enumeration
        private SeparationMethodStage? GetStageFromName(string name)
        {
            SeparationMethodStage stage;
            // Names are matched ignoring case. Enum.TryParse also accepts numeric text and can
            // return values that are not defined members.
            if (Enum.TryParse(name, true, out stage))
                return stage;
            return null;
        }

        #endregion Private Methods

        #region Operators

        public bool Equals(GcRampDescription other)
        {
            if (other == null)
                return false;

            // Symbols are compared by reference, so descriptions built from the same device
            // symbols compare equal.
            if (SymbolWithRampAttributes != other.SymbolWithRampAttributes)
                return false;

            if (ControllerProperty != other.ControllerProperty)
                return false;

            if (NominalValueProperty != other.NominalValueProperty)
                return false;

            if (ModeControlProperty != other.ModeControlProperty)
                return false;

            if (ControllerPropertyOffValue != other.ControllerPropertyOffValue)
                return false;

            if (ControllerPropertyOnValue != other.ControllerPropertyOnValue)
                return false;

            if(DefaultWizardRampType != other.DefaultWizardRampType)
                return false;

            var proposedConstantRampStages = other.GetDemandedStagesForConstantNominalSteps();
            if ((m_HashSetStagesOfConstantRampSteps == null && proposedConstantRampStages != null) ||
                (m_HashSetStagesOfConstantRampSteps != null && proposedConstantRampStages == null))
                return false;

            if (proposedConstantRampStages != null && proposedConstantRampStages.Count != m_HashSetStagesOfConstantRampSteps.Count)
                return false;

            foreach (var stage in proposedConstantRampStages)
            {
                if (!m_HashSetStagesOfConstantRampSteps.Contains(stage))
                    return false;
            }

            var type = GetSupportedRampTypes();
            var rampTypes = other.GetSupportedRampTypes();
            if (type != rampTypes)
                return false;

            if (m_RampTypeControllerValueDictionary != null)
            {
                foreach (KeyValuePair<RampTypes, Tuple<int, int?>> pair in m_RampTypeControllerValueDictionary)
                {
                    //Get the key
                    RampTypes key = pair.Key;
                    //The Item1 is not optional wheras Item2 is
                    int? myValueOn = null;
                    if (pair.Value != null)
                        myValueOn = pair.Value.Item1;

                    int? myValueOff = pair.Value == null ? null : pair.Value.Item2;

                    //Get other values from new object
                    int? otherOn = other.GetModeControlOnValue(key);
                    int? otherOff = other.GetModeControlOffValue(key);

                    if (otherOn != myValueOn)
                        return false;

                    if (otherOff != myValueOff)
                        return false;
                }
            }

			return true;
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;
            GcRampDescription gcRampDescription = obj as GcRampDescription;
            // Any other type falls back to reference equality, which is false for an object of a
            // different type.
            if (gcRampDescription == null)
                return base.Equals(obj);

            return Equals(gcRampDescription);
        }

        public override int GetHashCode()
        {
            // Only configuration feeds the hash; per-scan state such as steps, Message and
            // ActiveRampType is left out. SupportedRampTypes still changes with
            // AddSupportedRampMode and IsValid, so do not mutate an instance while it is a key in
            // a hash-based collection.
            var hash = SupportedRampTypes.GetHashCode();

            if (ControllerProperty != null)
                hash ^= ControllerProperty.GetHashCode();

            if (NominalValueProperty != null)
                hash ^= NominalValueProperty.GetHashCode();

            if (SymbolWithRampAttributes != null)
                hash ^= SymbolWithRampAttributes.GetHashCode();

            if (ModeControlProperty != null)
                hash ^= ModeControlProperty.GetHashCode();

            // ReSharper disable once CompareOfFloatsByEqualityOperator
            if (ControllerPropertyOffValue != null)
                hash ^= ControllerPropertyOffValue.GetHashCode();

            // ReSharper disable once CompareOfFloatsByEqualityOperator
            if (ControllerPropertyOnValue != null)
                hash ^= ControllerPropertyOnValue.GetHashCode();

            if (null != DefaultWizardRampType)
                hash ^= DefaultWizardRampType.GetHashCode();

            if (m_HashSetStagesOfConstantRampSteps != null)
            {
                // XOR is order-independent, so the unspecified iteration order of the HashSet
                // cannot change the result.
                foreach (var stage in m_HashSetStagesOfConstantRampSteps)
                {
                    hash ^= ((int) stage).GetHashCode();
                }
            }

            return hash;
        }

        public static bool operator ==(GcRampDescription gcRampDescription1, GcRampDescription gcRampDescription2)
        {
            // The object casts keep the null checks from calling this operator again.
            if ((object)gcRampDescription1 == null)
                return (object)gcRampDescription2 == null;

            return gcRampDescription1.Equals(gcRampDescription2);
        }

        public static bool operator !=(GcRampDescription gcRampDescription1, GcRampDescription gcRampDescription2)
        {
            return !(gcRampDescription1 == gcRampDescription2);
        }
        #endregion
    }
}
