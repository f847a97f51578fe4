// Stand-in of the POS host (host program): its side of the plug-in API, shared by the example host and the tests.
// There is no licence server here: nothing checks or grants a licence, the example and the tests start behind that check.
using System;
using System.Collections.Generic;
using System.Reactive.Disposables;
using System.Reactive.Subjects;
using Resto.Front.Api.Data.Common;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.UI;

namespace Resto.Front.Api.Host
{
    /// <summary>
    /// The plugins menu, this terminal and the administrator PIN, a setting of the host.
    /// </summary>
    public sealed class HostOperationService : IOperationService
    {
        private readonly Dictionary<string, Action<(IViewManager vm, IReceiptPrinter printer)>> _pluginsMenu = new();
        private readonly string _administratorPin;

        public HostOperationService(string administratorPin) => _administratorPin = administratorPin;

        public Terminal Terminal { get; } = new();
        public IReadOnlyDictionary<string, Action<(IViewManager vm, IReceiptPrinter printer)>> PluginsMenu => _pluginsMenu;

        public IDisposable AddButtonToPluginsMenu(string caption, Action<(IViewManager vm, IReceiptPrinter printer)> callback)
        {
            _pluginsMenu.Add(caption, callback);
            return Disposable.Create(() => _pluginsMenu.Remove(caption));
        }

        public ITerminal GetHostTerminal() => Terminal;

        public bool HasAdministratorRights(string pin) => pin == _administratorPin;
    }

    public sealed class HostNotificationService : INotificationService
    {
        private readonly Subject<EntityChangedEventArgs<IOrder>> _orderChanged = new();

        public IObservable<EntityChangedEventArgs<IOrder>> OrderChanged => _orderChanged;

        public void RaiseOrderUpdated(IOrder order) =>
            _orderChanged.OnNext(new EntityChangedEventArgs<IOrder>(order, EntityEventType.Updated));
    }

    public sealed class HostIntegrationService : IPluginIntegrationService
    {
        private readonly string _configsDirectoryPath;

        public HostIntegrationService(string configsDirectoryPath) => _configsDirectoryPath = configsDirectoryPath;

        public string GetConfigsDirectoryPath() => _configsDirectoryPath;
    }

    /// <summary>
    /// Asks the PIN through the given prompt (the console in the example host, a fixed answer in the tests).
    /// </summary>
    public sealed class HostViewManager : IViewManager
    {
        private readonly Func<string, string> _askPin;

        public HostViewManager(Func<string, string> askPin) => _askPin = askPin;

        public string ShowPinDialog(string title) => _askPin(title);
    }

    public sealed class Terminal : ITerminal
    {
        public Guid Id { get; } = Guid.NewGuid();
    }

    public class Order : IOrder
    {
        /// <summary>
        /// An order updated at the given terminal whose one dish has the given status and cooking time; a delivery
        /// order when a client is named.
        /// </summary>
        public static Order WithDish(Guid terminalId, int number, string clientName = null,
            OrderItemStatus status = OrderItemStatus.CookingCompleted, double cookingMinutes = 10)
        {
            var order = clientName == null ? new Order() : new DeliveryOrder { Client = new DeliveryClient { Name = clientName } };
            order.Number = number;
            order.LastChangedTerminalId = terminalId;
            order.Items = new[]
            {
                new OrderProductItem { Status = status, CookingTime = TimeSpan.FromMinutes(cookingMinutes), Product = new Product { Name = "Блюдо" } }
            };
            return order;
        }

        public Guid Id { get; set; } = Guid.NewGuid();
        public int Number { get; set; }
        public Guid LastChangedTerminalId { get; set; }
        public IReadOnlyList<IOrderItem> Items { get; set; }
    }

    public sealed class DeliveryOrder : Order, IDeliveryOrder
    {
        public IClient Client { get; set; }
    }

    public sealed class DeliveryClient : IClient
    {
        public string Name { get; set; }
    }

    public sealed class Product : IProduct
    {
        public string Name { get; set; }
    }

    public sealed class OrderProductItem : IOrderProductItem
    {
        public Guid Id { get; set; } = Guid.NewGuid();
        public OrderItemStatus Status { get; set; }
        public TimeSpan? CookingTime { get; set; }
        public IProduct Product { get; set; }
    }
}
