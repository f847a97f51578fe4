/*
 * Checks which order updates make OrderChangedHandler call SetReserve. Six orders are raised
 * through the host's notifications, and only three of them may reserve, in the order they were
 * raised.
 */
using System;
using System.Collections.Generic;
using Plugin.App.EventHandlers;
using Plugin.App.Interfaces;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.Host;
using Xunit;

namespace Plugin.Tests
{
    public class OrderChangedHandlerTests
    {
        private sealed class RecordingReserveService : IReserveManagementService
        {
            public List<(int, string)> Reserves { get; } = new();
            public void SetReserve(int orderNumber, string text) => Reserves.Add((orderNumber, text));
            /// <summary>
            /// Throwing here fails the test if order handling ever refreshes or clears reserves.
            /// </summary>
            public void RefreshReserves() => throw new NotSupportedException();
            public void ClearReserves() => throw new NotSupportedException();
        }

        [Fact]
        public void OnlyANewlyCookedDishOfThisTerminalReserves()
        {
            var host = new TestHost();
            var reserves = new RecordingReserveService();
            using var handler = new OrderChangedHandler(host.Notifications, reserves, host.Operations, TestHost.Logger, TestHost.NewCache());

            // Last changed on another terminal: no reserve.
            var otherTerminal = host.Order(1);
            otherTerminal.LastChangedTerminalId = Guid.NewGuid();
            host.Notifications.RaiseOrderUpdated(otherTerminal);
            // The dish is still Added and not cooked: no reserve.
            host.Notifications.RaiseOrderUpdated(host.Order(2, OrderItemStatus.Added));
            // A cooking time of zero minutes: no reserve.
            host.Notifications.RaiseOrderUpdated(host.Order(3, cookingMinutes: 0));
            var cooked = host.Order(4);
            host.Notifications.RaiseOrderUpdated(cooked);
            // Raising the same cooked order twice reserves it only once.
            host.Notifications.RaiseOrderUpdated(cooked);
            // The client name becomes the reserve text, while an order without a client reserves
            // with an empty text.
            host.Notifications.RaiseOrderUpdated(host.Order(5, clientName: "Guest7"));
            var drinkFirst = host.Order(6);
            // A completed item with no product or cooking time placed ahead of the dish still lets
            // order 6 reserve.
            drinkFirst.Items = new IOrderItem[] { new OrderProductItem { Status = OrderItemStatus.CookingCompleted }, drinkFirst.Items[0] };
            host.Notifications.RaiseOrderUpdated(drinkFirst);

            Assert.Equal(new[] { (4, ""), (5, "Guest7"), (6, "") }, reserves.Reserves);
        }
    }
}
