/*
 * Backs the configurator window where users keep the list of manual platform IPs, toggle automatic
 * detection and save both. Loading runs on the UI scheduler, while detection and saving run on a
 * background task and send every UI change back through the view's dispatcher. Turning automatic
 * detection on, including when a loaded config has it on, starts a network scan that replaces the
 * detected IP list. Saving checks administrator rights again, writes the manual list, the detected
 * list and the flag together, and closes the window on success.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using DynamicData.Binding;
using Plugin.App.Interfaces;
using Plugin.App.Models;
using Plugin.Sdk.Services;
using Plugin.Sdk.Wpf.Interfaces;
using Plugin.Sdk.Wpf.Extensions;
using Plugin.Sdk.Wpf.ViewModels;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using Resto.Front.Api.UI;
using Serilog;
using Splat;
using ILogger = Serilog.ILogger;
using System.Windows.Documents;
using Plugin.Sdk.Attributes;

namespace Plugin.App.Wpf.ViewModels
{
    public class IssueAreaConfiguratorViewModel : ReactiveObject, IRoutableViewModel, IEnableLogger
    {
        public IssueAreaConfiguratorViewModel(ILogger logger,
            BaseConfigurationService<IssueAreaConfig> configurationService, IScreen screen, IViewManager viewManager, IDialogService dialogService, IDetectionService detectionService)
        {
            HostScreen = screen;
            _configurationService = configurationService;
            ViewManager = viewManager;
            _dialogService = dialogService;
            _detectionService = detectionService;
            _logger = logger;
            
            ManualIp = string.Empty;
            AutoIpCollection = new();

            // A manual IP is accepted only if it parses and has exactly three dots. The dot check
            // rejects short forms the parser allows, such as 10.1, and IPv6 addresses, so only
            // full dotted IPv4 addresses pass.
            CanAddManualIpObservable = this
                .WhenAnyValue(x => x.ManualIp)
                .Select(manualIp =>
                {
                       
                    if (string.IsNullOrEmpty(manualIp))
                    {
                        return false;
                    }
                      
                    if (!IPAddress.TryParse(manualIp, out var _))
                    {
                        return false;
                    }

                    var dotCount = manualIp.Count(c => c == '.');

                    if (dotCount != 3)
                    {
                        return false;
                    }
                        
                    return true;
                });
            
            LoadConfigCommand = ReactiveCommand.CreateFromObservable(LoadConfig);
            SaveConfigCommand = ReactiveCommand.CreateFromObservable(SaveConfig);
            AddManualIpCommand = ReactiveCommand.Create(() => 
                { 
                    // Stores the parsed address's canonical text, then clears the input, which
                    // disables the command again until a new valid address is typed.
                    // ManualIpCollection exists only after LoadConfig has run.
                    ManualIpCollection.Add(IPAddress.Parse(ManualIp).ToString());
                    ManualIp = string.Empty;
                },
                CanAddManualIpObservable);
            // Removing an address that is not in the list does nothing.
            DeleteManualIpCommand = ReactiveCommand.Create<string>((ip) => ManualIpCollection.Remove(ip));
            FindAvailableIpsCommand = ReactiveCommand.CreateFromObservable(FindAvailableIps);

            var disposables = new CompositeDisposable();

            // Errors from every command are logged rather than shown in the UI, and the
            // subscriptions are kept together in _disposables.
            disposables.Add(LoadConfigCommand.ThrownExceptions
                .Subscribe(ex => _logger.Error(ex, ex.Message)));
            disposables.Add(SaveConfigCommand.ThrownExceptions.Subscribe(ex => _logger.Error(ex, ex.Message)));
            disposables.Add(AddManualIpCommand.ThrownExceptions.Subscribe(ex => _logger.Error(ex, ex.Message)));
            disposables.Add(DeleteManualIpCommand.ThrownExceptions.Subscribe(ex => _logger.Error(ex, ex.Message)));
            disposables.Add(FindAvailableIpsCommand.ThrownExceptions.Subscribe(ex => _logger.Error(ex, ex.Message)));
            
            _disposables = disposables;

            // Fires for the current value too. Since the flag starts false, the first scan begins
            // when LoadConfig sets it to true or when the user turns it on.
            this.WhenValueChanged(x => x.IsAutoIpsEnabled, true)
                .Subscribe(enabled =>
                {
                    if (enabled)
                    {
                        FindAvailableIpsCommand.Execute().RunAsync(default);
                    }
                });
        }

        [Reactive] public string ManualIp { get; set; }
        [Reactive] public ObservableCollection<string> ManualIpCollection { get; set; }
        [Reactive] public ObservableCollection<string> AutoIpCollection { get; set; }
        
        [Reactive] public bool IsAutoIpsEnabled { get; set; }

        /// <summary>
        /// Dispatcher of the host window. Background work in FindAvailableIps and SaveConfig uses
        /// it to touch dialogs and bound properties on the UI thread.
        /// </summary>
        public Dispatcher Dispatcher => (HostScreen as AppRouterScreen).View.Dispatcher;
        public string UrlPathSegment { get; } = "IssueAreaConfiguratorView";
        public IScreen HostScreen { get; }
        public IViewManager ViewManager { get; }
        public ReactiveCommand<Unit, Unit> LoadConfigCommand { get; }
        public ReactiveCommand<Unit, Unit> SaveConfigCommand { get; }
        
        public ReactiveCommand<Unit, Unit> CloseCommand => ReactiveCommand.Create((HostScreen as AppRouterScreen).View.Close);
        
        public ReactiveCommand<Unit, Unit> AddManualIpCommand { get; }
        public ReactiveCommand<string, Unit> DeleteManualIpCommand { get; }
        
        public ReactiveCommand<Unit, Unit> FindAvailableIpsCommand { get; }
        public IObservable<bool> CanAddManualIpObservable { get; }

        public IObservable<Unit> FindAvailableIps()
        {
            // The scan can take seconds, so it runs on a separate task, and its completion is
            // observed on the main thread scheduler.
            return Observable.StartAsync(() => Task.Factory.StartNew(() =>
            {
                var platformIPs = _detectionService.GetPlatformIPList();
                var autoIpList = new List<string>();
                
                // Shows the error dialog and an empty auto list.
                if (platformIPs == null || !platformIPs.Any())
                {
                    Dispatcher.Invoke(() =>
                    {
                        _dialogService.ShowNotification("ОШИБКА",
                                "Не удалось обнаружить доступные платформы, проверьте подключение к интернету",
                                "НАЗАД");
                    });
                }
                else
                {
                    autoIpList = platformIPs.Select(ip => ip.ToString()).ToList();
                }
                
                Dispatcher.Invoke(() =>
                {
                    // Assigns a new collection instead of refilling the old one, so the whole
                    // detected list is replaced and an empty scan clears it.
                    AutoIpCollection =
                        new ObservableCollection<string>(autoIpList);
                });
                
            }), RxApp.MainThreadScheduler);
        }

        /// <summary>
        /// Runs on the UI scheduler because it sets bound properties. The stored AutoIps are not
        /// read back, so the detected list is filled only by a scan.
        /// </summary>
        public IObservable<Unit> LoadConfig()
        {
            return Observable.Start(() =>
            {
                _config = _configurationService.Get();

                // Setting this to true starts the detection scan subscribed in the constructor.
                IsAutoIpsEnabled = _config.AutoIpsEnabled;
                ManualIpCollection =
                    new ObservableCollection<string>(_config.ManualIps);
            }, RxApp.MainThreadScheduler);
        }

        public IObservable<Unit> SaveConfig()
        {
            return Observable.StartAsync(() => Task.Factory.StartNew(() =>
            {
                // Rights are checked again at save time, using the view manager passed in when the
                // dialog opened.
                if (ViewManager.CheckAdminPermission())
                {
                    try
                    {
                        // The saved detected IPs are whatever the last scan produced, and the
                        // manual list is whatever the user has edited since loading.
                        _configurationService.Save(
                            new IssueAreaConfig
                            {
                                AutoIps = AutoIpCollection.ToList(),
                                ManualIps = ManualIpCollection.ToList(),
                                AutoIpsEnabled = IsAutoIpsEnabled
                            });
                    }
                    catch (Exception e)
                    {
                        _logger?.Error(e,
                            "При сохранении настроек плагина произошел сбой: {exMessage}", e.Message);
                        
                        Dispatcher.Invoke(() =>
                        {
                            _dialogService.ShowNotification("ОШИБКА",
                                "Не удалось активировать плагин",
                                "НАЗАД");
                        });

                        // After a failed save only the error is shown and the window stays open.
                        return;
                    }

                    // On success the user sees a confirmation, and then the window closes; the
                    // close is a separate dispatcher call made after the notification.
                    Dispatcher.Invoke(() =>
                    {
                        _dialogService.ShowNotification("ПЛАГИН УСПЕШНО АКТИВИРОВАН",
                            "Теперь вы можете использовать плагин",
                            "ХОРОШО");
                    });
                    
                    Dispatcher.Invoke(() =>
                    {
                        (HostScreen as AppRouterScreen)?.View.Close();
                    });
                    
                    return;
                }
                
                // Without administrator rights nothing is saved and the window stays open.
                Dispatcher.Invoke(() =>
                {
                    _dialogService.ShowNotification("ОШИБКА",
                        "Для сохранения данных необходимо использовать пин код пользователя с правами администратора.",
                        "НАЗАД");
                });
                return;
            }), RxApp.MainThreadScheduler);
        }

        private readonly BaseConfigurationService<IssueAreaConfig> _configurationService;
        private readonly IDialogService _dialogService;
        private readonly IDetectionService _detectionService;
        private readonly CompositeDisposable _disposables;

        private readonly ILogger _logger;
        /// <summary>
        /// Set by LoadConfig; SaveConfig builds a fresh config instead of reusing this one.
        /// </summary>
        private IssueAreaConfig _config;
    }
}
