/*
 * Opens plug-in windows. ShowDialog returns at once and hands the work to a background STA thread.
 * That thread resolves the view and its view model from the scope and shows them modally, centred
 * on the given screen. The view model receives the caller's parameters plus an IScreen whose View
 * is that window. ShowNotification instead blocks its calling thread until its modal window
 * closes.
 */
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using Autofac;
using Autofac.Core;
using Plugin.Sdk.Wpf.Enums;
using Plugin.Sdk.Wpf.Helpers;
using Plugin.Sdk.Wpf.Interfaces;
using Plugin.Sdk.Wpf.ViewModels;
using ReactiveUI;

namespace Plugin.Sdk.Wpf.Services
{
    public sealed class DialogService : IDialogService
    {
        private readonly ILifetimeScope _scope;

        public DialogService(ILifetimeScope scope)
        {
            _scope = scope;
        }

        public void ShowDialog<TViewModel>(ProcessAttachingType attachingType, ScreenInfo screen, params Parameter[] parameters)
            where TViewModel : class
        {
            // The theme is in place before the first window opens.
            _scope.Resolve<ResourceService>();

            // ProcessAttachingType.Parallel: the window gets a UI thread of its own.
            var thread = new Thread(() => ShowWindow<TViewModel>(screen, parameters));
            // WPF windows need a single-threaded apartment; without STA, creating the Window
            // throws.
            thread.SetApartmentState(ApartmentState.STA);
            // A background thread does not keep the process alive when a window is still open at
            // exit.
            thread.IsBackground = true;
            thread.Start();
        }

        public void ShowNotification(string title, string message, string buttonText)
        {
            new Window
            {
                Title = title,
                SizeToContent = SizeToContent.WidthAndHeight,
                WindowStartupLocation = WindowStartupLocation.CenterScreen,
                Content = new StackPanel
                {
                    Margin = new Thickness(16),
                    Children =
                    {
                        new TextBlock { Text = message, Margin = new Thickness(0, 0, 0, 16) },
                        new Button { Content = buttonText, IsCancel = true }
                    }
                }
            }.ShowDialog();
        }

        private void ShowWindow<TViewModel>(ScreenInfo screen, Parameter[] parameters) where TViewModel : class
        {
            var window = new Window { SizeToContent = SizeToContent.WidthAndHeight };
            var hostScreen = new AppRouterScreen { View = window };
            var view = _scope.Resolve<IViewFor<TViewModel>>();
            // The IScreen goes after the caller's parameters, so the view model can reach its
            // window through it.
            view.ViewModel = _scope.Resolve<TViewModel>(
                parameters.Append(new TypedParameter(typeof(IScreen), hostScreen)));
            window.Content = view;
            // Placement waits for Loaded, because ActualWidth and ActualHeight are known only
            // after layout. A 1920×1040 work area and a 400×300 window give Left 760 and Top 370.
            window.Loaded += (_, _) =>
            {
                var area = screen.WorkArea;
                window.Left = area.Left + (area.Width - window.ActualWidth) / 2;
                window.Top = area.Top + (area.Height - window.ActualHeight) / 2;
            };
            // ShowDialog runs this thread's dispatcher loop until the window closes; then the
            // thread ends.
            window.ShowDialog();
        }
    }
}
