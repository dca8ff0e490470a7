namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.GcComponents
{
  #region Using Directives

  using Mivotor.Chromeleon.DDK.V2.Symbols;
  using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents.GcComponents;
  using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents.Grid.GcRampGrid;

  #endregion

  /// <summary>
  /// This class keeps the allowed ramp descriptions, the selected description and the method script
  /// in step. It derives the initial ramp type, and when the user switches type it adds, updates or
  /// removes the mode control, controller and nominal steps.
  /// </summary>
  internal class GcRampComponentBusinessLogic
  {
    #region --- Private Variables ---

    /// <summary>
    /// Represents the edit method
    /// </summary>
    private readonly IEditMethod m_EditMethod;

    /// <summary>
    /// Represents the editor component
    /// </summary>
    private readonly IEditorComponent m_EditorComp;

    /// <summary>
    ///  Represents all gradient elements
    /// </summary>
    private List<GcRampDescription> m_AllowedOptions;

    /// <summary>
    /// Represents ramp grid control
    /// </summary>
    private readonly GcRampGridControl m_GridControl;

    /// <summary>
    /// Represents the format information
    /// </summary>
    private readonly FormatInfo m_FormatInfo;

    /// <summary>
    /// Represents the ramp description selected by the user
    /// </summary>
    private GcRampDescription m_SelectRampDescription;

    /// <summary>
    /// Represents theScriptAnalyzer
    /// </summary>
    private GcRampScriptAnalyzer m_GcRampScriptAnalyzer;


    #endregion

    #region --- Constructors ---

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="parentComponent">Parent component</param>
    /// <param name="gridControl">Gradient grid control</param>
    internal GcRampComponentBusinessLogic(IEditorComponent parentComponent, GcRampGridControl gridControl)
    {
      if (parentComponent == null)
      {
        throw new ArgumentNullException("parentComponent");
      }

      this.m_EditorComp = parentComponent;
      this.m_EditMethod = parentComponent.EditMethod;
      this.m_GridControl = gridControl;
      this.m_FormatInfo = new FormatInfo(false)
      {
        UseNames = true
      };
    }

    #endregion

    #region --- Properties ---

    /// <summary>
    /// Represents the initial ramp settings defined by the method file and the instrument
    /// </summary>
    private GcRampDescription InitialRampDescription { get; set; }

    #endregion

    #region --- Methods ---

    #region --- Initialization ---

    /// <summary>
    /// Initializes all gradient elements using the information define in the 
    /// editor component
    /// </summary>
    /// <param name="gcGradientDescriptions">ramp descriptions</param>
    internal void Initialize(IEnumerable<GcRampDescription> gcGradientDescriptions)
    {
      this.m_AllowedOptions = new List<GcRampDescription>();

      if (gcGradientDescriptions != null)
      {
        this.m_AllowedOptions.AddRange(gcGradientDescriptions);
        // Null entries are dropped here, so later lambdas read members of list elements without
        // null checks.
        this.m_AllowedOptions.RemoveAll(elem => elem == null);
      }

      foreach (GcRampDescription rampDescription in this.m_AllowedOptions)
      {
        if (rampDescription != null)
        {
          rampDescription.IsValid();
        }
      }

      this.m_GcRampScriptAnalyzer = new GcRampScriptAnalyzer();
    }

    /// <summary>
    /// Gets all allowed options to sync with gradient steps
    /// </summary>
    /// <returns>Allowed options</returns>
    internal IList<GcRampDescription> GetAllowedOptions()
    {
      return this.m_AllowedOptions;
    }

    /// <summary>
    /// Gets the description of ramps defined with a symbol or steps.
    /// </summary>
    /// <param name="readFromMethod">
    /// True if ramp description should carry information defined by the existing method script, 
    /// else false if ramp description should be based on the information defined by the instrument
    /// </param>
    /// <param name="errorMessage">Error message</param>
    /// <returns>
    /// Ramp description for the gradient grid settings
    /// </returns>
    internal GcRampDescription GetInitialRampDescription(bool readFromMethod, out string errorMessage)
    {
      errorMessage = string.Empty;

      if (!readFromMethod)
      {
        // In wizard mode, the first description with a DefaultWizardRampType wins. The live
        // instrument values are examined only when no description has one.
        this.InitialRampDescription =
          this.m_AllowedOptions.FirstOrDefault(elem => elem.DefaultWizardRampType != null);

        if (this.InitialRampDescription == null)
        {
          this.FindInitialRampTypeForWizardMode();
        }
        else if (this.InitialRampDescription.DefaultWizardRampType != null)
        {
          // DefaultWizardRampType is non-null on this branch, so the cast always has a value.
          this.InitialRampDescription.ActiveRampType = (RampTypes)this.InitialRampDescription.DefaultWizardRampType;
        }
      }
      else
      {
        errorMessage = this.AnalyzeScripSteps();
      }

      // The initial description becomes the selection, so later state changes remove the steps of
      // the right description.
      this.m_SelectRampDescription = this.InitialRampDescription;
      return this.InitialRampDescription;
    }


    /// <summary>
    /// Gets the description of ramps defined with a symbol or steps.
    /// Detects wizard property mode e.g. using only method wizard or use full method mode.
    /// </summary>
    /// <param name="errorMessage">Error message</param>
    /// <returns>
    /// Ramp description for the gradient grid settings
    /// </returns>
    internal GcRampDescription GetInitialRampDescription(out string errorMessage)
    {
      // Symbolic mode reads the existing method script; any other mode derives the ramp type from
      // the instrument.
      return GetInitialRampDescription(
        (this.m_EditMethod.Mode == EditMode.Symbolic), out errorMessage);
    }

    /// <summary>
    /// Changes to specific ramp type
    /// </summary>
    /// <param name="previousActiveRampType">Previous ramp type</param>
    /// <param name="rampDescription">Ramp grid description</param>
    internal void ApplyChanges(RampTypes previousActiveRampType, GcRampDescription rampDescription)
    {
      if (rampDescription == null)
      {
        return;
      }

      // The previous mode is switched off before the new state handler runs, so any new mode value
      // written by the handler is the one that remains on the shared mode control step.
      this.DeactivateMode(previousActiveRampType, rampDescription);

      if (this.m_GridControl != null)
      {
        this.m_GridControl.AllowModificationOfScript();
      }

      // Any other ramp type, such as Undefined, changes no steps here, yet it is still recorded
      // below as the type defined by the method.
      switch (rampDescription.ActiveRampType)
      {
        case RampTypes.Disabled:
          this.ChangeToDisabledState(rampDescription);
          break;
        case RampTypes.Ramped:
          this.ChangeToRampedGradientState(rampDescription);
          break;
        case RampTypes.Constant:
        // KeepPropertyConstantWhileTrackingOven is handled with the same steps as Constant.
        case RampTypes.KeepPropertyConstantWhileTrackingOven:
          this.ChangeToConstantGradientState(rampDescription);
          break;
        case RampTypes.TemperatureFollowOven:
          this.ChangeToTemperatureTrackOvenState(rampDescription);
          break;
        case RampTypes.UseCurrentSettings:
          this.ChangeToUseCurrentSettingsState(rampDescription);
          break;
      }

      // Define the current property mode
      rampDescription.RampTypeDefinedByMethod = rampDescription.ActiveRampType;
    }


    /// <summary>
    /// Gets property value for constant mode as string
    /// </summary>
    /// <param name="rampDescription">Description</param>
    /// <returns>Property value as a string</returns>
    internal string GetConstantGradientNominalValueAsString(GcRampDescription rampDescription)
    {
      const string emptyString = "";
      if (rampDescription == null)
      {
        return emptyString;
      }

      // A nominal step in the script takes precedence. Online mode falls back to the live
      // instrument value, and any other mode returns an empty string.
      IPropertyStep step = this.GetExistingStep(rampDescription.NominalValueProperty);
      if (step?.SymbolValue != null)
      {
        return step.SymbolValue.BindingValue;
      }

      if (this.m_EditMethod.Mode == EditMode.Online)
      {
        return this.GetOnlineValueAsString(rampDescription.NominalValueProperty);
      }

      return emptyString;

    }

    /// <summary>
    /// Gets property value for constant mode
    /// </summary>
    /// <param name="rampDescription">Description</param>
    /// <returns>Property value as a double</returns>
    internal double? GetConstantGradientNominalValue(GcRampDescription rampDescription)
    {
      if (rampDescription == null)
      {
        return null;
      }

      IPropertyStep step = this.GetExistingStep(rampDescription.NominalValueProperty);
      if (step?.SymbolValue != null)
      {
        return (step.SymbolValue as INumericSymbolValue).Value;
      }

      if (this.m_EditMethod.Mode == EditMode.Online)
      {
        return rampDescription.NominalValueProperty.Value;
      }

      return null;

    }

    /// <summary>
    /// Gets value as a string for a generic property
    /// </summary>
    /// <param name="property">Property</param>
    /// <returns>Property value as string</returns>
    internal string GetOnlineValueAsString(INumericProperty property)
    {
      if (property?.ValueType != null)
      {
        var type = property.ValueType as ITypeNumeric;
        if (type != null)
        {
          if (property.Value != null)
          {
            // A missing property, a non-numeric type or a missing value each give an empty string.
            return type.ToString(property.Value, this.m_FormatInfo);
          }
        }
      }

      return string.Empty;
    }


    /// <summary>
    /// Validates the value for the nominal value in the grid
    /// </summary>
    /// <param name="update">String representation of the value</param>
    /// <returns>Information regarding the parse result</returns>
    internal ParseResult ValidateConstantGradientValue(string update)
    {
      // This returns null when no description is selected, so callers must accept a null
      // ParseResult.
      if (this.m_SelectRampDescription != null)
      {
        var value = this.m_SelectRampDescription.NominalValueProperty
          .CreateSymbolValue(this.m_EditMethod.Mode == EditMode.Symbolic) as INumericSymbolValue;
        return value.ValidateValue(update);
      }

      return null;
    }

    /// <summary>
    /// Updates the nominal value of the selected ramp type. 
    /// If value is null in SYM mode then the step is removed.
    /// </summary>
    /// <param name="update">String representation of the value</param>
    internal void UpdateConstantNominalValue(string update)
    {
      if (this.m_SelectRampDescription != null)
      {
        // Online mode always writes, even for blank input. In other modes, blank or
        // whitespace-only input removes the nominal steps.
        if (this.m_EditMethod.Mode == EditMode.Online || !string.IsNullOrEmpty(update) && !string.IsNullOrWhiteSpace(update))
        {
          this.CreateStepsForConstantGradient(this.m_SelectRampDescription, update);
        }
        else
        {
          // Uses current settings
          this.RemoveNominalPropertySteps(this.m_SelectRampDescription);
        }
      }
    }

    #endregion

    #region --- Changes during user interaction ---

    /// <summary>
    /// Deactivates a current ramp mode by setting its ramp type's mode control to off.
    /// </summary>
    /// <param name="rampType">Ramp type</param>
    /// <param name="rampDescription">Ramp description</param>
    private void DeactivateMode(RampTypes rampType, GcRampDescription rampDescription)
    {
      if (rampDescription == null)
      {
        return;
      }

      // If the previous ramp type has an off value, the mode control step is kept and set to that
      // value. A missing or removed step is created at the front of the initial time step. Only
      // when there is no off value is the step removed from the script.
      var offValue = rampDescription.GetModeControlOffValue(rampType);
      if (offValue != null)
      {
        if (rampDescription.ModeControlPropertyStep == null ||
          rampDescription.ModeControlPropertyStep.Removed)
        {
          rampDescription.ModeControlPropertyStep = this.ConnectPropertyToStep(rampDescription.ModeControlProperty, 0);
        }

        if (rampDescription.ModeControlPropertyStep != null)
        {
          INumericSymbolValue value = rampDescription.ModeControlPropertyStep.SymbolValue as INumericSymbolValue;
          if (value != null)
          {
            value.Value = offValue.Value;
          }

          // This returns even when the value is not numeric, so a step that has an off value never
          // reaches the removal below.
          return;
        }
      }

      if (rampDescription.ModeControlPropertyStep != null &&
        !rampDescription.ModeControlPropertyStep.Removed)
      {
        rampDescription.ModeControlPropertyStep.Remove();
        rampDescription.ModeControlPropertyStep = null;
      }
    }

    /// <summary>
    /// Changes to the ramped state of the gradient
    /// </summary>
    /// <param name="rampDescription">Ramp description</param>
    private void ChangeToRampedGradientState(GcRampDescription rampDescription)
    {
      // Controller Mode needs to be assigned even if a Ramp is present in the method script.
      // Only the constant settings can be read out from the script.
      if (this.m_SelectRampDescription != rampDescription)
      {
        this.RemoveNominalPropertySteps(this.m_SelectRampDescription);
        this.RemoveControllerStep(this.m_SelectRampDescription);
      }

      this.m_SelectRampDescription = rampDescription;
      this.SetValueForModeControl(rampDescription);
      this.SetValueForControlProperty(rampDescription);
    }
    /// <summary>
    /// Changes to the disabled state of the gradient
    /// </summary>
    /// <param name="rampDescription">Ramp description</param>
    private void ChangeToDisabledState(GcRampDescription rampDescription)
    {
      // Disabled clears the nominal steps of all descriptions, not only the selected one.
      this.RemoveAllNominalSteps();
      this.m_SelectRampDescription = rampDescription;

      // Descriptions that share this ModeControlProperty instance all take over the selected
      // description's mode control step, so the value set by DeactivateMode stays attached
      // whichever of them is selected next.
      var modeControlStep = rampDescription.ModeControlPropertyStep;

      // In case of Mode != Constant, but Mode does not support "Disabled" mode, we need to populate the 
      // new changed Mode to other modes. User action lead to a change.
      foreach (GcRampDescription description in this.m_AllowedOptions.Where(description =>
        description != null && ReferenceEquals(description.ModeControlProperty, rampDescription.ModeControlProperty)))
      {
        description.ModeControlPropertyStep = modeControlStep;
      }

      // Every allowed description that has a controller off value gets a controller step set to
      // off, not only the selected one.
      foreach (GcRampDescription gradientDescription in this.m_AllowedOptions)
      {
        this.CreateControllerOffSteps(gradientDescription);
      }

    }

    /// <summary>
    /// Changes to the temperature tracking state of the gradient
    /// </summary>
    /// <param name="rampDescription">Ramp description</param>
    private void ChangeToTemperatureTrackOvenState(GcRampDescription rampDescription)
    {
      // Unlike the ramped and constant changes, this removes the previous selection's nominal and
      // controller steps even when it is the same description.
      this.RemoveNominalPropertySteps(this.m_SelectRampDescription);
      this.RemoveControllerStep(this.m_SelectRampDescription);
      this.m_SelectRampDescription = rampDescription;
      this.SetValueForControlProperty(rampDescription);
      this.SetValueForModeControl(rampDescription);
    }

    /// <summary>
    /// Changes to the constant state of the gradient
    /// </summary>
    /// <param name="rampDescription">Ramp description</param>
    private void ChangeToConstantGradientState(GcRampDescription rampDescription)
    {
      // This path calls m_GridControl without a null check, so a grid control is required when
      // switching to constant.
      this.m_GridControl.DeleteItems();
      // The previous selection's steps are removed only when the selection changes. Reselecting
      // the same description keeps its nominal steps.
      if (this.m_SelectRampDescription != rampDescription)
      {
        this.RemoveNominalPropertySteps(this.m_SelectRampDescription);
        this.RemoveControllerStep(this.m_SelectRampDescription);
      }

      this.m_SelectRampDescription = rampDescription;
      this.SetValueForModeControl(rampDescription);
      this.SetValueForControlProperty(rampDescription);
      // The current nominal value is written back so that switching to constant keeps it. That
      // value comes from the script or, online, from the instrument.
      this.CreateStepsForConstantGradient(rampDescription, this.GetConstantGradientNominalValueAsString(rampDescription));

    }

    /// <summary>
    /// Changes to the current instrumet state of the gradient
    /// </summary>
    /// <param name="rampDescription">Ramp description</param>
    private void ChangeToUseCurrentSettingsState(GcRampDescription rampDescription)
    {
      this.RemoveAllNominalSteps();
      this.m_SelectRampDescription = rampDescription;

      // The mode control and controller steps of every allowed description are removed from the
      // script.
      foreach (GcRampDescription description in this.m_AllowedOptions)
      {
        GcHelper.RemoveStep(description.ModeControlPropertyStep, this.m_EditMethod);
        rampDescription.ModeControlPropertyStep = null;
        GcHelper.RemoveStep(description.ControllerPropertyStep, this.m_EditMethod);
        rampDescription.ControllerPropertyStep = null;
      }

      rampDescription.ResetSymbolSteps();
    }

    #endregion

    #region --- Set Values ---

    /// <summary>
    /// Sets the value for the mode property by creating a new step if no 
    /// mode property step can be found
    /// </summary>
    /// <param name="rampDescription">Ramp description</param>
    private void SetValueForModeControl(GcRampDescription rampDescription)
    {
      // No mode control step is created or changed when the active ramp type does not need one.
      if (!rampDescription.NeedToSetModeControlProperty(rampDescription.ActiveRampType))
      {
        return;
      }

      if (rampDescription.ModeControlPropertyStep == null ||
        rampDescription.ModeControlPropertyStep.Removed)
      {
        rampDescription.ModeControlPropertyStep = this.ConnectPropertyToStep(rampDescription.ModeControlProperty, 0);
      }

      IPropertyStep propertyStep = rampDescription.ModeControlPropertyStep;
      if (propertyStep == null)
      {
        return;
      }

      // Every description that refers to the same ModeControlProperty instance shares this one
      // step. A later switch between those descriptions finds and reuses it instead of adding a
      // second mode step.
      GcRampDescription[] allowedDescriptions = this.m_AllowedOptions
        .Where(description => description != null &&
        ReferenceEquals(description.ModeControlProperty, rampDescription.ModeControlProperty)).ToArray();

      foreach (GcRampDescription description in allowedDescriptions)
      {
        description.ModeControlPropertyStep = propertyStep;
      }

      INumericSymbolValue propertyValue = propertyStep.SymbolValue as INumericSymbolValue;
      if (propertyValue != null)
      {
        int? value = rampDescription.GetModeControlPropertyValueForActiveRampType();
        // A null mode value stays null; otherwise the int is widened to double.
        propertyValue.Value = value == null ? (double?)null : value.GetValueOrDefault();
      }
    }

    /// <summary>
    /// Sets the value for controller property by creating a new step if no 
    /// controller property step could be found
    /// </summary>
    /// <param name="rampDescription">Ramp description</param>
    private void SetValueForControlProperty(GcRampDescription rampDescription)
    {
      IPropertyStep controllerPropertyStep = rampDescription.ControllerPropertyStep;
      if (controllerPropertyStep == null || controllerPropertyStep.Removed)
      {
        // Controller steps are appended, unlike mode control steps, which are inserted first.
        controllerPropertyStep = this.ConnectPropertyToStep(rampDescription.ControllerProperty, null);
      }

      if (controllerPropertyStep != null)
      {
        rampDescription.ControllerPropertyStep = controllerPropertyStep;
        INumericSymbolValue value = controllerPropertyStep.SymbolValue as INumericSymbolValue;

        if (value != null)
        {
          int? onValue = rampDescription.ControllerPropertyOnValue;
          value.Value = onValue == null ? (double?)null : onValue.GetValueOrDefault();
        }
      }
    }

    #endregion

    #region --- Step manipulation ---

    /// <summary>
    /// Creates constant gradient
    /// </summary>
    /// <param name="rampDescription">Ramp description</param>
    /// <param name="value">Step value</param>
    private void CreateStepsForConstantGradient(GcRampDescription rampDescription, string value)
    {
      if (rampDescription == null)
      {
        return;
      }

      // There are three cases. With no nominal step yet, steps are created in all demanded stages.
      // With steps outside the expected stages, only the missing stages get a new step, and
      // existing steps keep their values. Otherwise the existing steps are updated in place.
      List<IPropertyStep> steps = this.GetExistingSteps(rampDescription.NominalValueProperty).ToList();
      if (steps.Count(elem => elem != null) == 0)
      {
        this.CreateAndAddStepsForConstantGradient(rampDescription, value);
      }
      else if (!rampDescription.AreNominalStepsInExpectedStage())
      {
        foreach (SeparationMethodStage missingStage in rampDescription.GetMissingStages())
        {
          this.CreateAndAddStepToStage(rampDescription, value, missingStage);
        }
      }
      else
      {
        foreach (IPropertyStep step in steps)
        {
          if (step == null || step.SymbolValue == null)
          {
            continue;
          }

          // Resolves problem when a input box contains an inexact value which should be rounded before.
          // The value will be null in this case.
          // This state is also forbidden by the model and therefore must be resolved by the component 
          // during formatting of the entry.
          if (!string.IsNullOrEmpty(value) || step.SymbolValue.AllowNullValue)
          {
            // An empty value is written only to steps whose symbol value accepts null; other steps
            // keep their previous value.
            step.SymbolValue.BindingValue = value;
          }
        }
      }
    }

    /// <summary>
    /// Creates ramp options for mode control "off", controller "off" state 
    /// and off value for ramp types which are not used
    /// </summary>
    /// <param name="rampDescription">Description</param>
    private void CreateControllerOffSteps(GcRampDescription rampDescription)
    {
      if (rampDescription == null)
      {
        return;
      }

      // Only descriptions that define a controller off value get a controller step; the others are
      // left unchanged.
      int? offValue = rampDescription.ControllerPropertyOffValue;
      if (offValue != null)
      {
        rampDescription.ControllerPropertyStep = this.ConnectPropertyToStep(rampDescription.ControllerProperty, 0);
        if (rampDescription.ControllerPropertyStep != null)
        {
          INumericSymbolValue value = rampDescription.ControllerPropertyStep.SymbolValue as INumericSymbolValue;
          if (value != null)
          {
            int? currentOffValue = rampDescription.ControllerPropertyOffValue;
            value.Value = currentOffValue == null ? (double?)null : currentOffValue.GetValueOrDefault();
          }
        }
      }
    }

    /// <summary>
    /// Gets or creates a property step in the initial stage
    /// </summary>
    /// <param name="property">Associated property</param>
    /// <param name="index">Index where to insert the symbol step in the steps collection</param>
    /// <returns>Created or existing step</returns>
    private IPropertyStep ConnectPropertyToStep(IProperty property, int? index)
    {
      // Without an open device view session, nothing is looked up or created. Callers then skip
      // their value writes on the null result.
      if (property == null ||
        !this.m_EditorComp.EditMethod.IsDeviceViewSessionOpen)
      {
        return null;
      }

      // An existing step anywhere in the method is reused, even outside the initial stage. New
      // steps always go into the initial time step of the Initial stage.
      IPropertyStep propertyStep = this.GetExistingStep(property);

      if (propertyStep != null)
      {
        return propertyStep;
      }

      ITimeStep timeStep = this.m_EditorComp.EditMethod.Stages
        .GetStage(SeparationMethodStage.Initial, true).TimeSteps.GetOrCreateTimeStep(MethodTime.Initial);
      propertyStep = this.m_EditMethod.CreateStep(property, this.m_EditorComp) as IPropertyStep;

      if (timeStep != null && propertyStep != null)
      {
        // Index 0 puts mode control steps at the front of the time step; a null index appends, as
        // is done for controller steps.
        if (index != null)
        {
          timeStep.SymbolSteps.Insert((int)index, propertyStep);
        }
        else
        {
          timeStep.SymbolSteps.Add(propertyStep);
        }

        return propertyStep;
      }

      return null;
    }

    /// <summary>
    /// Gets an existing symbol step
    /// </summary>
    /// <param name="property">Associated property</param>
    /// <returns>Found property step</returns>
    private IPropertyStep GetExistingStep(IProperty property)
    {
      // Only the first time step that contains the property counts. If the matching step there is
      // not an IPropertyStep, the result is null.
      return this.m_EditMethod.Stages.GetAllTimeSteps().Select(timeStep => timeStep.SymbolSteps.
        FirstOrDefault(elem => ReferenceEquals(elem.Symbol, property))).Where(symbolStep =>
        symbolStep != null).Select(symbolStep => symbolStep as IPropertyStep).FirstOrDefault();
    }

    /// <summary>
    /// Gets all existing symbol steps of a property
    /// </summary>
    /// <param name="property">Associated property</param>
    /// <returns>Found property steps</returns>
    private IEnumerable<IPropertyStep> GetExistingSteps(IProperty property)
    {
      // Unlike GetExistingStep, this returns every matching property step across all stages. The
      // result is evaluated lazily by the caller.
      return this.m_EditMethod.Stages.GetAllTimeSteps().ToList().
        SelectMany(timeStep => timeStep.SymbolSteps.OfType<IPropertyStep>(),
        (timeStep, step) => new { timeStep, step }).Where(c => c.step != null &&
        c.step.Symbol == property).Select(c => c.step);
    }

    #endregion

    #region --- Analyzer ---

    /// <summary>
    /// Synchronizes the UI with the script steps
    /// </summary>
    internal void SyncWithScriptSteps()
    {
      this.m_GcRampScriptAnalyzer.Reset();
      this.AttachGradientControlToScriptStep();
    }

    /// <summary>
    /// Attachs the gradient control to script step
    /// </summary>
    private void AttachGradientControlToScriptStep()
    {
      if (this.m_AllowedOptions == null || this.m_AllowedOptions.Count == 0)
      {
        return;
      }

      foreach (ITimeStep timeStep in this.m_EditMethod.Stages.GetAllTimeSteps())
      {
        foreach (ISymbolStep symbolStep in timeStep.SymbolSteps)
        {
          if (symbolStep == null)
          {
            continue;
          }

          ISymbol symbol = symbolStep.Symbol;
          if (symbol == null)
          {
            continue;
          }

          // One script step can match several descriptions. Controller and mode control references
          // are overwritten by the last match in script order, while nominal steps accumulate.
          this.m_AllowedOptions.FindAll(elem => elem.ControllerProperty ==
            symbol).ForEach(elem => elem.ControllerPropertyStep = symbolStep as IPropertyStep);
          this.m_AllowedOptions.FindAll(elem => elem.NominalValueProperty ==
            symbol).ForEach(elem => elem.AddNominalStep(symbolStep));
          this.m_AllowedOptions.FindAll(elem => elem.ModeControlProperty ==
            symbol).ForEach(elem => elem.ModeControlPropertyStep = symbolStep as IPropertyStep);
        }
      }
    }

    /// <summary>
    /// Analyzes the script steps
    /// </summary>
    /// <returns>Error message</returns>
    private string AnalyzeScripSteps()
    {
      if (this.m_AllowedOptions == null)
      {
        return string.Empty;
      }

      foreach (GcRampDescription description in this.m_AllowedOptions)
      {
        // Step references from an earlier analysis are cleared before reattaching; otherwise steps
        // no longer in the script would still count as evidence.
        description?.ResetSymbolSteps();
      }

      this.m_GcRampScriptAnalyzer.Reset();
      this.AttachGradientControlToScriptStep();
      return this.EvaluateFoundScriptSteps();
    }

    #endregion

    #region --- Private Helper Methods ---

    /// <summary>
    /// Removes all nominal ramp steps
    /// </summary>
    private void RemoveAllNominalSteps()
    {
      if (this.m_AllowedOptions == null || this.m_AllowedOptions.Count == 0)
      {
        return;
      }

      // Matching steps are collected here and removed only after the scan, because removing them
      // inside the loop would change the SymbolSteps collection while it is still being
      // enumerated.
      List<ISymbolStep> toDelete = new List<ISymbolStep>();
      HashSet<GcRampDescription> descriptions = new HashSet<GcRampDescription>();
      foreach (ITimeStep timeStep in this.m_EditMethod.Stages.GetAllTimeSteps().ToList())
      {
        foreach (ISymbolStep symbolStep in timeStep.SymbolSteps)
        {
          if (symbolStep == null)
          {
            continue;
          }

          GcRampDescription description = this.m_AllowedOptions.FirstOrDefault(elem =>
            ReferenceEquals(elem.NominalValueProperty, symbolStep.Symbol));
          if (description != null)
          {
            descriptions.Add(description);
            description.RemoveNominalStep(symbolStep);
            toDelete.Add(symbolStep);
          }
        }
      }

      foreach (ISymbolStep symbolStep in toDelete.Where(step => step != null && !step.Removed))
      {
        symbolStep.Remove();
      }

      foreach (GcRampDescription description in descriptions)
      {
        // Only descriptions that actually had a step removed get their flag cleared.
        description.FoundNominalPropertyStep = false;
      }
    }

    /// <summary>
    /// Removes the controller step of a ramp description
    /// </summary>
    /// <param name="rampDescription">Ramp description</param>
    private void RemoveControllerStep(GcRampDescription rampDescription)
    {
      if (rampDescription != null && rampDescription.ControllerPropertyStep != null)
      {
        GcHelper.RemoveStep(rampDescription.ControllerPropertyStep, this.m_EditMethod);
        rampDescription.ControllerPropertyStep = null;
      }
    }

    /// <summary>
    /// Adds the nominal steps of a constant ramp to the demanded stages
    /// </summary>
    /// <param name="rampDescription">Ramp description</param>
    /// <param name="bindingValue">User input</param>
    private void CreateAndAddStepsForConstantGradient(GcRampDescription rampDescription, string bindingValue)
    {
      if (this.m_EditMethod == null)
      {
        return;
      }

      if (this.m_EditMethod.Mode == EditMode.Online || !string.IsNullOrEmpty(bindingValue))
      {
        foreach (SeparationMethodStage separationMethodStage in rampDescription.GetDemandedStagesForConstantNominalSteps())
        {
          this.CreateAndAddStepToStage(rampDescription, bindingValue, separationMethodStage);
        }
      }
    }


    /// <summary>
    /// Creates and adds a step to an existing stage
    /// </summary>
    /// <param name="rampDescription">Ramp description</param>
    /// <param name="bindingValue">Binding Value</param>
    /// <param name="separationMethodStage">Separation method stage</param>
    private void CreateAndAddStepToStage(GcRampDescription rampDescription, string bindingValue, SeparationMethodStage separationMethodStage)
    {
      ISymbolStep symbolStep = GcHelper.CreateStepAndSetValue(rampDescription?.NominalValueProperty,
        bindingValue, this.m_EditorComp);
      if (symbolStep == null)
      {
        return;
      }

      IStage stage = this.m_EditMethod.Stages.GetStage(separationMethodStage, true);
      if (stage != null)
      {
        // The step goes into the stage's first time step, so the stage must contain at least one
        // time step.
        stage.TimeSteps[0].SymbolSteps.Add(symbolStep);
        // Registering the step with the description lets later evaluation and removal find it.
        rampDescription.AddNominalStep(symbolStep);
      }
    }

    /// <summary>
    /// Removes the nominal steps of a constant ramp type
    /// </summary>
    /// <param name="rampDescription">Ramp description</param>
    private void RemoveNominalPropertySteps(GcRampDescription rampDescription)
    {
      if (rampDescription == null)
      {
        return;
      }

      // ToList runs the lazy query before any step is removed; otherwise the removals would alter
      // the time step collections that the query is still reading.
      List<IPropertyStep> steps = this.GetExistingSteps(rampDescription.NominalValueProperty).ToList();
      foreach (IPropertyStep step in steps.Where(symbolStep => symbolStep != null))
      {
        GcHelper.RemoveStep(step, this.m_EditMethod);
      }

      rampDescription.FoundNominalPropertyStep = false;
    }

    /// <summary>
    /// Evaluates the script steps
    /// </summary>
    /// <returns>Error messages</returns>
    private string EvaluateFoundScriptSteps()
    {
      string errorMessage = string.Empty;
      if (this.m_AllowedOptions == null || this.m_AllowedOptions.Count < 1)
      {
        return errorMessage;
      }

      // If at least one ramp description does not support wizard mode then use full method mode
      this.InitialRampDescription =
        this.m_AllowedOptions.FirstOrDefault(elem =>
          elem.SupportedRampTypes.IsFlagInEnumSet(RampTypes.Undefined));

      if (this.InitialRampDescription != null)
      {
        this.InitialRampDescription.ActiveRampType = RampTypes.Undefined;
        this.InitialRampDescription.SyncRampTypes();
      }

      if (this.IsUseCurrentSettingsActive())
      {
        this.InitialRampDescription =
          this.m_AllowedOptions.FirstOrDefault(elem =>
            elem.SupportedRampTypes.IsFlagInEnumSet(RampTypes.UseCurrentSettings));
        if (this.InitialRampDescription != null)
        {
          this.InitialRampDescription.ActiveRampType = RampTypes.UseCurrentSettings;
          this.InitialRampDescription.SyncRampTypes();
          return errorMessage;
        }
      }

      List<GcRampDescription> elementsWithModeControllerStep =
        this.m_AllowedOptions.FindAll(elem => elem.ModeControlPropertyStep != null).ToList();

      List<GcRampDescription> elementsWithControllerStep =
        this.m_AllowedOptions.FindAll(elem => elem.ControllerPropertyStep != null).ToList();

      List<GcRampDescription> elementsWithNominalSteps =
        this.m_AllowedOptions.FindAll(elem => elem.FoundNominalPropertyStep).ToList();

      if (elementsWithModeControllerStep.Count > 0)
      {
        this.GetRampTypesBasedOnMode(elementsWithModeControllerStep);
      }

      if (elementsWithControllerStep.Count > 0)
      {
        this.GetRampTypesBasedOnControllerState(elementsWithControllerStep);
      }

      if (elementsWithNominalSteps.Count > 0)
      {
        this.GetRampTypesBasedOnNominalSteps(elementsWithNominalSteps);
      }

      // The analyzer's result is used without a null check, so GetModeToActivate must return a
      // description whenever the list is non-empty.
      this.InitialRampDescription = this.m_GcRampScriptAnalyzer.GetModeToActivate();
      this.InitialRampDescription.SyncRampTypes();
      errorMessage = this.InitialRampDescription.Message;
      return errorMessage;
    }

    /// <summary>
    /// Gets the ramp types based in "Mode" on ModeControllerSteps.
    /// </summary>
    /// <param name="elementsWithModeControllerStep">Elements with mode controller step</param>
    private void GetRampTypesBasedOnMode(List<GcRampDescription> elementsWithModeControllerStep)
    {
      RampTypes rampTypes = RampTypes.Undefined;
      if (elementsWithModeControllerStep == null || elementsWithModeControllerStep.Count == 0)
      {
        return;
      }

      GcRampDescription rampDescription = elementsWithModeControllerStep.FirstOrDefault();
      if (rampDescription != null)
      {
        INumericSymbolValue modeSymbol = rampDescription.ModeControlPropertyStep.SymbolValue as INumericSymbolValue;
        if (modeSymbol?.Value != null)
        {
          // The mode value is truncated to int; for example, 2.0 and 2.9 both give 2.
          int modeValue = (int)modeSymbol.Value.Value;
          GcRampDescription foundRampInfo = elementsWithModeControllerStep.FirstOrDefault(elem =>
              elem != null && elem.IsModeValueDefined(modeValue));
          if (foundRampInfo != null)
          {
            rampTypes = foundRampInfo.GetRampTypesForModeValue(modeValue);
          }
          else
          {
            // If no description defines this mode value, the first description is passed along
            // with Undefined as its ramp types.
            foundRampInfo = elementsWithModeControllerStep.FirstOrDefault();
          }

          // This is also reached when the mode value is not defined by any description, so the
          // analyzer records the mode step with Undefined types.
          this.m_GcRampScriptAnalyzer.AddRampTypesDefinedByModeSteps(foundRampInfo, rampTypes);
        }
      }
    }

    /// <summary>
    /// Gets the ramp types based on the controller step with on value
    /// </summary>
    /// <param name="elementsWithControllerStep">Elements with controller step</param>
    private void GetRampTypesBasedOnControllerState(List<GcRampDescription> elementsWithControllerStep)
    {
      if (elementsWithControllerStep == null || elementsWithControllerStep.Count == 0)
      {
        return;
      }

      if (elementsWithControllerStep.FirstOrDefault(elem => elem.ControllerPropertyStep != null) == null)
      {
        return;
      }

      foreach (GcRampDescription rampDescription in elementsWithControllerStep)
      {
        RampTypes rampTypes = RampTypes.Undefined;

        // A controller that is on allows every supported type except UseCurrentSettings, Disabled
        // and Undefined. One that is off gives Disabled if supported, otherwise Undefined. If it
        // is neither, the result stays Undefined.
        if (rampDescription.IsControllerPropertyStepSetToOn())
        {
          rampTypes = SupportedRampTypesForActiveController(rampDescription);
        }
        else if (rampDescription.IsControllerPropertyStepSetToOff())
        {
          rampTypes = this.GetRampTypeForDisabledMode(rampDescription);
        }

        this.m_GcRampScriptAnalyzer.AddRampTypesDefinedByControllerSteps(rampDescription, rampTypes);
      }
    }


    /// <summary>
    /// Gets the ramp types based on existing nominal property steps
    /// </summary>
    /// <param name="elementsWithNominalSteps">Elements with nominal steps</param>
    private void GetRampTypesBasedOnNominalSteps(List<GcRampDescription> elementsWithNominalSteps)
    {
      if (elementsWithNominalSteps == null || elementsWithNominalSteps.Count == 0)
      {
        return;
      }

      foreach (GcRampDescription rampTypes in elementsWithNominalSteps)
      {
        // Without a grid or ramp attributes, the nominal steps may stand for any of the non-ramped
        // types. Otherwise the grid decides from the steps whether they form a ramp.
        RampTypes rampType = RampTypes.Constant | RampTypes.TemperatureFollowOven | RampTypes.KeepPropertyConstantWhileTrackingOven;
        if (this.m_GridControl != null && rampTypes.SymbolWithRampAttributes != null)
        {
          rampType = this.m_GridControl.NeedToDisplayGrid(this.GetExistingSteps(rampTypes.NominalValueProperty),
            rampTypes.SymbolWithRampAttributes) ? RampTypes.Ramped : RampTypes.Constant |
            RampTypes.TemperatureFollowOven | RampTypes.KeepPropertyConstantWhileTrackingOven;
        }

        this.m_GcRampScriptAnalyzer.AddRampTypesDefinedByNominalSteps(rampTypes, rampType);
      }
    }

    /// <summary>
    /// Checks whether none of the ramp descriptions has steps
    /// </summary>
    /// <returns>
    /// True if no ramp description has steps
    /// </returns>
    private bool IsUseCurrentSettingsActive()
    {
      // This is also true for an empty list, since Any then returns false.
      return !this.m_AllowedOptions.Any(allowedOption => allowedOption.HasSteps);
    }

    /// <summary>
    /// Gets Supported RampTypes for active controller step
    /// </summary>
    /// <param name="firstItem">Gradient element</param>
    /// <returns>
    /// Supported type
    /// </returns>
    private static RampTypes SupportedRampTypesForActiveController(GcRampDescription firstItem)
    {
      // For example, supported types Constant | Ramped | Disabled | UseCurrentSettings yield
      // Constant | Ramped.
      return firstItem.SupportedRampTypes & ~RampTypes.UseCurrentSettings
        & ~RampTypes.Disabled & ~RampTypes.Undefined;
    }

    /// <summary>
    /// Gets supported Ramp for the mode control off state with the 
    /// possibility to extend the functionality for future. 
    /// It must be possible to be capable to add further checks for constant Pressure for flow 
    /// </summary>
    /// <param name="rampDescription">Ramp description</param>
    /// <returns>Supported ramp type</returns>
    private RampTypes GetRampTypeForDisabledMode(GcRampDescription rampDescription)
    {
      // A controller that is off means Disabled only if the description supports Disabled;
      // otherwise the result is Undefined.
      if (rampDescription == null || !rampDescription.SupportedRampTypes.IsFlagInEnumSet(RampTypes.Disabled))
      {
        return RampTypes.Undefined;
      }

      return RampTypes.Disabled;
    }

    /// <summary>
    /// Tries to find the initial ramp type for wizard mode.
    /// </summary>
    private void FindInitialRampTypeForWizardMode()
    {
      if (this.m_AllowedOptions == null)
      {
        return;
      }

      // (types | Undefined) == Undefined holds only when no flag other than Undefined is set. In
      // that case, or for an empty list, the first description (or null) becomes initial with
      // Undefined.
      if (this.m_AllowedOptions.Count == 0
        || this.m_AllowedOptions.TrueForAll(elem =>
          (elem.SupportedRampTypes | RampTypes.Undefined) == RampTypes.Undefined))
      {
        this.InitialRampDescription = this.m_AllowedOptions.FirstOrDefault();
        if (this.InitialRampDescription != null)
        {
          this.InitialRampDescription.ActiveRampType = RampTypes.Undefined;
        }

        return;
      }

      this.InitialRampDescription = this.m_AllowedOptions.FirstOrDefault(elem =>
        elem.SupportedRampTypes.IsFlagInEnumSet(RampTypes.Undefined));
      if (this.InitialRampDescription != null)
      {
        this.InitialRampDescription.ActiveRampType = RampTypes.Undefined;
      }

      // found records whether any description has a live mode value. The first description whose
      // value is defined decides. If its controller is on, it gets the constant-mode type for that
      // value; otherwise it gets Disabled.
      bool found = false;
      foreach (GcRampDescription elem in this.m_AllowedOptions)
      {
        if (elem.ModeControlProperty == null
          || elem.ModeControlProperty.Value == null)
        {
          continue;
        }

        found = true;
        if (!elem.IsModeValueDefined((int)elem.ModeControlProperty.Value.Value))
        {
          continue;
        }

        this.InitialRampDescription = elem;
        if (elem.IsControllerPropertyOnlineValueSetToOn())
        {
          elem.SetActiveRampTypeToModeRampType(RampTypes.Constant, (int)elem.ModeControlProperty.Value.Value, out _);
        }
        else
        {
          this.InitialRampDescription.ActiveRampType = RampTypes.Disabled;
        }

        return;
      }

      // A live mode value that no description defines keeps the Undefined preset. The nominal
      // property fallback below is not tried in that case.
      if (found)
      {
        return;
      }

      // This fallback runs only when no live mode value exists, and only if every description uses
      // the same NominalValueProperty. The controller's live state then picks the first
      // description supporting Constant (on) or Disabled (off).
      GcRampDescription firstRampInfo = this.m_AllowedOptions.FirstOrDefault(elem =>
        elem.NominalValueProperty != null);

      if (firstRampInfo != null)
      {
        bool sameNominalProperty = this.m_AllowedOptions.TrueForAll(elem => elem.NominalValueProperty ==
          firstRampInfo.NominalValueProperty);

        if (sameNominalProperty)
        {
          bool controllerOn = firstRampInfo.IsControllerPropertyOnlineValueSetToOn();
          var descriptionToActivate = controllerOn ?
            this.m_AllowedOptions.FirstOrDefault(elem =>
                elem.NominalValueProperty == firstRampInfo.NominalValueProperty &&
                elem.SupportedRampTypes.IsFlagInEnumSet(RampTypes.Constant))
            : this.m_AllowedOptions.FirstOrDefault(elem =>
                elem.NominalValueProperty == firstRampInfo.NominalValueProperty &&
                elem.SupportedRampTypes.IsFlagInEnumSet(RampTypes.Disabled));

          if (descriptionToActivate != null)
          {
            descriptionToActivate.ActiveRampType = controllerOn ? RampTypes.Constant : RampTypes.Disabled;
          }

          if (descriptionToActivate != null)
          {
            this.InitialRampDescription = descriptionToActivate;
          }
        }
      }
    }

    #endregion

    #endregion
  }
}
