using System;
using System.Collections.Generic;
using System.Linq;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.Symbols;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;

namespace Mivotor.DDK.V2.CalreNix.EditorPlugIn
{
    /// <summary>
    /// This classes wraps around an edit method to aid reading and modifying of the wash cycle
    /// </summary>
    class MethodXL215
    {
        #region declarations

        /// <summary>Enumerate all possible method set-ups.</summary>
        internal enum MethodParseTypes
        {
            /// <summary>Unknown setting.</summary>
            Unknown,
            /// <summary>No "InjectMode" PreparePath command found.</summary>
            NoInjectMode,
            /// <summary>No "Wash" or other non-"Home" commands before inject.</summary>
            NoWashCycle,
            /// <summary>"Wash" command before inject in manner expected from this Plug-In.</summary>
            WashBeforeInject,
            /// <summary>"Wash" command after inject in manner expected from this Plug-In.</summary>
            WashAfterInject,
            /// <summary>"InjectCycle" command set to "Custom".</summary>
            Custom,
            /// <summary>One of the "Home" commands has more than one command.</summary>
            /// <remarks>This might also include setting like "Wash" before and after inject since these can't be edited by the plugin.</remarks>
            Modified
        }

        /// <summary>Enumerate steps in the check when "Wash" before inject steps are expected.</summary>
        private enum CheckWashBeforeInjectStep
        {
            /// <summary>Expecting "Home" or "Wash"</summary>
            BeforeWash,
            /// <summary>"Home" has been found. Expecting "Wait" (spin).</summary>
            HomeFound,
            /// <summary>"Wait" has been found. Expecting "Wash".</summary>
            Wait1Found,
            /// <summary>"Wash" has been found. Expecting "NeedleUp".</summary>
            WashFound,
            /// <summary>"NeedleUp" has been found. Expecting "Wait" (wash).</summary>
            NeedleUpFound,
            /// <summary>All steps have been found.</summary>
            Complete
        }

        /// <summary>Enumerate steps in the check when "Wash" after inject steps are expected.</summary>
        private enum CheckWashAfterInjectStep
        {
            /// <summary>Expecting "Wash"</summary>
            BeforeWash,
            /// <summary>"Wash" has been found. Expecting "NeedleUp".</summary>
            WashFound,
            /// <summary>"NeedleUp" has been found. Expecting "Home".</summary>
            NeedleUpFound,
            /// <summary>All steps have been found.</summary>
            Complete
        }
        #endregion

        #region members

        /// <summary> IEditor (plugin) component. </summary>
        private readonly IEditorComponent m_Component;
        /// <summary> Symbol for the device this PlugIn controls. </summary>
        private readonly IDevice m_DeviceSymbol;
        /// <summary> Method instance to modify. </summary>
        private readonly IEditMethod m_EditMethod;
        /// <summary> Set after call to Parse. </summary>
        private MethodParseTypes m_ParseType;
        /// <summary>Time field of parsed Wash command step.</summary>
        private double m_ParsedWashTime;
        #endregion

        #region properties

        /// <summary> Get the method to create/edit/destroy the wash cycle from. </summary>
        internal IEditMethod EditMethod
        {
            get
            {
                return m_EditMethod;
            }
        }

        /// <summary>
        /// Retrieve the maximum wash time to be allowed.
        /// Based on injection cycle lengths.
        /// </summary>
        internal double MaxWashTime
        {
            get
            {
                // The 0.1 minute margin keeps the longest wash just short of the injection cycle's
                // end. For example, a 5.0 minute cycle allows 4.9.
                const double fDiff = 0.1;

                IStage stage;

                // GetStage gives null when the method has no injection cycle stage. A wash time of
                // 0 is then the only allowed value.
                stage = m_EditMethod.Stages.GetStage(SeparationMethodStage.InjectionCycle);
                if (stage != null)
                    return stage.Duration.Minutes - fDiff;

                return 0.0;
            }
        }
        /// <summary>Retrieve the type of set-up used.</summary>
        /// <remarks>Use after call to Parse.</remarks>
        internal MethodParseTypes ParseType { get { return m_ParseType; } }
        /// <summary>Time field of parsed Wash command step.</summary>
        /// <remarks>Use after call to Parse.</remarks>
        internal double ParsedWashTime { get { return m_ParsedWashTime; } }

