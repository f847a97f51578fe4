using System.Net;
using Plugin.App;
using PlatformDevice;
using Xunit;

namespace Plugin.Tests
{
    public class PluginTests
    {
        [Fact]
        public void MenuButtonIsAddedAtStartAndRemovedOnDispose()
        {
            var host = new TestHost();
            var plugin = new IssueAreaPlugin();
            Assert.Contains("Конфигурация плагина зон выдачи", host.Operations.PluginsMenu.Keys);

            plugin.Dispose();
            Assert.Empty(host.Operations.PluginsMenu);
        }

        [Fact]
        public void CookedOrdersReachFreeDisplays()
        {
            // The manual addresses are saved to the config before the plugin is created.
            var host = new TestHost("127.0.0.21", "127.0.0.22");
            using var first = new Display(IPAddress.Parse("127.0.0.21"));
            using var second = new Display(IPAddress.Parse("127.0.0.22"));
            using var plugin = new IssueAreaPlugin();

            host.Notifications.RaiseOrderUpdated(host.Order(101));
            host.Notifications.RaiseOrderUpdated(host.Order(102, clientName: "Guest7"));

            // Each order goes to a different display: 101 to the first, and 102 with its client
            // name as text to the second.
            Assert.Equal(("101", DisplayState.OrderShown), (first.OrderNumber, first.State));
            Assert.Equal(("102", "Guest7"), (second.OrderNumber, second.Text));
        }

        [Fact]
        public void TakenOrderIsClearedAndTheNextQueuedOrderPlaced()
        {
            var host = new TestHost("127.0.0.23");
            using var display = new Display(IPAddress.Parse("127.0.0.23"));
            using var plugin = new IssueAreaPlugin();
            host.Notifications.RaiseOrderUpdated(host.Order(201));
            // The only display is busy with 201, so 202 has to wait.
            host.Notifications.RaiseOrderUpdated(host.Order(202));
            Assert.Equal("201", display.OrderNumber);

            display.TakeOrder();

            // Placing the next order is not immediate, so the test polls for up to 15 seconds.
            TestHost.WaitUntil(() => display.OrderNumber == "202");
        }
    }
}
