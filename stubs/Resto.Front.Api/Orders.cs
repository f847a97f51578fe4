// Stand-in of the POS host's plug-in API (host program): the order types that the plug-in reads.
using System;
using System.Collections.Generic;

namespace Resto.Front.Api.Data.Orders
{
    /// <summary>
    /// The host's enum has more values than these two.
    /// </summary>
    public enum OrderItemStatus
    {
        Added,
        CookingCompleted
    }

    public interface IOrder
    {
        Guid Id { get; }
        int Number { get; }
        Guid LastChangedTerminalId { get; }
        IReadOnlyList<IOrderItem> Items { get; }
    }

    public interface IDeliveryOrder : IOrder
    {
        IClient Client { get; }
    }

    public interface IClient
    {
        string Name { get; }
    }

    public interface IProduct
    {
        string Name { get; }
    }

    public interface IOrderItem
    {
        Guid Id { get; }
        OrderItemStatus Status { get; }
        TimeSpan? CookingTime { get; }
    }

    public interface IOrderProductItem : IOrderItem
    {
        IProduct Product { get; }
    }

    public interface IOrderCompoundItem : IOrderItem
    {
        IOrderCompoundItemComponent PrimaryComponent { get; }
    }

    public interface IOrderCompoundItemComponent
    {
        IProduct Product { get; }
    }
}