        #endregion

        #region constructor

        /// <summary>Present a wrapper around the method to simplify the editing of the wash cycle.</summary>
        /// <param name="component">IEditorComponent interface.</param>
        /// <param name="editMethod">IEditMethod interface to wrap.</param>
        internal MethodXL215(IEditorComponent component, IEditMethod editMethod)
        {
            m_Component = component;
            // The component's symbol must be an IDevice. Otherwise this is null, and every later
            // Child call on it fails.
            m_DeviceSymbol = m_Component.Symbol as IDevice;
            m_EditMethod = editMethod;
            m_ParseType = MethodParseTypes.Unknown;
            // -1 marks "no wash time parsed yet". Parse sets it only for WashBeforeInject (0) and
            // WashAfterInject (the time step's minutes).
            m_ParsedWashTime = -1.0;
        }
        #endregion

        #region parsing

        /// <summary>Parse the method attached to this class.</summary>
        /// <remarks>
        /// Use in association with MaxWashTime and ParseType properties.
        /// </remarks>
        internal void Parse()
        {
            IStage injectionCycleStage;
            ITimeStep prepInjectStage;
            ITimeStep prepInjStep;
            ITimeStep washTimeStep;

            // The reset matters: the check at 195 only works if the value is not already Modified
            // from an earlier call.
            m_ParseType = MethodParseTypes.Unknown;

            // Check for the "InjectMode" step that normally contains the Wash commands.
            prepInjStep = m_EditMethod.Stages.GetFirstTimeStepOfStage(SeparationMethodStage.Initial, false);
            if (prepInjStep == null)
            {
                m_ParseType = MethodParseTypes.NoInjectMode;
                return;
            }
            ISymbol injectModeSymbol = ((ISymbol)m_DeviceSymbol).Child("InjectMode");
            // If the InjectMode property is set more than once in the step, the last setting
            // decides the mode.
            IPropertyStep propStep = prepInjStep.SymbolSteps.LastOrDefault(s => s.Symbol == injectModeSymbol) as IPropertyStep;
            if (propStep == null)
            {
                m_ParseType = MethodParseTypes.NoInjectMode;
                return;
            }

            // Check the mode for "custom"
            INumericSymbolValue num = propStep.SymbolValue as INumericSymbolValue;
            // A missing or non-numeric mode value is reported as NoInjectMode, not as Modified.
            if (num == null || num.Value == null)
            {
                m_ParseType = MethodParseTypes.NoInjectMode;
                return;
            }
            else if ((int)num.Value.Value == 3)
            {
                // The mode value 3 is read as Custom. Returning here means device commands in
                // other stages never turn a Custom method into Modified.
                m_ParseType = MethodParseTypes.Custom;
                return;
            }

            // Check that none of the other Home stages contain a Sybelor command.
            if (StageContainsSamplerSteps(m_EditMethod.Stages.GetStage(SeparationMethodStage.PreWashing)))
                m_ParseType = MethodParseTypes.Modified;
            if (StageContainsSamplerSteps(m_EditMethod.Stages.GetStage(SeparationMethodStage.PostWashing)))
                m_ParseType = MethodParseTypes.Modified;
            if (StageContainsSamplerSteps(m_EditMethod.Stages.GetStage(SeparationMethodStage.Loading)))
                m_ParseType = MethodParseTypes.Modified;
            if (StageContainsSamplerSteps(m_EditMethod.Stages.GetStage(SeparationMethodStage.NeedleUp)))
                m_ParseType = MethodParseTypes.Modified;
            if (StageContainsSamplerSteps(m_EditMethod.Stages.GetStage(SeparationMethodStage.EndHome)))
                m_ParseType = MethodParseTypes.Modified;

            // The stage checks above can only set Modified, so a hit in any one of them is enough.
            // Returning here keeps the wash pattern checks below from overwriting that result.
            if (m_ParseType == MethodParseTypes.Modified)
                return;

            ISymbol washSymbol = ((ISymbol)m_DeviceSymbol).Child("Wash");
            injectionCycleStage = m_EditMethod.Stages.GetStage(SeparationMethodStage.InjectionCycle);
            prepInjectStage = m_EditMethod.Stages.GetFirstTimeStepOfStage(SeparationMethodStage.Preinjection, false);

            // Check for wash before inject mode.
            if (prepInjectStage != null && prepInjectStage.SymbolSteps.FirstOrDefault(s => s.Symbol == washSymbol) is ICommandStep)
            {
                // A Wash both before inject and anywhere in the injection cycle cannot be edited,
                // so any device command in that stage gives Modified.
                if (injectionCycleStage != null && StageContainsSamplerSteps(injectionCycleStage))
                    m_ParseType = MethodParseTypes.Modified;
                else
                {
                    // Check for the expected step pattern.
                    if (IsOriginalWashBeforeInject(prepInjectStage))
                    {
                        m_ParseType = MethodParseTypes.WashBeforeInject;
                        // A wash before inject has no time position, so 0 is stored.
                        m_ParsedWashTime = 0.0;
                    }
                    else
                        m_ParseType = MethodParseTypes.Modified;
                }
            }
            else
            {
                // If no wash before inject then check for wash after inject or no wash cycle.
                if (TimeStepContainsStepsExceptHome(prepInjectStage))
                    m_ParseType = MethodParseTypes.Modified;
                else if (injectionCycleStage == null)
                    m_ParseType = MethodParseTypes.NoWashCycle;
                else
                {
                    // Find single time step corresponding to the wash after inject settings.
                    washTimeStep = null;
                    // Only the first time step holding a Wash command is treated as the wash step.
                    // A Wash in a later time step falls to the check below and gives Modified.
                    foreach (ITimeStep timeStep in injectionCycleStage.TimeSteps)
                    {
                        if (timeStep.SymbolSteps.FirstOrDefault(s => s.Symbol == washSymbol) is ICommandStep)
                        {
                            washTimeStep = timeStep;
                            break;
                        }
                    }
                    // For any others make sure they are all only "Home" commands
                    foreach (ITimeStep timeStep in injectionCycleStage.TimeSteps)
                    {
                        // Every device command outside the wash step counts, Home included. When
                        // no wash step was found, every time step is checked.
                        if (timeStep != washTimeStep && TimeStepContainsSamplerSteps(timeStep))
                        {
                            m_ParseType = MethodParseTypes.Modified;
                            break;
                        }
                    }
                    // At this point the type is still Unknown unless the loop above set Modified.
                    if (m_ParseType != MethodParseTypes.Modified)
                    {
                        if (washTimeStep != null)
                        {
                            // Check that this step contains only a wash.
                            if (IsOriginalWashAfterInject(washTimeStep))
                            {
                                m_ParseType = MethodParseTypes.WashAfterInject;
                                // The wash time read back is the time step's position in minutes,
                                // the same value WriteWashCycle used to place it.
                                m_ParsedWashTime = washTimeStep.Time.Minutes;
                            }
                            else
                                m_ParseType = MethodParseTypes.Modified;
                        }
                        else
                            m_ParseType = MethodParseTypes.NoWashCycle;
                    }
                }
            }
        }

