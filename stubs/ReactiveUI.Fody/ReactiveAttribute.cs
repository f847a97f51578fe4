// Stand-in of ReactiveUI.Fody, which no registry serves: the attribute that ModuleWeaver acts on.
using System;

namespace ReactiveUI.Fody.Helpers
{
    /// <summary>
    /// Marks an auto-property of a ReactiveObject whose setter raises ReactiveUI's change notification.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class ReactiveAttribute : Attribute
    {
    }
}
