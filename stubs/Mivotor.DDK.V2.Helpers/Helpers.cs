// Stand-in for the vendor's DDK V2 editor helper library (namespace Mivotor.DDK.V2.Helpers), which is
// not in the repository: finding the steps of a symbol in a time step by the symbol's path, the stages
// the pages write to, and writing / removing command steps (a command, then a Wait on a property) in
// the first time step of a stage. Only the members the plug-ins call; written from the callers.
using System;
using System.Linq;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;

namespace Mivotor.DDK.V2.Helpers
{
    public static class DDKHelper
    {
        /// <summary>The first step in the time step whose symbol has this path (case-insensitive), or null.</summary>
        public static ISymbolStep FindStepInStage(this string symbolPath, ITimeStep timeStep)
        {
            int index = GetStepInStageIndex(symbolPath, timeStep);
            return index < 0 ? null : timeStep.SymbolSteps[index];
        }

        /// <summary>The index of that step in the time step, or -1 (also for a null time step).</summary>
        public static int GetStepInStageIndex(this string symbolPath, ITimeStep timeStep)
        {
            if (timeStep == null || symbolPath == null)
                return -1;
            for (int i = 0; i < timeStep.SymbolSteps.Count; i++)
                if (string.Equals(timeStep.SymbolSteps[i].Symbol.Path, symbolPath, StringComparison.OrdinalIgnoreCase))
                    return i;
            return -1;
        }

        /// <summary>The first time step of the instrument setup stage (created when missing).</summary>
        public static ITimeStep InstrumentSetupStage(IEditMethod editMethod) =>
            editMethod.Stages.GetFirstTimeStepOfStage(SeparationMethodStage.InstrumentSetup, true);

        /// <summary>The first time step of the stage that prepares the run (created when missing).</summary>
        public static ITimeStep PrepareRunStage(IEditMethod editMethod) =>
            editMethod.Stages.GetFirstTimeStepOfStage(SeparationMethodStage.Prepare, true);
    }

    public static class CommandsHelper
    {
        /// <summary>The path of the page symbol's child `symbolName` (page symbol path + "." + name).</summary>
        public static string GetSymbolPath(IPage page, string symbolName) => page.Component.Symbol.Path + "." + symbolName;

        /// <summary>
        /// Writes the page symbol's command `commandName` into the first time step of `stage` (created when
        /// missing), at `index` (-1 or past the end: at the end). A step of that command already there is kept
        /// as it is. Returns the step.
        /// </summary>
        public static ISymbolStep WriteCommand(IEditMethod editMethod, IPage page, SeparationMethodStage stage, string commandName, int index)
        {
            ITimeStep timeStep = editMethod.Stages.GetFirstTimeStepOfStage(stage, true);
            string path = GetSymbolPath(page, commandName);
            ISymbolStep step = path.FindStepInStage(timeStep);
            if (step != null)
                return step;
            ICommand command = page.Component.Symbol.Child(commandName) as ICommand
                ?? throw new InvalidOperationException("'" + path + "' is not a command.");
            step = page.Component.CreateStep(command);
            if (index < 0 || index > timeStep.SymbolSteps.Count)
                timeStep.SymbolSteps.Add(step);
            else
                timeStep.SymbolSteps.Insert(index, step);
            return step;
        }

        /// <summary>
        /// Writes the page symbol's Wait command on property `propertyName` right after the step of command
        /// `commandName` in the first time step of `stage` (at the end when that command has no step there).
        /// A Wait on the same property already there is kept.
        /// </summary>
        public static ISymbolStep WriteWaitPropertyCommand(IEditMethod editMethod, IPage page, SeparationMethodStage stage, string commandName, string propertyName)
        {
            ITimeStep timeStep = editMethod.Stages.GetFirstTimeStepOfStage(stage, true);
            string propertyPath = GetSymbolPath(page, propertyName);
            if (page.Component.Symbol.Child(propertyName) == null)
                throw new InvalidOperationException("'" + propertyPath + "' is not a symbol.");
            ICommand wait = page.Component.Symbol.Child(WaitCommand) as ICommand
                ?? throw new InvalidOperationException("'" + GetSymbolPath(page, WaitCommand) + "' is not a command.");
            ICommandStep existing = timeStep.SymbolSteps.OfType<ICommandStep>().FirstOrDefault(s => s.Symbol.Path == wait.Path && WaitsOn(s, propertyPath));
            if (existing != null)
                return existing;
            var step = (ICommandStep)page.Component.CreateStep(wait);
            if (step.Parameters.Count == 0)
                throw new InvalidOperationException("'" + wait.Path + "' has no parameter for the property to wait on.");
            step.Parameters[0].BindingValue = propertyPath;
            int after = GetSymbolPath(page, commandName).GetStepInStageIndex(timeStep);
            if (after < 0)
                timeStep.SymbolSteps.Add(step);
            else
                timeStep.SymbolSteps.Insert(after + 1, step);
            return step;
        }

        /// <summary>
        /// Removes the step of the page symbol's command `commandName` from the first time step of `stage`;
        /// with `allSteps` every step of that command there. Returns how many were removed.
        /// </summary>
        public static int RemoveCommand(IEditMethod editMethod, IPage page, SeparationMethodStage stage, string commandName, bool allSteps)
        {
            ITimeStep timeStep = editMethod.Stages.GetFirstTimeStepOfStage(stage, false);
            string path = GetSymbolPath(page, commandName);
            int removed = 0;
            ISymbolStep step;
            while ((step = path.FindStepInStage(timeStep)) != null)
            {
                step.Remove();
                removed++;
                if (!allSteps)
                    break;
            }
            return removed;
        }

        const string WaitCommand = "Wait";

        static bool WaitsOn(ICommandStep step, string propertyPath) =>
            step.Parameters.Count > 0 && string.Equals(step.Parameters[0].BindingValue, propertyPath, StringComparison.OrdinalIgnoreCase);
    }
}
