/*
 * Tests for the issue-area configuration. The configuration service must give defaults when no
 * config file exists and read back what it saved. GetParsedIps must take addresses from the list
 * that AutoIpsEnabled selects. The configurator view model must load, validate, add and delete
 * manual addresses. ViewService must open the configurator only for a view manager that answers
 * with the administrator PIN. Hand-written doubles replace the dialog service, the router screen
 * and display detection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Autofac;
using Autofac.Core;
using Plugin.App.Interfaces;
using Plugin.App.Models;
using Plugin.App.Services;
using Plugin.App.Wpf.ViewModels;
using Plugin.Sdk.Wpf.Enums;
using Plugin.Sdk.Wpf.Helpers;
using Plugin.Sdk.Wpf.Interfaces;
using ReactiveUI;
using Resto.Front.Api.Host;
using Xunit;

namespace Plugin.Tests
{
    public class ConfigurationTests
    {
        /// <summary>
        /// Records, in call order, the view-model type name of each dialog and the title of each
        /// notification. It keeps the parameters of the last ShowDialog call only.
        /// </summary>
        private sealed class RecordingDialogService : IDialogService
        {
            public List<string> Shown { get; } = new();
            public Parameter[] Parameters { get; private set; }

            public void ShowDialog<TViewModel>(ProcessAttachingType attachingType, ScreenInfo screen, params Parameter[] parameters)
                where TViewModel : class
            {
                Shown.Add(typeof(TViewModel).Name);
                Parameters = parameters;
            }

            public void ShowNotification(string title, string message, string buttonText) => Shown.Add(title);
        }

        /// <summary>
        /// AppRouterScreen holds a WPF window, which Mono cannot load.
        /// </summary>
        private sealed class WindowlessScreen : IScreen
        {
            public RoutingState Router { get; } = new();
        }

        /// <summary>
        /// Reports no displays, so no detected address reaches the view model.
        /// </summary>
        private sealed class NoDisplaysFound : IDetectionService
        {
            public List<IPAddress> GetPlatformIPList() => new();
        }

        [Fact]
        public void DefaultsWithoutAFileAndASavedConfigIsReadBack()
        {
            var host = new TestHost();
            // A fresh TestHost has an empty configs folder, so this is the no-file default: auto
            // addresses on and both lists empty.
            var defaults = host.NewConfigurationService().Get();
            Assert.Equal((true, 0, 0), (defaults.AutoIpsEnabled, defaults.ManualIps.Count, defaults.AutoIps.Count));

            // AutoIpsEnabled is left unset here and reads back as false, so the config object's
            // own default differs from the service's no-file default of true.
            host.NewConfigurationService().Save(new IssueAreaConfig { ManualIps = new() { "127.0.0.5" }, AutoIps = new() { "127.0.0.6" } });

            // Each NewConfigurationService call builds its own new cache, so these values can only
            // come from what Save stored in the shared configs folder.
            var saved = host.NewConfigurationService().Get();
            Assert.Equal((false, "127.0.0.5", "127.0.0.6"), (saved.AutoIpsEnabled, saved.ManualIps.Single(), saved.AutoIps.Single()));
        }

        [Fact]
        public void ParsedIpsComeFromTheListTheSwitchSelects()
        {
            var config = new IssueAreaConfig { ManualIps = new() { "127.0.0.5", "not an address" }, AutoIps = new() { "127.0.0.6" } };
            // The unparsable entry is dropped, and the auto list is ignored while the switch is
            // off.
            Assert.Equal(new[] { IPAddress.Parse("127.0.0.5") }, config.GetParsedIps());

            config.AutoIpsEnabled = true;
            Assert.Equal(new[] { IPAddress.Parse("127.0.0.6") }, config.GetParsedIps());
        }

        [Fact]
        public void ConfiguratorLoadsAddsAndDeletesAddresses()
        {
            var configuration = new TestHost().NewConfigurationService();
            configuration.Save(new IssueAreaConfig { AutoIpsEnabled = true, ManualIps = new() { "127.0.0.6" }, AutoIps = new() });
            var viewModel = new IssueAreaConfiguratorViewModel(TestHost.Logger, configuration, new WindowlessScreen(),
                new HostViewManager(_ => TestHost.AdministratorPin), new RecordingDialogService(), new NoDisplaysFound());
            var canAdd = false;
            // canAdd holds the latest value the observable pushed, and the checks below read it
            // right after setting ManualIp.
            viewModel.CanAddManualIpObservable.Subscribe(value => canAdd = value);

            viewModel.LoadConfigCommand.Execute().Subscribe();
            Assert.Equal((true, "127.0.0.6"), (viewModel.IsAutoIpsEnabled, viewModel.ManualIpCollection.Single()));

            // A three-part address and an empty string must both keep adding disabled.
            foreach (var refused in new[] { "127.0.1", "" })
            {
                viewModel.ManualIp = refused;
                Assert.False(canAdd, refused);
            }

            viewModel.ManualIp = "127.000.000.007";
            Assert.True(canAdd);
            viewModel.AddManualIpCommand.Execute().Subscribe();
            Assert.Equal(new[] { "127.0.0.6", "127.0.0.7" }, viewModel.ManualIpCollection);
            // A successful add clears the input, which turns adding off again.
            Assert.Equal(("", false), (viewModel.ManualIp, canAdd));

            viewModel.DeleteManualIpCommand.Execute("127.0.0.6").Subscribe();
            Assert.Equal(new[] { "127.0.0.7" }, viewModel.ManualIpCollection);
        }

        [Fact]
        public void ConfiguratorOpensForAnAdministratorOnly()
        {
            // Only the constructor's side effect is needed here: it points the static
            // PluginContext at a host whose administrator PIN is AdministratorPin.
            new TestHost();
            var dialogs = new RecordingDialogService();
            var viewService = new ViewService(dialogs);

            viewService.ShowIssueAreaConfiguration(new HostViewManager(_ => "0000"));
            var administrator = new HostViewManager(_ => TestHost.AdministratorPin);
            viewService.ShowIssueAreaConfiguration(administrator);

            // The wrong PIN gives only an error notification, and the administrator gets the
            // configurator dialog, so exactly these two entries appear in this order.
            Assert.Equal(new[] { "Ошибка", nameof(IssueAreaConfiguratorViewModel) }, dialogs.Shown);
            // The configurator receives exactly one named parameter, viewManager, holding the same
            // manager instance that supplied the PIN.
            var parameter = (NamedParameter)dialogs.Parameters.Single();
            Assert.Equal(("viewManager", administrator), (parameter.Name, parameter.Value));
        }
    }
}
