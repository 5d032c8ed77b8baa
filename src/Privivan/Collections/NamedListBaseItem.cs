#region References

using System;
using System.Windows.Forms;

#endregion

namespace Privivan.Collections
{
    /// <summary>
    /// The base class for all named list items. If you want to create a new
    /// list type, use this as a starting point.
    /// </summary>
    public abstract class NamedListBaseItem : DisposableObject, INamedListBaseItem
    {
        private string m_strName;

        #region Methods (4) 

        // Protected Methods (4) 

        /// <summary>
        /// This method validates the given name. For some list, an empty name
        /// is allowed.
        /// </summary>
        /// <param name="strName">The name to validate.</param>
        protected abstract void ValidateName(string strName);

        /// <summary>
        /// This methods is called if the name of the object is about to
        /// change. Override this method to implement your own behaviour.
        /// </summary>
        /// <param name="e">A reference to <see cref="EventArgs.Empty"/>.</param>
        protected virtual void OnNameChanging(EventArgs e)
        {
            if (NameChanging != null)
                NameChanging(this, e);
        }

        /// <summary>
        /// This methods is called if the name of the object has been
        /// changed. Override this method to implement your own behaviour.
        /// </summary>
        /// <param name="e">A reference to <see cref="EventArgs.Empty"/>.</param>
        protected virtual void OnNameChanged(EventArgs e)
        {
            if (NameChanged != null)
                NameChanged(this, e);
        }

        /// <summary>
        /// This methods is called to dispose of the object. Note that after this call, 
        /// the object will have entered the "disposed" state, which means that other methods and 
        /// properties may throw exeptions.
        /// </summary>
        /// <param name="bIsDisposing">true if the method is called from the <see cref="DisposableObject.Dispose()"/> method, false if the
        /// method is called from a destructor.</param>
        protected override void Dispose(bool bIsDisposing)
        {
            if (!IsDisposed)
            {
                // Managed references are only cleared on an explicit Dispose, not from the
                // finalizer.
                if (bIsDisposing)
                {
                    m_strName = null;

                    // Dropping the handlers releases the item's references to its listeners, and
                    // the events no longer fire.
                    NameChanging = null;
                    NameChanged = null;
                }
            }

            // The base is called on every call, even after the item is already disposed.
            base.Dispose(bIsDisposing);
        }

        #endregion Methods 

        #region Events (2) 

        /// <summary>
        /// This event occures if the name of the object is about to
        /// change.
        /// </summary>
        [field: NonSerialized]
        public event EventHandler NameChanging;

        /// <summary>
        /// This event occures if the name of the object has been
        /// changed.
        /// </summary>
        [field: NonSerialized]
        public event EventHandler NameChanged;

        #endregion Events 

        #region Constructors (2) 

        /// <summary>
        /// This constructor creates an unnammed <see cref="NamedListBaseItem"/>
        /// object.
        /// </summary>
        protected NamedListBaseItem()
        {
        }

        /// <summary>
        /// This constructor creates an named <see cref="NamedListBaseItem"/>
        /// object.
        /// </summary>
        protected NamedListBaseItem(string strName)
        {
            // This runs before any derived constructor body, so a ValidateName override must not
            // rely on fields of the derived class. The parameterless constructor skips validation
            // and leaves the name null.
            ValidateName(strName);

            m_strName = strName;
        }

        #endregion Constructors 

        #region Properties (1) 

        /// <summary>
        /// The name of the object.
        /// </summary>
        public string Name
        {
            get { return m_strName; }
            set
            {
                // Validation comes first, so a rejected name raises neither event and the old name
                // is kept.
                ValidateName(value);

                // Both events are raised even when the new value equals the current name. If a
                // NameChanging handler throws, the name stays unchanged and NameChanged is not
                // raised.
                OnNameChanging(EventArgs.Empty);

                m_strName = value;

                OnNameChanged(EventArgs.Empty);
            }
        }

        #endregion Properties 
    }
}
