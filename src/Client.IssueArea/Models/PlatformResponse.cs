using System;
using Client.IssueArea.Enums;

namespace Client.IssueArea.Models
{
    public class PlatformResponse
    {
        /// <summary>
        /// Blank when the display is free.
        /// </summary>
        public string OrderNumber { get; set; }

        /// <summary>
        /// When a customer last took an order at the display.
        /// </summary>
        public DateTime LastActivation { get; set; }

        public PlatformState State { get; set; }
    }
}
