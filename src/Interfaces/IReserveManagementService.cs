/*
 * Contract for refreshing, clearing, and setting reserves by order number and text.
 */
namespace Plugin.App.Interfaces
{
    public interface IReserveManagementService
    {
        void RefreshReserves();
        void ClearReserves();
        void SetReserve(int orderNumber, string text);
    }
}
