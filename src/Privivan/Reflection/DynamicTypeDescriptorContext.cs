using System;
using System.ComponentModel;

namespace Privivan.Reflection
{
    /// <summary>
    /// A type descriptor context built on the spot for one property of one object, for calling
    /// converters, editors and validators outside a property grid. Services come from the object
    /// when it is a service provider, then from the container.
    /// </summary>
    public class DynamicTypeDescriptorContext : ITypeDescriptorContext
    {
        #region Fields

        private readonly object m_objInstance;
        private readonly PropertyDescriptor m_objPropertyDescriptor;
        private readonly IContainer m_objContainer;

        #endregion Fields
        #region Constructors

        public DynamicTypeDescriptorContext(object objInstance, PropertyDescriptor objPropertyDescriptor)
            : this(objInstance, objPropertyDescriptor, null)
        {
        }

        public DynamicTypeDescriptorContext(object objInstance, PropertyDescriptor objPropertyDescriptor, IContainer objContainer)
        {
            m_objInstance = objInstance;
            m_objPropertyDescriptor = objPropertyDescriptor;
            m_objContainer = objContainer;
        }

        #endregion Constructors
        #region ITypeDescriptorContext Members

        public IContainer Container
        {
            get { return m_objContainer; }
        }

        public object Instance
        {
            get { return m_objInstance; }
        }

        public PropertyDescriptor PropertyDescriptor
        {
            get { return m_objPropertyDescriptor; }
        }

        /// <summary>
        /// Nothing can veto a change made through this context.
        /// </summary>
        public bool OnComponentChanging()
        {
            return true;
        }

        /// <summary>
        /// There is no designer behind this context to tell of the change.
        /// </summary>
        public void OnComponentChanged()
        {
        }

        public object GetService(Type objServiceType)
        {
            IServiceProvider objServiceProvider = m_objInstance as IServiceProvider;
            object objService = null;

            if (objServiceProvider != null)
                objService = objServiceProvider.GetService(objServiceType);

            if (objService == null && m_objContainer is IServiceProvider)
                objService = ((IServiceProvider)m_objContainer).GetService(objServiceType);

            return objService;
        }

        #endregion ITypeDescriptorContext Members
    }
}
