using Plugin.Sdk.Interfaces;

namespace Plugin.App.Services
{
    /// <summary>
    /// Общие константы плагина
    /// </summary>
    public sealed class GeneralConstantsService : IGeneralConstantsService
    {
        /// <summary>
        /// Лицензия плагина
        /// </summary>
        public const int PluginLicense = 21016318;

        /// <summary>
        /// Версия корневой сборки
        /// </summary>
        public const string Version = "0.3.1.1";

        /// <summary>
        /// Лицензия плагина
        /// </summary>
        public int PluginLicenseModuleId => PluginLicense;

        /// <summary>
        /// Пин пользователя iiko
        /// </summary>
        public string IikoUserPin => "<user-pin>";

        /// <summary>
        /// Версия релиза
        /// </summary>
        public string ReleaseVersion => Version;

        /// <summary>
        /// DSN в Sentry для этого плагина
        /// </summary>
        public string SentryDsn => "https://<sentry-key>@sentry.logs.example/95";

        /// <summary>
        /// URL ELK для этого плагина
        /// </summary>
        public string ElkUrl => "https://elk.logs.example";

        /// <summary>
        /// Название проекта для метаданных Sentry
        /// </summary>
        public string ProjectName => "iiko-issue-area";

        /// <summary>
        /// Тип сборки
        /// </summary>
        public string ReleaseType => "dev";
    }
}
