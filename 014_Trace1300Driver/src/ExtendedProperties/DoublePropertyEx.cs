/*
 * Binds a double symbol property to a device parameter that is a FixedParam or a FloatParam. A
 * device value is copied into the property only when it differs beyond a tolerance. The change is
 * then logged and announced through PropertyChanged. Method steps carrying a double are written
 * back into the method parameter and narrowed to float for a FloatParam.
 */
namespace Trace1300.Driver.ExtendedProperties
{
    using System;

    using Mivotor.Chromeleon.Symbols;

    using Trace1300.Driver.MethodParameters;
    using Trace1300.Driver.Utils;

    internal class DoublePropertyEx : BasePropertyEx<IDoubleProperty, IParam>
    {
        internal DoublePropertyEx(IDoubleProperty property, IParam parameter)
            : base(property, parameter)
        {
        }

        internal DoublePropertyEx(IDoubleProperty property, IParam directCtrlParameter, IParam methodParameter)
            : base(property, directCtrlParameter, methodParameter)
        {
        }

        // This member is protected to allow access from derived classes.
        protected override void DoUpdateSpecificParameter(IParam param, UpdateSource source)
        {
            var fixedVal = param as FixedParam;
            if (fixedVal != null)
            {
                // The tolerance comes from the parameter's Digits. With Digits 1 it is 10^-3, so a
                // change from 100.0 to 100.0005 is ignored while 100.0 to 100.002 updates. A null
                // property value always updates.
                if (CmProperty.Value == null ||
                    Math.Abs(CmProperty.Value.Value - fixedVal.Value) > Math.Pow(10, -(fixedVal.Digits + 2)))
                {
                    CmProperty.Update(fixedVal.Value);

                    // Audit logging happens only for writeable properties refreshed from
                    // GetDynamicProperties; other sources update without a log entry.
                    if (CmProperty.Writeable && source == UpdateSource.GetDynamicProperties)
                    {
                        LogValue();
                    }

                    NotifyPropertyChanged(CmProperty.Name);
                }
            }
            else
            {
                var floatVal = param as FloatParam;
                if (floatVal != null)
                {
                    // Float parameters use a fixed 0.0001 tolerance rather than one derived from
                    // digits.
                    if (CmProperty.Value == null || Math.Abs(CmProperty.Value.Value - floatVal.Value) > 0.0001)
                    {
                        CmProperty.Update(floatVal.Value);

                        if (CmProperty.Writeable && source == UpdateSource.GetDynamicProperties)
                        {
                            LogValue();
                        }

                        NotifyPropertyChanged(CmProperty.Name);
                    }
                }
            }
        }

        // This member is protected to allow access from derived classes.
        protected override void DoUpdateMethodParameterValue(IPropertyAssignmentStep step, IParam param)
        {
            if (step == null || param == null)
            {
                return;
            }

            var doubleValue = step.Value as IDoublePropertyValue;
            // Steps without a double value, or with an empty one, leave the method parameter as it
            // is.
            if (doubleValue == null || !doubleValue.Value.HasValue)
            {
                return;
            }

            var fixedVal = param as FixedParam;
            if (fixedVal != null)
            {
                fixedVal.Value = doubleValue.Value.Value;
            }

            var floatVal = param as FloatParam;
            if (floatVal != null)
            {
                // FloatParam holds a float, so the double from the step is converted and may lose
                // precision.
                floatVal.Value = Convert.ToSingle(doubleValue.Value.Value);
            }
        }

        // This member is protected to allow access from derived classes.
        protected override IParam DoCopy()
        {
            // Clones with the concrete type, so the copy remains a FixedParam or FloatParam. Any
            // other parameter type yields null, which leaves MethodParameter unset until a later
            // read.
            if (DirectControlParameter != null && DirectControlParameter is FixedParam)
            {
                return ParameterCopyHelper.Clone(DirectControlParameter as FixedParam);
            }

            if (DirectControlParameter != null && DirectControlParameter is FloatParam)
            {
                return ParameterCopyHelper.Clone(DirectControlParameter as FloatParam);
            }

            return null;
        }

        internal OnOffParam MethodControllerParameter { get; set; }

        // This member is protected to allow access from derived classes.
        protected override string ValueAsString
        {
            get
            {
                // Builds a format such as "{0:F2}" from the data type's Digits, so 12.5 with two
                // digits prints as "12.50". The unit follows after a space when one is set.
                string strValue = string.Format(string.Format("{{0:F{0}}}", CmProperty.DataType.Digits),
                                                CmProperty.Value);
                if (!string.IsNullOrEmpty(CmProperty.DataType.Unit))
                {
                    strValue += " " + CmProperty.DataType.Unit;
                }
                return strValue;
            }
        }
    }
}
