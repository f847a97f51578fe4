using System;

namespace Plugin.Sdk.Attributes
{
    /// <summary>
    /// Marks a class that the plug-in creates at its start and disposes when it is unloaded.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class PrecreationAttribute : Attribute
    {
    }
}
