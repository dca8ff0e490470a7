using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.SmartX;
using Mivotor.Chromeleon.DDK.V2.Symbols;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using System;

namespace Mivotor.DDK.V2.ED.SmartXPlugIn
{
  /// <summary>
  /// Create the SmartX to create acquisition startup and shutdown steps.
  /// </summary>
  /// <remarks>
  /// The control steps are only generated when the task is enabled.
  /// </remarks>
  internal class EDTask : ISmartXTask
  {
    private readonly string m_DeviceName;

    /// <summary>
    /// Gets or sets the <see cref="ISymbol"/>.
    /// </summary>
    /// <value>The <see cref="ISymbol"/>.</value>
    private ISymbol DeviceSymbol { get; set; }

    /// <summary>
    /// Gets or sets the function which enables the <see cref="ISmartXTask"/>.
    /// </summary>
    /// <value>The function which enables the <see cref="ISmartXTask"/>.</value>
    private Func<bool> Enabler { get; set; }

    /// <summary>
    /// Initializes a new instance of the <see cref="EDTask"/> class.
    /// </summary>
    /// <param name="deviceSymbol">The <see cref="ISymbol"/>.</param>
    /// <param name="deviceName">The name of the device.</param>
    /// <param name="enabler">The function which enables the <see cref="ISmartXTask"/>.</param>
    public EDTask(ISymbol deviceSymbol, string deviceName, Func<bool> enabler)
    {
      DeviceSymbol = deviceSymbol;
      Enabler = enabler;
      m_DeviceName = deviceName;
    }

    /// <summary>
    /// Gets a value indicating whether the task can create his startup and shutdown steps.
    /// </summary>
    /// <value><c>true</c> if the task can generate his steps; otherwise, <c>false</c>.</value>
    public bool CanCreateSteps
    {
      // Evaluated on every query, so the task follows whatever the enabler reads at that moment
      // rather than a value fixed at construction.
      get { return Enabler(); }
    }

    /// <summary>
    /// Called by <see cref="ISmartXPlugIn"/> to create the steps for acquisition startups phase.
    /// </summary>
    /// <param name="args">The event argument.</param>
    /// <remarks>
    /// The position in the method where the steps will be created is determined by the causal time steps added by <see cref="OnDefineStages"/>.
    /// </remarks>
    public void OnCreateSteps(SmartXCreateStepsArgs args)
    {
      // Each stage must hold at least one time step, because TimeSteps[0] throws on an empty list.
      // Every command goes on the first time step of its stage.
      var step = args.Method.GetStartupStage(SmartStartupStage.AcquisitionStart).TimeSteps[0];
      args.Method.AddCommandStep(step, DeviceSymbol.Child(m_DeviceName + ".AcqOn") as ICommand);

      step = args.Method.GetStartupStage(SmartStartupStage.Equilibration).TimeSteps[0];
      args.Method.AddCommandStep(step, DeviceSymbol.Child(m_DeviceName + ".StartEquilibration") as ICommand);
     
      step = args.Method.GetStartupStage(SmartStartupStage.AcquisitionStop).TimeSteps[0];
      // AcqOff sits inside an if block on System.MethodIsRunning, so acquisition is switched off
      // only while a method runs. The else branch is null, so nothing is added otherwise.
      args.Method.AddIfBlock(step, "System.MethodIsRunning", new[] { args.Method.CreateStep(DeviceSymbol.Child(m_DeviceName).Child("AcqOff")) }, null);
    }

    /// <summary>
    /// Called by <see cref="ISmartXPlugIn"/> to create the needed stages for acquisition startups and shutdowns steps.
    /// </summary>
    /// <param name="args">The event argument.</param>
    /// <remarks>
    /// All startup TimeSteps are relativ and aligned to zero.
    /// </remarks>
    public void OnDefineStages(SmartXDefineStageArgs args)
    {
      // Registered at minute zero because all startup time steps are relative and aligned to zero.
      args.RegisterStage(SmartStartupStage.PreEquilibration, MethodTime.FromMinutes(0.0));
      args.RegisterStage(SmartStartupStage.AcquisitionStart, MethodTime.FromMinutes(0.0));
      args.RegisterStage(SmartStartupStage.Equilibration, MethodTime.FromMinutes(0.0));
      args.RegisterStage(SmartStartupStage.AcquisitionStop, MethodTime.FromMinutes(0.0));
    }
  }
}