        /// <summary>Check whether a given stage contains commands for this device.</summary>
        /// <param name="stage">Stage to check. Can be null.</param>
        /// <returns>True if contains commands.</returns>
        private bool StageContainsSamplerSteps(IStage stage)
        {
            if (stage != null)
            {
                foreach (ITimeStep timeStep in stage.TimeSteps)
                {
                    foreach (ISymbolStep step in timeStep.SymbolSteps)
                    {
                        // Only symbols whose direct parent is the device count as device commands.
                        // Symbols nested further down, and commands for other modules, are
                        // ignored.
                        if (step.Symbol.Parent == m_DeviceSymbol)
                            return true;
                    }
                }
            }
            return false;
        }

        /// <summary>Check whether a given time step contains commands for this device.</summary>
        /// <param name="timeStep">Time step to check. Can be null.</param>
        /// <returns>True if contains commands.</returns>
        private bool TimeStepContainsSamplerSteps(ITimeStep timeStep)
        {
            if (timeStep != null)
            {
                foreach (ISymbolStep step in timeStep.SymbolSteps)
                {
                    // This uses the same direct-parent rule as StageContainsSamplerSteps. A null
                    // step gives false.
                    if (step.Symbol.Parent == m_DeviceSymbol)
                        return true;
                }
            }
            return false;
        }

