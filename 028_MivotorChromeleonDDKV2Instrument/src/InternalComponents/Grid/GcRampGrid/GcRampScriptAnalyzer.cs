/*
 * Works out which ramp description a script activates and what warning it should show. For each
 * description, the analyzer collects the ramp types implied by three kinds of script steps: mode,
 * nominal and controller. Callers Reset it, feed steps through the three Add methods, and then
 * call GetModeToActivate. That method writes ActiveRampType and Message onto the chosen
 * description and returns it. Mode steps take precedence; when there are none, nominal steps
 * decide, and controller steps are used only when neither of the others exists.
 */
#region Using directives

using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.GcComponents;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents.Properties;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

#endregion Using directives

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents.Grid.GcRampGrid
{
    internal class GcRampScriptAnalyzer
    {
        /// <summary>
        /// For each description, the ramp types still allowed after intersecting every mode step
        /// seen for it.
        /// </summary>
        private readonly Dictionary<GcRampDescription, RampTypes> m_RampTypesSelectedByModeStep;
        private readonly Dictionary<GcRampDescription, RampTypes> m_RampTypesSelectedByNominalSteps;
        private readonly Dictionary<GcRampDescription, RampTypes> m_RampTypesSelectedByControllerSteps;

        /// <summary>
        /// Active ramp types for which the nominal-step path skips the controller off or
        /// unknown-value warning.
        /// </summary>
        private readonly RampTypes m_IgnoreControllerOffRampTypes;

        internal GcRampScriptAnalyzer()
        {
            m_RampTypesSelectedByModeStep = new Dictionary<GcRampDescription, RampTypes>();
            m_RampTypesSelectedByNominalSteps = new Dictionary<GcRampDescription, RampTypes>();
            m_RampTypesSelectedByControllerSteps = new Dictionary<GcRampDescription, RampTypes>();

            m_IgnoreControllerOffRampTypes = RampTypes.Undefined | RampTypes.Disabled;
        }

        /// <summary>
        /// Must be called between analyses; otherwise entries from an earlier script would keep
        /// being intersected with the new steps.
        /// </summary>
        internal void Reset()
        {
            m_RampTypesSelectedByModeStep.Clear();
            m_RampTypesSelectedByNominalSteps.Clear();
            m_RampTypesSelectedByControllerSteps.Clear();
        }

        /// <summary>
        /// A null description is ignored. The first call stores the flags, and later calls for the
        /// same description keep only the flags common to both (bitwise AND); for example,
        /// Constant|Ramped followed by Ramped|Disabled leaves Ramped.
        /// </summary>
        internal void AddRampTypesDefinedByModeSteps(GcRampDescription rampDescription, RampTypes rampTypes)
        {
            if (rampDescription == null)
            {
                return;
            }

            if (m_RampTypesSelectedByModeStep.ContainsKey(rampDescription))
            {
                m_RampTypesSelectedByModeStep[rampDescription] = m_RampTypesSelectedByModeStep[rampDescription] & rampTypes;
            }
            else
            {
                m_RampTypesSelectedByModeStep.Add(rampDescription, rampTypes);
            }
        }

        /// <summary>
        /// Same accumulation rule as for mode steps, kept in the nominal-step dictionary.
        /// </summary>
        internal void AddRampTypesDefinedByNominalSteps(GcRampDescription rampDescription, RampTypes rampTypes)
        {
            if (rampDescription == null)
            {
                return;
            }

            if (m_RampTypesSelectedByNominalSteps.ContainsKey(rampDescription))
            {
                m_RampTypesSelectedByNominalSteps[rampDescription] = m_RampTypesSelectedByNominalSteps[rampDescription] & rampTypes;
            }
            else
            {
                m_RampTypesSelectedByNominalSteps.Add(rampDescription, rampTypes);
            }
        }

        /// <summary>
        /// Same accumulation rule as for mode steps, kept in the controller-step dictionary.
        /// </summary>
        internal void AddRampTypesDefinedByControllerSteps(GcRampDescription rampDescription, RampTypes rampTypes)
        {
            if (rampDescription == null)
            {
                return;
            }

            if (m_RampTypesSelectedByControllerSteps.ContainsKey(rampDescription))
            {
                m_RampTypesSelectedByControllerSteps[rampDescription] = m_RampTypesSelectedByControllerSteps[rampDescription] & rampTypes;
            }
            else
            {
                m_RampTypesSelectedByControllerSteps.Add(rampDescription, rampTypes);
            }
        }

        /// <summary>
        /// Returns null when no step of any kind was recorded. When mode steps exist, only the
        /// first entry in the mode dictionary's enumeration is examined, even if several
        /// descriptions had mode steps.
        /// </summary>
        internal GcRampDescription GetModeToActivate()
        {
            if (m_RampTypesSelectedByModeStep.Count == 0)
            {
                // no mode selectable...
                if (m_RampTypesSelectedByNominalSteps.Count > 0)
                {
                    // ...but the nominal property defines the mode
                    return GetModeDefinedByNominalSteps();
                }
                else if (m_RampTypesSelectedByControllerSteps.Count > 0)
                {
                    // ...or the controller property defines the mode
                    return GetModeDefinedByController();
                }
            }
            else
            {
                // Mode property is defined in the script.
                KeyValuePair<GcRampDescription, RampTypes> firstItem = m_RampTypesSelectedByModeStep.FirstOrDefault();
                if (firstItem.Key != null)
                {
                    // Reduces the intersected mode flags to a single type by the priority order in
                    // GetActiveRampType.
                    firstItem.Key.ActiveRampType = GetActiveRampType(firstItem.Value);
                    if ((firstItem.Key.ActiveRampType.IsFlagInEnumSet(RampTypes.Undefined)))
                    {
                        // ...but the mode value is undefined --> call back script with mode property name to set a mode value
                        firstItem.Key.Message = string.Format(CultureInfo.CurrentCulture, GcResources.Warning_ModePropertyUndefined, firstItem.Key.ModeControlProperty != null ? firstItem.Key.ModeControlProperty.Name : GcResources.Text_UnknownPropertyName);
                    }
                    else if ((firstItem.Key.ActiveRampType.IsFlagInEnumSet(RampTypes.Disabled)))
                    {
                        // ...but the mode is disabled
                        // --> check whether another mode was selected, e.g. through the nominal step
                        if (m_RampTypesSelectedByNominalSteps.Count > 0 || m_RampTypesSelectedByControllerSteps.Count(keyValuePair => !keyValuePair.Value.IsOnlyFlagInEnumSet(RampTypes.Disabled)) > 0)
                        {
                            firstItem.Key.Message = GcResources.Warning_MutipleModesAreActive;
                        }
                    }
                    else if (m_RampTypesSelectedByNominalSteps.Count == 0)
                    {
                        // ...but no nominal property is defined by the script.
                        // Hint! When m_RampTypesSelectedByNominalSteps is empty, a m_RampTypesSelectedByControllerSteps might also be empty.
                        firstItem.Key.Message = DisplayWarningForControllerSetToOffOrUndefinedValue(firstItem.Key);
                    }
                    else
                    {
                        // ...and also the nominal property is defined
                        List<KeyValuePair<GcRampDescription, RampTypes>> keyValuePairs =
                            (from elem in m_RampTypesSelectedByNominalSteps
                             where elem.Key == firstItem.Key && firstItem.Value.IsFlagInEnumSet(elem.Value)
                             select elem).ToList();
                        // The nominal steps do not fit the mode, so the type derived from the mode
                        // stays in effect and only the controller warning is evaluated.
                        if (keyValuePairs.Count == 0)
                        {
                            firstItem.Key.ActiveRampType = GetActiveRampType(firstItem.Value);
                            firstItem.Key.Message = DisplayWarningForControllerSetToOffOrUndefinedValue(firstItem.Key);
                        }
                        else if (keyValuePairs.Count > 1)
                        {
                            firstItem.Key.Message = GcResources.Warning_MutipleModesAreActive;
                        }
                        else
                        {
                            // The nominal flags are assigned exactly as stored, without reduction
                            // through GetActiveRampType, so the active type can carry more than
                            // one flag here.
                            firstItem.Key.ActiveRampType = keyValuePairs[0].Value;
                            firstItem.Key.Message = DisplayWarningForControllerSetToOffOrUndefinedValue(firstItem.Key);
                        }
                    }

                    return firstItem.Key;
                }
            }

            return null;
        }

        /// <summary>
        /// Picks the first description whose controller step is on, otherwise the first whose step
        /// is off. Only when neither exists does it fall back to the first entry, marking it
        /// Undefined with the unknown-value warning. The on and off cases set no message.
        /// </summary>
        private GcRampDescription GetModeDefinedByController()
        {
            // search for ramp types where the controller property step is set to on
            KeyValuePair<GcRampDescription, RampTypes> keyValuePair = m_RampTypesSelectedByControllerSteps.FirstOrDefault(elem => elem.Key.IsControllerPropertyStepSetToOn());
            if (keyValuePair.Key != null)
            {
                keyValuePair.Key.ActiveRampType = GetActiveRampType(keyValuePair.Value);
                return keyValuePair.Key;
            }

            // search for ramp types where the controller property step is set to  off
            keyValuePair = m_RampTypesSelectedByControllerSteps.FirstOrDefault(elem => elem.Key.IsControllerPropertyStepSetToOff());
            if (keyValuePair.Key != null)
            {
                keyValuePair.Key.ActiveRampType = GetActiveRampType(keyValuePair.Value);
                return keyValuePair.Key;
            }

            // search for ramp type for undefined controller property step value
            keyValuePair = m_RampTypesSelectedByControllerSteps.FirstOrDefault(elem => elem.Key != null);
            if (keyValuePair.Key != null)
            {
                keyValuePair.Key.ActiveRampType = RampTypes.Undefined;

                // ...and the controller property value is undefined --> call back script with controller property name to set value
                keyValuePair.Key.Message = GcResources.Warning_ControllerPropertyValueUnknown;
                return keyValuePair.Key;
            }

            return null;
        }

        /// <summary>
        /// Chooses one type by fixed priority: Constant, TemperatureFollowOven,
        /// KeepPropertyConstantWhileTrackingOven, Ramped, Disabled, then Undefined. For example,
        /// Ramped|Disabled gives Ramped. UseCurrentSettings is not in the chain, so this method
        /// never returns it.
        /// </summary>
        private RampTypes GetActiveRampType(RampTypes supportRampTypes)
        {
            if (supportRampTypes.IsFlagInEnumSet(RampTypes.Constant))
            {
                return RampTypes.Constant;
            }
            else if (supportRampTypes.IsFlagInEnumSet(RampTypes.TemperatureFollowOven))
            {
                return RampTypes.TemperatureFollowOven;
            }
            else if (supportRampTypes.IsFlagInEnumSet(RampTypes.KeepPropertyConstantWhileTrackingOven))
            {
                return RampTypes.KeepPropertyConstantWhileTrackingOven;
            }
            else if (supportRampTypes.IsFlagInEnumSet(RampTypes.Ramped))
            {
                return RampTypes.Ramped;
            }
            else if (supportRampTypes.IsFlagInEnumSet(RampTypes.Disabled))
            {
                return RampTypes.Disabled;
            }
            else
            {
                return RampTypes.Undefined;
            }
        }

        /// <summary>
        /// Takes the first nominal entry and derives its active type. It sets the controller
        /// warning unless the type is Undefined or Disabled. If the description has a mode property
        /// but the script gave no mode step, it then replaces that message with a mode warning.
        /// </summary>
        private GcRampDescription GetModeDefinedByNominalSteps()
        {
            // Mode property is not defined in the script, but the nominal property
            if (m_RampTypesSelectedByNominalSteps.Count > 0)
            {
                KeyValuePair<GcRampDescription, RampTypes> firstItem = m_RampTypesSelectedByNominalSteps.FirstOrDefault();
                if (firstItem.Key != null)
                {
                    firstItem.Key.ActiveRampType = GetActiveRampType(firstItem.Value);

                    // The controller warning is not considered when the active type is Undefined
                    // or Disabled.
                    if (!m_IgnoreControllerOffRampTypes.IsFlagInEnumSet(firstItem.Key.ActiveRampType))
                    {
                        // ...and also the controller property (zone) step is defined --> show message
                        firstItem.Key.Message = DisplayWarningForControllerSetToOffOrUndefinedValue(firstItem.Key);
                    }

                    if (firstItem.Key.ModeControlPropertyStep == null && firstItem.Key.ModeControlProperty != null)
                    {
                        // no setting for the mode property in the script...
                        if (m_RampTypesSelectedByNominalSteps.All(elem => elem.Key != null && elem.Key == firstItem.Key))
                        {
                            // ...but all nominal steps are for the found ramp description
                            firstItem.Key.Message = string.Format(CultureInfo.CurrentCulture, GcResources.Warning_ModePropertyNotDefined, firstItem.Key.ModeControlProperty != null ? firstItem.Key.ModeControlProperty.Name : GcResources.Text_UnknownPropertyName);
                        }
                        else
                        {
                            // ...and!!! there are nominal steps for other ramp descriptions
                            firstItem.Key.Message = GcResources.Warning_MutipleModesAreActive;
                        }
                    }

                    return firstItem.Key;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns an empty string when there is nothing to report: a null description, an active
        /// type that includes UseCurrentSettings, a missing controller property or step, or a step
        /// set to on. A step set to off yields a message naming the step's stage, the controller
        /// property and its on value. Any other step value yields the unknown-value warning.
        /// </summary>
        private string DisplayWarningForControllerSetToOffOrUndefinedValue(GcRampDescription rampDescriptions)
        {
            if (rampDescriptions != null && !rampDescriptions.ActiveRampType.IsFlagInEnumSet(RampTypes.UseCurrentSettings))
            {
                if (rampDescriptions.ControllerProperty != null && rampDescriptions.ControllerPropertyStep != null)
                {
                    if (rampDescriptions.IsControllerPropertyStepSetToOff())
                    {
                        return string.Format(CultureInfo.CurrentCulture, GcResources.Warning_ControllerPropertyIsOff, rampDescriptions.ControllerPropertyStep.TimeStep.Stage.Name, rampDescriptions.ControllerProperty.Name, rampDescriptions.ControllerPropertyOnValue);
                    }
                    else if (!rampDescriptions.IsControllerPropertyStepSetToOn())
                    {
                        return GcResources.Warning_ControllerPropertyValueUnknown;
                    }
                }
            }

            return string.Empty;
        }
    }
}
