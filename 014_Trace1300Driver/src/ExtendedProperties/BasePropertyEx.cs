/*
 * Base for the extended properties, each tying a symbol property (CmProperty) to a direct control
 * parameter and a method download parameter. Device parameters come in through
 * UpdateCmPropertyValue, which filters them before DoUpdateSpecificParameter applies them. Method
 * steps come in through UpdateMethodParameterValue and are written into MethodParameter by
 * DoUpdateMethodParameterValue. Derived classes raise PropertyChanged and call LogValue, which
 * audits ValueAsString.
 */
namespace Trace1300.Driver.ExtendedProperties
{
    using System;
    using System.ComponentModel;

    using Mivotor.Chromeleon.Symbols;

    using Trace1300.Driver.MethodParameters;
    using Trace1300.Driver.Utils;

    /// <summary>
    /// T is the symbol property type and K the device parameter type that feeds it.
    /// </summary>
    internal abstract class BasePropertyEx<T, K> : IExtendedProperty<T, K>, INotifyPropertyChanged
        where T : class, IProperty
        where K : class, IParam
    {
        /// <summary>
        /// Stays null until the three-argument constructor sets it or the first read of
        /// MethodParameter fills it through DoCopy.
        /// </summary>
        private K m_MethodDownloadParameter;

        // This member is protected to allow access from derived classes.
        protected abstract void DoUpdateSpecificParameter(IParam param, UpdateSource source);

        // This member is protected to allow access from derived classes.
        protected abstract void DoUpdateMethodParameterValue(IPropertyAssignmentStep step, IParam param);

        // This member is protected to allow access from derived classes.
        protected abstract string ValueAsString { get; }

        // This member is protected to allow access from derived classes.
        protected BasePropertyEx(T property, K parameter)
        {
            if (property == null)
            {
                throw new ArgumentNullException("property");
            }

            CmProperty = property;

            if (parameter == null)
            {
                throw new ArgumentNullException("parameter");
            }

            DirectControlParameter = parameter;;
            // Pushes the initial value into the symbol property. The parameter is the direct
            // control parameter itself, so the identity filter passes it, and only a missing value
            // stops the update.
            UpdateCmPropertyValue(parameter, UpdateSource.Constructor);
        }

        // This member is protected to allow access from derived classes.
        protected BasePropertyEx(T property, K directCtrlParameter, K methodParameter)
            : this(property, directCtrlParameter)
        {
            if (methodParameter == null)
            {
                throw new ArgumentNullException("methodParameter");
            }

            m_MethodDownloadParameter = methodParameter;
        }

        public T CmProperty { get; private set; }

        public void UpdateCmPropertyValue(IParam param, UpdateSource source)
        {
            // A parameter is accepted only when its GroupID, ParamID and Location all match the
            // direct control parameter or, for a writeable property, all match the method
            // parameter. Reading MethodParameter here can trigger the lazy DoCopy.
            if (param == null ||
                (DirectControlParameter.GroupID != param.GroupID ||
                 DirectControlParameter.ParamID != param.ParamID ||
                 DirectControlParameter.Location != param.Location) &&
                (CmProperty == null || !CmProperty.Writeable || MethodParameter == null ||
                 MethodParameter.GroupID != param.GroupID || MethodParameter.ParamID != param.ParamID ||
                 MethodParameter.Location != param.Location))
            {
                return;
            }

            // Parameters without a value leave the property unchanged.
            if (!param.HasValue)
            {
                return;
            }

            DoUpdateSpecificParameter(param, source);
        }

        public K DirectControlParameter { get; private set; }

        public K MethodParameter
        {
            get
            {
                // If DoCopy returns null, the field stays null and the next read calls DoCopy
                // again.
                if (m_MethodDownloadParameter == null)
                {
                    // Intitialize the parameter only on demand
                    m_MethodDownloadParameter = DoCopy();
                }

                return m_MethodDownloadParameter;
            }
        }

        public void UpdateMethodParameterValue(IPropertyAssignmentStep step)
        {
            if (step == null)
            {
                return;
            }

            // Step values always go into the method parameter, which is created first if needed.
            DoUpdateMethodParameterValue(step, MethodParameter);
        }


        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// DoCopy can also be overridden in non generic derivatives of <see cref="BasePropertyEx{T,K}"/>
        /// </summary>
        protected virtual K DoCopy()
        {
            // Clones the parameter as type K; subclasses override this to clone by concrete
            // parameter type.
            return ParameterCopyHelper.Clone(DirectControlParameter);
        }

        protected void LogValue()
        {
            // An owner that is a group is put in front of the name, so owner G and property P log
            // as "Log G.P: " followed by the value.
            var propertyName = (CmProperty.Owner.Type == SymbolType.Group)
                ? CmProperty.Owner.Name + "." + CmProperty.Name
                : CmProperty.Name;
            CmProperty.Device.AuditMessage(AuditLevel.Method, string.Format("Log {0}: {1}", propertyName, ValueAsString));
        }
    }
}
