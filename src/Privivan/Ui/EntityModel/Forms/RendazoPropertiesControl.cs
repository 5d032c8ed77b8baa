/*
 * Shows and edits one selected UIObject, or a UIMultiEditManager standing for several, and gives
 * derived controls hooks for each stage of selecting it. An object is applied synchronously
 * through the private SelectedUIObject setter, which SelectedObject, ClearSelectedObject and
 * UnloadData use. BeginSelectObject, or a data binding on SelectedObjectAsync, applies it
 * asynchronously: OnSelectedObjectLoadData runs inside a load-manager task, then a posted
 * completion step applies the object, calls OnSelectedObjectBindData and
 * OnSelectedObjectStateChanged, and re-enables the tool strip. The selected and loading objects
 * are guarded by SelectedObjectLock. IsLoading combines the pending-load counter, the load results
 * and both load managers. While an object is selected, its property-change events and the
 * culture-change event are forwarded to virtual hooks.
 */
using Privivan.ComponentModel;
using Privivan.Drawing;
using Privivan.Globalization;
using Privivan.Globalization.Design;
using Privivan.Ui.Forms;
using Privivan.Net;
using Privivan.Runtime;
using Privivan.Text;
using Privivan.Ui;
using Privivan.Ui.EntityModel;
using Privivan.Ui.Forms.Controls;
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics.CodeAnalysis;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Drawing;
using System.Globalization;
using System.Security;
using System.Windows.Forms;
using Privivan;

namespace Privivan.Ui.EntityModel.Forms
{
    public partial class RendazoPropertiesControl: RendazoControl
    {
        #region Vars

        /// <summary>
        /// The object currently applied. It is read and written under SelectedObjectLock and set to
        /// null by ReleaseSelectedObject.
        /// </summary>
        private UIObject m_objSelectedObject;
        /// <summary>
        /// The object most recently requested by BeginSelectObject. It is compared with
        /// m_objSelectedObject so that a repeated request for the same object starts no second
        /// load.
        /// </summary>
        private UIObject m_objLoadingObject; //For loading actions only
        /// <summary>
        /// Created on first use. BeginSelectObject adds one result per load it starts, and
        /// IsLoading reports true while any of them is not completed.
        /// </summary>
        private RendazoAsyncLoadResultCollection m_objLoadResults;
        /// <summary>
        /// Created on first use by the UI service. Its Lock guards the selection fields, and its
        /// NextVersion makes older loads fail their version check.
        /// </summary>
        private IAsyncLoadManager m_objSelectedObjectLoadManager;
        /// <summary>
        /// Number of async selections started and not yet finished. BeginSelectObject increments
        /// it, and the completion step decrements it once per started load.
        /// </summary>
        private volatile int m_intSelectObjectAsyncLoad = 0;

        #endregion

        #region Constructors

