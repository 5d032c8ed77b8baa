using System;

namespace Privivan.Ui.Forms
{
    /// <summary>
    /// Marks a type or member as part of the public API of the framework: it is meant to be used
    /// from outside, even where nothing in the framework uses it.
    /// </summary>
    [AttributeUsage(AttributeTargets.All, Inherited = false)]
    public sealed class PublicAPIAttribute : Attribute
    {
        public PublicAPIAttribute()
        {
        }
    }
}
