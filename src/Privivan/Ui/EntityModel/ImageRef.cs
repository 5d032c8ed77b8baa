/*
 * Subclasses FileRef with matching constructors and no members of its own; the ID constructor
 * forwards to FileRef(object).
 */
using System;

namespace Privivan.Ui.EntityModel
    {
    public class ImageRef : FileRef
        {
        #region Construction

        public ImageRef()
            {
            }

        public ImageRef(Object objId)
            : base(objId)
            {
            }

        #endregion
        }
    }
