using System.Windows;
using ReactiveUI;

namespace Plugin.Sdk.Wpf.ViewModels
{
    /// <summary>
    /// The screen of one dialog: View is the window that shows it.
    /// </summary>
    public sealed class AppRouterScreen : IScreen
    {
        public RoutingState Router { get; } = new();
        public Window View { get; set; }
    }
}