        /// <summary>Check whether a given time step contains commands for this device that is not "Home".</summary>
        /// <param name="timeStep">Time step to check. Can be null.</param>
        /// <returns>True if contains commands.</returns>
        private bool TimeStepContainsStepsExceptHome(ITimeStep timeStep)
        {
            // One Home is allowed. A second Home, or any other device command, makes the step
            // non-standard. Steps for other modules are ignored. A null step gives false.
            bool bHomeFound = false;
            ISymbol homeSymbol = ((ISymbol)m_DeviceSymbol).Child("Home");
            if (timeStep != null)
            {
                foreach (ISymbolStep step in timeStep.SymbolSteps)
                {
                    if (step.Symbol == homeSymbol)
                    {
                        if (bHomeFound) // If find more than one "Home" command then count that as 'Modified'
                            return true;
                        bHomeFound = true;
                    }
                    else if (step.Symbol.Parent == m_DeviceSymbol)
                        return true;
                }
            }
            return false;
        }

        /// <summary>Check that the given time step matches the expected wash before inject pattern.</summary>
        /// <param name="prepInjStep">Time step to check.</param>
        /// <returns>True if matches.</returns>
        private bool IsOriginalWashBeforeInject(ITimeStep prepInjStep)
        {
            ISymbol waitSymbol = ((ISymbol)m_EditMethod.SymbolTable).Child("Wait");
            ISymbol homeSymbol = ((ISymbol)m_DeviceSymbol).Child("Home");
            ISymbol washSymbol = ((ISymbol)m_DeviceSymbol).Child("Wash");
            ISymbol upSymbol = ((ISymbol)m_DeviceSymbol).Child("NeedleUp");
            ISymbol readySymbol = ((ISymbol)m_DeviceSymbol).Child("Ready");

            bool bMatch = true;
            CheckWashBeforeInjectStep checkStep = CheckWashBeforeInjectStep.BeforeWash;

            // The expected order is Home, Wait on Ready, Wash, NeedleUp, Wait on Ready. Home and
            // the first Wait may both be absent, so the sequence can also start at Wash.
            foreach (ISymbolStep symbolStep in prepInjStep.SymbolSteps)
            {
                // Only device commands move the state forward or break the match. Other non-Wait
                // steps in between are ignored.
                if (symbolStep.Symbol.Parent == m_DeviceSymbol)
                {
                    switch (checkStep)
                    {
                        case CheckWashBeforeInjectStep.BeforeWash:
                            if (symbolStep.Symbol == homeSymbol)
                                checkStep = CheckWashBeforeInjectStep.HomeFound;
                            else if (symbolStep.Symbol == washSymbol)
                                checkStep = CheckWashBeforeInjectStep.WashFound;
                            else
                                bMatch = false;
                            break;
                        case CheckWashBeforeInjectStep.Wait1Found:
                            if (symbolStep.Symbol == washSymbol)
                                checkStep = CheckWashBeforeInjectStep.WashFound;
                            else
                                bMatch = false;
                            break;
                        case CheckWashBeforeInjectStep.WashFound:
                            if (symbolStep.Symbol == upSymbol)
                                checkStep = CheckWashBeforeInjectStep.NeedleUpFound;
                            else
                                bMatch = false;
                            break;
                        // Any device command after NeedleUp fails the match.
                        case CheckWashBeforeInjectStep.NeedleUpFound:
                        case CheckWashBeforeInjectStep.Complete:
                            bMatch = false;
                            break;
                    }
                }
                else if (symbolStep.Symbol == waitSymbol)
                {
                    // The Wait command is expected to have its condition as the first parameter.
                    ICommandStep waitCommand = symbolStep as ICommandStep;
                    switch (checkStep)
                    {
                        case CheckWashBeforeInjectStep.HomeFound:
                            // A Wait only counts if its condition contains the Ready path. Any
                            // other Wait, or a Wait in any other state, is skipped and does not
                            // break the match.
                            if (!String.IsNullOrEmpty(waitCommand.Parameters[0].BindingValue) &&
                                waitCommand.Parameters[0].BindingValue.Contains(readySymbol.Path))
                                checkStep = CheckWashBeforeInjectStep.Wait1Found;
                            break;
                        case CheckWashBeforeInjectStep.NeedleUpFound:
                            if (!String.IsNullOrEmpty(waitCommand.Parameters[0].BindingValue) &&
                                waitCommand.Parameters[0].BindingValue.Contains(readySymbol.Path))
                                checkStep = CheckWashBeforeInjectStep.Complete;
                            break;
                    }
                }
            }

            // Stopping before NeedleUp, including on an empty step, fails the match. The second Wait
            // may be absent: WriteWashCycle writes Home, Wait, Wash, NeedleUp without it.
            if (checkStep != CheckWashBeforeInjectStep.Complete && checkStep != CheckWashBeforeInjectStep.NeedleUpFound)
                bMatch = false;
            return bMatch;
        }

