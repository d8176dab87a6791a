/*
 * Public entry point that runs a whole firmware update with the given context.
 */
using Ralvenor.Fennedor.Drivers.DLT645.Model;

namespace Ralvenor.Fennedor.Drivers.DLT645.Interfaces
{
    public interface IDLT645ClientService
    {
        void RunFirmwareUpdate(DLT645ClientContext driverContext, string updateFileFullPath);
    }
}
