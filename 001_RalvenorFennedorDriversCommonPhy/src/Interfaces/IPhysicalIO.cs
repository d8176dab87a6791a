/*
 * Contract shared by the serial, USB and TCP channel classes. Callers pass the matching context
 * subclass to Setup, call OpenCommunication, then exchange bytes. In the serial and USB classes,
 * CloseCommunication leaves the channel open when IsCloseDeactivated is set, while Close always
 * closes it.
 */
using Ralvenor.Fennedor.Drivers.CommonPhyIO.Context;
using Ralvenor.Fennedor.Drivers.Trace.Interfaces;

namespace Ralvenor.Fennedor.Drivers.CommonPhyIO.Interfaces
{
    public interface IPhysicalIO
    {
        void Setup(SMLIOContextBase context);
        void OpenCommunication();
        void CloseCommunication();
        void Close();
        bool IsOpen { get; }
        void Send(byte[] bytes);
        byte[] SendReceiveExact(byte[] bytes, int bytesToRead, int timeout, bool discardLeadingNullBytes);
        byte[] ReceiveExisting();
        byte[] ReceiveExact(int bytesToRead, int timeout, bool discardLeadingNullBytes);
        void SetBreakeState(bool state);
        void SetParameter(string name, string value);
        int ReceiveTimeout { get; }
        IIOTracer Tracer { get; }
        void Flush();
    }

}
