/*
 * Connects SMLPushWorker to the application. The worker reads its channel and XML option here and
 * reports each push result through PushReceivedMessage.
 */
using System;
using Ralvenor.Fennedor.Drivers.CommonPhyIO.Interfaces;

namespace Ralvenor.Fennedor.Drivers.SML.Client
{
    public class SMLPushContext
    {
        public event EventHandler<SMLPushMessageEventArgs> PushMessageReceivedEvent;

        public void PushReceivedMessage(object sender, SMLPushMessageEventArgs e)
        {
            // Without subscribers the notification is dropped.
            if (PushMessageReceivedEvent != null) PushMessageReceivedEvent(sender, e);
        }
        public IPhysicalIO PhysicalIO { get; set; }

        public bool CreateXML { get; set; }
    }
}
