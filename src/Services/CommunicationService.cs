/*
 * Wraps the platform client's read and write calls and turns each RestSharp response into a plain
 * result: the platform info or null, a success flag, or nothing. Every call logs a transport error
 * with the address and message, then still judges the response itself. ClearPlatform writes the
 * placeholder pair that ReserveManagementService later reads back as a free platform.
 */
using System.Net;
using Client.IssueArea.Interfaces;
using Client.IssueArea.Models;
using Plugin.App.Interfaces;
using RestSharp;
using Serilog;

namespace Plugin.App.Services
{
    public sealed class CommunicationService : ICommunicationService
    {
        private readonly IPlatformClient _client;
        private readonly ILogger _logger;

        public CommunicationService(IPlatformClient client, ILogger logger)
        {
            _client = client;
            _logger = logger;
        }

        /// <summary>
        /// Returns the response data, which is null when the request produced no data. Callers such
        /// as the detection scan treat null as meaning there is no platform at this address.
        /// </summary>
        public PlatformResponse GetPlatformInfo(IPAddress ipAddress)
        {
            var response = _client.GetInfo(ipAddress);

            if (response.ErrorException != null)
            {
                _logger.Error(response.ErrorException, "Запрос на получение статуса платформы {IPAddress} вернул ошибку. ErrorMessage: {ErrorMessage}", ipAddress, response.ErrorMessage);
            } 

            if (response.Data == null)
            {
                return null;
            }
            
            return response.Data;
        }

        public bool SetPlatformInfo(IPAddress ipAddress, int orderNumber, string text)
        {
            // The order number is sent as a string, so 42 travels as "42".
            var param = new PlatformParam
            {
                OrderNumber = orderNumber.ToString(),
                Text = text
            };

            var response = _client.SetInfo(ipAddress, param);

            if (response.ErrorException != null)
            {
                _logger.Error(response.ErrorException, "Запрос на установку данных на платформе {IPAddress} вернул ошибку. ErrorMessage: {ErrorMessage}", ipAddress, response.ErrorMessage);
            }

            // Success is decided only by an HTTP 200 status, not by whether an error was logged
            // above.
            if (response.StatusCode != HttpStatusCode.OK)
            {
                return false;
            }
            
            return true;
        }

        public void ClearPlatform(IPAddress ipAddress)
        {
            // A single space as the order number marks the platform free, because RefreshReserves
            // treats an empty or single-space OrderNumber as available.
            var param = new PlatformParam
            {
                OrderNumber = " ",
                Text = "  "
            };
            
            var response = _client.SetInfo(ipAddress, param);
            
            if (response.ErrorException != null)
            {
                _logger.Error(response.ErrorException, "Запрос на установку данных на платформе {IPAddress} вернул ошибку. ErrorMessage: {ErrorMessage}", ipAddress, response.ErrorMessage);
            }
            
            if (response.StatusCode != HttpStatusCode.OK)
            {
                _logger.Warning("Не удалось очистить платформу {IP} от резерва", ipAddress);
            }
        }
    }
}
