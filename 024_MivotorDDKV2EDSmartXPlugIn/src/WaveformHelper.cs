using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.SmartX;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using System;
using System.Runtime.Serialization;
using System.Windows.Forms;
using Symbols = Mivotor.Chromeleon.DDK.V2.Symbols;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Globalization;


namespace Mivotor.DDK.V2.ED.SmartXPlugIn
{
  /// <summary>
  /// Holds only the last waveform read. Every GetWaveforms call that succeeds replaces it for all
  /// tasks in the process.
  /// </summary>
  static class WaveformHelper 
  {
    private static EDWaveform m_Waveforms;
    public static EDWaveform EDWaveforms
    {
      get
      {
        return m_Waveforms;
      }
      private set
      {
        if (m_Waveforms == null)
        {
          m_Waveforms = new EDWaveform();
        }
        m_Waveforms = value;
      }
    }

    private static readonly string m_FileExtension = ".wfm";

    private static string TemplateWaveformsDirectory
    {
      get
      {
        // The trailing separator (a backslash on Windows) is required because callers append the
        // name directly, e.g. "...\WaveformTemplates\" + "X" + ".wfm".
        return Path.Combine(Application.StartupPath, @"WaveformTemplates\".Replace('\\', Path.DirectorySeparatorChar));
      }
    }

    private static string CustomWaveformsDirectory
    {
      get 
      {
        return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"Mivotor\Chromeleon\Waveforms\".Replace('\\', Path.DirectorySeparatorChar));
      }
    }

    /// <summary>
    /// A custom file hides a template of the same name. If the custom file exists but fails to
    /// read, the template is not tried. Returns false when neither file exists, leaving EDWaveforms
    /// unchanged.
    /// </summary>
    public static bool GetWaveforms(string fileName)
    {
      string customFilePath = CustomWaveformsDirectory + fileName + m_FileExtension;

      if (File.Exists(customFilePath))
      {
        return ReadWaveformFile(customFilePath);
      }
      else
      {
        string templatePath = TemplateWaveformsDirectory + fileName + m_FileExtension;

        if (File.Exists(templatePath))
        {
          return ReadWaveformFile(templatePath);
        }
      }

      return false;
    }

    /// <summary>
    /// On any exception it shows the message and returns false. EDWaveforms keeps its previous
    /// value if ReadObject throws.
    /// </summary>
    private static bool ReadWaveformFile(string filePath)
    {
      try
      {
        if (File.Exists(filePath))
        {
          using (FileStream reader = new FileStream(filePath, FileMode.Open, FileAccess.Read))
          {
            var serializer = new DataContractSerializer(typeof(EDWaveform));
            EDWaveforms = serializer.ReadObject(reader) as EDWaveform;
          }
          return true;
        }
      }
      catch (Exception ex)
      {
        MessageBox.Show(ex.Message, Assembly.GetExecutingAssembly().GetName().Name, MessageBoxButtons.OK, MessageBoxIcon.Error);
      }
      return false;
    }
  }

  /// <summary>
  /// Create the SmartX to create waveform steps
  /// </summary>
  class WaveformTask : ISmartXTask
  {
    /// <summary>
    /// Gets or sets the function that enables this task.
    /// </summary>
    /// <value>The function that enables this task.</value>
    private Func<bool> Enabler { get; set; }

    /// <summary>
    /// Gets or sets the <see cref="Mivotor.Chromeleon.DDK.V2.Symbols.Client.ISymbol"/>.
    /// </summary>
    /// <value>The <see cref="Mivotor.Chromeleon.DDK.V2.Symbols.Client.ISymbol"/>.</value>
    private ISymbol DeviceSymbol {get; set;}
    /// <summary>
    /// Gets or sets the Waveform Name.
    /// </summary>
    /// <value>The name of the waveform file.</value>
    private string FileName { get; set; }

    /// <summary>
    /// Subtracted from every step voltage, e.g. 0.1 with an offset of 0.05 gives 0.05.
    /// </summary>
    private readonly double m_VoltageOffset;

    public WaveformTask(ISymbol deviceSymbol, string fileName, Func<bool> enabler, double offset)
    {
      DeviceSymbol = deviceSymbol;
      Enabler = enabler;
      FileName = fileName;
      m_VoltageOffset = offset;
    }

    public bool CanCreateSteps
    {
      get { return Enabler(); }
    }

    /// <summary>
    /// Called by <see cref="ISmartXPlugIn"/> to create the waveform steps for the startup phase.
    /// </summary>
    /// <param name="args">The event argument.</param>
    /// <remarks>
    /// The position in the method where the steps will be created is determined by the causal time steps added by <see cref="OnDefineStages"/>.
    /// </remarks>
    public void OnCreateSteps(SmartXCreateStepsArgs args)
    {
      // When loading fails, nothing is removed or added, so the method keeps its existing waveform
      // steps.
      if (WaveformHelper.GetWaveforms(FileName))
      {
        // Earlier header and waveform steps are cleared first, so creating steps again does not
        // duplicate them.
        RemoveExistWaveforms(args);

        var timeStep = args.Method.GetStartupStage(SmartStartupStage.Waveform).TimeSteps[0];
        AddWaveformHeaderProperties(args, timeStep);

        for (int i = 0; i < WaveformHelper.EDWaveforms.Coordinates.Count; i++)
        {
          WaveformStep steps = WaveformHelper.EDWaveforms.Coordinates[i];
          GetWaveformStepCommand(args, timeStep, steps, i == (WaveformHelper.EDWaveforms.Coordinates.Count - 1));
        }
      }
    }

