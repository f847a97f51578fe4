using Autofac.Core;
using Plugin.Sdk.Wpf.Enums;
using Plugin.Sdk.Wpf.Helpers;

namespace Plugin.Sdk.Wpf.Interfaces
{
    public interface IDialogService
    {
        /// <summary>
        /// Resolves the view model with its screen and the given parameters and shows its view in a window.
        /// </summary>
        void ShowDialog<TViewModel>(ProcessAttachingType attachingType, ScreenInfo screen, params Parameter[] parameters)
            where TViewModel : class;

        void ShowNotification(string title, string message, string buttonText);
    }
}
