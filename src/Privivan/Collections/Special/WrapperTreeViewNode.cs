/*
 * Wraps an arbitrary item in a text-and-image node acting as an IChildWrapper. Load stores the
 * item, subscribes to its UIPropertyChanged event when it is an IUIObject, then calls
 * OnLoadWrapper. Unload calls OnUnloadWrapper, unsubscribes and drops the item. Subclasses react
 * to changes in the item by overriding OnItemPropertyChanged. While IsWrapper is true, lazy
 * loading and service lookups are passed on to the item after the node's own handling. The node
 * never has children and returns false for AllowTrackChanges.
 */
using System;
using System.ComponentModel;
using Privivan.Ui;
using static Privivan.Ui.UIObject;
using Privivan.Runtime;

namespace Privivan.Collections.Special
{
    //--------------------------------------------------------------------------------
    public abstract class WrapperTreeViewNode : ImageAndTextTreeViewNode, IChildWrapper
    {
        /// <summary>
        /// The wrapped item. It is set only by Load and cleared by Unload and Dispose.
        /// </summary>
        private object m_objItem;

        //--------------------------------------------------------------------------------
        protected WrapperTreeViewNode()
        {
        }

        [Browsable(false)]
        public override bool AllowTrackChanges
        {
            // Returns false regardless of the wrapped item.
            get { return false; }
        }

        //--------------------------------------------------------------------------------
        [field: NonSerialized]
        public event ChildWrapperPropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(ChildWrapperPropertyChangedEventArgs e)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, e);
            }
        }

        #region IChildWrapper Members

        void IChildWrapper.Load(object objItem)
        {
            // A previously loaded item is unsubscribed first, so the node listens to one item at
            // most. Unlike Unload, this path does not call OnUnloadWrapper for the old item.
            if (m_objItem != null)
            {
                RemoveItemListeners(m_objItem);
                m_objItem = null;
            }
            // A null item may be stored: the listener helpers ignore anything that is not an
            // IUIObject, and OnLoadWrapper still runs.
            m_objItem = objItem;
            AddItemListeners(m_objItem);
            OnLoadWrapper(m_objItem);
        }

        void IChildWrapper.Unload()
        {
            // Does nothing when no item is loaded, so repeated Unload calls have no effect.
            if (m_objItem != null)
            {
                // The hook runs while the item is still stored and subscribed, before the listener
                // is removed.
                OnUnloadWrapper(m_objItem);
                RemoveItemListeners(m_objItem);
                m_objItem = null;
            }
        }

        //--------------------------------------------------------------------------------
        protected virtual void OnLoadWrapper(object objItem)
        {
        }

        //--------------------------------------------------------------------------------
        protected virtual void OnUnloadWrapper(object objItem)
        {
        }

        //--------------------------------------------------------------------------------
        private void AddItemListeners(object objItem)
        {
            IUIObject objWatcher = objItem as IUIObject;
            if (objWatcher != null)
            {
                objWatcher.UIPropertyChanged += new UIObjectChangedEventHandler(this.OnItemPropertyChanged);
            }
        }

        //--------------------------------------------------------------------------------
        protected virtual void OnItemPropertyChanged(object sender, UIObjectChangedEventArgs e)
        {
        }

        //--------------------------------------------------------------------------------
        private void RemoveItemListeners(object objItem)
        {
            IUIObject objWatcher = objItem as IUIObject;
            if (objWatcher != null)
            {
                // A new delegate for the same method on the same instance compares equal to the
                // one added, so this removes the earlier subscription.
                objWatcher.UIPropertyChanged -= new UIObjectChangedEventHandler(OnItemPropertyChanged);
            }
        }

        #endregion

        [Browsable(false)]
        public object Item
        {
            get { return m_objItem; }
        }

        #region ITreeViewNode Members

        [Browsable(false)]
        public virtual bool IsWrapper
        {
            get { return true; }
        }

        public override void EnsureLoadedAsync(IAsyncInvokeProvider objInvokes, LoadableObjectPropertyEnsureLoadedOptions intOptions)
        {
            base.EnsureLoadedAsync(objInvokes, intOptions);

            // Base loading runs first. Then, if IsWrapper is true and ChildWrapper.GetItem returns
            // an ILoadableObject, the same invoke provider and options are passed on to it.
            ILoadableObject objLoadable = this.IsWrapper ? Privivan.Ui.UIObject.ChildWrapper.GetItem(this) as ILoadableObject : null;
            if (objLoadable != null)
            {
                objLoadable.EnsureLoadedAsync(objInvokes, intOptions);
            }
        }

        [Browsable(false)]
        public override bool SupportsChildren
        {
            // Wrapper nodes are leaves: children are not supported, whatever the wrapped item is.
            get { return false; }
        }

        #endregion

        #region IServiceProvider Members

        public override object GetService(Type objServiceType)
        {
            // The node's own services take priority. The wrapped item is asked only when the base
            // returns null, IsWrapper is true and the item implements IServiceProvider.
            object objValue = base.GetService(objServiceType);
            if (objValue != null)
            {
                return objValue;
            }

            IServiceProvider objProvider = this.IsWrapper ? Privivan.Ui.UIObject.ChildWrapper.GetItem(this) as IServiceProvider : null;
            if (objProvider != null)
            {
                return objProvider.GetService(objServiceType);
            }

            return null;
        }

        #endregion

        //--------------------------------------------------------------------------------
        protected override void Dispose(bool bIsDisposing)
        {
            if (!this.IsDisposed)
            {
                if (bIsDisposing)
                {
                    if (m_objItem != null)
                    {
                        // Unsubscribes from the item without calling OnUnloadWrapper.
                        RemoveItemListeners(m_objItem);
                        m_objItem = null;
                    }

                    // Setting the event to null drops all PropertyChanged subscribers held by the
                    // disposed node.
                    this.PropertyChanged = null;
                }
            }

            base.Dispose(bIsDisposing);
        }
    }
}
