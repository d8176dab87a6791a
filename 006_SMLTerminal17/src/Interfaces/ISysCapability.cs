/*
 * Exposes the available COM and USB serial ports with their baud rates, plus push baud rates. The
 * port lists have Refresh methods that return an updated array.
 */
using SMLTerminal17.Models;

namespace SMLTerminal17.Interfaces
{
    public interface ISysCapability
    {
        SerialItem[] ComCOMPorts { get; }
        SerialItem[] RefreshComCOMPorts();
        int[] ComCOMBaudrates { get; }

        SerialItem[] ComUSBPorts { get; }
        SerialItem[] RefreshComUSBPorts();
        int[] ComUSBBaudrates { get; }

        int[] PushBaudrates { get; }
    }
}
