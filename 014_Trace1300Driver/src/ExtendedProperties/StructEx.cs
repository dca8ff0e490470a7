/*
 * Groups a symbol struct with two double properties: a nominal one exposed as ExtendedSetProperty
 * and an actual one exposed as ExtendedGetProperty. Each device parameter goes to both, and each
 * property keeps only the parameters whose identity matches its own. Method steps go only to the
 * set property. The struct itself supplies the default set and get symbol properties.
 */
namespace Trace1300.Driver.ExtendedProperties
{
    using System;

    using Mivotor.Chromeleon.Symbols;

    using Trace1300.Driver.MethodParameters;
    using Trace1300.Driver.Utils;

    internal class StructEx
    {
        private readonly IStruct m_Struct;
        private readonly DoublePropertyEx m_NominalProperty;
        private readonly DoublePropertyEx m_ValueProperty;


        /// <summary>
        /// All three arguments are required; a null argument throws ArgumentNullException.
        /// </summary>
        internal StructEx(IStruct cmStruct, DoublePropertyEx nominalProperty, DoublePropertyEx valueProperty)
        {
            if (cmStruct == null)
            {
                throw new ArgumentNullException("cmStruct");
            }

            if (nominalProperty == null)
            {
                throw new ArgumentNullException("nominalProperty");
            }

            if (valueProperty == null)
            {
                throw new ArgumentNullException("valueProperty");
            }

            m_Struct = cmStruct;
            m_ValueProperty = valueProperty;
            m_NominalProperty = nominalProperty;
        }

        internal IProperty CmDefaultSetProperty
        {
            get
            {
                if (m_Struct == null)
                {
                    return null;
                }

                return m_Struct.DefaultSetProperty;
            }
        }

        internal IProperty CmDefaultGetProperty
        {
            get
            {
                if (m_Struct == null)
                {
                    return null;
                }

                return m_Struct.DefaultGetProperty;
            }
        }

        internal DoublePropertyEx ExtendedSetProperty
        {
            get { return m_NominalProperty; }
        }

        internal DoublePropertyEx ExtendedGetProperty
        {
            get { return m_ValueProperty; }
        }

        public void UpdateCmPropertyValue(IParam param, UpdateSource source)
        {
            if (param != null && ExtendedSetProperty != null)
            {
                // Offering the parameter to both properties works because each property's
                // UpdateCmPropertyValue drops parameters that are not its own.
                ExtendedSetProperty.UpdateCmPropertyValue(param, source);
            }

            if (param != null && ExtendedGetProperty != null)
            {
                ExtendedGetProperty.UpdateCmPropertyValue(param, source);
            }
        }

        public void UpdateMethodParameterValue(IPropertyAssignmentStep step)
        {
            if (step == null)
            {
                return;
            }

            // Only the nominal side takes method values; the get property never receives a step
            // here.
            if (ExtendedSetProperty != null)
            {
                ExtendedSetProperty.UpdateMethodParameterValue(step);
            }
        }
    }
}
