using System;
using System.Windows;

namespace Plugin.Sdk.Wpf.Services
{
    /// <summary>
    /// Adds the plug-in's light or dark theme to the application's resources.
    /// </summary>
    public abstract class ResourceService
    {
        protected abstract bool IsDarkTheme { get; }

        public void Load()
        {
            var theme = IsDarkTheme ? "Dark" : "Light";
            Application.Current.Resources.MergedDictionaries.Add(new ResourceDictionary
            {
                Source = new Uri($"pack://application:,,,/Plugin.App;component/Plugin.Sdk/Wpf/Themes/{theme}.xaml")
            });
        }
    }
}
