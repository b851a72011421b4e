/*
 * Passes network address change notifications to a reset event: lsprcvd_start subscribes
 * AddressChangedCallback and sets StopServiceGetEvent to the event that ends serve.
 */
using System;
using System.Net.Sockets;
using System.Net.NetworkInformation;
using System.ServiceProcess;
using System.Security.Cryptography.X509Certificates;
using System.Threading;

namespace lsprcvd_w
{
    class checkingnet
    {
        public ManualResetEvent StopServiceGetEvent;

        public checkingnet()
        {

        }

        public void AddressChangedCallback(Object t, EventArgs e)
        {
            // The event must be assigned before the callback is subscribed.
            StopServiceGetEvent.Set();
        }
    }
}
