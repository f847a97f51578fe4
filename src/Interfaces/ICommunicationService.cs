/*
 * Contract for a platform at an IP address: clear it, read its info, or set an order number and
 * text.
 */
using System.Net;
using Client.IssueArea;
using Client.IssueArea.Models;

namespace Plugin.App.Interfaces
{
    public interface ICommunicationService
    {
        void ClearPlatform(IPAddress ipAddress);
        PlatformResponse GetPlatformInfo(IPAddress ipAddress);
        bool SetPlatformInfo(IPAddress ipAddress, int orderNumber, string text);
    }
}
