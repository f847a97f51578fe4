/*
 * Opens the issue area configurator dialog for users with administrator rights and shows an error
 * notice to everyone else.
 */
using Autofac;
using LazyCache;
using Resto.Front.Api.UI;
using Plugin.App.Interfaces;
using Plugin.App.Wpf.ViewModels;
using Plugin.Sdk.Interfaces;
using Plugin.Sdk.Wpf.Enums;
using Plugin.Sdk.Wpf.Extensions;
using Plugin.Sdk.Wpf.Helpers;
using Plugin.Sdk.Wpf.Interfaces;
using Plugin.Sdk.Wpf.ViewModels;
using Serilog;

namespace Plugin.App.Services
{
    public class ViewService : IViewService
    {
        private readonly IDialogService _dialogService;

        public ViewService(IDialogService dialogService)
        {
            _dialogService = dialogService;
        }


        public void ShowIssueAreaConfiguration(IViewManager viewManager)
        {
            if (viewManager.CheckAdminPermission())
            {
                // The dialog opens in parallel on the primary screen. The named parameter feeds
                // the view model's viewManager constructor argument by name, so the name must
                // match that argument.
                _dialogService.ShowDialog<IssueAreaConfiguratorViewModel>(ProcessAttachingType.Parallel, ScreenHelper.GetPrimaryScreen(),
                    new NamedParameter("viewManager", viewManager));
            }
            else
            {
                _dialogService.ShowNotification("Ошибка", "Для сохранения данных необходимо использовать пин код пользователя с правами администратора.", "Назад");
            }
        }
    }
}
