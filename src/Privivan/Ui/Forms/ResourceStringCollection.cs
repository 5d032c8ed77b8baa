using System.ComponentModel.Design;
using Privivan.Collections;

namespace Privivan.Ui.Forms
{
    /// <summary>
    /// Represents a ResourceStringCollection which inherits from the ListBase generic class.
    /// </summary>
    public class ResourceStringCollection : ListBase<ResourceString>
    {
        public ResourceStringCollection()
        {
        }

        /// <summary>
        /// Rejecting null entries lets consumers read Value from any element without a null check.
        /// </summary>
        protected override bool AllowNull
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// The collection owns its strings, so disposing it also disposes every ResourceString it
        /// holds.
        /// </summary>
        protected override bool DisposeItems
        {
            get
            {
                return true;
            }
        }
    }
}
