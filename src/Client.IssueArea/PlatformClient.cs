using System.Net;
using Client.IssueArea.Interfaces;
using Client.IssueArea.Models;
using RestSharp;

namespace Client.IssueArea
{
    /// <summary>
    /// HTTP client of a pickup display: GET /platform reads what it shows, POST /platform sets it.
    /// </summary>
    public sealed class PlatformClient : IPlatformClient
    {
        public IRestResponse<PlatformResponse> GetInfo(IPAddress ipAddress) =>
            CreateClient(ipAddress).Execute<PlatformResponse>(new RestRequest("platform", Method.GET));

        public IRestResponse SetInfo(IPAddress ipAddress, PlatformParam param) =>
            CreateClient(ipAddress).Execute(new RestRequest("platform", Method.POST).AddJsonBody(param));

        private static RestClient CreateClient(IPAddress ipAddress) => new($"http://{ipAddress}:80/");
    }
}
