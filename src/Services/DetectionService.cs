/*
 * Finds platforms on the local networks in two passes. It first pings every address in each local
 * IPv4 three-octet range, then keeps only the responders for which the communication service
 * returns platform info. GetScanIpList builds the candidate addresses, GetAvailableIpList pings
 * them all concurrently, and GetPlatformIPList runs both under a lock and times each pass.
 * Failures at the stages that catch them are logged and turn into an empty list instead of an
 * exception.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Plugin.App.Interfaces;
using Serilog;

namespace Plugin.App.Services
{
    public sealed class DetectionService : IDetectionService
    {
        private readonly ICommunicationService _communicationService;
        private readonly ILogger _logger;

        public DetectionService(ICommunicationService communicationService,
            ILogger logger)
        {
            _communicationService = communicationService;
            _logger = logger;
        }

        /// <summary>
        /// The lock is static, so scans from any instance run one at a time, and a second caller
        /// waits for the first scan to finish.
        /// </summary>
        private static readonly object _lock = new object();
        public List<IPAddress> GetPlatformIPList()
        {
            lock (_lock)
            {
                try
                {
                    var watch = Stopwatch.StartNew();
                    // Blocks on the asynchronous ping pass, then turns the responding address
                    // strings back into IPAddress values.
                    var availableIPs = GetAvailableIpList().Result.Select(ipString => IPAddress.Parse(ipString)).ToList();
                    _logger.Information("Поиск доступных IP завершен за {Time} сек: {AvailableIPs}",
                        watch.Elapsed.TotalSeconds, availableIPs);
                
                    watch.Restart();
                
                    var platformIPs = GetAvailablePlatforms(availableIPs);
                    _logger.Information("Поиск платформ завершен за {Time} сек: {PlatformIPs}", watch.Elapsed.TotalSeconds,
                        platformIPs);
                
                    return platformIPs;
                }
                catch (Exception ex)
                {
                    _logger.Error(ex, "При поиске актуальных доступных платформ возникла непредвиденная ошибка: {ErrorMessage}", ex.Message);
                    return new List<IPAddress>();
                }
            }
        }
        
        private List<IPAddress> GetAvailablePlatforms(List<IPAddress> availableIPs)
        {
            // Queries the responders one after another; an address counts as a platform when
            // GetPlatformInfo returns non-null data.
            return availableIPs.Where(ip => _communicationService.GetPlatformInfo(ip) != null).ToList();
        }

        private async Task<List<string>> GetAvailableIpList()
        {
            // Each ping has its own 1 s timeout, and a 3 s delay caps the wait in case the ping
            // task itself does not finish. Because all pings of a range run at once, a pass takes
            // about as long as the slowest ping rather than the sum of all of them.
            const int pingTimeout = 1000;
            var taskPingTimeout = TimeSpan.FromSeconds(3);
            var resultIps = new List<string>();
            var scanIps = GetScanIpList();
            var tasks = new List<Task>();

            foreach (var ip in scanIps)
            {
                tasks.Add(Task.Run(async () =>
                {
                    try
                    {
                        using var ping = new Ping();
                        using var delayCancellation = new CancellationTokenSource(taskPingTimeout);
                        var pingTask = ping.SendPingAsync(ip, pingTimeout);
                        var delayTask = Task.Delay(taskPingTimeout, delayCancellation.Token);
                    
                        await Task.WhenAny(pingTask, delayTask);

                        // If the delay won the race, the ping is abandoned. The
                        // OperationCanceledException thrown here is swallowed below, so a slow
                        // address is simply left out.
                        if (!pingTask.IsCompleted)
                        {
                            throw new OperationCanceledException("Превышен лимит времени");
                        }

                        if (pingTask.Result.Status == IPStatus.Success)
                        {
                            // The tasks run in parallel on the thread pool, so adds to the shared
                            // list are serialized. The result order follows completion order, not
                            // address order.
                            lock (resultIps)
                            {
                                resultIps.Add(ip);
                            }
                        }
                    }
                    catch (OperationCanceledException)
                    {
                    }
                    catch (Exception ex)
                    {
                        _logger.Error(ex, "При отправки ping на {ip} возникла непредвиденная ошибка: {ErrorMessage}", ip, ex.Message);
                    }
                }));
            }
                
            await Task.WhenAll(tasks);
            return resultIps;
        }

        private List<string> GetScanIpList()
        {
            try
            {
                var prefixList = Dns.GetHostEntry(Dns.GetHostName()).AddressList
                    .Where(ip => ip.AddressFamily == AddressFamily.InterNetwork)
                    .Select(ip => ip.ToString()).Select(ipString =>
                    {
                        var lastIndex = ipString.LastIndexOf('.');

                        return ipString.Remove(lastIndex, ipString.Length - lastIndex);
                    }).ToArray();

                var ipList = new List<string>();
        
                for (int j = 0; j < prefixList.Length; j++)
                {
                    for (int i = 0; i <= 255; i++)
                    {
                        ipList.Add($"{prefixList[j]}.{i}");
                    }
                }

                return ipList;
            }
            catch (Exception ex)
            {
                _logger.Error(ex, "При составлении списка всех возможных IP адресов возникла непредвиденная ошибка: {ErrorMessage}", ex.Message);
                return new List<string>();
            }
        }
        
    }
}
