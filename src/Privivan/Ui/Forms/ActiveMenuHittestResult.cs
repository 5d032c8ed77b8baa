using System;

using Privivan.Globalization;


namespace Privivan.Ui.Forms
{
    /// <summary>
    /// Represents the results of a hittest on an <see cref="ActiveMenu"/>.
    /// </summary>
    public class ActiveMenuHittestResult : DisposableObject
    {
        /// <summary>
        /// <see cref="ActiveMenuObject"/> that was hit.
        /// </summary>
        private ActiveMenuObject m_objItem; // = null



        /// <summary>
        /// Initializes a new <see cref="ActiveMenuHittestResult"/>.
        /// </summary>
        public ActiveMenuHittestResult()
        {
        }

        /// <summary>
        /// Initializes a new <see cref="ActiveMenuHittestResult"/>.
        /// </summary>
        public ActiveMenuHittestResult(ActiveMenuObject objItem)
        {
            // A null objItem gives a result that is not valid, the same as the parameterless
            // constructor.
            m_objItem = objItem;
        }


        /// <summary>
        /// Gets the <see cref="ActiveMenuObject"/> that was hit.
        /// </summary>
        public ActiveMenuObject Item
        {
            get
            {
                return m_objItem;
            }
        }

        /// <summary>
        /// Gets a bool indicating whether the hittest result is valid.
        /// </summary>
        public bool IsValid
        {
            get
            {
                // A hittest over empty space yields a result with no item, so callers must check
                // IsValid before they use Item.
                return (null != m_objItem);
            }
        }


        #region Dispose


        /// <summary>
        /// Releases the resources used by the <see cref="ActiveMenuHittestResult"/> object.
        /// </summary>
        /// <param name="bIsDisposing">
        /// Indicates whether the method was called from <see cref="IDisposable.Dispose()"/>.
        /// </param>
        protected override void Dispose(bool bIsDisposing)
        {
            if (!this.IsDisposed)
            {
                if (bIsDisposing)
                {
                    // Only the reference is dropped here; the hit object belongs to the menu and
                    // is not disposed by the result.
                    m_objItem = null;
                }
            }


            base.Dispose(bIsDisposing);
        }
        #endregion
    }
}
