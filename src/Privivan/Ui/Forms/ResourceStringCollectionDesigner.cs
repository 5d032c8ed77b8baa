/*
 * Makes the collection editor create ResourceString instances for entries added to a
 * ResourceStringCollection.
 */
using System;
using System.ComponentModel.Design;

namespace Privivan.Ui.Forms
{
    public class ResourceStringCollectionDesigner : CollectionEditor
    {
        public ResourceStringCollectionDesigner()
            : base(typeof(ResourceStringCollection))
        {
        }

        protected override Type CreateCollectionItemType()
        {
            return typeof(ResourceString);
        }
    }
}
