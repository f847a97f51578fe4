/*
 * Plain data holding an order number, text, and integer color and effect values for a platform.
 */
namespace Plugin.App.Models
{
    public class PlatformContent
    {
        public int OrderNumber { get; set; }
        public string Text { get; set; }
        public int Color { get; set; }
        public int Effect { get; set; }
    }
}
