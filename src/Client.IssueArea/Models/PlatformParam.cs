/*
 * Body of SetInfo: the order number and text to show.
 */
namespace Client.IssueArea.Models
{
    public class PlatformParam
    {
        public string OrderNumber { get; set; }
        public string Text { get; set; }
    }
}
