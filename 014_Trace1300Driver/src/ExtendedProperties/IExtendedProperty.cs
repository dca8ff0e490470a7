using Trace1300.Driver.MethodParameters;
using Trace1300.Driver.Utils;
using Mivotor.Chromeleon.Symbols;
using System.ComponentModel;

namespace Trace1300.Driver.ExtendedProperties
{
    /// <summary>
    /// This interface declares names used to access and fill the EP_GetExtendedProperty and EP_SetExtendedProperty
    /// instrument method properties.  The EP_GetExtendedProperty and EP_SetExtendedProperty instrument method step
    /// supports the storing of up to 32 client properties.  All the properties must support the following interface
    /// for storing and loading the data from the client properties.
    /// </summary>
    /// <typeparam name="T">The CmProperty type</typeparam>
    /// <typeparam name="K">The specialized type of Param class the property is being mapped to.</typeparam>
    internal interface IExtendedProperty<T, K> : INotifyPropertyChanged
        where T : IProperty
        where K : IParam
    {
        /// <summary>
        /// This property is the hardware Chromeleon/driver independent property specific object interface.
        /// Its a specialized type of IProperty class.
        /// </summary>
        T CmProperty { get; }

        /// <summary>
        /// This property links the current property to a specific set of parameters to boot the instrument which is
        /// specific to the GC instrument communication protocol and process the parameter.
        /// 
        /// In this case the property is the Inject extended client property and the IParam type contains the GC
        /// communication protocol parameters to send to the instrument, should this CmIoProperty be changed
        /// while operating the instrument at real time (Direct control mode).  Should it make the Is_GCModeCommand
        /// parameter method specific, this IParam class is used to save the method inject value.
        /// This interface must translate _InjectPort back and forth into the GC_InjectPort Ext_ExternalInjectPortA/B
        /// enumerations to be passed between ChromeleonKernel and these Param classes.
        /// </summary>
        K DirectControlParameter { get; }

        /// <summary>
        /// This property links the current property to a specific set of parameters to boot the instrument which is
        /// specific to the GC instrument communication protocol and process the parameter.
        /// 
        /// In this case the property is the Inject extended client property and the IParam type contains the GC
        /// communication protocol parameters to send to the instrument, should this CmIoProperty be changed
        /// while in Method mode (while operating the instrument in field).  Should its registered to be method specific,
        /// the value from this class is going to be read from the instrument and saved down to the method (Method_SetValue).
        /// This interface must translate _InjectPort back and forth into the GC_InjectPort Ext_ExternalInjectPortA/B
        /// enumerations to be passed between ChromeleonKernel and these Param classes.
        /// </summary>
        K MethodParameter { get; }

        /// <summary>
        /// This method updates the CmProperty during startup when connecting to the instrument via
        /// GC_CM_BootInstrument (Method->DirectCtrl/Shutdown->Startup).  This method is required to be implemented
        /// for the Extended Property concept to work.
        /// 
        /// In this case the property is the Inject extended client properties and the IParam type is a GC communication
        /// protocol parameter which describes the Inject parameter for either of the two modes; Method and DirectControl.
        /// The parameter is used to fetch the data from the instrument and update the associated CmProperty with the
        /// value.  This interface is required to translate _InjectPort back and forth into the
        /// GC_InjectPort Ext_ExternalInjectPortA/B enumerations so the value can properly be displayed by the properties;
        /// for example the FPD Slits enumeration in the Shutdown dialog.
        /// </summary>
        /// <param name="parameter">The Parameter associated with the property.</param>
        /// <param name="source">Tells from when this update is coming (create, load, startup, ...)</param>
        void UpdateCmPropertyValue(IParam parameter, UpdateSource source);

        /// <summary>
        /// This method saves the property value down to the instrument method step for the declared properties.
        /// The step paramater object is a generic Mivotor.Chromeleon.Symbols.IPropertyAssignmentStep interface
        /// holding the property paramater names to fill based on the property value.  Using this interface the
        /// class knows the device type and can write down the associated instrument method step parameters properly.
        /// The Param class in this case holds not only the empty parameter names of the instrument method step but the
        /// actual values to assign when its fetched and then applied to the instrument.
        /// This interface is required to translate _InjectPort back and forth into the GC_InjectPort Ext_ExternalInjectPortA/B
        /// enumerations so the value can be saved properly into the instrument method step.
        /// </summary>
        /// <param name="step">The instrument method step to save the Parameter via the property to.</param>
        void UpdateMethodParameterValue(IPropertyAssignmentStep step);
    }
}
