/*
 * Keeps one editor control per editor type and shows one of them at a time, filling a container.
 * GetCreateEditorControl first unloads the data of every editor in the container. It then reuses
 * the cached editor for the requested type, or creates one through the UiService. It starts an
 * asynchronous load and swaps that editor into the container unless it is already the first child.
 * The cache, container and selected editor are shared state. Dispose releases them, disposing the
 * editors found in the container and then every cached editor.
 */
using Privivan.Ui.Forms;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Privivan.Ui.EntityModel.Forms
{
    public class EditorControlManager<T> : DisposableObject, IUiServiceProvider where T : Control, ILoadableControl, IUiServiceConsumer
    {
         public EditorControlManager( UiService objUiService, Control objContainer )
        {
            m_objUiService = objUiService;
            m_objContainer = objContainer;
        }
        public T SelectedItem
        {
            get
            {
                return m_objSelectedItem;
            }
        }        
        public Control Container
        {
            get
            {
                return m_objContainer;
            }
        }
        public UiService UiService
        {
            get
            {
                return m_objUiService;
            }
        }
        /// <summary>
        /// Every call unloads all editors in the container, including the one about to be selected
        /// again. That editor is then reloaded, so repeated requests for the same type each cause a
        /// fresh asynchronous load.
        /// </summary>
        public T GetCreateEditorControl( Type objEditorType )
        {
            if ( m_objEditors == null )
            {
                m_objEditors = new Dictionary<Type, T>();
            }
            foreach ( Control objCtrl in this.Container.Controls )
            {
                if ( objCtrl is T objHost )
                {
                    objHost.UnloadData();
                }
            }
            // A new editor starts loading as soon as it is created; a cached editor is
            // reloaded here, since its data was unloaded above.
            if ( !m_objEditors.TryGetValue( objEditorType, out T objEditor ) )
            {
                objEditor = ( T ) this.UiService.CreateInstance( objEditorType );
                objEditor.LoadDataAsync();
                m_objEditors.Add( objEditorType, objEditor );
            }
            else
            {
                objEditor.LoadDataAsync();
            }
            // When the requested editor is already the first child, the container is left
            // untouched and only the selection changes.
            if ( this.Container.Controls.Count > 0 )
            {
                if ( this.Container.Controls[0] == objEditor )
                {
                    m_objSelectedItem = objEditor;
                    return objEditor;
                }
            }                     
            // Clear removes the previous editors without disposing them, so they stay in the cache
            // for reuse.
            this.Container.Controls.Clear();
            objEditor.Dock = DockStyle.Fill;
            this.Container.Controls.Add( objEditor );
            objEditor.BringToFront();
            objEditor.Visible = true;                                    
            m_objSelectedItem = objEditor;
            return objEditor;
        }
        protected override void Dispose( bool bIsDisposing )
        {
            if ( !this.IsDisposed )
            {
                if ( bIsDisposing )
                {
                    if ( m_objContainer != null )
                    {
                        foreach ( Control objChild in m_objContainer.Controls )
                        {
                            if ( objChild is T objScreen )
                            {
                                objScreen.Dispose();
                            }
                        }
                    }
                    m_objContainer = null;
                    if ( m_objEditors != null )
                    {
                        foreach ( T objCtrl in m_objEditors.Values )
                        {
                            objCtrl.Dispose();
                        }
                        m_objEditors.Clear();
                        m_objEditors = null;
                    }
                    m_objSelectedItem = null;
                    m_objContainer = null;
                    m_objUiService = null;
                }                
            }
            base.Dispose( bIsDisposing );
        }
        private Control m_objContainer;
        /// <summary>
        /// Cache keyed by editor type, holding one instance per type; created on the first request.
        /// </summary>
        private Dictionary<Type, T> m_objEditors;
        private UiService m_objUiService;
        private T m_objSelectedItem;
    }
}
