using System.Collections.Generic;
using System.Linq;
using System.Net;

namespace Plugin.App.Models
{
    public class IssueAreaConfig
    {
        public bool AutoIpsEnabled { get; set; }
        public List<string> ManualIps { get; set; }
        public List<string> AutoIps { get; set; }

        /// <summary>
        /// Only the list selected by AutoIpsEnabled is read; entries that fail to parse are dropped
        /// rather than throwing, so the result may be empty.
        /// </summary>
        public List<IPAddress> GetParsedIps()
        {
            if (AutoIpsEnabled) return AutoIps.Where(ip => IPAddress.TryParse(ip, out var _)).Select(ip => IPAddress.Parse(ip)).ToList();
            return ManualIps.Where(ip => IPAddress.TryParse(ip, out var _)).Select(ip => IPAddress.Parse(ip)).ToList();
        }
    }
}
