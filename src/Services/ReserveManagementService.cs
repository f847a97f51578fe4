/*
 * Keeps a queue of orders waiting for a free issue platform and hands them out, one at a time, to
 * the platforms listed in the configuration. SetReserve enqueues an order and at once tries to
 * place the queue head. RefreshReserves places at most one order per call, and ClearReserves frees
 * platforms whose last activation changed after they were reserved. The queue and the per-platform
 * activation times are static, so every instance shares them, and the reserve work runs under the
 * queue lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Client.IssueArea.Enums;
using Plugin.App.Extensions;
using Plugin.App.Interfaces;
using Plugin.App.Models;
using Plugin.App.Services.Configs;
using Plugin.Sdk.Services;
using Serilog;

namespace Plugin.App.Services
{
    public sealed class ReserveManagementService : IReserveManagementService
    {
        public ReserveManagementService(BaseConfigurationService<IssueAreaConfig> configurationService,
            ICommunicationService communicationService, ILogger logger)
        {
            _configurationService = configurationService;
            _communicationService = communicationService;
            _logger = logger;
        }
       
        private static readonly Queue<PlatformContent> _queue = new();
        /// <summary>
        /// Maps each platform that received a reserve to the LastActivation value it reported just
        /// before the reserve was written.
        /// </summary>
        private static readonly Dictionary<IPAddress, DateTime> _lastActivationTimes = new();

        public void SetReserve(int orderNumber, string text)
        {
            lock (_queue)
            {
                // Duplicates are matched by order number only, so a second call for order 42 is
                // ignored even when its text differs.
                if (_queue.Any(x => x.OrderNumber == orderNumber))
                {
                    _logger.Information("Заказ {OrderNumber} уже находится в очереди", orderNumber);
                    return;
                }
                
                _queue.Enqueue(new PlatformContent
                {
                    OrderNumber = orderNumber,
                    Text = text
                });
            }
            
            _logger.Information("Заказ {OrderNumber} помещен в очередь", orderNumber);
            RefreshReserves();
        }

        public void RefreshReserves()
        {
            lock (_queue)
            {
                if (!_queue.Any())
                {
                    return;
                }
                
                var availableIps = _configurationService.Get().GetParsedIps();
                
                if (availableIps == null || !availableIps.Any())
                {
                    _logger.Error("Установка резерва пропущена, т.к. в конфиге нет доступных IP адресов");
                    return;
                }
                
                foreach (var ip in availableIps)
                {
                    var info = _communicationService.GetPlatformInfo(ip);

                    if (info != null)
                    {
                        // A platform is free when its order number is empty or is the single space
                        // that ClearPlatform writes.
                        if (info.OrderNumber == string.Empty || info.OrderNumber == " ")
                        {
                            // Only the queue head is offered. For example, with orders 12 and 15
                            // queued, platform A busy and B free, order 12 goes to B and order 15
                            // waits for a later call.
                            var element = _queue.Peek();
                            var result = _communicationService.SetPlatformInfo(ip, element.OrderNumber, element.Text);
                            
                            if (result)
                            {
                                _lastActivationTimes.Update(ip, info.LastActivation);
                                
                                _queue.Dequeue();
                                _logger.Information("Платформа {IP} зарезервирована заказом {OrderNumber}. Заказ удален из очереди", ip, element.OrderNumber);
                                return;
                            }
                            
                            _logger.Warning("Платформу {IP} не удалось зарезервировать заказом {OrderNumber}", ip, element.OrderNumber);
                            // A failed write keeps the order queued and ends the pass without
                            // trying the next platform; the next refresh starts again from the
                            // first IP.
                            return;
                        }
                    }
                }
            }
        }

        public void ClearReserves()
        {
            var availableIps = _configurationService.Get().GetParsedIps(); 
            
            // The displays reserved are recorded inside the queue lock, so they are read inside it too.
            lock (_queue)
            {
                availableIps.ForEach(ip =>
                {
                    // Only platforms that this service reserved are considered.
                    if (!_lastActivationTimes.ContainsKey(ip))
                    {
                        return;
                    }
                    
                    var info = _communicationService.GetPlatformInfo(ip);

                    if (info == null)
                    {
                        return;
                    }
                    
                    if (info.State == PlatformState.NotSet)
                    {
                        return;
                    }
                
                    // An unchanged LastActivation means the platform has not been activated since
                    // the reserve was placed, so the reserve stays.
                    if (info.LastActivation == _lastActivationTimes[ip])
                    {
                        return;
                    }
                
                    _communicationService.ClearPlatform(ip);
                    _logger.Information("С платформы {IP} снят резерв", ip);
                });
            }
        }

        private readonly BaseConfigurationService<IssueAreaConfig> _configurationService;
        private readonly ICommunicationService _communicationService;
        private readonly ILogger _logger;
    }
}