        /// <summary>Check that the given time step matches the expected wash after inject pattern.</summary>
        /// <param name="washTimeStep">Time step to check.</param>
        /// <returns>True if matches.</returns>
        private bool IsOriginalWashAfterInject(ITimeStep washTimeStep)
        {
            ISymbol homeSymbol = ((ISymbol)m_DeviceSymbol).Child("Home");
            ISymbol washSymbol = ((ISymbol)m_DeviceSymbol).Child("Wash");
            ISymbol upSymbol = ((ISymbol)m_DeviceSymbol).Child("NeedleUp");

            bool bMatch = true;
            CheckWashAfterInjectStep checkStep = CheckWashAfterInjectStep.BeforeWash;

            // Steps that are not device commands are ignored. An empty time step stays in
            // BeforeWash and fails.
            foreach (ISymbolStep symbolStep in washTimeStep.SymbolSteps)
            {
                if (symbolStep.Symbol.Parent == m_DeviceSymbol)
                {
                    switch (checkStep)
                    {
                        case CheckWashAfterInjectStep.BeforeWash:
                            if (symbolStep.Symbol == washSymbol)
                                checkStep = CheckWashAfterInjectStep.WashFound;
                            else
                                bMatch = false;
                            break;
                        case CheckWashAfterInjectStep.WashFound:
                            if (symbolStep.Symbol == upSymbol)
                                checkStep = CheckWashAfterInjectStep.NeedleUpFound;
                            else
                                bMatch = false;
                            break;
                        case CheckWashAfterInjectStep.NeedleUpFound:
                            if (symbolStep.Symbol == homeSymbol)
                                checkStep = CheckWashAfterInjectStep.Complete;
                            else
                                bMatch = false;
                            break;
                        case CheckWashAfterInjectStep.Complete:
                            bMatch = false;
                            break;
                    }
                }
            }

            // Missing "Home" step at end is allowed because since CDM 6.8 pre-wash will add this command to a pre-wash only step
            if (checkStep != CheckWashAfterInjectStep.Complete && checkStep != CheckWashAfterInjectStep.NeedleUpFound)
                bMatch = false;
            return bMatch;
        }
        #endregion

