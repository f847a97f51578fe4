using Resto.Front.Api;
using Resto.Front.Api.UI;

namespace Plugin.Sdk.Wpf.Extensions
{
    public static class ViewManagerExtensions
    {
        /// <summary>
        /// Asks for a PIN; true when the host gives that user administrator rights.
        /// </summary>
        public static bool CheckAdminPermission(this IViewManager viewManager)
        {
            var pin = viewManager.ShowPinDialog("Введите пин код администратора");
            return !string.IsNullOrEmpty(pin) && PluginContext.Operations.HasAdministratorRights(pin);
        }
    }
}
