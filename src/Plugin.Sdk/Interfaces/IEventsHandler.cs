using System;

namespace Plugin.Sdk.Interfaces
{
    /// <summary>
    /// Subscribes to the host's events; disposing it ends the subscriptions.
    /// </summary>
    public interface IEventsHandler : IDisposable
    {
    }
}
