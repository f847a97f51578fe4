using System.Windows;

namespace Plugin.App.Services
{
    /// <inheritdoc />
    /// <summary>
    /// Сервис для подключения внешних ресурсов (стили, локализации)
    /// </summary>
    public class IssueAreaResourceService : Plugin.Sdk.Wpf.Services.ResourceService
    {
        /// <summary>
        /// Resources are loaded at construction time, so the styles are ready before any view uses
        /// them.
        /// </summary>
        public IssueAreaResourceService()
        {
            Load();
        }

        protected override bool IsDarkTheme => false;
    }
}
