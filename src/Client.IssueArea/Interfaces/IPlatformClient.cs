/*
 * Reads and sets the info of the platform at an IP address, returning RestSharp responses.
 */
using System.Net;
using Client.IssueArea.Models;
using RestSharp;

namespace Client.IssueArea.Interfaces
{
    public interface IPlatformClient
    {
        IRestResponse<PlatformResponse> GetInfo(IPAddress ipAddress);
        IRestResponse SetInfo(IPAddress ipAddress, PlatformParam param);
    }
}
