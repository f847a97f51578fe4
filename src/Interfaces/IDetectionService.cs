/*
 * Contract that returns the list of platform IP addresses.
 */
using System.Collections.Generic;
using System.Net;

namespace Plugin.App.Interfaces
{
    public interface IDetectionService
    {
        List<IPAddress> GetPlatformIPList();
    }
}
