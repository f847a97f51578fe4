/*
 * Configuration service for the issue area settings; it names the base and working XML files and
 * supplies the fallback configuration.
 */
using LazyCache;
using Resto.Front.Api;
using Plugin.App.Models;
using Plugin.Sdk.Services;
using Serilog;

namespace Plugin.App.Services.Configs
{
    public sealed class IssueAreaConfigurationService : BaseConfigurationService<IssueAreaConfig>
    {
        public IssueAreaConfigurationService(IPluginIntegrationService integrationService, IAppCache appCache, ILogger logger)
            : base(integrationService, appCache, logger)
        {
        }

        protected override string BaseConfigFileName { get; } = "base.issue_area_config.xml";
        protected override string ConfigFileName { get; } = "issue_area_config.xml";

        /// <summary>
        /// The fallback turns automatic platform detection on and starts with empty manual and
        /// detected IP lists rather than null lists.
        /// </summary>
        protected override IssueAreaConfig GetDefaultConfig()
        {
            return new IssueAreaConfig
            {
                AutoIpsEnabled = true,
                ManualIps = new System.Collections.Generic.List<string>(),
                AutoIps = new System.Collections.Generic.List<string>()
            };
        }
    }
}
