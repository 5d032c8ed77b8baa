/*
 * Wraps one localizable string in a designer component, so it can be edited with a multiline
 * editor and serialized per culture. Both the implicit conversion and ToString return Value, so an
 * instance can stand in wherever a string is expected.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing.Design;
using System.Reflection;
using System.Windows.Forms.Design;
using Privivan.ComponentModel.Design;

namespace Privivan.Ui.Forms
{
    /// <summary>
    /// Represents a ResourceString which inherits from <strong>System.ComponentModel.Component</strong>.
    /// </summary>
    [Serializable,DesignTimeVisible(false),ToolboxItem(false),DebuggerDisplay("{GetType().Name}, Value = {Value}")]
    public class ResourceString : Component
    {
        public ResourceString()
        {
        }

        [Category("Appearance"), Obfuscation(Exclude = true), Localizable(true), Editor(typeof(MultilineStringEditor), typeof(UITypeEditor)),Bindable(false)]
        public string Value { get; set; }
        /// <summary>
        /// Gives null when Value was never set, and throws when objEntry itself is null, because
        /// Value is read without a check.
        /// </summary>
        public static implicit operator string(ResourceString objEntry)
        {
            return objEntry.Value;
        }
        public override string ToString()
        {
            return Value;
        }
    }
}
