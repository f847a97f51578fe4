/*
 * Wires the plug-in's services into an Autofac container when the host creates it. The host's
 * three PluginContext services, a file logger and a memory-backed LazyCache go in as instances.
 * The configuration and resource services are singletons; the other services are built anew on
 * each resolve. Types marked [Precreation] become auto-activated singletons, so Build itself
 * constructs them and disposing the container disposes them. PluginContext must be filled before
 * the constructor runs.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Autofac;
using Client.IssueArea;
using Client.IssueArea.Interfaces;
using LazyCache;
using LazyCache.Providers;
using Microsoft.Extensions.Caching.Memory;
using Plugin.App.Interfaces;
using Plugin.App.Models;
using Plugin.App.Services;
using Plugin.App.Services.Configs;
using Plugin.App.Wpf.ViewModels;
using Plugin.App.Wpf.Views;
using Plugin.Sdk.Attributes;
using Plugin.Sdk.Interfaces;
using Plugin.Sdk.Services;
using Plugin.Sdk.Wpf.Interfaces;
using Plugin.Sdk.Wpf.Services;
using ReactiveUI;
using Resto.Front.Api;
using Serilog;

namespace Plugin.App
{
    /// <summary>
    /// The plug-in's start: builds the container and creates every [Precreation] class; Dispose tears them down.
    /// </summary>
    [PluginLicenseModuleId(GeneralConstantsService.PluginLicense)]
    public sealed class IssueAreaPlugin : IFrontPlugin
    {
        public const string LogFileName = "issue_area.log";

        private readonly IContainer _container;

        public IssueAreaPlugin()
        {
            var builder = new ContainerBuilder();
            // These take whatever PluginContext holds at this moment; a property the host left
            // unset is registered as null.
            builder.RegisterInstance(PluginContext.Operations);
            builder.RegisterInstance(PluginContext.Notifications);
            builder.RegisterInstance(PluginContext.Integration);
            // The log file sits in the configs folder, so Integration must already be set when
            // this line runs.
            builder.RegisterInstance<ILogger>(new LoggerConfiguration()
                .WriteTo.File(Path.Combine(PluginContext.Integration.GetConfigsDirectoryPath(), LogFileName))
                .CreateLogger());
            // One cache for the whole container; the configuration service keeps its config in it,
            // keyed by type name.
            builder.RegisterInstance<IAppCache>(
                new CachingService(new MemoryCacheProvider(new MemoryCache(new MemoryCacheOptions()))));
            builder.RegisterType<GeneralConstantsService>().As<IGeneralConstantsService>();
            // Single instance, so every consumer reads and saves through the same service and
            // cache entry.
            builder.RegisterType<IssueAreaConfigurationService>().As<BaseConfigurationService<IssueAreaConfig>>().SingleInstance();
            builder.RegisterType<PlatformClient>().As<IPlatformClient>();
            builder.RegisterType<CommunicationService>().As<ICommunicationService>();
            builder.RegisterType<DetectionService>().As<IDetectionService>();
            builder.RegisterType<ReserveManagementService>().As<IReserveManagementService>();
            builder.RegisterType<ViewService>().As<IViewService>();
            builder.RegisterType<DialogService>().As<IDialogService>();
            // DialogService resolves this before each window; as a singleton it is built only
            // once.
            builder.RegisterType<IssueAreaResourceService>().As<ResourceService>().SingleInstance();
            builder.RegisterType<IssueAreaConfiguratorViewModel>();
            // Created by a lambda so that only showing the view needs WPF's assemblies.
            builder.Register<IViewFor<IssueAreaConfiguratorViewModel>>(_ => new IssueAreaConfiguratorView());
            // AutoActivate makes Build construct these at once, so an exception in one of their
            // constructors escapes from this constructor.
            builder.RegisterTypes(GetPrecreatedTypes())
                .SingleInstance()
                .AutoActivate();
            _container = builder.Build();
            _container.Resolve<ILogger>().Information("Плагин зон выдачи {Version} запущен", GeneralConstantsService.Version);
        }

        public void Dispose()
        {
            _container.Resolve<ILogger>().Information("Плагин зон выдачи остановлен");
            // Logged first, because disposing the container also disposes the logger instance it
            // owns, along with the precreated singletons.
            _container.Dispose();
        }

        private static Type[] GetPrecreatedTypes()
        {
            Type[] types;
            try
            {
                // GetTypes throws ReflectionTypeLoadException when any type of the assembly fails
                // to load.
                types = typeof(IssueAreaPlugin).Assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException ex)
            {
                // Without WPF's assemblies (under Mono) the view's type does not load; the other types do.
                types = ex.Types;
            }

            // ex.Types holds null for each type that failed to load, hence the null check; false
            // ignores the attribute on base classes.
            return types.Where(type => type != null && type.IsDefined(typeof(PrecreationAttribute), false)).ToArray();
        }
    }
}
