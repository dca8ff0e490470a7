/*
 * Binds an integer symbol property to a device parameter, taking either the integer of an
 * enumeration parameter or the value of a NumericParam<int>. Changed values are pushed to the
 * property and announced through PropertyChanged. They are also logged when the property is
 * writeable and the source is GetDynamicProperties. Method steps carrying an integer are copied
 * into the method parameter. In the audit log, a value that has a named entry is shown by its
 * name.
 */
namespace Trace1300.Driver.ExtendedProperties
{
    using Mivotor.Chromeleon.Symbols;

    using Trace1300.Driver.MethodParameters;
    using Trace1300.Driver.Utils;

    internal class IntegerPropertyEx : BasePropertyEx<IIntProperty, NumericParam<int>>
    {
        internal IntegerPropertyEx(IIntProperty property, NumericParam<int> parameter)
            : base(property, parameter)
        {
        }

        internal IntegerPropertyEx(IIntProperty property, NumericParam<int> directCtrlParameter,
                                   NumericParam<int> methodParameter)
            : base(property, directCtrlParameter, methodParameter)
        {
        }

        // This member is protected to allow access from derived classes.
        protected override void DoUpdateSpecificParameter(IParam param, UpdateSource source)
        {
            // Enumeration parameters are tested first and reported through EnumAsInteger.
            var enumValue = param as BaseEnumerationParam;
            if (enumValue != null)
            {
                // Equal non-null values need no update, notification or log; a null property value
                // is always filled.
                if (CmProperty.Value == enumValue.EnumAsInteger && CmProperty.Value != null)
                {
                    return;
                }

                CmProperty.Update(enumValue.EnumAsInteger);

                if (CmProperty.Writeable && source == UpdateSource.GetDynamicProperties)
                {
                    LogValue();
                }

                NotifyPropertyChanged(CmProperty.Name);
            }
            else
            {
                // Plain integer parameters take the same path using their Value.
                var numValue = param as NumericParam<int>;
                if (numValue != null)
                {
                    if (CmProperty.Value == numValue.Value && CmProperty.Value != null)
                    {
                        return;
                    }

                    CmProperty.Update(numValue.Value);

                    if (CmProperty.Writeable && source == UpdateSource.GetDynamicProperties)
                    {
                        LogValue();
                    }

                    NotifyPropertyChanged(CmProperty.Name);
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

            var integerValue = step.Value as IIntPropertyValue;
            // A step without an integer value, or with an empty one, is ignored.
            if (integerValue == null || !integerValue.Value.HasValue)
            {
                return;
            }

            var numValue = param as NumericParam<int>;
            if (numValue != null)
            {
                numValue.Value = integerValue.Value.Value;
            }
        }

        // This member is protected to allow access from derived classes.
        protected override NumericParam<int> DoCopy()
        {
            // Returns null when the direct control parameter is not a NumericParam<int>, so
            // MethodParameter stays null and each later read tries again.
            var integerParam = DirectControlParameter as NumericParam<int>;
            if (DirectControlParameter != null && integerParam != null)
            {
                return ParameterCopyHelper.Clone(integerParam);
            }

            return null;
        }

        // This member is protected to allow access from derived classes.
        protected override string ValueAsString
        {
            get
            {
                string strValue = null;
                // When the data type defines named values, the name of the current value is looked
                // up. If the name is empty or the value is null, the number itself is printed
                // instead, followed by the unit if any.
                if (CmProperty.DataType.NamedValues != null)
                {
                    if (CmProperty.Value != null)
                    {
                        strValue = CmProperty.DataType.NamedValues.Find(CmProperty.Value.Value).Name;
                    }
                }

                if (string.IsNullOrEmpty(strValue))
                {
                    strValue = string.Format("{0}", CmProperty.Value);
                }

                if (!string.IsNullOrEmpty(CmProperty.DataType.Unit))
                {
                    strValue += " " + CmProperty.DataType.Unit;
                }
                return strValue;
            }
        }
    }
}
