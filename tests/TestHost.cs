using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using LazyCache;
using LazyCache.Providers;
using Microsoft.Extensions.Caching.Memory;
using Plugin.App.Models;
using Plugin.App.Services.Configs;
using Resto.Front.Api;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.Host;
using Serilog;
using Xunit;

// The plug-in keeps its order queue in static fields, and the host's context is static too.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Plugin.Tests
{
    /// <summary>
    /// Sets the host stand-in up as the example host does, with a configs folder of its own.
    /// </summary>
    internal sealed class TestHost
    {
        public const string AdministratorPin = "1234";
        public static readonly ILogger Logger = Serilog.Core.Logger.None;

        public TestHost(params string[] manualIps)
        {
            Integration = new HostIntegrationService(Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName);
            PluginContext.Operations = Operations;
            PluginContext.Notifications = Notifications;
            PluginContext.Integration = Integration;
            if (manualIps.Length > 0)
            {
                NewConfigurationService().Save(new IssueAreaConfig { ManualIps = manualIps.ToList(), AutoIps = new() });
            }
        }

        public HostOperationService Operations { get; } = new(AdministratorPin);
        public HostNotificationService Notifications { get; } = new();
        public HostIntegrationService Integration { get; }

        public static IAppCache NewCache() => new CachingService(new MemoryCacheProvider(new MemoryCache(new MemoryCacheOptions())));

        public IssueAreaConfigurationService NewConfigurationService() => new(Integration, NewCache(), Logger);

        /// <summary>
        /// An order of this terminal, as Order.WithDish makes it.
        /// </summary>
        public Order Order(int number, OrderItemStatus status = OrderItemStatus.CookingCompleted, double cookingMinutes = 10,
            string clientName = null) =>
            Resto.Front.Api.Host.Order.WithDish(Operations.Terminal.Id, number, clientName, status, cookingMinutes);

        public static void WaitUntil(Func<bool> condition)
        {
            var watch = Stopwatch.StartNew();
            while (!condition() && watch.Elapsed < TimeSpan.FromSeconds(15)) Thread.Sleep(100);
            Assert.True(condition());
        }
    }
}
