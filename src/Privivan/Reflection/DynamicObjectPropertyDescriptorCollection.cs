using System.ComponentModel;

namespace Privivan.Reflection
{
    /// <summary>
    /// Collection de description de propriétés d'un objet dynamique.
    /// </summary>
    public class DynamicObjectPropertyDescriptorCollection : DisposableObject
    {
        //
        // Attributes.
        //

        // Instance concernée par le accès.
        private DynamicObject m_objOwner;

        //
        // Constructor(s).
        //

        public DynamicObjectPropertyDescriptorCollection(DynamicObject objOwner)
        {
            // The owner is kept by reference and cleared on Dispose, so reading or writing values
            // after disposal has no owner to work on.
            m_objOwner = objOwner;
        }

        //
        // Properties.
        //

        /// <summary>
        /// Accès à l'instance concernée.
        /// </summary>
        public DynamicObject Owner
        {
            get { return m_objOwner; }
        }

        /// <summary>
        /// Accès indexé.
        /// </summary>
        /// <param name="strPropertyName"></param>
        /// <returns></returns>
        public object this[string strPropertyName]
        {
            // The indexer always matches names case-sensitively, through the TypeDescriptor
            // lookup.
            get { return GetValue(strPropertyName, false); }
            set { SetValue(strPropertyName, false, value); }
        }

        //
        // Method(s).
        //

        /// <summary>
        /// Retoure la valeur d'une propriété.
        /// </summary>
        /// <param name="strPropertyName"></param>
        /// <param name="bIgnoreCase"></param>
        /// <returns></returns>
        private object GetValue(string strPropertyName, bool bIgnoreCase)
        {
            // The descriptor is used without a null check, so an unknown name fails here rather
            // than returning a default value.
            PropertyDescriptor objProperty = FindProperty(strPropertyName, bIgnoreCase);

            return objProperty.GetValue(Owner);
        }

        /// <summary>
        /// Affecte une valeur à une propriété.
        /// </summary>
        /// <param name="strPropertyName"></param>
        /// <param name="bIgnoreCase"></param>
        /// <param name="objValue"></param>
        private void SetValue(string strPropertyName, bool bIgnoreCase, object objValue)
        {
            PropertyDescriptor objProperty = FindProperty(strPropertyName, bIgnoreCase);

            objProperty.SetValue(Owner, objValue);
        }

        /// <summary>
        /// Case-insensitive search goes through the shared utility; otherwise the TypeDescriptor
        /// collection's indexer is used directly.
        /// </summary>
        private PropertyDescriptor FindProperty(string strPropertyName, bool bIgnoreCase)
        {
            if (bIgnoreCase)
            {
                return Privivan.ComponentModel.PropertyDescriptorUtility.FindProperty(Owner, strPropertyName, bIgnoreCase);
            }
            else
            {
                return TypeDescriptor.GetProperties(Owner)[strPropertyName];
            }
        }

        /// <summary>
        /// Libèration des ressources gérées ou non, en fonction du paramètre fourni.
        /// </summary>
        /// <param name="bIsDisposing"></param>
        protected override void Dispose(bool bIsDisposing)
        {
            if (!IsDisposed)
            {
                if (bIsDisposing)
                {
                    // Only the reference is cleared; the owner itself is not disposed by this
                    // collection.
                    m_objOwner = null;
                }
            }

            // Always chained, even when already disposed, so the base class keeps its own disposal
            // logic.
            base.Dispose(bIsDisposing);
        }
    }
}
