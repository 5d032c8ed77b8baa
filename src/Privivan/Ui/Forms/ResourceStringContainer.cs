using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Reflection;
using System.Runtime.Versioning;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Privivan.ComponentModel;
using Privivan.Resource;

namespace Privivan.Ui.Forms
{
    /// <summary>
    /// Represents a ResourceStringContainer which inherits from DisposableComponent.
    /// </summary>
    public sealed class ResourceStringContainer : DisposableComponent, ISupportInitialize
    {
        /// <summary>
        /// Passing the container registers this component with it, so it is disposed together with
        /// the form's other components.
        /// </summary>
        public ResourceStringContainer(IContainer objContainer)
            : base(objContainer)
        {
        }

        #region Properties

        /// <summary>
        /// Gets the collection of a managed resource strings. This property is obfuscation-safe.
        /// </summary>
        /// <value>A ResourceStringCollection containing the managed resource strings.</value>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content), MergableProperty(false), DisplayName("Resource Strings"), Description("List of custom resources strings."), Obfuscation(Exclude = true)]
        [Editor(typeof(ResourceStringCollectionDesigner), typeof(UITypeEditor))]
        public ResourceStringCollection Items
        {
            // Created lazily so designer code can add items through the getter without a setter;
            // Content serialization depends on this.
            get
            {
                if (m_objItems == null)
                {
                    m_objItems = new ResourceStringCollection();
                }
                return m_objItems;
            }
        } private ResourceStringCollection m_objItems;

        #endregion

        #region ISupportInitialize Members

        /// <summary>
        /// Signals the object that initialization is starting.
        /// </summary>
        public void BeginInit()
        {
        }

        /// <summary>
        /// Signals the object that initialization is complete.
        /// </summary>
        public void EndInit()
        {
        }

        #endregion
        
        #region Dispose

        protected override void Dispose(bool bIsDisposing)
        {
            if (IsDisposed == false)
            {
                if (bIsDisposing)
                {
                    // Disposing the collection also disposes every ResourceString in it; the field
                    // is then cleared so a second call does nothing.
                    if (m_objItems != null)
                    {
                        m_objItems.Dispose();
                        m_objItems = null;
                    }
                }
            }
            // Called outside the IsDisposed check so the base class keeps its own state consistent
            // on every call.
            base.Dispose(bIsDisposing);
        }

        #endregion
    }
}
