namespace Client.IssueArea.Enums
{
    public enum PlatformState
    {
        /// <summary>
        /// The display shows no order.
        /// </summary>
        NotSet,
        OrderShown
    }
}
