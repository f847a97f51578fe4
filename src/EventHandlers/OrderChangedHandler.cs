/*
 * Watches order change notifications and keeps only updates made on this host terminal. For each
 * such update it scans the order's items for the first cooked product or compound dish not yet
 * seen. For that dish it sets a reserve with the order number and, for delivery orders, the
 * client's name. It then stores the item's id in the shared cache for 24 hours so the same dish
 * cannot trigger a second reserve.
 */
using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Client.IssueArea;
using LazyCache;
using Plugin.App.Extensions;
using Plugin.App.Interfaces;
using Plugin.Sdk.Attributes;
using Plugin.Sdk.Interfaces;
using Resto.Front.Api;
using Resto.Front.Api.Data.Common;
using Resto.Front.Api.Data.Orders;
using Serilog;

namespace Plugin.App.EventHandlers
{
    [Precreation]
    public sealed class OrderChangedHandler : IEventsHandler
    {
        private readonly IDisposable _subscription;
        private readonly INotificationService _notificationService;
        private readonly IReserveManagementService _reserveManagementService;
        private readonly ILogger _logger;
        private readonly IAppCache _appCache;

        public OrderChangedHandler(
            INotificationService notificationService, 
            IReserveManagementService reserveManagementService,
            IOperationService operationService,
            ILogger logger,
            IAppCache appCache)
        {
            _notificationService = notificationService;
            _reserveManagementService = reserveManagementService;
            _logger = logger;
            _appCache = appCache;

            // Created and removed events are dropped. Updates whose last change came from another
            // terminal are also ignored here.
            _subscription = new CompositeDisposable()
            {
                _notificationService.OrderChanged
                .Where(args => args.EventType == EntityEventType.Updated)
                .Where(args => args.Entity.LastChangedTerminalId == operationService.GetHostTerminal().Id)
                .Subscribe(args => OnOrderChanged(args))
            };
        }

        /// <summary>
        /// Items that are not newly cooked dishes are skipped; the first newly cooked product or
        /// compound item reserves and returns, so later dishes are not reached on this event.
        /// </summary>
        private void OnOrderChanged(EntityChangedEventArgs<IOrder> args)
        {
            try
            {
                foreach (var item in args.Entity.Items)
                {
                    if (item is IOrderProductItem product)
                    {
                        if (product.Status != OrderItemStatus.CookingCompleted) continue;
                        // An item with no cooking time, or a zero or negative one, is treated as
                        // not a cooked dish and skipped.
                        if (!product.CookingTime.HasValue || product.CookingTime.Value <= TimeSpan.Zero) continue;
                        // Skips any item already handled within the last 24 hours, so later edits
                        // to an order with a cooked dish do not reserve it again.
                        if (_appCache.TryGetValue<OrderItemStatus>(GetKey(product.Id), out var _)) continue;
                        var text = string.Empty;
                        // Text stays empty for orders that are not deliveries. A delivery with no
                        // client yields null through Client?.Name.
                        if (args.Entity is IDeliveryOrder order) text = order.Client?.Name;
                        _reserveManagementService.SetReserve(args.Entity.Number, text);
                        // The cache entry is written only after SetReserve returns. If SetReserve
                        // throws, the item stays uncached and the next update for the order
                        // retries it.
                        _appCache.Add(GetKey(product.Id), OrderItemStatus.CookingCompleted, TimeSpan.FromHours(24));
                        _logger.Information("Блюдо {ProductName} заказа {OrderNumber}:{OrderId} получило статус приготовлено", product.Product.Name, args.Entity.Number, args.Entity.Id);
                        return;
                    }
                    else if (item is IOrderCompoundItem compound)
                    {
                        if (item.Status != OrderItemStatus.CookingCompleted) continue;
                        if (!compound.CookingTime.HasValue || compound.CookingTime.Value <= TimeSpan.Zero) continue;
                        if (_appCache.TryGetValue<OrderItemStatus>(GetKey(compound.Id), out var _)) continue;
                        var text = string.Empty;
                        if (args.Entity is IDeliveryOrder order) text = order.Client?.Name;
                        _reserveManagementService.SetReserve(args.Entity.Number, text);
                        _appCache.Add(GetKey(compound.Id), OrderItemStatus.CookingCompleted, TimeSpan.FromHours(24));
                        // A compound dish is logged under the product name of its primary
                        // component.
                        _logger.Information("Блюдо {ProductName} заказа {OrderNumber}:{OrderId} получило статус приготовлено", compound.PrimaryComponent.Product.Name, args.Entity.Number, args.Entity.Id);
                        return;
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception is logged and swallowed, so an error on one event does not escape
                // into the notification subscription.
                _logger.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// The prefix keeps these keys separate from other entries in the shared cache, for example
        /// "CookedItem-" followed by the item's Guid.
        /// </summary>
        private string GetKey(Guid itemId) => $"CookedItem-{itemId}";

        public void Dispose()
        {
            _subscription.Dispose();
            GC.SuppressFinalize(this);
        }
    }
}
