/*
 * Static helpers for instrument method editor pages, with no shared state. They read an integer
 * "Side" attribute, find a device's gradient struct by its "MaxRampNo" behavior attribute, and
 * search the method's stages for symbol steps. They also insert a new step at the front of a
 * stage, move an existing step to a new index, look up resource strings and format numbers with a
 * culture fallback. Most of them return null or false instead of throwing when an argument is
 * null.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Resources;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using Mivotor.Chromeleon.DDK.V2.Symbols;

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents
{
    internal class GcPageHelper
    {
        private const string GcSideAttribute = "Side";
        private const string GcMaxRampNoAttribute = "MaxRampNo";

        /// <summary>
        /// Returns the parsed Side attribute, or null when the symbol is null, the attribute is
        /// empty or missing, or the text is not an integer; for example "2" gives 2 and "left"
        /// gives null.
        /// </summary>
        internal static int? GetGcSideAttributeValue(ISymbol symbol)
        {
            if (symbol != null)
            {
                string gcSide = symbol.GetAttribute(GcSideAttribute);
                if (!string.IsNullOrEmpty(gcSide))
                {
                    if (int.TryParse(gcSide, out int side))
                        return side;
                }
            }
            return null;
        }

        /// <summary>
        /// Looks only at the first time step of the Device stage, passing false so the stage is not
        /// created just to check it. The result is true when at least one step there belongs to a
        /// symbol whose Parent is the given device.
        /// </summary>
        internal static bool CheckProgramForSymbolStepsOfThisDevice(ISymbol device, IEditMethod method)
        {
            if (device == null || method == null)
                return false;
            ITimeStep t = method.Stages.GetFirstTimeStepOfStage(SeparationMethodStage.Device, false);
            if (t == null)
                return false;
            IEnumerable<ISymbolStep> enumeration = t.SymbolSteps.Where(elem => { return elem.Symbol.Parent == device; });
            if (enumeration.Any())
                return true;
            return false;
        }

        /// <summary>
        /// Returns the first child struct, in ChildrenOfType order, that has a non-empty MaxRampNo
        /// behavior attribute, or null when there is none or the device is null.
        /// </summary>
        internal static IStruct GetGradientStruct(ISymbol device)
        {
            if (device != null)
            {
                // find the struct carrying the gradient ramp attribute
                var structs = device.ChildrenOfType(SymbolType.Struct);
                foreach (IStruct childStruct in structs)
                {
                    string attr = childStruct.GetAttribute(AttributeCategory.Behavior, GcMaxRampNoAttribute);
                    if (!string.IsNullOrEmpty(attr))
                    {
                        return childStruct;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Searches time steps in GetAllTimeSteps order and then each step collection in order, and
        /// writes the first step whose Symbol matches into toAttach; when nothing matches, toAttach
        /// keeps the value the caller passed.
        /// </summary>
        internal static bool FindSymbolStepInScript(ISymbol symbol, IEditMethod method, ref ISymbolStep toAttach)
        {
            if (method is null)
                return false;
            if (symbol is null)
                return false;
            bool bRv = false;

            foreach (ITimeStep time in method.Stages.GetAllTimeSteps())
            {
                foreach (ISymbolStep step in time.SymbolSteps)
                {
                    if (step.Symbol == symbol)
                    {
                        toAttach = step;
                        bRv = true;
                        break;
                    }
                }

                // The inner break leaves only the step loop, so this flag is needed to stop
                // scanning the remaining time steps.
                if (bRv == true)
                    break;
            }

            return bRv;
        }

        /// <summary>
        /// Returns null unless a device view session is open; passing true to GetStage creates the
        /// stage if it is missing.
        /// </summary>
        internal static ISymbolStep CreateStep(ISymbol symbol, IEditorComponent component, SeparationMethodStage stage)
        {
            if (symbol is null)
                return null;
            if (component is null || component.EditMethod is null)
                return null;
            if (!component.EditMethod.IsDeviceViewSessionOpen)
                return null;

            IStage symbolSteps = component.EditMethod.Stages.GetStage(stage, true);
            if (symbolSteps != null)
            {
                ISymbolStep newStep = component.EditMethod.CreateStep(symbol, component);
                // Index 0 of the stage's first time step puts the new step ahead of the existing
                // ones; this relies on the stage having at least one time step.
                symbolSteps.TimeSteps[0].SymbolSteps.Insert(0, newStep);
                return newStep;
            }
            return null;
        }

        /// <summary>
        /// Moves the first step found for the symbol to a new index within its own time step's
        /// collection, and returns false when no step exists.
        /// </summary>
        internal static bool MoveStepInStage(ISymbol symbol, int position, IEditMethod editMethod)
        {
            if (symbol is null)
                return false;
            if (editMethod is null)
                return false;

            ISymbolStep symbolStep = null;
            if (FindSymbolStepInScript(symbol, editMethod, ref symbolStep) == true)
            {
                // The collection is read before Remove so the step goes back into the same time
                // step. The index applies after removal: in [A,B,C], moving A to 2 gives [B,C] and
                // then [B,C,A].
                ISymbolStepCollection collection = symbolStep.TimeStep.SymbolSteps;
                symbolStep.Remove();
                collection.Insert(position, symbolStep);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Any exception, including one from a null manager, yields an empty string; a key that is
        /// missing from an otherwise working manager returns GetString's own result.
        /// </summary>
        internal static string GetResourceString(ResourceManager resMan, string key)
        {
            try
            {
                return resMan.GetString(key, CultureInfo.CurrentCulture);
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Null or empty format uses the general ToString; otherwise the format is applied, e.g.
        /// "F2" with 1.5 gives "1.50" in the invariant culture. If current-culture formatting
        /// throws, the same call is retried with the invariant culture.
        /// </summary>
        internal static string ConvertToString(string format, double value)
        {
            string convertedValue;
            if (string.IsNullOrEmpty(format))
            {
                try
                {
                    convertedValue = value.ToString(CultureInfo.CurrentCulture);
                }
                catch (Exception)
                {
                    convertedValue = value.ToString(CultureInfo.InvariantCulture);
                }
            }
            else
            {
                try
                {
                    convertedValue = value.ToString(format, CultureInfo.CurrentCulture);
                }
                catch (Exception)
                {
                    convertedValue = value.ToString(format, CultureInfo.InvariantCulture);
                }
            }

            return convertedValue;
        }
    }
}
