/*
 * Static helpers for editing a method's timetable and for testing enum flags. RemoveStep detaches
 * a symbol step and passes its time step to RemoveTimeStep. When that time step was the stage's
 * only one and is now empty, it also drops the whole stage, using GetSeparationStageForStage to
 * map the stage name to a SeparationMethodStage. CreateStepAndSetValue builds a property step and
 * validates a binding value into it.
 */
using System;
using System.Linq;
using Mivotor.Chromeleon.DDK.V2.Symbols;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.GcComponents
{
	internal static class GcHelper
	{
		internal static bool IsDiscreteValueDefined(INumericProperty prop, int value)
		{
			// Returns false when the property is null or its value type is not numeric.
			if (prop != null)
			{
				ITypeNumeric numType = prop.ValueType as ITypeNumeric;
				if (numType != null)
				{
					return numType.DiscreteValues.Any(discreteValue => (int)discreteValue.Value == value);
				}
			}

			return false;
		}

		internal static void RemoveStep(ISymbolStep step, IEditMethod method)
		{
			// Nothing happens unless the step sits in a time step with a stage and a device view
			// session is open.
			if ((step != null) && (step.TimeStep != null) && (step.TimeStep.SymbolSteps != null) && (step.TimeStep.Stage != null) && ((method != null) && method.IsDeviceViewSessionOpen))
			{
				// Kept in a local so the owning time step can still be used after the step itself
				// is removed.
				ITimeStep timeStep = step.TimeStep;
				if (!step.Removed)
				{
					step.Remove();
				}

				// The stage is a removal candidate only if this was its last step in its only time
				// step. Gradient and both overlap-inject stages are kept even then.
				if (timeStep.SymbolSteps.Count < 1 && timeStep.Stage.TimeSteps.Count == 1 && timeStep.Stage.Name != SeparationMethodStage.OverlapInjectGradient.ToString()
					&& timeStep.Stage.Name != SeparationMethodStage.Gradient.ToString() && timeStep.Stage.Name != SeparationMethodStage.OverlapInjectHold.ToString())
				{		
					RemoveTimeStep(timeStep);

					SeparationMethodStage sepStage;
					// Unrecognised stage names fail the lookup, so such a stage is left in place.
					if (GetSeparationStageForStage(timeStep.Stage, out sepStage))
						method.Stages.RemoveStage(sepStage);
				}
				else
				{
					RemoveTimeStep(timeStep);
				}
			}
		}

		internal static void RemoveTimeStep(ITimeStep timeStep)
		{
			if (timeStep == null)
				return;

			// A stage's first time step is never removed, nor one that still holds steps or was
			// already removed.
			bool hasInitialSection = timeStep.Stage.TimeSteps.IndexOf(timeStep) == 0;
			if (timeStep.SymbolSteps.Count == 0 && !hasInitialSection && !timeStep.Removed)
				timeStep.Remove();
		}

		internal static ISymbolStep CreateStepAndSetValue(INumericProperty property, string bindingValue, IEditorComponent editorComponent)
		{
			if (editorComponent == null || editorComponent.EditMethod == null
				|| editorComponent.EditMethod.IsDeviceViewSessionOpen == false || property == null)
				return null;

			ISymbolStep step = editorComponent.EditMethod.CreateStep(property, editorComponent);
			if (step == null)
				return null;

			IPropertyStep propStep = step as IPropertyStep;
			if (propStep != null)
			{
				ISymbolValue val = propStep.SymbolValue;
				if (val == null)
					return null;

				// An empty binding value is validated only when the value accepts null. Otherwise
				// the step comes back with its value untouched.
				if (string.IsNullOrEmpty(bindingValue) == false || val.AllowNullValue)
				{
					ParseResult parseRes = val.ValidateValue(bindingValue);
					// On failure the error is recorded on the value, but the step is still
					// returned.
					if (parseRes.Success)
						val.BindingValue = bindingValue;
					else
						val.ConstraintError.SetError(parseRes.ErrorMessage);
				}
			}

			return step;
		}

		internal static bool IsFlagInEnumSet<T>(this T value, T flags) where T : struct
		{
			if (!typeof(T).IsEnum) throw new ArgumentException("Value type is not an enum");

			long flagsLong = Convert.ToInt64(flags);
			// True only if every bit of flags is set in value. For example, value 0b0110 with
			// flags 0b0100 gives true; flags 0 always gives true.
			return (Convert.ToInt64(value) & flagsLong) == flagsLong;
		}

		internal static bool IsOnlyFlagInEnumSet<T>(this T value, T flag) where T : struct
		{
			if (!typeof(T).IsEnum) throw new ArgumentException("Value type is not an enum");

			long flagLong = Convert.ToInt64(flag);
			// True when value has no bits outside flag. For example, value 0b0100 with flag 0b0110
			// gives true, and value 0 always does.
			return (Convert.ToInt64(value) | flagLong) == flagLong;
		}

		private static bool GetSeparationStageForStage(IStage stage, out SeparationMethodStage sepStage)
		{
			if (stage == null)
			{
				// Null or unknown names yield Initial with false, so callers must check the result
				// before using sepStage.
				sepStage = SeparationMethodStage.Initial;
				return false;
			}

			if (stage.Name == SeparationMethodStage.Initial.ToString())
			{
				sepStage = SeparationMethodStage.Initial;
				return true;
			}
			if (stage.Name == SeparationMethodStage.Gradient.ToString())
			{
				sepStage = SeparationMethodStage.Gradient;
				return true;
			}
			if (stage.Name == SeparationMethodStage.Hold.ToString())
			{
				sepStage = SeparationMethodStage.Hold;
				return true;
			}
			if (stage.Name == SeparationMethodStage.OverlapInjectGradient.ToString())
			{
				sepStage = SeparationMethodStage.OverlapInjectGradient;
				return true;
			}
			if (stage.Name == SeparationMethodStage.OverlapInjectHold.ToString())
			{
				sepStage = SeparationMethodStage.OverlapInjectHold;
				return true;
			}

			sepStage = SeparationMethodStage.Initial;
			return false;
		}
	}
}
