/*
 * Runs every 3 seconds from the moment it is constructed. Each tick first clears reserves on
 * platforms that were activated, then places the next queued order, so a platform freed in one
 * tick can take a new order in the same tick.
 */
using System;
using Awesome.Worker.Base;
using Plugin.App.Interfaces;
using Plugin.Sdk.Attributes;
using Plugin.Sdk.Interfaces;
using Serilog;

namespace Plugin.App.Workers
{
    [Precreation]
    public class RefreshPlatformsWorker : BaseWorker
    {
        private readonly IReserveManagementService _reserveManagementService;
        
        public RefreshPlatformsWorker(ILogger logger, IReserveManagementService reserveManagementService)
            : base(nameof(RefreshPlatformsWorker), TimeSpan.FromSeconds(3), false, logger)
        {
            _reserveManagementService = reserveManagementService;
            Start();
        }

        public override void Elapsed()
        {
            _reserveManagementService.ClearReserves();
            _reserveManagementService.RefreshReserves();
        }
    }
}
