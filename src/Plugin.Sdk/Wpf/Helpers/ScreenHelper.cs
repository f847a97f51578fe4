using System.Windows;

namespace Plugin.Sdk.Wpf.Helpers
{
    /// <summary>
    /// A screen that a window is placed on; its work area is read when the window is placed.
    /// </summary>
    public sealed class ScreenInfo
    {
        public Rect WorkArea => SystemParameters.WorkArea;
    }

    public static class ScreenHelper
    {
        public static ScreenInfo GetPrimaryScreen() => new();
    }
}