        #region writing

        /// <summary>Alter the method so that no wash cycle is included.</summary>
        internal void DeleteWashCycle()
        {
            ITimeStep prepInjectStep;
            IStage injectionCycleStage;

            // Remove any Sybelor commands from the prep injection stage.
            prepInjectStep = m_EditMethod.Stages.GetFirstTimeStepOfStage(SeparationMethodStage.Preinjection, false);
            // false is passed, so deleting never creates a pre-injection step. Home is removed
            // here along with the other device commands.
            if (prepInjectStep != null)
                RemoveAllSamplerSteps(prepInjectStep);

            // Remove any wash commands
            injectionCycleStage = m_EditMethod.Stages.GetStage(SeparationMethodStage.InjectionCycle);
            if (injectionCycleStage != null)
            {
                // The time steps are kept, even if they end up empty; only their device commands
                // are removed.
                foreach (ITimeStep timeStep in injectionCycleStage.TimeSteps)
                    RemoveAllSamplerSteps(timeStep);
            }
        }

        /// <summary>Remove all commands for this device in the given time step.</summary>
        /// <param name="timeStep">Time step.</param>
        /// <remarks>
        /// Also removes the "Wait" that precedes any removed commmands - but 
        /// only if the "Wait" is followed by a Sybelor command and it's target is the "Ready" symbol.
        /// </remarks>
        private void RemoveAllSamplerSteps(ITimeStep timeStep)
        {
            ISymbol waitSymbol = ((ISymbol)m_EditMethod.SymbolTable).Child("Wait");
            ISymbol readySymbol = ((ISymbol)m_DeviceSymbol).Child("Ready");

            // Steps are collected first and removed after the loop. Removing them inside the loop
            // would change the collection being enumerated.
            List<ISymbolStep> stepsToRemove = new List<ISymbolStep>();
            ICommandStep waitStep = null;
            foreach (ISymbolStep symbolStep in timeStep.SymbolSteps)
            {
                if (symbolStep.Symbol.Parent == m_DeviceSymbol)
                {
                    // Only the most recent Ready Wait before a device command is removed. A Ready
                    // Wait with no device command after it stays in place.
                    if (waitStep != null)
                    {
                        stepsToRemove.Add(waitStep);
                        waitStep = null;
                    }
                    stepsToRemove.Add(symbolStep);
                }
                else if (symbolStep.Symbol == waitSymbol)
                {
                    ICommandStep waitCmd = symbolStep as ICommandStep;
                    // The condition must equal the Ready path exactly. This is the form
                    // WriteWashCycle writes, so its Wait is removed together with the Wash.
                    if (!String.IsNullOrEmpty(waitCmd.Parameters[0].BindingValue) &&
                        waitCmd.Parameters[0].BindingValue == readySymbol.Path)
                        waitStep = waitCmd;
                }
            }
            foreach (ISymbolStep symbolStep in stepsToRemove)
                symbolStep.Remove();
        }

        /// <summary>Ensure the method has the standard 'home' command to the device - create one if it's missing.</summary>
        /// <returns>The 'home' command.</returns>
        internal ISymbolStep WriteHomeCommand()
        {
            ISymbol homeSymbol = ((ISymbol)m_DeviceSymbol).Child("Home");

            // true creates the pre-injection time step if it is missing, so the result is used
            // without a null check.
            ITimeStep prepInjStep = m_EditMethod.Stages.GetFirstTimeStepOfStage(SeparationMethodStage.Preinjection, true);
            // An existing Home in the step is reused where it is, not moved.
            ISymbolStep homeStep = prepInjStep.SymbolSteps.FirstOrDefault(s => s.Symbol == homeSymbol);
            if (homeStep == null)
            {
                homeStep = m_EditMethod.CreateStep(homeSymbol, m_Component);
                // A new Home goes first, where both the Parse pattern checks expect it.
                prepInjStep.SymbolSteps.Insert(0, homeStep);
            }
            return homeStep;
        }

