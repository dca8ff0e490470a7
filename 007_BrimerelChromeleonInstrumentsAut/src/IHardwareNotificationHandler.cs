/*
 * Disposable contract for a component that takes new-hardware notifications through an event
 * handler signature and is given the ReconfigurationManager to act with.
 */
using System;
using System.Windows.Forms;

using log4net;

using Brimerel.Chromeleon.Instruments.AutoConfiguration.Reconfiguration;

namespace Brimerel.Chromeleon.Instruments.AutoConfiguration
{
    internal interface IHardwareNotificationHandler : IDisposable
    {
        void NewHardwareNotification(object sender, NewHardwareEventArgs eventArgs);

        void AssignReconfigurationManager(ReconfigurationManager reconfigurationManager);
    }
}
