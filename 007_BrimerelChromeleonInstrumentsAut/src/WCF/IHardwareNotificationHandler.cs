/*
 * WCF duplex contract. A client opens a session and calls SuscribeNewDriverInstanceEvent, after
 * which the service can push OnDriverInstanceConfigured notifications through the callback
 * channel.
 */
using System.ServiceModel;

using log4net;

using Brimerel.Chromeleon.Instruments.AutoConfiguration.Reconfiguration;


namespace Brimerel.Chromeleon.Instruments.AutoConfiguration.WCF
{
    [ServiceContract( CallbackContract = typeof( IWcfHardwareMonitoringEvents ), SessionMode = SessionMode.Required )]
    public interface IWcfHardwareMonitoring
    {
        [OperationContract]
        void SuscribeNewDriverInstanceEvent();
    }

    public interface IWcfHardwareMonitoringEvents
    {
        /// <summary>
        /// One-way, so the service does not wait for the client to handle the notification.
        /// </summary>
        [OperationContract( IsOneWay = true )]
        void OnDriverInstanceConfigured( string title, string message, System.Windows.Forms.ToolTipIcon icon, NotifyIconClickAction action );
    }

    /// <summary>
    /// A data contract, so the click action is serialized by member name.
    /// </summary>
    [System.Runtime.Serialization.DataContract]
    public enum NotifyIconClickAction
    {
        [System.Runtime.Serialization.EnumMember]
        Close,
        [System.Runtime.Serialization.EnumMember]
        LaunchConfiguration
    }
}
