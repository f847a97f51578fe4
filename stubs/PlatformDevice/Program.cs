// Stand-in of the pickup displays (device): one display per address given on the command line.
using System;
using System.Linq;
using System.Net;

namespace PlatformDevice
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var displays = args.Select(arg => new Display(IPAddress.Parse(arg))).ToDictionary(display => display.Address.ToString());
            foreach (var display in displays.Values) Console.WriteLine(display);
            Console.WriteLine("Type a display's address when a customer takes the order shown there.");

            string line;
            while ((line = Console.ReadLine()) != null)
            {
                if (displays.TryGetValue(line.Trim(), out var display)) display.TakeOrder();
                else if (line.Trim().Length > 0) Console.WriteLine($"No display at \"{line.Trim()}\"");
            }
        }
    }
}