        /// <summary>Create the wash cycle wiht the given parameters.</summary>
        /// <param name="bAfterInject">Wash before (false) or after (true) inject.</param>
        /// <param name="time">Run time between wash sequence and start/end of method.</param>
        internal void WriteWashCycle(bool bAfterInject, double time)
        {
            // Nothing is removed first, so any existing wash steps remain next to the new ones.
            ISymbol homeSymbol = ((ISymbol)m_DeviceSymbol).Child("Home");
            ISymbol washSymbol = ((ISymbol)m_DeviceSymbol).Child("Wash");
            ISymbol upSymbol = ((ISymbol)m_DeviceSymbol).Child("NeedleUp");

            if (bAfterInject)
            {
                // The after-inject layout also needs a single Home before inject. Parse accepts
                // exactly one Home in the pre-injection step.
                WriteHomeCommand();

                IStage injectionCycleStage = m_EditMethod.Stages.GetStage(SeparationMethodStage.InjectionCycle);
                if (injectionCycleStage == null)
                {
                    // This call is made only to create the stage; the returned time step is
                    // discarded and the stage is fetched again.
                    m_EditMethod.Stages.GetFirstTimeStepOfStage(SeparationMethodStage.InjectionCycle, true);
                    injectionCycleStage = m_EditMethod.Stages.GetStage(SeparationMethodStage.InjectionCycle);
                }

                // time is in minutes and becomes the time step's position. For example, 2.5 places
                // the wash at 2.5 minutes, which Parse reads back as ParsedWashTime.
                ITimeStep washTimeStep = injectionCycleStage.TimeSteps.GetOrCreateTimeStep(MethodTime.FromMinutes(time));
                ISymbolStep washStep = m_EditMethod.CreateStep(washSymbol, m_Component);
                // The order Wash, NeedleUp, Home is the sequence IsOriginalWashAfterInject checks
                // for.
                washTimeStep.SymbolSteps.Add(washStep);
                ISymbolStep upStep = m_EditMethod.CreateStep(upSymbol, m_Component);
                washTimeStep.SymbolSteps.Add(upStep);
                ISymbolStep homeStep = m_EditMethod.CreateStep(homeSymbol, m_Component);
                washTimeStep.SymbolSteps.Add(homeStep);
            }
            else
            {
                // The time parameter is not used on the before-inject branch.
                ITimeStep prepInjectStep = m_EditMethod.Stages.GetFirstTimeStepOfStage(SeparationMethodStage.Preinjection, true);
                ISymbolStep homeStep = this.WriteHomeCommand();
                // The new steps go directly after Home, wherever Home sits in the step, giving
                // Home, Wait, Wash, NeedleUp.
                int iWriteIndex = prepInjectStep.SymbolSteps.IndexOf(homeStep) + 1;

                ISymbol waitSymbol = ((ISymbol)m_EditMethod.SymbolTable).Child("Wait");
                ICommandStep waitStep = m_EditMethod.CreateStep(waitSymbol, m_Component) as ICommandStep;
                String expression = m_Component.Symbol.Child("Ready").Path;
                // The first parameter of Wait holds the condition. Here it is set to the device's
                // Ready path.
                waitStep.Parameters[0].ValueExpression.Parse(expression, ExpressionParseOptions.Expression);
                prepInjectStep.SymbolSteps.Insert(iWriteIndex++, waitStep);

                ISymbolStep washStep = m_EditMethod.CreateStep(washSymbol, m_Component);
                prepInjectStep.SymbolSteps.Insert(iWriteIndex++, washStep);
                ISymbolStep upStep = m_EditMethod.CreateStep(upSymbol, m_Component);
                prepInjectStep.SymbolSteps.Insert(iWriteIndex, upStep);
            }
        }
        #endregion
    }
}
