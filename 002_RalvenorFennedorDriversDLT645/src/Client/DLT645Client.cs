/*
 * Exposes the firmware update as an exported IDLT645ClientService. It wraps the context's physical
 * IO in a DLT645Transport and stores it on the context before a FirmwareUpdater runs, because the
 * updater reads driverContext.Transport.
 */
using System.ComponentModel.Composition;
using Ralvenor.Fennedor.Drivers.DLT645.Interfaces;
using Ralvenor.Fennedor.Drivers.DLT645.Model;
using Ralvenor.Fennedor.Drivers.DLT645.Worker;

namespace Ralvenor.Fennedor.Drivers.DLT645.Client
{
    [Export(typeof(IDLT645ClientService))]
    public class DLT645Client : IDLT645ClientService
    {
        [ImportingConstructor]
        public DLT645Client()
        {
        }
 
        public void RunFirmwareUpdate(DLT645ClientContext driverContext, string updateFileFullPath)
        {
            driverContext.Transport = new DLT645Transport(driverContext.PhysicalIO);
            var updater = new FirmwareUpdater(driverContext.Tracer);
            updater.RunFirmwareUpdate(driverContext, updateFileFullPath);
        }
     }
}
