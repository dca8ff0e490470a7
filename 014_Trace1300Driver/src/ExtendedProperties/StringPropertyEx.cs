/*
 * Binds a string symbol property to a TextParam or a ByteArrayParam, using the ToString text of
 * the byte array. A new value is written only when it differs from the current one under an
 * invariant-culture comparison. Method steps carrying a string are copied into a TextParam method
 * parameter.
 */
namespace Trace1300.Driver.ExtendedProperties
{
    using System;

    using Mivotor.Chromeleon.Symbols;

    using Trace1300.Driver.MethodParameters;
    using Trace1300.Driver.Utils;

    internal class StringPropertyEx : BasePropertyEx<IStringProperty, IParam>
    {
        internal StringPropertyEx(IStringProperty property, IParam parameter)
            : base(property, parameter)
        {
        }

        internal StringPropertyEx(IStringProperty property, IParam directCtrlParameter, IParam methodParameter)
            : base(property, directCtrlParameter, methodParameter)
        {
        }

        // This member is protected to allow access from derived classes.
        protected override void DoUpdateSpecificParameter(IParam param, UpdateSource source)
        {
            // Stays empty when there is nothing new. Because empty means "no change", an empty
            // string from the device never replaces the current value.
            var strParam = String.Empty;

            var textValue = param as TextParam;
            if (textValue != null && String.Compare(CmProperty.Value, textValue.Value, StringComparison.InvariantCulture) != 0)
            {
                strParam = textValue.Value;
            }
            else
            {
                var byteArrayParam = param as ByteArrayParam;
                if (byteArrayParam != null)
                {
                    strParam = byteArrayParam.ToString();
                    // Byte array text equal to the current value is cleared, so the update below
                    // is skipped.
                    if (String.Compare(CmProperty.Value, strParam, StringComparison.InvariantCulture) == 0)
                    {
                        strParam = String.Empty;
                    }
                }
            }

            if (!string.IsNullOrEmpty(strParam))
            {
                CmProperty.Update(strParam);

                if (CmProperty.Writeable && source == UpdateSource.GetDynamicProperties)
                {
                    LogValue();
                }

                NotifyPropertyChanged(CmProperty.Name);
            }
        }

        // This member is protected to allow access from derived classes.
        protected override void DoUpdateMethodParameterValue(IPropertyAssignmentStep step, IParam param)
        {
            if (step == null || param == null)
            {
                return;
            }

            var stringValue = step.Value as IStringPropertyValue;
            if (stringValue != null)
            {
                // Only TextParam method parameters receive the value; other types are left
                // untouched.
                var tPar = param as TextParam;
                if (tPar != null)
                {
                    tPar.Value = stringValue.Value;
                }
            }
        }

        // This member is protected to allow access from derived classes.
        protected override string ValueAsString
        {
            // Wraps the value in double quotes for the audit log, so empty text still shows as "".
            get { return string.Format("\"{0}\"", CmProperty.Value); }
        }
    }
}
