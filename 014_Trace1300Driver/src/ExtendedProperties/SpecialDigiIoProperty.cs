/*
 * Exposes one field of the digital I/O status parameter as an integer symbol property, with the
 * field chosen by the DigiIoFields value given at construction. Only a changed value updates the
 * property, logs and notifies. Method steps are ignored, so this property writes nothing back into
 * a method parameter.
 */
namespace Trace1300.Driver.ExtendedProperties
{
    using System;

    using Mivotor.Chromeleon.Symbols;

    using GcUtils.Defines;

    using Trace1300.Driver.MethodParameters;
    using Trace1300.Driver.Utils;

    internal class SpecialDigiIoProperty : BasePropertyEx<IIntProperty, Main_DigIOStatus>
    {
        private readonly DigiIoFields m_DigiIoFields;

        internal SpecialDigiIoProperty(IIntProperty property, Main_DigIOStatus parameter, DigiIoFields requestedField)
            : base(property, parameter)
        {
            m_DigiIoFields = requestedField;
        }

        // This member is protected to allow access from derived classes.
        protected override void DoUpdateSpecificParameter(IParam param, UpdateSource source)
        {
            var val = param as Main_DigIOStatus;
            if (val == null)
            {
                return;
            }

            int? par = null;
            // Door state maps to the integer of DoorOpen or DoorClosed, H2Sense to 1 or 0, and
            // AcVoltageDesign passes through unchanged. Any other field leaves par null, which
            // skips the update.
            switch (m_DigiIoFields)
            {
                case DigiIoFields.DoorStatus:
                    par = val.OvenDoorOpen ? Convert.ToInt32(DoorStatus.DoorOpen) : Convert.ToInt32(DoorStatus.DoorClosed);
                    break;
                case DigiIoFields.AcVoltageDesign:
                    par = val.DesignACVoltage;
                    break;
                case DigiIoFields.H2Sense:
                    par = val.H2Sense ? 1 : 0;
                    break;
            }

            if (par == null)
            {
                return;
            }

            // Unchanged values neither update, log nor notify.
            if (CmProperty.Value == par)
            {
                return;
            }

            CmProperty.Update(par.Value);

            if (CmProperty.Writeable && source == UpdateSource.GetDynamicProperties)
            {
                LogValue();
            }

            NotifyPropertyChanged(CmProperty.Name);
        }

        // This member is protected to allow access from derived classes.
        protected override void DoUpdateMethodParameterValue(IPropertyAssignmentStep step, IParam param)
        {
        }

        // This member is protected to allow access from derived classes.
        protected override string ValueAsString
        {
            // An audit entry for this property therefore shows nothing after the name.
            get { return string.Empty; }
        }
    }
}
