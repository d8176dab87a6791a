/*
 * Carries one push notification: either a decoded file, or IsRunning false with the error text
 * once reception has stopped.
 */
using System;
using Ralvenor.Fennedor.Drivers.SML.Data.Models;
using Ralvenor.Fennedor.Drivers.CommonPhyIO.Interfaces;

namespace Ralvenor.Fennedor.Drivers.SML.Client
{
    public class SMLPushMessageEventArgs : EventArgs
    {
        public SMLFile Received { get; set; }
        public bool IsRunning { get; set; }
        public string Message { get; set; }
    }
}
