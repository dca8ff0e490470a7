/*
 * Wraps a DDK generic port so the driver can intercept its incoming port calls while forwarding
 * everything else to the wrapped port. The constructor subscribes to the wrapped port's
 * OnPortCall. Each call is then answered by the wrapper's PortCall event if it has handlers,
 * otherwise by the wrapper's own OnPortCall event, otherwise with null.
 */
using System.Collections.Generic;
using Mivotor.Chromeleon.DDK;

namespace Trace1300.Driver.Utils
{
    internal class GenericPortWrapper : IGenericPort_Provider, IPort_Provider, IPort
    {
        public delegate string PortCallEventHandler(object sender, string someXml);
        public event PortCallEventHandler PortCall;

        private readonly IGenericPort_Provider m_Port;

        /// <summary>
        /// port must not be null, since the constructor subscribes to it at once.
        /// </summary>
        public GenericPortWrapper(IGenericPort_Provider port)
        {
            m_Port = port;
            m_Port.OnPortCall += Port_OnPortCall;
        }

        /// <summary>
        /// With several handlers on either event, the string from the last handler invoked is
        /// returned, as with any multicast delegate.
        /// </summary>
        private string Port_OnPortCall(string someXml)
        {
            if (PortCall != null)
            {
                return PortCall(this, someXml);
            }
            return OnPortCall != null ? OnPortCall(someXml) : null;
        }

        public void FireAsyncError(int errorCode, string errorMessage)
        {
            m_Port.FireAsyncError(errorCode, errorMessage);
        }

        public void FireAsyncEvent(string someXml)
        {
            m_Port.FireAsyncEvent(someXml);
        }

        #region IGenericPort_Provider implementation

        public event IGenericPort_Provider_Handler_SS OnPortCall;
        /// <summary>
        /// Calls made through this interface go straight to the wrapped port and do not raise the
        /// wrapper's events.
        /// </summary>
        string IGenericPort_Provider.PortCall(string someXml)
        {
            return m_Port.PortCall(someXml);
        }

        #endregion

        #region IPort implementation

        /// <summary>
        /// These members cast the wrapped port to IPort_Provider or IPort on every access, so a
        /// port lacking those interfaces throws InvalidCastException here rather than in the
        /// constructor.
        /// </summary>
        public List<string> AllocatedBy
        {
            get
            {
                return ((IPort_Provider)m_Port).AllocatedBy;
            }
            set
            {
                ((IPort_Provider)m_Port).AllocatedBy = value;
            }
        }

        public string DriverName
        {
            get
            {
                return ((IPort)m_Port).DriverName;
            }
            set
            {
                ((IPort)m_Port).DriverName = value;
            }
        }

        public string FriendlyTypeName
        {
            get
            {
                return ((IPort)m_Port).FriendlyTypeName;
            }
        }

        public string PortName
        {
            get
            {
                return ((IPort)m_Port).PortName;
            }
        }

        #endregion
    }
}
