/*
 * A generic list base for file object collections that reports whether any item needs writing and
 * offers overridable no-op hooks for applying the list.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Privivan;
using Privivan.Reflection;
using Privivan.Ui;

namespace Belribex.ImagePrint.Client.Data.File
{
    [Serializable]
    [XmlRoot(Namespace = BritetecFileObject.Namespace)]
    public abstract class BritetecFileObjectCollection<T> : List<T>
        where T : class, IBritetecFileObject
    {
        /// <summary>
        /// Returns true as soon as one item has ShouldWrite; an empty list, or one whose items all
        /// return false, yields false.
        /// </summary>
        [XmlIgnore]
        public bool ShouldWrite
        {
            get
            {
                if (Count > 0)
                {
                    for (int i = 0; i < Count; i++)
                    {
                        if (this[i].ShouldWrite)
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
        }
        public virtual void ApplyFrom(IBritetecFileDataSourceContext objContext, IBritetecObjectChildCollection objObject) {}
        public virtual void ApplyTo(IBritetecFileDataSourceContext objContext, IBritetecObjectChildCollection objObject) {}

    }
}
