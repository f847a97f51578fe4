/*
 * Contract for showing the issue-area configuration through a given view manager.
 */
using Resto.Front.Api.UI;

namespace Plugin.App.Interfaces
{
    public interface IViewService
    {
        void ShowIssueAreaConfiguration(IViewManager viewManager);
    }
}
