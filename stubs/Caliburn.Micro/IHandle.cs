// Stands in for Caliburn.Micro's IHandle<TMessage> (Caliburn.Micro is not served by any registry;
// only Caliburn.Micro.Core 5 is, whose async API is not what this code calls).
namespace Caliburn.Micro
{
    /// <summary>
    /// Implemented by subscribers of the event aggregator for each message type they handle.
    /// </summary>
    public interface IHandle<TMessage>
    {
        void Handle(TMessage message);
    }
}
