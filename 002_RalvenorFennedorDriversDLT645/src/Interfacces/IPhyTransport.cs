/*
 * The send and receive pair that the updater uses to talk to the device.
 */
namespace Ralvenor.Fennedor.Drivers.DLT645.Interfacces
{
    internal interface IPhyTransport
    {
        int TransmitData(byte[] bytes);
        byte[] ReceiveDlt645(int? receiveTimeout);
    }
}
