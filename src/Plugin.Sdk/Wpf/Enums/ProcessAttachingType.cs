namespace Plugin.Sdk.Wpf.Enums
{
    public enum ProcessAttachingType
    {
        /// <summary>
        /// The window runs on a UI thread of its own, beside the host's.
        /// </summary>
        Parallel
    }
}
