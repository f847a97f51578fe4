/*
 * Tests display discovery and the communication service against Display objects created for
 * loopback addresses. Detection must return exactly the two Displays started. Querying or updating
 * an address with no Display must give null info and a false result.
 */
using System.Linq;
using System.Net;
using Client.IssueArea;
using PlatformDevice;
using Plugin.App.Services;
using Xunit;

namespace Plugin.Tests
{
    public class DisplayTests
    {
        [Fact]
        public void DetectionFindsExactlyTheDisplays()
        {
            // The scan covers the /24 networks of this machine's addresses: only inside the test command's
            // loopback-only network namespace is that 127.0.0.0/24 alone.
            Assert.All(Dns.GetHostEntry(Dns.GetHostName()).AddressList, address => Assert.True(IPAddress.IsLoopback(address)));
            using var first = new Display(IPAddress.Parse("127.0.0.31"));
            using var second = new Display(IPAddress.Parse("127.0.0.32"));
            var detection = new DetectionService(new CommunicationService(new PlatformClient(), TestHost.Logger), TestHost.Logger);

            var found = detection.GetPlatformIPList();

            Assert.Equal(new[] { "127.0.0.31", "127.0.0.32" }, found.Select(ip => ip.ToString()).OrderBy(ip => ip));
        }

        [Fact]
        public void NoDisplayAtTheAddressGivesNoInfoAndNoSuccess()
        {
            var communication = new CommunicationService(new PlatformClient(), TestHost.Logger);

            Assert.Null(communication.GetPlatformInfo(IPAddress.Parse("127.0.0.41")));
            Assert.False(communication.SetPlatformInfo(IPAddress.Parse("127.0.0.41"), 1, ""));
        }
    }
}
