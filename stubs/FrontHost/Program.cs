// Example host (stand-in of the POS host program): sets up the host's services, creates the plug-in and takes
// typed commands in place of the cashier and the kitchen.
using System;
using System.Configuration;
using System.IO;
using Plugin.App;
using Resto.Front.Api;
using Resto.Front.Api.Host;

namespace FrontHost
{
    public static class Program
    {
        private const string Usage = "Commands: cook <number> [client name] | menu | quit";

        public static void Main()
        {
            var configsFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ConfigurationManager.AppSettings["ConfigsFolder"]);
            var operations = new HostOperationService(ConfigurationManager.AppSettings["AdministratorPin"]);
            var notifications = new HostNotificationService();
            PluginContext.Operations = operations;
            PluginContext.Notifications = notifications;
            PluginContext.Integration = new HostIntegrationService(configsFolder);

            // The real host checks the plug-in's licence before this point; this stand-in has no licence server
            // and starts behind that check.
            var plugin = new IssueAreaPlugin();
            Console.WriteLine($"Plug-in started; log: {Path.Combine(configsFolder, IssueAreaPlugin.LogFileName)}");
            Console.WriteLine(Usage);

            string line;
            while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
            {
                var words = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length > 1 && words[0] == "cook" && int.TryParse(words[1], out var number))
                {
                    notifications.RaiseOrderUpdated(Order.WithDish(operations.Terminal.Id, number, words.Length > 2 ? words[2] : null));
                }
                else if (words.Length == 1 && words[0] == "menu")
                {
                    var viewManager = new HostViewManager(title =>
                    {
                        Console.Write($"{title}: ");
                        return Console.ReadLine();
                    });
                    foreach (var button in operations.PluginsMenu.Values) button((viewManager, null));
                }
                else if (words.Length > 0)
                {
                    Console.WriteLine(Usage);
                }
            }

            plugin.Dispose();
            Console.WriteLine("Plug-in disposed");
        }
    }
}