        public RendazoPropertiesControl()
            : base()
        {
            InitializeComponent();

            // Writes the base property because this class hides CausesValidation behind one that
            // always reads false.
            base.CausesValidation = false;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Hides the base property: it always reads false and ignores writes, so the designer has
        /// nothing to serialize.
        /// </summary>
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never), DefaultValue(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new bool CausesValidation
        {
            get
            {
                return false;
            }
            set
            {
                //Prevent serialization of this property
            }
        }

        #endregion

        /// <summary>
        /// Does nothing here; derived controls override it.
        /// </summary>
        public virtual void Reload()
        {
        }

        #region Select Object

        /// <summary>
        /// Reading this creates the selection load manager if it does not exist yet.
        /// </summary>
        protected object SelectedObjectLock
        {
            get
            {
                return this.SelectedObjectLoadManager.Lock;
            }
        }

        protected IAsyncLoadManager SelectedObjectLoadManager
        {
            get
            {
                if (m_objSelectedObjectLoadManager == null)
                {
                    // The manager is created with this control.
                    m_objSelectedObjectLoadManager = this.UiService.CreateAsyncLoadManager(this);
                }
                return m_objSelectedObjectLoadManager;
            }
        }

        #endregion

        #region Private

        private RendazoAsyncLoadResultCollection LoadResults
        {
            get
            {
                if (m_objLoadResults == null)
                {
                    m_objLoadResults = new RendazoAsyncLoadResultCollection();
                }
                return m_objLoadResults;
            }
        }

        #region Current Culture

        /// <summary>
        /// Attached only after an object is selected. The setter removes the handler before
        /// re-adding it, so reselecting does not leave a second subscription.
        /// </summary>
        private void AddCurrentCultureListeners()
        {
            this.UiService.UIManager.CultureManager.CurrentCultureChanged += this.CultureManager_CurrentCultureChanged;
        }

        private void RemoveCurrentCultureListeners()
        {
            this.UiService.UIManager.CultureManager.CurrentCultureChanged -= this.CultureManager_CurrentCultureChanged;
        }

        private void CultureManager_CurrentCultureChanged(object sender, CultureChangedEventArgs e)
        {
            this.OnCurrentCultureChanged(e);
        }

        protected virtual void OnCurrentCultureChanged(CultureChangedEventArgs e)
        {
            //Override on deriving class
        }

        #endregion Current Culture

        #region Selected Object

        /// <summary>
        /// Callers pass only non-null objects. The PropertyChanged event and UIPropertyChanged are
        /// both attached, and each goes to the handler overload that matches its event-argument
        /// type.
        /// </summary>
        private void AddSelectedObjectListeners(UIObject objSelectedObject)
        {
            INotifyPropertyChanged objNotifyPropertyChanged = objSelectedObject;
            if (objNotifyPropertyChanged != null)
            {
                objNotifyPropertyChanged.PropertyChanged += this.SelectedObject_PropertyChanged;
            }
            objSelectedObject.UIPropertyChanged += this.SelectedObject_PropertyChanged;
        }

        private void RemoveSelectedObjectListeners(UIObject objSelectedObject)
        {
            INotifyPropertyChanged objNotifyPropertyChanged = objSelectedObject;
            if (objNotifyPropertyChanged != null)
            {
                objNotifyPropertyChanged.PropertyChanged -= this.SelectedObject_PropertyChanged;
            }
            objSelectedObject.UIPropertyChanged -= this.SelectedObject_PropertyChanged;
        }

        private void SelectedObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            this.OnSelectedObjectPropertyChanged(e);
        }

        private void SelectedObject_PropertyChanged(object sender, UIObjectChangedEventArgs e)
        {
            this.OnSelectedObjectPropertyChanged(e);
        }

        protected virtual void OnSelectedObjectPropertyChanged(UIObjectChangedEventArgs e)
        {
            //Override on deriving class
        }

        protected virtual void OnSelectedObjectPropertyChanged(PropertyChangedEventArgs e)
        {
            //Override on deriving class
        }

        #endregion Selected Object

        #endregion

        #region Sync

