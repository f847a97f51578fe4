/*
 * Loads a config of type T once and then serves it from the shared cache until a save replaces it.
 * Get calls Read only on a cache miss. Read tries the saved file, then the base file, then the
 * subclass's defaults. Save writes the saved file and then overwrites the cache entry. Subclasses
 * supply the two file names and the defaults.
 */
using System.IO;
using System.Xml.Serialization;
using LazyCache;
using Resto.Front.Api;
using Serilog;

namespace Plugin.Sdk.Services
{
    /// <summary>
    /// A plug-in's XML config in the host's configs folder: the saved file, else the base file, else the defaults.
    /// The config read is cached, and a save replaces the cached one.
    /// </summary>
    public abstract class BaseConfigurationService<T> where T : class
    {
        /// <summary>
        /// Static per closed type T, so every service for the same T shares one serializer.
        /// </summary>
        private static readonly XmlSerializer Serializer = new(typeof(T));
        /// <summary>
        /// Keyed by type name, so two services for the same T share one cache entry.
        /// </summary>
        private readonly string _cacheKey = typeof(T).FullName;
        private readonly IPluginIntegrationService _integrationService;
        private readonly IAppCache _appCache;
        private readonly ILogger _logger;

        protected BaseConfigurationService(IPluginIntegrationService integrationService, IAppCache appCache, ILogger logger)
        {
            _integrationService = integrationService;
            _appCache = appCache;
            _logger = logger;
        }

        protected abstract string BaseConfigFileName { get; }
        protected abstract string ConfigFileName { get; }
        protected abstract T GetDefaultConfig();

        public T Get() => _appCache.GetOrAdd(_cacheKey, Read);

        public void Save(T config)
        {
            var path = GetPath(ConfigFileName);
            using (var stream = File.Create(path))
            {
                Serializer.Serialize(stream, config);
            }

            // Reached only after serialization succeeds; if it throws, the cache keeps the
            // previous config.
            _appCache.Add(_cacheKey, config);
            _logger.Information("Конфигурация сохранена в {Path}", path);
        }

        private T Read()
        {
            foreach (var path in new[] { GetPath(ConfigFileName), GetPath(BaseConfigFileName) })
            {
                if (!File.Exists(path)) continue;

                _logger.Information("Конфигурация прочитана из {Path}", path);
                using (var stream = File.OpenRead(path))
                {
                    // The first existing file wins; one that fails to parse throws here rather
                    // than falling through to the next path.
                    return (T)Serializer.Deserialize(stream);
                }
            }

            _logger.Information("Файл конфигурации не найден, используются значения по умолчанию");
            return GetDefaultConfig();
        }

        private string GetPath(string fileName) => Path.Combine(_integrationService.GetConfigsDirectoryPath(), fileName);
    }
}
