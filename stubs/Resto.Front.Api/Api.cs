// Stand-in of the POS host's plug-in API (host program): only the types and members that the plug-in calls.
using System;
using Resto.Front.Api.Data.Common;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.UI;

namespace Resto.Front.Api
{
    /// <summary>
    /// A plug-in: the host creates it once its licence check has passed and disposes it on unload.
    /// </summary>
    public interface IFrontPlugin : IDisposable
    {
    }

    /// <summary>
    /// The licence module that the host checks before it creates the plug-in.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class PluginLicenseModuleIdAttribute : Attribute
    {
        public PluginLicenseModuleIdAttribute(int moduleId) => ModuleId = moduleId;

        public int ModuleId { get; }
    }

    /// <summary>
    /// The host's services, set by the host before it creates the plug-in.
    /// </summary>
    public static class PluginContext
    {
        public static IOperationService Operations { get; set; }
        public static INotificationService Notifications { get; set; }
        public static IPluginIntegrationService Integration { get; set; }
    }

    public interface IOperationService
    {
        /// <summary>
        /// Disposing the result removes the button from the plugins menu.
        /// </summary>
        IDisposable AddButtonToPluginsMenu(string caption, Action<(IViewManager vm, IReceiptPrinter printer)> callback);
        ITerminal GetHostTerminal();
        bool HasAdministratorRights(string pin);
    }

    public interface INotificationService
    {
        IObservable<EntityChangedEventArgs<IOrder>> OrderChanged { get; }
    }

    public interface IPluginIntegrationService
    {
        /// <summary>
        /// The folder where this plug-in keeps its configs.
        /// </summary>
        string GetConfigsDirectoryPath();
    }
}

namespace Resto.Front.Api.UI
{
    public interface IViewManager
    {
        /// <summary>
        /// Asks the user for a PIN; null when cancelled.
        /// </summary>
        string ShowPinDialog(string title);
    }

    public interface IReceiptPrinter
    {
    }
}

namespace Resto.Front.Api.Data.Common
{
    public enum EntityEventType
    {
        Updated
    }

    public sealed class EntityChangedEventArgs<T>
    {
        public EntityChangedEventArgs(T entity, EntityEventType eventType)
        {
            Entity = entity;
            EventType = eventType;
        }

        public T Entity { get; }
        public EntityEventType EventType { get; }
    }

    public interface ITerminal
    {
        Guid Id { get; }
    }
}