        /// <summary>
        /// Object-typed view of SelectedUIObject. The setter turns DBNull into null, and the cast
        /// throws for any value that is not a UIObject.
        /// </summary>
        [Bindable(BindableSupport.Yes), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public object SelectedObject
        {
            get
            {
                return this.SelectedUIObject;
            }
            private set
            {
                if (Convert.IsDBNull(value))
                {
                    value = null;
                }
                this.SelectedUIObject = (UIObject)value;
            }
        }

        #region Derived Members

        /// <summary>
        /// The base data is unloaded first, then the selection is cleared.
        /// </summary>
        protected override void UnloadData()
        {
            base.UnloadData();

            this.ClearSelectedObject();
        }

        #endregion

        /// <summary>
        /// The clear goes through the SelectedUIObject setter, whose NextVersion call also makes
        /// any load still pending fail its version check.
        /// </summary>
        public void ClearSelectedObject()
        {
            this.SelectedObject = null;
        }

        #endregion

        #region Async

        /// <summary>
        /// Target of the DataBindSelectedObjectAsync bindings. The getter returns the applied
        /// object, not the one still loading, and the setter starts BeginSelectObject without a
        /// callback.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public object SelectedObjectAsync
        {
            get
            {
                return this.SelectedObject;
            }
            set
            {
                if (Convert.IsDBNull(value))
                {
                    value = null;
                }
                this.BeginSelectObject((UIObject)value, null);
            }
        }

        #region Virtual Members

        /// <summary>
        /// Called once per BeginSelectObject. The same result is passed to both the load-data and
        /// the bind-data event args for that request.
        /// </summary>
        protected virtual RendazoAsyncLoadResult CreateLoadResult()
        {
            return new RendazoAsyncLoadResult();
        }

        #endregion
        #region Public

        public virtual void BeginSelectObject(UIObject objSelectedObject, MethodInvoker objCallback)
        {
            lock (this.SelectedObjectLock)
            {
                // Does nothing if the object is already selected or already loading. For example,
                // requesting A twice while A loads starts only one load, and requesting null when
                // nothing is selected does nothing.
                if (!object.Equals(objSelectedObject, this.SelectedObject) && !object.Equals(objSelectedObject, m_objLoadingObject))
                {
                    // Each increment here is matched by exactly one decrement in the completion
                    // step, either after a successful apply or in its finally block.
                    SafeCounter.Increment(ref m_intSelectObjectAsyncLoad);

                    // Stays disabled until a valid load finishes or SelectedUIObject is set
                    // directly.
                    this.ToolStripManager.Enabled = false;

                    m_objLoadingObject = objSelectedObject;

                    // The version is bumped before CreateContext, so a context created by an
                    // earlier request stops passing IsValidVersion. If A is requested and then B
                    // before A finishes, only B is applied.
                    this.SelectedObjectLoadManager.NextVersion();

                    // The pin lasts until the completion step disposes it.
                    IDisposable objHandle = PinneableObject.Pin(objSelectedObject);

                    // The returned handle restores the enabled state. The completion step disposes
                    // it whatever the outcome.
                    IDisposable objEnabledState = ControlUtility.Disable(this);

                    this.StartProgress();

                    IAsyncLoadContext objLoadContext = this.SelectedObjectLoadManager.CreateContext();

                    RendazoAsyncLoadResult objLoadResult = this.CreateLoadResult();
                    this.LoadResults.Add(objLoadResult);
                    this.SelectedObjectLoadManager.BeginTask(delegate (IAsyncInvokeProvider objInvokes)
                    {
                        AsyncTaskContext objTaskContext = AsyncTaskContext.Current;
                        // A null selection needs no load; the completion step just clears the
                        // selection.
                        if (objSelectedObject != null)
                        {
                            this.OnSelectedObjectLoadData(new RendazoPropertiesSelectedObjectLoadDataEventArgs(objLoadContext, objLoadResult, objInvokes, objSelectedObject));
                        }
                        return;
                    }, delegate ()
                    {
                        AsyncTaskContext objTaskContext = AsyncTaskContext.Current;
                        // The aborted flag is read in the completion delegate before the apply
                        // step is posted through the task context.
                        bool bIsAborted = objTaskContext.IsAborted;
                        bool bIsValid = false;
                        objTaskContext.PostAlways(delegate
                        {
                            bool bDecrement = false; //For the first AddSelectedObject, it will always succeed, but then on implementation error, it could try to decrement it even though it wasn't incremented yet.
                            try
                            {
                                // The object is applied only if the control is still usable, the
                                // task was not aborted, and no newer selection has bumped the
                                // version.
                                if (AsyncLoadContext.IsValidControl(this) && !bIsAborted && objLoadContext.IsValidVersion)
                                {
                                    bIsValid = true;
                                    this.SelectedUIObject = objSelectedObject;
                                    if (objSelectedObject != null)
                                    {
                                        this.OnSelectedObjectBindData(new RendazoPropertiesSelectedObjectBindDataEventArgs(objLoadContext, objLoadResult, objSelectedObject));
                                    }
                                    // The decrement comes before the callback, so any IsLoading
                                    // check run inside the callback no longer counts this load.
                                    SafeCounter.Decrement(ref m_intSelectObjectAsyncLoad);
                                    bDecrement = true;
                                    if (objCallback != null)
                                    {
                                        objCallback();
                                    }
                                }
                            }
                            finally
                            {
                                // Runs whether or not the load was applied, so the control is
                                // always re-enabled and the pin released.
                                if (objEnabledState != null)
                                {
                                    objEnabledState.Dispose();
                                    objEnabledState = null;
                                }
                                if (AsyncLoadContext.IsValidControl(this))
                                {
                                    this.StopProgress();
                                    if (!bIsValid)
                                    {
                                        lock (this.SelectedObjectLock)
                                        {
                                            // A load that was not applied no longer holds the
                                            // loading marker, so the object can be requested again.
                                            if (object.Equals(m_objLoadingObject, objSelectedObject))
                                            {
                                                m_objLoadingObject = m_objSelectedObject;
                                            }
                                        }
                                    }
                                    // The state hook and tool-strip enabling happen only for an
                                    // applied, non-aborted load.
                                    if (!bIsAborted & bIsValid)
                                    {
                                        //Activate this only when no error has occured!
                                        this.OnSelectedObjectStateChanged(new RendazoPropertiesSelectedObjectStateChangedEventArgs(objSelectedObject));
                                        this.ToolStripManager.Enabled = true;
                                    }
                                }
                                if (objHandle != null)
                                {
                                    objHandle.Dispose();
                                    objHandle = null;
                                }
                                // Covers loads that were discarded or threw before the decrement
                                // above, keeping the counter balanced.
                                if (!bDecrement)
                                {
                                    SafeCounter.Decrement(ref m_intSelectObjectAsyncLoad);
                                }
                            }
                            return;
                        });
                        return;
                    });
                }
            }
        }

        #endregion

        #region Databinding

        /// <summary>
        /// Binds SelectedObjectAsync to a property of the data source. DataSourceUpdateMode.Never
        /// means the control never writes the selection back to the source.
        /// </summary>
        public Binding DataBindSelectedObjectAsync(Object objSelectedObject, String strSelectedObjectPropertyName
            )
        {
            //Don't validate or save references to forms!
            base.CausesValidation = false;

            return DataBindingUtility.ValidateAndAdd(this.DataBindings,
                "SelectedObjectAsync", objSelectedObject, strSelectedObjectPropertyName,
                DataSourceUpdateMode.Never
                );
        }

        public Binding DataBindSelectedObjectAsync(Object objSelectedObject
            )
        {
            //Don't validate or save references to forms!
            base.CausesValidation = false;

            return DataBindingUtility.ValidateAndAdd(this.DataBindings,
                "SelectedObjectAsync", objSelectedObject,
                DataSourceUpdateMode.Never
                );
        }

        /// <summary>
        /// ReadValue pushes the source value into the control again. For a SelectedObjectAsync
        /// binding this calls BeginSelectObject, which does nothing if the value is unchanged.
        /// </summary>
        public void RefreshAllDataBindings()
        {
            foreach (Binding objBinding in this.DataBindings)
            {
                objBinding.ReadValue();
            }
        }

        #endregion

        #region Virtual members

        /// <summary>
        /// The getter returns the applied object under SelectedObjectLock.
        /// </summary>
        [Bindable(BindableSupport.No), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public UIObject SelectedUIObject
        {
            get
            {
                lock (this.SelectedObjectLock)
                {
                    return m_objSelectedObject;
                }
            }
            private set
            {
                // Called before the lock and before the equality check, so even setting the same
                // value makes pending async loads fail their version check.
                this.SelectedObjectLoadManager.NextVersion();

                lock (this.SelectedObjectLock)
                {
                    // In the designer, or when the value is unchanged, nothing is swapped and the
                    // tool strip is left as it is.
                    if (!ControlUtility.IsParentDesignMode(this) && !object.Equals(value, m_objSelectedObject))
                    {
                        IDisposable objHandle = null;
                        if (value != null)
                        {
                            // The new object stays pinned only while the swap runs.
                            objHandle = PinneableObject.Pin(value);
                        }
                        try
                        {
                            this.RemoveCurrentCultureListeners();

                            if (m_objSelectedObject != null)
                            {
                                // Detaches the old object's listeners and runs
                                // DisposeSelectedObjectCore(false) before the new object is
                                // stored.
                                this.ReleaseSelectedObject(false);
                            }

                            m_objSelectedObject = value;
                            // The loading marker is reset as well, so a later BeginSelectObject
                            // for the same object is skipped as already selected.
                            m_objLoadingObject = value;

                            if (m_objSelectedObject != null)
                            {
                                this.AddSelectedObjectListeners(m_objSelectedObject);

                                this.AddCurrentCultureListeners();
                            }
                        }
                        finally
                        {
                            if (objHandle != null)
                            {
                                objHandle.Dispose();
                                objHandle = null;
                            }
                        }
                        this.ToolStripManager.Enabled = true;
                    }
                }
            }
        }

        #endregion

        #region Other

        /// <summary>
        /// True while the base load manager or the selection load manager is busy, while any load
        /// result is incomplete, or while any async selection has not finished.
        /// </summary>
        public override bool IsLoading
        {
            get
            {
                if (this.LoadManager.IsLoading)
                {
                    return true;
                }

                if (this.SelectedObjectLoadManager.IsLoading)
                {
                    return true;
                }

                lock (this.SelectedObjectLock)
                {
                    foreach (RendazoAsyncLoadResult objLoadResult in this.LoadResults)
                    {
                        if (!objLoadResult.IsCompleted)
                        {
                            return true;
                        }
                    }
                }

                if (SafeCounter.Get(ref m_intSelectObjectAsyncLoad) > 0)
                {
                    return true;
                }

                return false;
            }
        }

        #endregion

        #endregion

        #region Derived Members

        /// <summary>
        /// Sealed, and it only calls the base method. Derived classes hook into loading through the
        /// selected-object methods instead.
        /// </summary>
        protected sealed override void OnLoadData(AsyncLoadContextEventArgs e)
        {
            base.OnLoadData(e);
        }

        protected sealed override void OnLoadDataCompleted(EventArgs e)
        {
            base.OnLoadDataCompleted(e);
        }

        protected sealed override void OnBindData(EventArgs e)
        {
            base.OnBindData(e);
        }

        #endregion

        #region Virtual Members

        /// <summary>
        /// Runs inside the load task. By default, an ILoadableObject is made to finish loading with
        /// the task's invokes; other objects are left as they are.
        /// </summary>
        protected virtual void OnSelectedObjectLoadData(RendazoPropertiesSelectedObjectLoadDataEventArgs e)
        {
            if (e.SelectedObject is ILoadableObject objLoadableObject)
            {
                objLoadableObject.EnsureLoadedAsync(e.Invokes, LoadableObjectPropertyEnsureLoadedOptions.Default);
            }
        }

        #region Selected Object

        /// <summary>
        /// Called after the object has been applied, and only for a non-null object.
        /// </summary>
        protected virtual void OnSelectedObjectBindData(RendazoPropertiesSelectedObjectBindDataEventArgs e)
        {
            //Override on deriving class
        }

        #region Layer 2 (Event)

        /// <summary>
        /// Raises the state hook for the current object without going through a load.
        /// </summary>
        public void UpdateSelectedObjectState()
        {
            this.OnSelectedObjectStateChanged(new RendazoPropertiesSelectedObjectStateChangedEventArgs(this.SelectedUIObject));
        }

        #endregion

        protected virtual void OnSelectedObjectStateChanged(RendazoPropertiesSelectedObjectStateChangedEventArgs e)
        {
            //Override on deriving class
        }

        #endregion

        #endregion

        /// <summary>
        /// Dispose passes true and the SelectedUIObject setter passes false. In the designer this
        /// does nothing. Otherwise it detaches the listeners, runs DisposeSelectedObjectCore with
        /// layout suspended, and clears both selection fields.
        /// </summary>
        private void ReleaseSelectedObject(bool bIsDisposing)
        {
            if (!ControlUtility.IsParentDesignMode(this))
            {
                if (m_objSelectedObject != null)
                {
                    this.RemoveSelectedObjectListeners(m_objSelectedObject);
                }

                this.SuspendLayout();
                try
                {
                    this.DisposeSelectedObjectCore(bIsDisposing);
                }
                finally
                {
                    this.ResumeLayout();
                }

                this.RemoveCurrentCultureListeners();

                m_objLoadingObject = null;
                m_objSelectedObject = null;
            }
        }

        protected virtual void DisposeSelectedObjectCore(bool bIsDisposing)
        {
            //Override on deriving class
        }

        #region Unsorted

        /// <summary>
        /// Throws unless a derived class overrides it.
        /// </summary>
        public virtual Boolean ValidateValues(CultureInfo objCulture)
        {
            throw new NotImplementedException("The subclassed object needs to implement this method!");
        }

        #endregion

        #region Other

        /// <summary>
        /// A multi-edit manager returns one value per edited item; any other selection gives a
        /// one-element array. The cast follows unboxing rules, so a null value with a value-type T
        /// throws.
        /// </summary>
        protected T[] GetPropertyValues<T>(String strPropertyName)
        {
            Object objSelectedObject = this.SelectedObject;
            if (objSelectedObject is UIMultiEditManager objUIMultiEdit)
            {
                return objUIMultiEdit.GetValues<T>(strPropertyName);
            }
            else
            {
                Object objValue = this[objSelectedObject, strPropertyName];
                return new T[] { (T)objValue };
            }
        }

        /// <summary>
        /// Reads or writes the named property of SelectedObject through PropertyDescriptorUtility.
        /// </summary>
        protected Object this[String strPropertyName]
        {
            get
            {
                return PropertyDescriptorUtility.GetPropertyValue(this.SelectedObject, strPropertyName);
            }
            set
            {
                PropertyDescriptorUtility.SetPropertyValue(this.SelectedObject, strPropertyName, value);
            }
        }

        protected Object this[Object objItem, String strPropertyName]
        {
            get
            {
                return PropertyDescriptorUtility.GetPropertyValue(objItem, strPropertyName);
            }
        }

        /// <summary>
        /// The file is loaded and then handed to SetSelectedObjectImage.
        /// </summary>
        protected void SetSelectedObjectImageFromFile(String strPropertyName, String strFilename, Size szMaximumImageSize)
        {
            Image objImage = Image.FromFile(strFilename);

            this.SetSelectedObjectImage(strPropertyName, objImage, szMaximumImageSize);
        }

        /// <summary>
        /// The write is skipped when the same image is already set, except in multi-edit. The image
        /// is locked while it is scaled down to fit szMaximumImageSize, which is passed by
        /// reference. A null image clears the property.
        /// </summary>
        protected void SetSelectedObjectImage(String strPropertyName, Image objImage, Size szMaximumImageSize)
        {
            Image objSelectedImage = (Image)this[strPropertyName];
            if (!object.Equals(objImage, objSelectedImage) || this.IsMultiEdit())
            {
                if (objImage != null)
                {
                    lock (objImage)
                    {
                        this[strPropertyName] = BitmapFactory.ScaleToMaximumSize(objImage, ref szMaximumImageSize, true, InterpolationMode.HighQualityBicubic);
                    }
                }
                else
                {
                    this[strPropertyName] = null;
                }
            }
        }

        protected Boolean IsMultiEdit()
        {
            return this.IsMultiEdit(this.SelectedObject);
        }

        /// <summary>
        /// True only when the object is a UIMultiEditManager; null gives false.
        /// </summary>
        protected Boolean IsMultiEdit(Object objSelectedObject)
        {
            if (objSelectedObject != null && objSelectedObject is UIMultiEditManager)
            {
                return true;
            }

            return false;
        }

        #endregion
    }
}