    private void RemoveExistWaveforms(SmartXCreateStepsArgs args)
    {
      foreach (var step in args.Method.GetStartupStage(SmartStartupStage.Waveform).TimeSteps)
      {
        var waveformName = FindStepInStage(DeviceSymbol + ".WaveformName", step);
        if (waveformName != null)
        {
          waveformName.Remove();
        }

        var waveformDescription = FindStepInStage(DeviceSymbol + ".WaveformDescription", step);
        if (waveformDescription != null)
        {
          waveformDescription.Remove();
        }

        // FindStepInStage returns only the first match, so the search repeats until none is left.
        // Removal happens outside the enumeration of SymbolSteps.
        ICommandStep waveform;
        do
        {
          waveform = FindStepInStage(DeviceSymbol + ".Waveform", step) as ICommandStep;
          if (waveform != null)
          {
            waveform.Remove();
          }
        }
        while (waveform != null);
      }
    }

    /// <summary>
    /// Matches the symbol path exactly and returns the first hit. Returns null for a null time step
    /// or no match.
    /// </summary>
    private static ISymbolStep FindStepInStage(string symbolPath, ITimeStep timeStep)
    {
      if (timeStep == null)
      {
        return null;
      }

      foreach (var step in timeStep.SymbolSteps)
      {
        if(step.Symbol.Path == symbolPath)
        {
          return step;
        }
      }

      return null;
    }

    /// <summary>
    /// Name is added before description, so they appear in that order in the time step.
    /// </summary>
    private void AddWaveformHeaderProperties(SmartXCreateStepsArgs args, ITimeStep timeStep)
    {
      var waveformName = DeviceSymbol.Child("WaveformName") as IStringProperty;
      IPropertyStep propertyStep = args.Method.CreateStep(waveformName) as IPropertyStep;

      propertyStep.ValueExpression.Parse(WaveformHelper.EDWaveforms.FileName, ExpressionParseOptions.ForceAscii);
      timeStep.SymbolSteps.Add(propertyStep);

      var waveformDescription = DeviceSymbol.Child("WaveformDescription") as IStringProperty;
      propertyStep = args.Method.CreateStep(waveformDescription) as IPropertyStep;
      propertyStep.ValueExpression.Parse(WaveformHelper.EDWaveforms.Description, ExpressionParseOptions.ForceAscii);
      timeStep.SymbolSteps.Add(propertyStep);
    }

    /// <summary>
    /// Parameters are time, voltage, last-step flag, ramp, gain and integrate, in that order. Any
    /// exception shows the message and drops only this step, and later steps are still added.
    /// </summary>
    private void GetWaveformStepCommand(SmartXCreateStepsArgs args, ITimeStep timeStep, WaveformStep steps, bool lastStep)
    {
      var waveform = DeviceSymbol.Child("Waveform") as ICommand;
      ICommandStep waveformCommandStep = args.Method.CreateStep(waveform) as ICommandStep;
      try
      {
        var timeValue = Convert.ToDouble(steps.Time, CultureInfo.InvariantCulture);
        // Formatted with the current culture's separators, e.g. 0.4 becomes "0,4" under a culture
        // that uses a comma.
        waveformCommandStep.Parameters[0].ValueExpression.Parse(timeValue.ToString(CultureInfo.CurrentCulture.NumberFormat), ExpressionParseOptions.RequireNumeric);

        var voltageValue = Convert.ToDouble(steps.Voltage, CultureInfo.InvariantCulture);
        voltageValue -= m_VoltageOffset;
        waveformCommandStep.Parameters[1].ValueExpression.Parse(voltageValue.ToString(CultureInfo.CurrentCulture.NumberFormat), ExpressionParseOptions.RequireNumeric);

        // Only the final coordinate gets "On" in parameter 2. All earlier ones get "Off".
        if (lastStep == true)
        {
          waveformCommandStep.Parameters[2].ValueExpression.Parse("On", ExpressionParseOptions.ForceAscii);
        }
        else
        {
          waveformCommandStep.Parameters[2].ValueExpression.Parse("Off", ExpressionParseOptions.ForceAscii);
        }
        waveformCommandStep.Parameters[3].ValueExpression.Parse(steps.RampStep == RampStep.Step ? "Off" : "On", ExpressionParseOptions.ForceAscii);

        waveformCommandStep.Parameters[4].ValueExpression.Parse(steps.Gain.ToString(), ExpressionParseOptions.None);

        waveformCommandStep.Parameters[5].ValueExpression.Parse(steps.Integrate.ToString(), ExpressionParseOptions.None);

        timeStep.SymbolSteps.Add(waveformCommandStep);
      }
      catch (Exception ex)
      {
        MessageBox.Show(ex.Message, Assembly.GetExecutingAssembly().GetName().Name, MessageBoxButtons.OK, MessageBoxIcon.Error);
      }
    }

    /// <summary>
    /// Called by <see cref="ISmartXPlugIn"/> to create the needed stage for the waveform steps.
    /// </summary>
    /// <param name="args">The event argument.</param>
    /// <remarks>
    /// All startup TimeSteps are relativ and aligned to zero.
    /// </remarks>
    public void OnDefineStages(SmartXDefineStageArgs args)
    {
      // OnCreateSteps reads TimeSteps[0] of this stage, so it is registered at minute zero.
      args.RegisterStage(SmartStartupStage.Waveform, Symbols.MethodTime.FromMinutes(0.0));
    }
  }
}
