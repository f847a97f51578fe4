/*
 * Adds a plugin-menu button that opens the issue-area configuration view through the supplied view
 * service. The button registration is held in a CompositeDisposable, so Dispose removes it
 * together with the handler.
 */
using System;
using System.Reactive.Disposables;
using Plugin.Sdk.Attributes;
using Plugin.App.Interfaces;
using Plugin.Sdk.Interfaces;
using Resto.Front.Api;
using Resto.Front.Api.UI;
using Serilog;

namespace Plugin.App.EventHandlers
{
    [Precreation]
    public sealed class ConfigButtonHandler : IEventsHandler
    {
        private readonly IDisposable _subscription;
        private readonly IOperationService _operations;
        private readonly ILogger _logger;
        private readonly IViewService _viewService;

        public ConfigButtonHandler(IOperationService operations, ILogger logger, IViewService viewService)
        {
            _operations = operations;
            _logger = logger;
            _viewService = viewService;

            // The handle returned by the registration is kept so that Dispose can release the
            // button.
            _subscription = new CompositeDisposable
            {
                _operations.AddButtonToPluginsMenu("Конфигурация плагина зон выдачи", OpenConfigurator),
            };
        }

        private void OpenConfigurator((IViewManager viewManager, IReceiptPrinter receiptPrinter) arg)
        {
            try
            {
                _viewService.ShowIssueAreaConfiguration(arg.viewManager);
            }
            catch (Exception ex)
            {
                _logger.Error(ex, ex.Message);
            }
        }

        public void Dispose()
        {
            _subscription.Dispose();
            GC.SuppressFinalize(this);
        }
    }
}
