/*
 * Plug-in-wide read-only values, each supplied by an implementation; callers only read them, as no
 * property has a setter.
 */
namespace Plugin.Sdk.Interfaces
{
    /// <summary>
    /// Общие константы плагина
    /// </summary>
    public interface IGeneralConstantsService
    {
        int PluginLicenseModuleId { get; }
        string IikoUserPin { get; }
        string ReleaseVersion { get; }
        string SentryDsn { get; }
        string ElkUrl { get; }
        string ProjectName { get; }
        string ReleaseType { get; }
    }
}
