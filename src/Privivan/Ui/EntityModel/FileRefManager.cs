using System;

namespace Privivan.Ui.EntityModel
    {
    /// <summary>
    /// Keeps the file reference state of one entity for an EntityFileProperty, which stores one
    /// manager per entity in the entity's value slot; the manager is created on first access and
    /// loaded once, on the first access that needs it.
    /// </summary>
    public class FileRefManager
        {
        private bool m_bIsLoaded;

        #region Construction

        public FileRefManager()
            {
            }

        #endregion

        /// <summary>
        /// Loads the manager the first time it is called; later calls do nothing.
        /// </summary>
        public void EnsureLoaded()
            {
            if (m_bIsLoaded)
                return;

            Load();
            m_bIsLoaded = true;
            }

        /// <summary>
        /// Override in a derived manager (see EntityFileProperty.CreateFileRefManager) to read the
        /// file reference; the base manager holds no more than its loaded state.
        /// </summary>
        protected virtual void Load()
            {
            }
        }
    }
