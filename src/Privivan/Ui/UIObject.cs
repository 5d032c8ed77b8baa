/*
 * Provides UIObject, an abstract base whose property writes raise change-service and UI events,
 * plus nested collection views that present, filter, sort and combine lists of such objects for
 * data binding. A write through UIObjectPropertyDescriptor reads the old value under a shared
 * lock, notifies before and after the write, and forwards to the real descriptor.
 * ChildCollectionViewBase builds its Items list lazily through BuildViewCore, and derived views
 * decorate one source view, merge several views, or write through undo transactions. Views follow
 * their sources' ListChanged events, and removals started in a view report themselves while
 * DelayItemDeletedEvent mutes the source's echo.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using System.Collections;
using System.ComponentModel;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.Serialization;
using Privivan.ComponentModel;
using Privivan.Collections;
using Privivan.Reflection;
using Privivan.Undo;
using Privivan.Globalization;
using Privivan.Ui.Serialization;
using Privivan.Text.Expression;
using Privivan.Runtime;
using System.Diagnostics;

namespace Privivan.Ui
{
    [Serializable]
    public abstract partial class UIObject: CloneableObject, IUIObject, IDisposable, INotifyPropertyChanging, INotifyPropertyChanged, IServiceProvider, ISupportInitialize, IUIManagerProvider, IMultiEditCloneable, IUIEditableObject, ICustomTypeDescriptor, IFormattable
    {
        #region Fields

        /// <summary>
        /// The site is owned by this object; Dispose disposes it.
        /// </summary>
        private IUISite m_objSite;
        /// <summary>
        /// Cache for GetCustomProperties. Null means the wrapped descriptors must be rebuilt on the
        /// next request; RefreshPropertyDescriptors and Dispose reset it to null.
        /// </summary>
        private PropertyDescriptorCollection m_objPropertyDescriptors;
        /// <summary>
        /// Last edit mode received through IUIEditableObject.RaiseEditableObjectChanged, read back
        /// through the EditMode property.
        /// </summary>
        private EUIEditableObjectEditMode m_intEditMode;
        /// <summary>
        /// Nesting depth of BeginInit and EndInit. IsInitializing is true while it is above zero: 2
        /// after two BeginInit calls, 1 after the first EndInit, and 0 after the second.
        /// </summary>
        private int m_intInitializingCounter;
        /// <summary>
        /// Suspend and Resume calls must be paired; change tracking is allowed only while this
        /// count is zero.
        /// </summary>
        private int m_intTrackChangesSuspended;

        /// <summary>
        /// A shared zero-length array for callers that need an empty UIObject[] without allocating
        /// one; it has no elements to change.
        /// </summary>
        public static readonly UIObject[] EmptyArray = new UIObject[0];

        #endregion Fields
        #region Events

        /// <summary>
        /// Event handlers are never serialized; a deserialized object starts with no subscribers.
        /// </summary>
        [field:NonSerialized]
        public event UIObjectChangingEventHandler UIPropertyChanging;
        /// <summary>
        /// Raised by FireUIPropertyChanged, the last step of
        /// UIObjectPropertyDescriptor.FirePropertyChangedAll, after the change service has been
        /// told.
        /// </summary>
        [field:NonSerialized]
        public event UIObjectChangedEventHandler UIPropertyChanged;
        /// <summary>
        /// Raised after RaiseEditableObjectChanged has stored the new edit mode.
        /// </summary>
        [field: NonSerialized]
        public event UIEditableObjectChangedEventHandler EditableObjectChanged;

        /// <summary>
        /// The standard INotifyPropertyChanging event, raised only from OnPropertyChanging; writes
        /// made through the descriptor in this file report through UIPropertyChanging and the
        /// change service instead.
        /// </summary>
        [field:NonSerialized]
        public event PropertyChangingEventHandler PropertyChanging;
        /// <summary>
        /// Raised by OnPropertyChanged, which raises InvalidateNeeded straight after, so a
        /// subscriber to both events sees PropertyChanged first.
        /// </summary>
        [field:NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Asks listeners to redraw. It is raised by every OnPropertyChanged call and on demand
        /// through FireOnInvalidateNeeded.
        /// </summary>
        [field:NonSerialized]
        public event EventHandler InvalidateNeeded;

        #endregion Events
        #region Constructors

        /// <summary>
        /// Both constructors end in InitializeObject, so new and deserialized objects share one
        /// setup path.
        /// </summary>
        protected UIObject() : 
            base()
        {
            this.InitializeObject();
        }

        /// <summary>
        /// Deserialized objects go through the same initialization as new ones.
        /// </summary>
        protected UIObject(SerializationInfo objInfo, StreamingContext objStreamingContext) :
            base(objInfo, objStreamingContext)
        {
            this.InitializeObject();
        }

        #endregion Constructors

        #region Initialization

        /// <summary>
        /// The body is empty. Anything added to it runs for objects created directly and for
        /// objects created by deserialization.
        /// </summary>
        private void InitializeObject()
        {
        }
        #endregion Initialization

        #region EditMode

        /// <summary>
        /// EditMode is kept out of property grids, designer and UI serialization, undo and change
        /// tracking, because it only mirrors the state pushed in through
        /// RaiseEditableObjectChanged.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [UISerializableProperty(EUISerializationVisibility.Hidden)]
        [AllowUndo(false)]
        [AllowTrackChanges(false)]
        protected EUIEditableObjectEditMode EditMode
        {
            get
            {
                return m_intEditMode;
            }

            // Private setter: only RaiseEditableObjectChanged changes the mode.
            private set
            {
                m_intEditMode = value;
            }
        }

        #endregion EditMode

        #region TrackChanges

        /// <summary>
        /// Increments the suspension count through SafeCounter and returns that call's result. Each
        /// call must be matched by ResumeTrackChanges. For example, after two Suspend calls,
        /// AllowTrackChanges becomes true again only after the second Resume.
        /// </summary>
        public int SuspendTrackChanges()
        {
            return SafeCounter.Increment(ref m_intTrackChangesSuspended);
        }

        /// <summary>
        /// Decrements the count that SuspendTrackChanges raised and returns SafeCounter's result.
        /// Once the count is back at zero, AllowTrackChanges reports true again.
        /// </summary>
        public int ResumeTrackChanges()
        {
            return SafeCounter.Decrement(ref m_intTrackChangesSuspended);
        }

        /// <summary>
        /// Virtual so subclasses can add their own conditions. The base version depends only on the
        /// suspension count, read through SafeCounter.
        /// </summary>
        [Browsable(false)]
        public virtual bool AllowTrackChanges
        {
            get
            {
                return SafeCounter.IsZero(ref m_intTrackChangesSuspended);
            }
        }

        #endregion TrackChanges
        #region AllowUndo

        /// <summary>
        /// The base class allows undo for every object; subclasses return false to opt out.
        /// </summary>
        [Browsable(false)]
        public virtual bool AllowUndo
        {
            get
            {
                return true;
            }
        }

        #endregion AllowUndo

        #region SupportsValidation

        /// <summary>
        /// True by default. A subclass that returns false makes the protected Validate throw
        /// NotSupportedException, and the public Validate overload reaches that throw as well.
        /// </summary>
        [Browsable(false)]
        public virtual bool SupportsValidation
        {
            get
            {
                return true;
            }
        }

        #endregion SupportsValidation

        #region Validate

        /// <summary>
        /// Validates the object.
        /// </summary>
        public void Validate(ITypeDescriptorContext objContext, CultureInfo objCulture)
        {
            // The public overload always validates properties as well.
            this.Validate(objContext, objCulture, true);
        }

        /// <summary>
        /// Validates the object.
        /// </summary>
        protected virtual void Validate(ITypeDescriptorContext objContext, CultureInfo objCulture, bool bValidateProperties)
        {
            // Overrides that call the base method get NotSupportedException when validation is
            // switched off.
            if (!this.SupportsValidation)
                throw new NotSupportedException("Validation is not supported!");
        }

        #endregion Validate

        /// <summary>
        /// Explicit interface implementation, so the edit mode can be pushed in only through an
        /// IUIEditableObject reference; subclasses react through OnEditableObjectChanged.
        /// </summary>
        void IUIEditableObject.RaiseEditableObjectChanged(UIEditableObjectChangedEventArgs e)
        {
            // The mode is stored before the event is raised, so handlers read the new mode.
            this.EditMode = e.EditMode;
            this.OnEditableObjectChanged(e);
        }

        /// <summary>
        /// Raises EditableObjectChanged. An override that skips the base call also suppresses the
        /// event.
        /// </summary>
        protected virtual void OnEditableObjectChanged(UIEditableObjectChangedEventArgs e)
        {
            if (EditableObjectChanged != null)
                EditableObjectChanged(this, e);
        }

        #region FireUIPropertyChanging


        /// <summary>
        /// Private; reached only from the nested UIObjectPropertyDescriptor, which as a nested
        /// class may call private members of UIObject.
        /// </summary>
        private void FireUIPropertyChanging(UIObjectPropertyDescriptor objProperty, Privivan.Undo.EUndoRedoMode intMode)
        {
            this.OnUIPropertyChanging(new UIObjectChangingEventArgs(this, objProperty, intMode));
        }

        /// <summary>
        /// Raises UIPropertyChanging with this object as sender. FirePropertyChangingAll calls it
        /// after the change service has been told.
        /// </summary>
        protected virtual void OnUIPropertyChanging(UIObjectChangingEventArgs e)
        {
            if (this.UIPropertyChanging != null)
                this.UIPropertyChanging(this, e);
        }
        #endregion FireUIPropertyChanging
        #region FireChangeServicePropertyChanging

        /// <summary>
        /// Private entry point for the descriptor's changing notification to the change service; it
        /// wraps the data in ObjectChangingEventArgs.
        /// </summary>
        private void FireChangeServicePropertyChanging(UIObjectPropertyDescriptor objProperty, Privivan.Undo.EUndoRedoMode intMode)
        {
            this.OnChangeServicePropertyChanging(new ObjectChangingEventArgs(this, objProperty, intMode));
        }

        protected virtual void OnChangeServicePropertyChanging(ObjectChangingEventArgs e)
        {
            // Only properties and objects that allow change tracking reach the change service.
            if (AllowTrackChangesAttribute.SupportsTrackChanges(this, e.Property))
            {
                // The returned service is checked for null, so when none comes back the
                // notification is skipped here instead of failing.
                IObjectChangeService objChangeService = ObjectChangeServiceUtility.GetRequiredObjectChangeService(this);
                if (objChangeService != null)
                    objChangeService.FireObjectChanging(e);
            }
        }
        #endregion FireChangeServicePropertyChanging

        #region FireUIPropertyChanged

        /// <summary>
        /// Packs the property, the old and new values and the undo mode into
        /// UIObjectChangedEventArgs for the UI listeners.
        /// </summary>
        private void FireUIPropertyChanged(UIObjectPropertyDescriptor objProperty, object objOldValue, object objNewValue, Privivan.Undo.EUndoRedoMode intMode)
        {
            this.OnUIPropertyChanged(new UIObjectChangedEventArgs(this, objProperty, objOldValue, objNewValue, intMode));
        }

        /// <summary>
        /// Raises UIPropertyChanged. Wrapper views and proxy views subscribe to this event on their
        /// items to report ItemChanged.
        /// </summary>
        protected virtual void OnUIPropertyChanged(UIObjectChangedEventArgs e)
        {
            if (this.UIPropertyChanged != null)
                this.UIPropertyChanged(this, e);
        }
        #endregion FireUIPropertyChanged
        #region FireChangeServicePropertyChanged

        /// <summary>
        /// Private entry point for the changed notification to the change service, carrying the old
        /// and new values.
        /// </summary>
        private void FireChangeServicePropertyChanged(UIObjectPropertyDescriptor objProperty, object objOldValue, object objNewValue, Privivan.Undo.EUndoRedoMode intMode)
        {
            OnChangeServicePropertyChanged(new ObjectChangedEventArgs(this, objProperty, objOldValue, objNewValue, intMode));
        }

        /// <summary>
        /// Mirrors OnChangeServicePropertyChanging: the same attribute check gates the call, and a
        /// null service skips it.
        /// </summary>
        protected virtual void OnChangeServicePropertyChanged(ObjectChangedEventArgs e)
        {
            if (AllowTrackChangesAttribute.SupportsTrackChanges(this, e.Property))
            {
                IObjectChangeService objChangeService = ObjectChangeServiceUtility.GetRequiredObjectChangeService(this);
                if (objChangeService != null)
                    objChangeService.FireObjectChanged(e);
            }
        }
        #endregion FireChangeServicePropertyChanged

        #region IUIObject
        #region FireOnPropertyChanging

        /// <summary>
        /// Raises PropertyChanging. Unlike OnPropertyChanged, it does not request a redraw.
        /// </summary>
        protected virtual void OnPropertyChanging(PropertyChangingEventArgs e)
        {
            if (this.PropertyChanging != null)
                this.PropertyChanging(this, e);
        }
        #endregion FireOnPropertyChanging

        #region FireOnPropertyChanged

        /// <summary>
        /// Raises PropertyChanged first, then InvalidateNeeded with the same arguments, so an
        /// override that skips the base call also suppresses the redraw request.
        /// </summary>
        protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, e);

            // Every property change also asks listeners to redraw.
            this.OnInvalidateNeeded(e);
        }
        #endregion FireOnPropertyChanged
        #region FireOnInvalidateNeeded

        /// <summary>
        /// Raises InvalidateNeeded and passes the arguments through unchanged; when called from
        /// OnPropertyChanged they are PropertyChangedEventArgs.
        /// </summary>
        protected virtual void OnInvalidateNeeded(EventArgs e)
        {
            if (this.InvalidateNeeded != null)
                this.InvalidateNeeded(this, e);
        }

        /// <summary>
        /// Public so callers outside the class hierarchy can request a redraw without a property
        /// change.
        /// </summary>
        public void FireOnInvalidateNeeded(EventArgs e)
        {
            this.OnInvalidateNeeded(e);
        }
        #endregion FireOnInvalidateNeeded
        #region Site

        /// <summary>
        /// The site is runtime wiring, so it is hidden from property grids and excluded from
        /// designer and UI serialization, undo and change tracking.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [UISerializableProperty(EUISerializationVisibility.Hidden)]
        [AllowUndo(false)]
        [AllowTrackChanges(false)]
        public IUISite Site
        {
            get
            {
                return m_objSite;
            }

            // Assigning a new site replaces the reference without disposing the previous one; only
            // the site held when Dispose runs is disposed. Any non-null site also makes
            // IsObjectInitialized true.
            set
            {
                m_objSite = value;
            }
        }
        #endregion Site

        #region FireOnUserChanging

        /// <summary>
        /// Protected entry point that subclasses use to raise the user-changing hook on themselves.
        /// </summary>
        protected void FireOnUserChanging(UserChangingEventArgs e)
        {
            this.OnUserChanging(e);
        }

        /// <summary>
        /// Empty hook that subclasses override to react before a user-driven change; it raises no
        /// event.
        /// </summary>
        protected virtual void OnUserChanging(UserChangingEventArgs e)
        {
        }

        /// <summary>
        /// Explicit interface path for callers holding an IUIObject; it reaches the same virtual
        /// hook.
        /// </summary>
        void IUIObject.OnUserChanging(UserChangingEventArgs e)
        {
            this.OnUserChanging(e);
        }
        #endregion FireOnUserChanging
        #region FireOnUserChanged

        /// <summary>
        /// Counterpart of FireOnUserChanging for the hook that runs after the change.
        /// </summary>
        protected void FireOnUserChanged(UserChangedEventArgs e)
        {
            this.OnUserChanged(e);
        }

        /// <summary>
        /// Empty hook for after a user-driven change.
        /// </summary>
        protected virtual void OnUserChanged(UserChangedEventArgs e)
        {
        }

        /// <summary>
        /// Explicit interface path to OnUserChanged.
        /// </summary>
        void IUIObject.OnUserChanged(UserChangedEventArgs e)
        {
            this.OnUserChanged(e);
        }
        #endregion FireOnUserChanged
        #endregion IUIObject

        #region GetService

        /// <summary>
        /// Services come only from the site; without a site the result is null.
        /// </summary>
        public virtual object GetService(Type objServiceType)
        {
            // Reads the current site once. With no site assigned, the result is null for every
            // service type.
            IUISite objSite = this.Site;

            if (objSite != null)
                return objSite.GetService(objServiceType);

            return null;
        }
        #endregion GetService
        #region GetSite

        /// <summary>
        /// Works on any object. Non-IUIObject values, including null, give null because the as-cast
        /// yields null.
        /// </summary>
        public static IUISite GetSite(object objObject)
        {
            IUIObject objUIObject = objObject as IUIObject;
            if (objUIObject != null)
                return objUIObject.Site;

            return null;
        }
        #endregion GetSite

        #region IsObjectInitialized

        /// <summary>
        /// An object counts as initialized once a site is assigned.
        /// </summary>
        protected bool IsObjectInitialized
        {
            get
            {
                if (this.Site != null)
                    return true;
                else
                    return false;
            }
        }
        #endregion IsObjectInitialized

        #region RefreshPropertyDescriptors

        /// <summary>
        /// Clears the cache, so the next GetCustomProperties call rebuilds the wrapped descriptors.
        /// Call it after the set of properties changes.
        /// </summary>
        protected void RefreshPropertyDescriptors()
        {
            this.m_objPropertyDescriptors = null;
        }

        /// <summary>
        /// Subclasses can override this to force a rebuild. The default rebuilds only after
        /// RefreshPropertyDescriptors has cleared the cache.
        /// </summary>
        protected virtual bool HavePropertyDescriptorsChanged()
        {
            // A null cache means it was cleared or never built.
            return this.m_objPropertyDescriptors == null;
        }
        #endregion RefreshPropertyDescriptors

        #region GetProperties

        /// <summary>
        /// Builds wrapped descriptors for a type rather than an instance. Classes go through
        /// TypeDescriptor with the attribute filter, and interfaces go through InterfaceUtility.
        /// </summary>
        public static PropertyDescriptorCollection GetProperties(Type objType, Attribute[] arrAttributes, bool bReadOnly)
        {
            PropertyDescriptorCollection objProperties = null;
            if (objType.IsInterface)
                objProperties = InterfaceUtility.GetProperties(objType, arrAttributes);
            else
                objProperties = TypeDescriptor.GetProperties(objType, arrAttributes);

            return GetUIObjectPropertyDescriptors(objProperties, bReadOnly);
        }

        public static PropertyDescriptorCollection GetProperties(UIObject objUIObject, Attribute[] attributes, bool bReadOnly)
        {
            // The true argument tells TypeDescriptor to skip this object's own
            // ICustomTypeDescriptor implementation. Without it, GetCustomPropertiesCore would call
            // back into itself and recurse endlessly. The attributes argument is not used on this
            // path.
            return GetUIObjectPropertyDescriptors(TypeDescriptor.GetProperties(objUIObject, true), bReadOnly);
        }

        /// <summary>
        /// Wraps each descriptor of objSource in a UIObjectPropertyDescriptor and keeps their
        /// order. For example, three source descriptors give three wrappers at the same positions.
        /// A source that already holds wrappers gets each of them wrapped once more.
        /// </summary>
        public static PropertyDescriptorCollection GetUIObjectPropertyDescriptors(PropertyDescriptorCollection objSource, bool bReadOnly)
        {
            // An empty source yields an empty collection with the requested read-only flag.
            if (objSource.Count > 0)
            {
                // The array is sized to the source count and filled by the loop below.
                PropertyDescriptor[] arrProperties = new PropertyDescriptor[objSource.Count];
                for (int i = 0; i < objSource.Count; i++)
                {
                    // Each descriptor is wrapped so that sets go through
                    // UIObjectPropertyDescriptor and raise its change events.
                    arrProperties[i] = new UIObjectPropertyDescriptor(objSource[i]);
                }
                // bReadOnly controls whether the collection itself can be changed, not whether the
                // properties can be written.
                return new PropertyDescriptorCollection(arrProperties, bReadOnly);
            }
            else
                return new PropertyDescriptorCollection(null, bReadOnly);
        }

        #endregion GetProperties

        #region Dispose

        /// <summary>
        /// On the first disposing call, disposes the owned site and drops the cached descriptors
        /// and all subscribers. The IsDisposed check makes a repeated Dispose skip this block, but
        /// base.Dispose is still called every time.
        /// </summary>
        protected override void Dispose(bool bIsDisposing)
        {
            if (!this.IsDisposed)
            {
                if (bIsDisposing)
                {
                    // The site is owned by this object and is disposed with it.
                    if (this.m_objSite != null)
                    {
                        this.m_objSite.Dispose();
                        this.m_objSite = null;
                    }

                    // The cached descriptors hold no resources of their own, so dropping the
                    // reference is enough.
                    this.m_objPropertyDescriptors = null;

                    // Subscribers are cleared so the disposed object no longer holds them.
                    this.UIPropertyChanging = null;
                    this.UIPropertyChanged = null;
                    this.EditableObjectChanged = null;
                    this.PropertyChanging = null;
                    this.PropertyChanged = null;
                    this.InvalidateNeeded = null;
                }
            }

            // Called on every path, including repeated Dispose calls and calls with bIsDisposing
            // false.
            base.Dispose(bIsDisposing);
        }
        #endregion Dispose

        #region ICustomTypeDescriptor

        /// <summary>
        /// Each ICustomTypeDescriptor member below is implemented explicitly and forwards to a
        /// protected virtual GetCustom* method, so subclasses customize the description by
        /// overriding those.
        /// </summary>
        protected virtual AttributeCollection GetCustomAttributes()
        {
            // All TypeDescriptor calls in this region pass true, which makes TypeDescriptor skip
            // this ICustomTypeDescriptor implementation. This avoids infinite recursion.
            return TypeDescriptor.GetAttributes(this, true);
        }

        /// <summary>
        /// Explicit forwarding to the overridable GetCustomAttributes.
        /// </summary>
        AttributeCollection ICustomTypeDescriptor.GetAttributes()
        {
            return this.GetCustomAttributes();
        }

        /// <summary>
        /// The class name as TypeDescriptor reports it when this object's own descriptor is
        /// bypassed.
        /// </summary>
        protected virtual string GetCustomClassName()
        {
            return TypeDescriptor.GetClassName(this, true);
        }

        string ICustomTypeDescriptor.GetClassName()
        {
            return this.GetCustomClassName();
        }

        /// <summary>
        /// The component name from the default description, bypassing this implementation.
        /// </summary>
        protected virtual string GetCustomComponentName()
        {
            return TypeDescriptor.GetComponentName(this, true);
        }

        string ICustomTypeDescriptor.GetComponentName()
        {
            return this.GetCustomComponentName();
        }

        /// <summary>
        /// The default converter for this instance, bypassing this implementation.
        /// </summary>
        protected virtual TypeConverter GetCustomConverter()
        {
            return TypeDescriptor.GetConverter(this, true);
        }

        TypeConverter ICustomTypeDescriptor.GetConverter()
        {
            return this.GetCustomConverter();
        }

        /// <summary>
        /// The default event as reflected for this type.
        /// </summary>
        protected virtual EventDescriptor GetCustomDefaultEvent()
        {
            return TypeDescriptor.GetDefaultEvent(this, true);
        }

        EventDescriptor ICustomTypeDescriptor.GetDefaultEvent()
        {
            return this.GetCustomDefaultEvent();
        }

        /// <summary>
        /// The default property as reflected. Unlike the entries from GetCustomProperties, it is
        /// not wrapped in a UIObjectPropertyDescriptor.
        /// </summary>
        protected virtual PropertyDescriptor GetCustomDefaultProperty()
        {
            return TypeDescriptor.GetDefaultProperty(this, true);
        }

        PropertyDescriptor ICustomTypeDescriptor.GetDefaultProperty()
        {
            return this.GetCustomDefaultProperty();
        }

        /// <summary>
        /// The editor of the requested base type, from the default description.
        /// </summary>
        protected virtual object GetCustomEditor(Type objEditorBaseType)
        {
            return TypeDescriptor.GetEditor(this, objEditorBaseType, true);
        }

        object ICustomTypeDescriptor.GetEditor(Type editorBaseType)
        {
            return this.GetCustomEditor(editorBaseType);
        }

        /// <summary>
        /// Events filtered by the given attributes, from the default description.
        /// </summary>
        protected virtual EventDescriptorCollection GetCustomEvents(Attribute[] attributes)
        {
            return TypeDescriptor.GetEvents(this, attributes, true);
        }

        EventDescriptorCollection ICustomTypeDescriptor.GetEvents(Attribute[] attributes)
        {
            return this.GetCustomEvents(attributes);
        }

        /// <summary>
        /// All events from the default description.
        /// </summary>
        protected virtual EventDescriptorCollection GetCustomEvents()
        {
            return TypeDescriptor.GetEvents(this, true);
        }

        EventDescriptorCollection ICustomTypeDescriptor.GetEvents()
        {
            return this.GetCustomEvents();
        }

        /// <summary>
        /// Not virtual; subclasses change the collection by overriding GetCustomPropertiesCore or
        /// HavePropertyDescriptorsChanged. For example, a first call with a Browsable filter and a
        /// later call with null both return the collection built by the first call.
        /// </summary>
        protected PropertyDescriptorCollection GetCustomProperties(Attribute[] arrAttributes)
        {
            // The collection is built once and then reused until RefreshPropertyDescriptors clears
            // it. arrAttributes only affects the first build; later calls with other filters get
            // the cached collection.
            if (this.HavePropertyDescriptorsChanged())
                this.m_objPropertyDescriptors = this.GetCustomPropertiesCore(arrAttributes);

            return this.m_objPropertyDescriptors;
        }

        /// <summary>
        /// Default build: the reflected properties of this instance, wrapped, in a read-only
        /// collection.
        /// </summary>
        protected virtual PropertyDescriptorCollection GetCustomPropertiesCore(Attribute[] arrAttributes)
        {
            return GetProperties(this, arrAttributes, true);
        }

        /// <summary>
        /// Both GetProperties overloads share the same cache.
        /// </summary>
        PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties(Attribute[] arrAttributes)
        {
            return this.GetCustomProperties(arrAttributes);
        }

        PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties()
        {
            // Passes a null filter, which only matters when this call is the one that builds the
            // cache.
            return this.GetCustomProperties(null);
        }

        /// <summary>
        /// Every property is owned by this object itself. Subclasses that expose properties of
        /// other objects override this.
        /// </summary>
        protected virtual object GetCustomPropertyOwner(PropertyDescriptor objProperty)
        {
            return this;
        }

        object ICustomTypeDescriptor.GetPropertyOwner(PropertyDescriptor objProperty)
        {
            return this.GetCustomPropertyOwner(objProperty);
        }
        #endregion ICustomTypeDescriptor

        #region Clone

        /// <summary>
        /// Sealed, so every UIObject clone goes through the site-manager registration below.
        /// </summary>
        public sealed override CloneableObject Clone()
        {
            // The clone is registered with the same site manager as the original.
            UIObject objClone = (UIObject)base.Clone();
            // The site manager is looked up from the original, and the clone is initialized with
            // it before it is returned.
            UISiteManagerUtility.InitializeObject(UISiteManagerUtility.GetUISiteManager(this), objClone);
            return objClone;
        }
        #endregion Clone

        #region ValidateValues

        /// <summary>
        /// Validates every property with the given culture and turns a failed result into
        /// ApplicationException; the failure details are not carried in the exception.
        /// </summary>
        public void ValidateValues(CultureInfo objCulture)
        {
            // Throws if any property fails validation.
            if (ValidationUtility.ValidateObject(this, EValidationPropertyOptions.AllProperties, objCulture).Failed)
                throw new ApplicationException("Not valid values for all properties!");
        }
        #endregion ValidateValues

        #region GetPropertyValueAsString

        /// <summary>
        /// Looks the property up by name through TypeDescriptor, so an object that implements
        /// ICustomTypeDescriptor, such as a UIObject, supplies its own descriptors.
        /// TypeConverterUtility then converts the value to text.
        /// </summary>
        public static string GetPropertyValueAsString(object objItem, string strPropertyName)
        {
            PropertyDescriptor objProperty = TypeDescriptor.GetProperties(objItem)[strPropertyName];
            return TypeConverterUtility.ConvertToString(objItem, objProperty);
        }
        #endregion GetPropertyValueAsString

        #region IUIManagerProvider

        /// <summary>
        /// Explicit implementation; the manager is resolved from this object through
        /// UIManagerUtility instead of being stored.
        /// </summary>
        UIManager IUIManagerProvider.GetUIManager()
        {
            return UIManagerUtility.GetRequiredUIManager(this);
        }
        #endregion IUIManagerProvider

        #region IMultiEditCloneable

        /// <summary>
        /// Explicit interface access to the protected virtual property below.
        /// </summary>
        bool IMultiEditCloneable.IsMultiEditCloneable
        {
            get
            {
                return this.IsMultiEditCloneable;
            }
        }

        /// <summary>
        /// False by default; subclasses that can be cloned for multi-edit return true.
        /// </summary>
        protected virtual bool IsMultiEditCloneable
        {
            get
            {
                return false;
            }
        }
        #endregion IMultiEditCloneable

        #region ISupportInitialize

        /// <summary>
        /// Calls may nest, and each one must be paired with EndInit.
        /// </summary>
        public void BeginInit()
        {
            SafeCounter.Increment(ref m_intInitializingCounter);
        }

        /// <summary>
        /// Decrements the nesting count; IsInitializing becomes false when the count reaches zero.
        /// </summary>
        public void EndInit()
        {
            SafeCounter.Decrement(ref m_intInitializingCounter);
        }

        protected bool IsInitializing
        {
            get
            {
                // Nested BeginInit calls are counted; initialization ends with the last EndInit.
                return SafeCounter.Get(ref m_intInitializingCounter) > 0;
            }
        }
        #endregion ISupportInitialize

        #region ToString

        /// <summary>
        /// Converts this object through TypeConverterUtility with the culture taken from the
        /// provider. For example, a NumberFormatInfo provider is not a CultureInfo, so
        /// CultureInfo.CurrentCulture is used.
        /// </summary>
        public virtual string ToString(string strFormat, IFormatProvider objFormatProvider)
        {
            // The format string is ignored; providers that are not a CultureInfo fall back to the
            // current culture.
            return TypeConverterUtility.ConvertToString(objFormatProvider as CultureInfo ?? CultureInfo.CurrentCulture, this);
        }

        /// <summary>
        /// Returns the base text. Only the IFormattable overload applies type conversion.
        /// </summary>
        public override string ToString()
        {
            return base.ToString();
        }
        #endregion ToString

        #region UIObjectPropertyDescriptor
        /// <summary>
        /// Property descriptor used for UIObject properties. It forwards metadata and storage to
        /// BaseProperty and wraps every write and reset in changing and changed notifications, sent
        /// to the change service and to the owning object's UI events.
        /// </summary>
        public class UIObjectPropertyDescriptor : PropertyDescriptor
        {
            #region Members

            /// <summary>
            /// One lock shared by all instances of this descriptor type, across all objects and
            /// threads.
            /// </summary>
            private static readonly object s_objSetValueLock = new object();

            /// <summary>
            /// Attribute lookups cached per descriptor instance; null means not yet read.
            /// </summary>
            private bool? m_bAllowTrackChanges;
            private bool? m_bAllowUndo;
            private bool? m_bIsRequired;

            #endregion Members
            #region Events

            /// <summary>
            /// The change service is notified before the UI listeners.
            /// </summary>
            public void FirePropertyChangingAll(UIObject objUIObject, Privivan.Undo.EUndoRedoMode intMode)
            {
                this.FireChangeServicePropertyChanging(objUIObject, this, intMode);
                this.FireUIPropertyChanging(objUIObject, this, intMode);
            }

            public void FirePropertyChangedAll(UIObject objUIObject, object objOldValue, object objNewValue, Privivan.Undo.EUndoRedoMode intMode)
            {
                // Order on change: the descriptor's own value-changed handlers, then the change
                // service, then the UI listeners.
                this.OnValueChanged(objUIObject, new UIObjectChangedEventArgs(objUIObject, this, objOldValue, objNewValue, intMode));
                // The change service receives the same old value, new value and mode that
                // OnValueChanged received.
                this.FireChangeServicePropertyChanged(objUIObject, this, objOldValue, objNewValue, intMode);
                this.FireUIPropertyChanged(objUIObject, this, objOldValue, objNewValue, intMode);
            }

            /// <summary>
            /// Protected helpers that let descriptor subclasses reach the private Fire methods on
            /// UIObject. Each one acts on the object passed in, not on any object the descriptor
            /// stores.
            /// </summary>
            protected void FireUIPropertyChanging(UIObject objUIObject, UIObjectPropertyDescriptor objProperty, Privivan.Undo.EUndoRedoMode intMode)
            {
                objUIObject.FireUIPropertyChanging(objProperty, intMode);
            }
            /// <summary>
            /// Forwards to the object's private changing notification for the change service.
            /// </summary>
            protected void FireChangeServicePropertyChanging(UIObject objUIObject, UIObjectPropertyDescriptor objProperty, Privivan.Undo.EUndoRedoMode intMode)
            {
                objUIObject.FireChangeServicePropertyChanging(objProperty, intMode);
            }
            /// <summary>
            /// Forwards to the object's private UIPropertyChanged raiser.
            /// </summary>
            protected void FireUIPropertyChanged(UIObject objUIObject, UIObjectPropertyDescriptor objProperty, object objOldValue, object objNewValue, Privivan.Undo.EUndoRedoMode intMode)
            {
                objUIObject.FireUIPropertyChanged(objProperty, objOldValue, objNewValue, intMode);
            }
            /// <summary>
            /// Forwards to the object's private changed notification for the change service.
            /// </summary>
            protected void FireChangeServicePropertyChanged(UIObject objUIObject, UIObjectPropertyDescriptor objProperty, object objOldValue, object objNewValue, Privivan.Undo.EUndoRedoMode intMode)
            {
                objUIObject.FireChangeServicePropertyChanged(objProperty, objOldValue, objNewValue, intMode);
            }
            #endregion Events
            #region Constructors

            /// <summary>
            /// This constructor leaves BaseProperty null. Subclasses using it must override every
            /// member that forwards to BaseProperty.
            /// </summary>
            public UIObjectPropertyDescriptor(string strName, Attribute[] arrAttributes)
                : base(strName, arrAttributes)
            {
            }

            /// <summary>
            /// The base constructor takes the name and other descriptor data from objBaseProperty
            /// and applies arrAttributes. The base descriptor is kept so values, type and read-only
            /// state can be forwarded to it.
            /// </summary>
            public UIObjectPropertyDescriptor(PropertyDescriptor objBaseProperty, Attribute[] arrAttributes)
                : base(objBaseProperty, arrAttributes)
            {
                this.BaseProperty = objBaseProperty;
            }

            /// <summary>
            /// The base descriptor's attributes are copied.
            /// </summary>
            public UIObjectPropertyDescriptor(PropertyDescriptor objBaseProperty)
                : this(objBaseProperty, CollectionUtility.ToArray<Attribute>(objBaseProperty.Attributes))
            {
            }
            #endregion Constructors

            #region Initializatin


            /// <summary>
            /// Returns the culture manager found for the component, or throws ApplicationException
            /// when none is found, so callers need no null check.
            /// </summary>
            protected Privivan.Globalization.ICultureManager GetCultureManager(object objComponent)
            {
                Privivan.Globalization.ICultureManager objManager;
                if (CultureManagerUtility.TryGetCultureManager(objComponent, out objManager))
                    return objManager;

                throw new ApplicationException("Unable to get ICultureManager!");
            }
            #endregion Initializatin

            #region Component

            /// <summary>
            /// The wrapped descriptor, set only by the constructors that take one. GetValue,
            /// ComponentType, IsReadOnly, PropertyType, ShouldSerializeValue and SetValueCore all
            /// go through it.
            /// </summary>
            public PropertyDescriptor BaseProperty
            {
                get;
                private set;
            }
            #endregion Component
            #region AllowUndo

            /// <summary>
            /// The answer comes from AllowUndoAttribute.HasAllowUndoAttribute applied to this
            /// descriptor.
            /// </summary>
            public virtual bool AllowUndo
            {
                get
                {
                    // The attribute lookups are cached on first read; later attribute changes are
                    // not seen.
                    if (!m_bAllowUndo.HasValue)
                        m_bAllowUndo = AllowUndoAttribute.HasAllowUndoAttribute(this);

                    return m_bAllowUndo.Value;
                }
            }
            #endregion AllowUndo
            #region AllowTrackChanges

            /// <summary>
            /// Follows the same pattern as AllowUndo: read once through AllowTrackChangesAttribute
            /// and then cached.
            /// </summary>
            public virtual bool AllowTrackChanges
            {
                get
                {
                    if (!m_bAllowTrackChanges.HasValue)
                        m_bAllowTrackChanges = AllowTrackChangesAttribute.HasAllowTrackChangesAttribute(this);
                    
                    return m_bAllowTrackChanges.Value;
                }
            }
            #endregion AllowTrackChanges

            #region IsRequired

            /// <summary>
            /// True when the descriptor's attributes contain RequiredAttribute.Yes; cached after
            /// the first read.
            /// </summary>
            public virtual bool IsRequired
            {
                get
                {
                    if (!m_bIsRequired.HasValue)
                        m_bIsRequired = this.Attributes.Contains(RequiredAttribute.Yes);

                    return m_bIsRequired.Value;
                }
            }

            #endregion IsRequired

            /// <summary>
            /// Because of the Conditional attribute, calls to this method remain only in builds
            /// that define DEBUG; the body is empty either way.
            /// </summary>
            [System.Diagnostics.Conditional("DEBUG")]
            protected void ValidateComponent(object objComponent)
            {
            }

            #region SetValue
            /// <summary>
            /// The actual store, run inside the lock and between the changing and changed
            /// notifications. Override it to write somewhere other than BaseProperty.
            /// </summary>
            protected virtual void SetValueCore(object objComponent, object objValue)
            {
                this.BaseProperty.SetValue(objComponent, objValue); 
            }

            /// <summary>
            /// Sealed, so the standard PropertyDescriptor entry point used by bindings and grids
            /// always goes through the evented overload.
            /// </summary>
            public sealed override void SetValue(object objComponent, object objValue)
            {
                // The cast throws InvalidCastException for a component that is not a UIObject.
                UIObject objUIObject = (UIObject)objComponent;

                // Writes from the standard entry point are not undo or redo steps, so they use
                // EUndoRedoMode.None.
                this.SetValue(objUIObject, objValue, EUndoRedoMode.None);
            }

            /// <summary>
            /// Virtual, so subclasses such as CombinedPropertyDescriptor can replace the whole
            /// sequence, including the lock and the events. intMode is passed unchanged to every
            /// event.
            /// </summary>
            public virtual void SetValue(UIObject objUIObject, object value, EUndoRedoMode intMode)
            {
                // Setting a read-only property is silently ignored. No events are raised and no
                // exception is thrown.
                if (!IsReadOnly)
                {
                    // The lock object is static, so every property set through any
                    // UIObjectPropertyDescriptor is serialized. This includes the change events
                    // raised inside the lock, and any handler that blocks on another thread holds
                    // up all other sets.
                    lock (s_objSetValueLock)
                    {
                        // The old value is read inside the lock, before Changing is raised, so the
                        // Changed event can report it.
                        object objOldValue = this.GetValue(objUIObject);

                        this.FirePropertyChangingAll(objUIObject, intMode);

                        try
                        {
                            // Goes through the virtual core, so subclasses change only the storing
                            // step and keep the event order.
                            this.SetValueCore(objUIObject, value);
                        }
                        catch (Exception e)
                        {
                            // On failure the reported new value becomes the old one. Listeners
                            // therefore get a Changed event with equal old and new values after
                            // the Changing event, and then the original exception propagates.
                            value = objOldValue;
                            throw ExceptionUtility.PreserveStackTrace(e);
                        }
                        finally
                        {
                            // Runs whether the setter succeeded or failed, so every Changing event
                            // is always followed by a Changed event.
                            this.FirePropertyChangedAll(objUIObject, objOldValue, value, intMode);
                        }
                    }
                }
            }
            #endregion SetValue
            #region GetValue

            /// <summary>
            /// Reads straight from BaseProperty, with no event and no lock.
            /// </summary>
            public override object GetValue(object objComponent)
            {
                return this.BaseProperty.GetValue(objComponent);
            }
            #endregion GetValue
            #region CanResetValue

            /// <summary>
            /// Claims that every property can be reset, so a reset is always offered. What actually
            /// happens depends on the branches in ResetValue.
            /// </summary>
            public override bool CanResetValue(object objComponent)
            {
                return true;
            }
            #endregion CanResetValue
            #region ResetValue

            /// <summary>
            /// Example: if the converter's exclusive standard values are {0, 1, 2} and the type
            /// default is 0, the property is set to 0. If the list were {1, 2}, the empty-string
            /// conversion below is tried next.
            /// </summary>
            public override void ResetValue(object objComponent)
            {
                // When the base property can reset, that reset is used, wrapped in the change
                // events. Otherwise a value is set through SetValue.
                if (this.BaseProperty.CanResetValue(objComponent))
                {
                    // The cast requires a UIObject component, because the notifications go to its
                    // events.
                    UIObject objUIObject = (UIObject)objComponent;
                    object objOldValue = this.GetValue(objComponent);
                    // A reset gets the same notifications as a set, with EUndoRedoMode.None. The
                    // new value is read back after the reset, because the reset does not return
                    // it.
                    this.FirePropertyChangingAll(objUIObject, EUndoRedoMode.None);
                    this.BaseProperty.ResetValue(objComponent);
                    object objNewValue = this.GetValue(objComponent);
                    this.FirePropertyChangedAll(objUIObject, objOldValue, objNewValue, EUndoRedoMode.None);
                }
                else if (!this.IsReadOnly)
                {
                    // A property that has no converter and whose base property cannot reset is
                    // left as it is.
                    TypeConverter objConverter = this.Converter;
                    if (objConverter != null)
                    {
                        // The context ties the component to this descriptor, so the culture lookup
                        // and the converter see which property is meant.
                        DynamicTypeDescriptorContext objContext = new DynamicTypeDescriptorContext(objComponent, this);
                        CultureInfo objCulture = CultureManagerUtility.GetRequiredCulture(objContext);
                        // With an exclusive list of standard values, the type's default is used
                        // only if the list contains it.
                        if (objConverter.GetStandardValuesSupported(objContext) &&
                            objConverter.GetStandardValuesExclusive(objContext))
                        {
                            // The default value for the property type, taken from
                            // ReflectionUtility.
                            object objValue = ReflectionUtility.GetDefaultValueFromType(this.PropertyType);
                            ICollection objList = objConverter.GetStandardValues();
                            // CollectionUtility.Contains decides membership, and a null list skips
                            // this branch.
                            if (objList != null && CollectionUtility.Contains(objList, objValue))
                            {
                                try
                                {
                                    // Set failures during a reset are ignored.
                                    this.SetValue(objComponent, objValue);
                                }
                                catch
                                {
                                }
                                // Returns even when the set failed, so the string branch is not
                                // tried after a matching standard value.
                                return;
                            }
                        }
                        // Otherwise the converter's value for an empty string is used.
                        if (objConverter.CanConvertFrom(objContext, typeof(string)))
                        {
                            // Unlike the set below, this conversion is not inside the try block,
                            // so an exception from ConvertFrom reaches the caller.
                            object objValue = objConverter.ConvertFrom(objContext, objCulture, string.Empty);
                            try
                            {
                                // Goes through the public SetValue, so the reset value raises the
                                // usual changing and changed notifications.
                                this.SetValue(objComponent, objValue);
                            }
                            catch
                            {
                            }
                            return;
                        }
                    }
                }
            }
            #endregion ResetValue

            #region ComponentType

            /// <summary>
            /// Forwarded from BaseProperty.
            /// </summary>
            public override Type ComponentType
            {
                get
                {
                    return this.BaseProperty.ComponentType;
                }
            }
            #endregion ComponentType
            #region IsReadOnly

            /// <summary>
            /// The read-only state comes from BaseProperty; SetValue checks it and ignores writes
            /// to read-only properties.
            /// </summary>
            public override bool IsReadOnly
            {
                get
                {
                    return this.BaseProperty.IsReadOnly;
                }
            }
            #endregion IsReadOnly
            #region PropertyType

            /// <summary>
            /// The property type comes from BaseProperty.
            /// </summary>
            public override Type PropertyType
            {
                get
                {
                    return this.BaseProperty.PropertyType;
                }
            }
            #endregion PropertyType

            #region GetSerializable

            /// <summary>
            /// The serialization decision is left to BaseProperty.
            /// </summary>
            public override bool ShouldSerializeValue(object objComponent)
            {
                return this.BaseProperty.ShouldSerializeValue(objComponent);
            }
            #endregion GetSerializable
            #region ToString

            /// <summary>
            /// Example: DisplayName Width and Name Width give Property 'Width' (name: 'Width').
            /// With both empty, the text from PropertyDescriptor.ToString is returned.
            /// </summary>
            public override string ToString()
            {
                string strText = string.Empty;

                // Shows display name and name where present, and falls back to the base text.
                if (!string.IsNullOrEmpty(this.DisplayName))
                    strText += "Property '" + this.DisplayName + "' ";

                if (!string.IsNullOrEmpty(this.Name))
                    strText += "(name: '" + this.Name + "')";

                if (!string.IsNullOrEmpty(strText))
                    return strText;

                return base.ToString();
            }
            #endregion ToString
        }
        #endregion UIObjectPropertyDescriptor

        #region UserChangingEventArgs

        /// <summary>
        /// Arguments for the user-change hooks: the UI manager involved, the kind of change, the
        /// undo state and the culture. The constructor fixes all four values.
        /// </summary>
        public class UserChangingEventArgs : EventArgs
        {
            /// <summary>
            /// The parameter order puts the undo state before the culture. Each value is stored as
            /// given, including null.
            /// </summary>
            public UserChangingEventArgs(UIManager objUIManager, EUIObjectUserChangedType intChangedType, EUndoRedoMode intUndoState, CultureInfo objCulture)
            {
                this.UIManager = objUIManager;
                this.ChangedType = intChangedType;
                this.Culture = objCulture;
                this.UndoState = intUndoState;
            }

            public UIManager UIManager
            {
                get;
                private set;
            }

            public EUIObjectUserChangedType ChangedType
            {
                get;
                private set;
            }

            public CultureInfo Culture
            {
                get;
                private set;
            }

            public EUndoRedoMode UndoState
            {
                get;
                private set;
            }
        }
        #endregion UserChangingEventArgs
        #region UserChangedEventArgs

        /// <summary>
        /// Carries the same data as the changing arguments; a separate type lets handlers tell the
        /// before and after calls apart.
        /// </summary>
        public class UserChangedEventArgs : UserChangingEventArgs
        {
            public UserChangedEventArgs(UIManager objUIManager, EUIObjectUserChangedType intChangedType, EUndoRedoMode intUndoState, CultureInfo objCulture)
                : base(objUIManager, intChangedType, intUndoState, objCulture)
            {
            }
        }
        #endregion UserChangedEventArgs

        /// <summary>
        /// Delegate types for user-change handlers, one for each argument type.
        /// </summary>
        public delegate void UserChangedEventHandler(object sender, UserChangedEventArgs e);
        public delegate void UserChangingEventHandler(object sender, UserChangingEventArgs e);
        /// <summary>
        /// Used by Find to match items without knowing their type.
        /// </summary>
        public delegate bool Predicate(object objMatch);

        #region ChildCollectionViewDebuggerView

        /// <summary>
        /// Debugger helper for a child collection view. With RootHidden on Items, the debugger
        /// lists the view's items directly instead of showing an Items node.
        /// </summary>
        public class ChildCollectionViewDebuggerView
        {
            #region Constructor

            /// <summary>
            /// Keeps the view; the items are read each time the debugger evaluates Items.
            /// </summary>
            public ChildCollectionViewDebuggerView(IChildCollectionView objList)
            {
                this.List = objList;
            }

            #endregion Constructor

            public IChildCollectionView List
            {
                get;
                private set;
            }

            [DebuggerBrowsable(DebuggerBrowsableState.RootHidden)]
            public object[] Items
            {
                get
                {
                    // Copies the current items so the debugger shows a snapshot.
                    object[] arrItems = new object[this.List.Count];
                    // Uses the view's own CopyTo, so a view that overrides it decides what is
                    // copied; a multi-edit view throws there while multi-edit is active.
                    this.List.CopyTo(arrItems, 0);
                    return arrItems;
                }
            }
        }
        #endregion ChildCollectionViewDebuggerView

        #region EBindingSourceEditState

        /// <summary>
        /// The edit state of a ChildBindingSource as computed by its EditState property, stored as
        /// a byte.
        /// </summary>
        public enum EBindingSourceEditState : byte
        {
            None = 0,
            Normal = 1,
            New = 2,
            MultiEdit = 3
        }
        #endregion EBindingSourceEditState

        #region ChildBindingSource

        /// <summary>
        /// BindingSource that reads the new-row and multi-edit state from its data source when that
        /// source is a child collection view, and answers false, zero or null otherwise.
        /// </summary>
        public class ChildBindingSource : BindingSource
        {
            #region Constructors

            public ChildBindingSource()
                : base()
            {
            }

            /// <summary>
            /// Uses no data member, so the binding source lists the view itself.
            /// </summary>
            public ChildBindingSource(IChildCollectionView objView)
                : this(objView, null)
            {
            }

            public ChildBindingSource(object objDataSource, string strDataMember)
                : base(objDataSource, strDataMember)
            {
            }
            #endregion Constructors

            /// <summary>
            /// Calls only the base handler; override it to react when the data source is replaced.
            /// </summary>
            protected override void OnDataSourceChanged(EventArgs e)
            {
                base.OnDataSourceChanged(e);
            }

            /// <summary>
            /// Example: a multi-edit source with items gives MultiEdit; a non-empty source whose
            /// IsNew is true gives New; a non-empty source in neither state gives Normal.
            /// </summary>
            public EBindingSourceEditState EditState
            {
                get
                {
                    // Order matters: an empty source counts as None before multi-edit or add state
                    // is checked.
                    if (this.Count == 0)
                        return EBindingSourceEditState.None;

                    if (this.IsMultiEdit)
                        return EBindingSourceEditState.MultiEdit;

                    if (this.IsNew)
                        return EBindingSourceEditState.New;

                    return EBindingSourceEditState.Normal;
                }
            }

            /// <summary>
            /// False for data sources that are not child collection views.
            /// </summary>
            public virtual bool IsNew
            {
                get
                {
                    IChildCollectionView objView = this.DataSource as IChildCollectionView;
                    return objView != null && objView.IsNew;
                }
            }

            /// <summary>
            /// The multi-edit state is read only from multi-edit selection views; every other
            /// source gives false.
            /// </summary>
            public virtual bool IsMultiEdit
            {
                get
                {
                    IChildMultiEditSelectionCollectionView objView = this.DataSource as IChildMultiEditSelectionCollectionView;
                    return objView != null && objView.IsMultiEdit;
                }
            }

            /// <summary>
            /// Whether the source could enter multi-edit; false for other sources.
            /// </summary>
            public virtual bool SupportsMultiEdit
            {
                get
                {
                    IChildMultiEditSelectionCollectionView objView = this.DataSource as IChildMultiEditSelectionCollectionView;
                    return objView != null && objView.SupportsMultiEdit;
                }
            }

            /// <summary>
            /// The number of items behind the multi-edit manager; zero for other sources.
            /// </summary>
            public virtual int MultiEditCount
            {
                get
                {
                    IChildMultiEditSelectionCollectionView objView = this.DataSource as IChildMultiEditSelectionCollectionView;
                    if (objView != null)
                        return objView.MultiEditCount;

                    return 0;
                }
            }

            /// <summary>
            /// Does nothing when the source is not a multi-edit selection view.
            /// </summary>
            public virtual void ApplyMultiEdit()
            {
                IChildMultiEditSelectionCollectionView objView = this.DataSource as IChildMultiEditSelectionCollectionView;
                if (objView != null)
                    objView.ApplyMultiEdit();
            }

            /// <summary>
            /// Ends multi-edit on the source; has no effect for other sources.
            /// </summary>
            public virtual void RemoveMultiEdit()
            {
                IChildMultiEditSelectionCollectionView objView = this.DataSource as IChildMultiEditSelectionCollectionView;
                if (objView != null)
                    objView.RemoveMultiEdit();
            }

            /// <summary>
            /// Validates through the data source's own Validate with the given options and culture.
            /// </summary>
            public ListValidationResult Validate(EValidationPropertyOptions intOptions, CultureInfo objCulture)
            {
                IChildCollectionView objView = this.DataSource as IChildCollectionView;
                if (objView != null)
                    return objView.Validate(intOptions, objCulture);

                // Null when the data source is not a child collection view.
                return null;
            }

            /// <summary>
            /// Only calls the base implementation; the data source is not disposed here.
            /// </summary>
            protected override void Dispose(bool bIsDisposing)
            {
                base.Dispose(bIsDisposing);
            }
        }
        #endregion ChildBindingSource

        #region IChildCollectionViewOwner

        /// <summary>
        /// Implemented by objects that keep track of the transaction views created on them.
        /// ChildTransactionCollectionView attaches itself in its constructor and detaches in
        /// Dispose.
        /// </summary>
        public interface IChildCollectionViewOwner
        {
            void AttachView(IChildCollectionView objView);
            void DetachView(IChildCollectionView objView);
        }
        #endregion IChildCollectionViewOwner

        #region ViewCollection
        
        /// <summary>
        /// Holds the views attached to an owner; AttachView and DetachView are the entry points
        /// that ChildTransactionCollectionView uses.
        /// </summary>
        public class ViewCollection : LookupListBase<IChildCollectionView>
        {
            private IChildCollectionViewOwner m_objOwner;

            #region Constructors

            /// <summary>
            /// Stores only the owner; the collection starts empty.
            /// </summary>
            public ViewCollection(IChildCollectionViewOwner objOwner)
            {
                this.m_objOwner = objOwner;
            }
            #endregion Constructors

            #region Owner

            [Browsable(false)]
            [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
            [UISerializableProperty(EUISerializationVisibility.Hidden)]
            public IChildCollectionViewOwner Owner
            {
                get
                {
                    return m_objOwner;
                }
            }
            #endregion Owner

            #region AttachView

            /// <summary>
            /// Adds the view through the base list, which rejects null.
            /// </summary>
            public void AttachView(IChildCollectionView objView)
            {
                this.Add(objView);
            }
            #endregion AttachView
            #region DetachView

            /// <summary>
            /// Removes the view without disposing it.
            /// </summary>
            public void DetachView(IChildCollectionView objView)
            {
                this.Remove(objView);
            }
            #endregion DetachView

            #region AllowNull

            /// <summary>
            /// Null entries are rejected.
            /// </summary>
            protected override bool AllowNull
            {
                get
                {
                    return false;
                }
            }
            #endregion AllowNull
            #region DisposeItems

            /// <summary>
            /// The views are not owned by this collection, so clearing it does not dispose them.
            /// </summary>
            protected override bool DisposeItems
            {
                get
                {
                    return false;
                }
            }
            #endregion DisposeItems

            #region Dispose

            /// <summary>
            /// On the first disposing call, empties the collection and drops the owner reference
            /// before the base cleanup.
            /// </summary>
            protected override void Dispose(bool bIsDisposing)
            {
                if (!this.IsDisposed)
                {
                    if (bIsDisposing)
                    {
                        this.Clear(true);
                        this.m_objOwner = null;
                    }
                }

                base.Dispose(bIsDisposing);
            }
            #endregion Dispose
        }
        #endregion ViewCollection
        #region IChildCollectionViewProvider

        /// <summary>
        /// Creates a view over the implementer's children in the requested mode; the method is
        /// hidden from browsing and from designer serialization.
        /// </summary>
        public interface IChildCollectionViewProvider
        {
            [Browsable(false)]
            [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
            IChildCollectionView CreateDefaultView(EChildCollectionViewMode intMode);
        }
        #endregion IChildCollectionViewProvider

        #region ChildCollectionViewBase

        /// <summary>
        /// Base of all child views. Items holds the list being presented, built on first use by
        /// BuildViewCore and rebuilt when a filter or sort is removed. Subclasses supply storage
        /// through the abstract *Core members, while this class fixes the order of edit events,
        /// notifications and filtering, and implements the binding-list surface over Items.
        /// </summary>
        [DebuggerDisplay("{GetType().Name}, Count = {Count}")]
        public abstract class ChildCollectionViewBase<T> : DisposableObject, IChildCollectionView, IUIManagerProvider, ICloneable where T: class
        {
            #region ItemList

            /// <summary>
            /// A named subclass of List&lt;T&gt;, so the debugger display and the protected members
            /// can refer to the view's own list type.
            /// </summary>
            [DebuggerDisplay("{GetType().Name}, Count = {Count}")]
            protected class ItemList : List<T>
            {
                #region Constructors

                public ItemList()
                    : base()
                {
                }

                public ItemList(IEnumerable<T> objEnumerable)
                    : base(objEnumerable)
                {
                }
                #endregion Constructors
            }
            #endregion ItemList

            #region FilterExpressionEvaluator

            /// <summary>
            /// Filter evaluator that belongs to one view. Property references in the expression are
            /// resolved by that view's OnFilterPropertyReferenceResolve.
            /// </summary>
            private class FilterExpressionEvaluator : ExpressionEvaluator
            {
                #region Constructors

                /// <summary>
                /// The view is passed as the evaluator's list, and Owner casts it back.
                /// </summary>
                public FilterExpressionEvaluator(CultureInfo objCulture, ChildCollectionViewBase<T> objList, string strExpression, Type objType)
                    : base(objCulture, objList, strExpression, objType)
                {
                }
                #endregion Constructors

                /// <summary>
                /// The only construction passes the owning view as the list, so this cast holds.
                /// </summary>
                private ChildCollectionViewBase<T> Owner
                {
                    get
                    {
                        return (ChildCollectionViewBase<T>)base.List;
                    }
                }

                #region PropertyReferences

                /// <summary>
                /// objList is ignored; resolution is handed to the owning view by reference id.
                /// </summary>
                protected override PropertyDescriptor OnPropertyReferenceResolve(IList objList, object objPropertyReferenceId)
                {
                    return this.Owner.OnFilterPropertyReferenceResolve(objPropertyReferenceId);
                }
                #endregion PropertyReferences
            }
            #endregion FilterExpressionEvaluator
            #region Constructors

            /// <summary>
            /// Stores the mode. Items are not built until first use.
            /// </summary>
            protected ChildCollectionViewBase(EChildCollectionViewMode intMode)
            {
                this.m_intMode = intMode;
            }
            #endregion Constructors

            #region EditMode

            /// <summary>
            /// List-level edit mode. AddNew sets it to AddNew, and EndEdit, EndNew and CancelNew
            /// set it back to None.
            /// </summary>
            public EUIEditableListEditMode EditMode
            {
                get
                {
                    return m_intEditMode;
                }
                private set
                {
                    m_intEditMode = value;
                }
            }
            #endregion EditMode

            #region Mode

            /// <summary>
            /// Fixed at construction; clones may use a different mode.
            /// </summary>
            public EChildCollectionViewMode Mode
            {
                get
                {
                    return m_intMode;
                }
            }
            #endregion Mode

            #region ShouldLoadItems

            protected virtual bool ShouldLoadItems
            {
                get
                {
                    // Items are built only when the mode includes Remove (Remove, Move, All). An
                    // Add-only view keeps an empty list and ignores source notifications.
                    return (this.Mode & EChildCollectionViewMode.Remove) == EChildCollectionViewMode.Remove;
                }
            }
            #endregion ShouldLoadItems

            #region CreateSelectionView

            public virtual IChildMultiEditSelectionCollectionView CreateSelectionView(EChildCollectionViewMode intMode, IEnumerable objSelectedItems)
            {
                // The selection view works on a clone of this view in the given mode, and disposes
                // that clone when it is disposed.
                return new ChildMultiEditSelectionCollectionView<IUIObject>(this.Clone(intMode), intMode, objSelectedItems);
            }
            #endregion CreateSelectionView

            #region Items

            /// <summary>
            /// Every read goes through LoadItems, so Count, the indexer, Contains and enumeration
            /// all build the view on first use.
            /// </summary>
            protected ItemList Items
            {
                get
                {
                    this.LoadItems();
                    return this.m_objItems;
                }
                private set
                {
                    this.m_objItems = value;
                }
            }

            /// <summary>
            /// Builds only once, because only a null field triggers the build.
            /// </summary>
            private void LoadItems()
            {
                if (this.m_objItems == null)
                {
                    // The field is assigned before BuildViewInternal runs. The Items getter used
                    // during the build then sees a loaded list and does not call LoadItems again.
                    // Without this the build would recurse.
                    this.m_objItems = new ItemList();
                    // bReset is false: the first build raises no Reset, because listeners have
                    // seen no earlier state.
                    this.BuildViewInternal(false);
                }
            }

            /// <summary>
            /// A snapshot of Items as an array; later changes to the view do not affect it.
            /// </summary>
            public virtual object[] ToArray()
            {
                return this.Items.ToArray();
            }
            #endregion Items

            #region IsRemoving

            /// <summary>
            /// Counts removals that are currently running through RemoveInternal. While it is above
            /// zero, the handlers that react to source-view deletions still take the item out of
            /// Items, but they do not raise ItemDeleted or call OnAfterRemove. RemoveInternal
            /// raises those itself once RemoveCore returns, so each removal is reported exactly
            /// once. The setter adds one for true and subtracts one for false, so nested removals
            /// balance out.
            /// </summary>
            protected bool DelayItemDeletedEvent
            {
                // The count rises above one during nested removals; the getter only tells whether
                // any removal is running.
                get
                {
                    return this.m_intIsRemovingRef > 0;
                }
                private set
                {
                    // Example: two nested removals raise the count to 2, and their finally blocks
                    // bring it back to 1 and then to 0.
                    m_intIsRemovingRef = m_intIsRemovingRef + (value ? 1 : -1);
                }
            }
            #endregion IsRemoving

            #region CancelEdit

            /// <summary>
            /// Uses EUndoRedoMode.None.
            /// </summary>
            public void CancelEdit()
            {
                this.CancelEdit(Privivan.Undo.EUndoRedoMode.None);
            }

            /// <summary>
            /// Example: with AddNewIndex 4, the row at index 4 is canceled; with AddNewIndex -1,
            /// nothing happens.
            /// </summary>
            public void CancelEdit(Privivan.Undo.EUndoRedoMode intUndoState)
            {
                // Only a pending new row can be canceled; other edits are left alone.
                if (this.IsNew)
                    this.CancelNew(this.AddNewIndex, intUndoState);
            }
            #endregion CancelEdit

            #region EndEdit

            /// <summary>
            /// Uses EUndoRedoMode.None.
            /// </summary>
            public void EndEdit()
            {
                this.EndEdit(EUndoRedoMode.None);
            }

            /// <summary>
            /// Committing the pending row also clears the edit mode, through EndNew.
            /// </summary>
            public void EndEdit(EUndoRedoMode intUndoState)
            {
                EUIEditableListEditMode intObjectMode = this.EditMode;

                // A pending new row is committed. Otherwise only the edit mode is cleared.
                if (this.IsNew)
                    this.EndNew(this.AddNewIndex, intUndoState);
                else if (intObjectMode != EUIEditableListEditMode.None)
                    this.EditMode = EUIEditableListEditMode.None;
            }
            #endregion EndEdit
            #region BuildView

            /// <summary>
            /// With bReset true, the view raises Reset after the rebuild so bindings reread
            /// everything. Filter and sort changes pass true; the first load passes false.
            /// </summary>
            private void BuildViewInternal(bool bReset)
            {
                if (this.ShouldLoadItems)
                {
                    // Reading Items here returns the current list and never triggers a load,
                    // because LoadItems has already set the field. The old list goes to
                    // BuildViewCore, where wrapper views free the wrappers they created on the
                    // previous build.
                    ItemList objOldItems = this.Items;

                    // A fresh list receives the rebuilt items. BuildViewCore fills this.Items and
                    // gets the old list only to release what it held.
                    this.Items = new ItemList();

                    this.BuildViewCore(objOldItems);

                    // The sort runs after every rebuild, because BuildViewCore always fills Items
                    // in source order.
                    this.DoSortInternal();

                    if (bReset)
                        this.ResetBindings();
                }
            }

            /// <summary>
            /// Implementations add items to this.Items in source order and may use objItems, the
            /// previous list, to release what it held.
            /// </summary>
            protected abstract void BuildViewCore(IList<T> objItems);
            #endregion BuildView
            #region IsLoaded

            /// <summary>
            /// True once the item list exists, even when it is empty.
            /// </summary>
            [Browsable(false)]
            protected bool IsLoaded
            {
                get
                {
                    return this.m_objItems != null;
                }
            }
            #endregion IsLoaded
            #region EnsureItemsLoaded

            /// <summary>
            /// Loads only views that build items, so this method leaves an Add-only view unloaded.
            /// </summary>
            protected void EnsureItemsLoaded()
            {
                if (this.ShouldLoadItems)
                {
                    if (!this.IsLoaded)
                        this.LoadItems();
                }
            }

            /// <summary>
            /// Runs EnsureLoadedAsync under a fresh invoke manager and waits for all of its work
            /// before returning. An already loaded view returns at once, without creating a
            /// manager.
            /// </summary>
            public void EnsureLoaded(IAsyncInvokeProvider objProvider)
            {
                if (!this.IsLoaded)
                {
                    // Blocks until every asynchronous load started below has completed or been
                    // aborted.
                    using (IAsyncInvokeManager objInvokes = objProvider.CreateInvokeManager())
                    {
                        this.EnsureLoadedAsync(objInvokes);
                        objInvokes.WaitAllCompletedOrAborted(EAsyncInvokeWaitMode.MethodAndCallback);
                        objInvokes.EndInvoke();
                    }
                }
            }

            /// <summary>
            /// Does nothing for a loaded view, so through this method the child loads start at most
            /// once per view.
            /// </summary>
            public void EnsureLoadedAsync(IAsyncInvokeProvider objInvokes)
            {
                if (!this.IsLoaded)
                {
                    this.EnsureLoadedCore();
                    // Starts a scalar load for each loadable child after the view has been built.
                    for (int i = 0; i < this.Items.Count; i++)
                    {
                        ILoadableObject objChild = this.Items[i] as ILoadableObject;
                        if (objChild != null)
                            objChild.EnsureLoadedAsync(objInvokes, LoadableObjectPropertyEnsureLoadedOptions.Scalar);
                    }
                }
            }

            /// <summary>
            /// Overridable build step used by the load methods; the base version builds without
            /// raising Reset.
            /// </summary>
            protected virtual void EnsureLoadedCore()
            {
                this.BuildViewInternal(false);
            }
            #endregion EnsureItemsLoaded

            #region ResetBindings

            /// <summary>
            /// Raises Reset with EUndoRedoMode.None so bound controls reread the whole list.
            /// </summary>
            protected virtual void ResetBindings()
            {
                this.OnListChanged(new UIListChangedEventArgs(ListChangedType.Reset, EUndoRedoMode.None));
            }
            #endregion ResetBindings
            #region OnListChanged

            /// <summary>
            /// Notifies ListChanged subscribers. Multi-edit views override this to absorb add and
            /// delete notifications.
            /// </summary>
            protected virtual void OnListChanged(UIListChangedEventArgs e)
            {
                try
                {
                    // The handler is copied first, so an unsubscribe on another thread cannot
                    // clear it between the check and the call.
                    ListChangedEventHandler objListChangedEvent = this.m_objListChangedEvent;

                    if (objListChangedEvent != null)
                        objListChangedEvent(this, e);
                }
                catch(Exception ex)
                {
                    // Handler exceptions are wrapped; the original is kept as InnerException.
                    throw new ApplicationException(ex.Message, ex);
                }
            }

            /// <summary>
            /// Returns the current subscriber delegates, for subclasses that need to inspect them.
            /// </summary>
            protected Delegate[] GetListChangedListeners()
            {
                return DelegateUtility.GetListeners(this.m_objListChangedEvent);
            }
            #endregion OnListChanged

            #region ApplyFilter

            #region SupportsFiltering

            /// <summary>
            /// Filtering is offered only when the view builds items, so Add-only views cannot
            /// filter.
            /// </summary>
            public virtual bool SupportsFiltering
            {
                get
                {
                    return this.ShouldLoadItems;
                }
            }
            #endregion SupportsFiltering
            #region RemoveFilter

            /// <summary>
            /// Does nothing when no filter counts, so no Reset is raised in that case.
            /// </summary>
            public virtual void RemoveFilter()
            {
                if (this.IsFiltered)
                {
                    this.DisposeFilter();

                    // An unloaded view needs no rebuild, because its first build already runs
                    // unfiltered.
                    if (this.IsLoaded)
                        this.BuildViewInternal(true);
                }
            }
            #endregion RemoveFilter
            #region Filter

            /// <summary>
            /// Returns the expression of the installed evaluator, or an empty string when none is
            /// installed.
            /// </summary>
            public virtual string Filter
            {
                get
                {
                    if (this.m_objFilter != null)
                        return this.m_objFilter.Expression;

                    return string.Empty;
                }
                set
                {
                    // Setting Filter applies the expression with no parameters and no property
                    // references.
                    this.ApplyFilter(value, new ExpressionParameter[0], new ExpressionPropertyReference[0]);
                }
            }
            #endregion Filter
            #region ApplyFilter

            /// <summary>
            /// Replaces any filter with a new evaluator built from the expression, parameters and
            /// property references, then rebuilds a loaded view and raises Reset.
            /// </summary>
            public void ApplyFilter(string strFilter, ExpressionParameter[] arrParameters, ExpressionPropertyReference[] arrReferences)
            {
                // A null filter becomes an empty string. An evaluator is still installed, so
                // IsFiltered becomes true.
                if (strFilter == null)
                    strFilter = string.Empty;

                // A pending new row is canceled first, because the rebuild below replaces Items
                // and AddNewIndex would point at the wrong row.
                this.CancelEdit();

                // The previous evaluator is disposed before the new one is created.
                this.DisposeFilter();

                try
                {
                    // The expression is compiled for a bool result, using the calling thread's
                    // current culture.
                    this.m_objFilter = new FilterExpressionEvaluator(CultureInfo.CurrentCulture, this, strFilter, typeof(bool));
                    this.m_objFilter.Parameters.AddRange(arrParameters);
                    this.m_objFilter.PropertyReferences.AddRange(arrReferences);
                }
                finally
                {
                    // Rebuilds even if creating the evaluator throws; the old filter is already
                    // gone then, so the view shows unfiltered.
                    if (this.IsLoaded)
                        this.BuildViewInternal(true);
                }
            }
            #endregion ApplyFilter

            #region EvaluateFilter

            /// <summary>
            /// Non-virtual entry used by the BuildViewCore implementations and the change handlers.
            /// </summary>
            protected bool EvaluateFilter(T objItem)
            {
                return this.EvaluateFilterCore(objItem);
            }

            /// <summary>
            /// Override to add conditions. The base version accepts every item while no filter
            /// counts.
            /// </summary>
            protected virtual bool EvaluateFilterCore(T objItem)
            {
                if (!this.IsFiltered)
                    return true;

                return this.m_objFilter.EvaluateBool(objItem);
            }
            #endregion EvaluateFilter

            #region IsFiltered

            /// <summary>
            /// A filter that is set counts only while the view supports filtering; otherwise
            /// EvaluateFilterCore accepts every item.
            /// </summary>
            public bool IsFiltered
            {
                get
                {
                    return SupportsFiltering && this.m_objFilter != null;
                }
            }
            #endregion IsFiltered
            #region DisposeFilter

            /// <summary>
            /// Disposes and drops the evaluator; with none installed, it does nothing.
            /// </summary>
            private void DisposeFilter()
            {
                if (this.m_objFilter != null)
                {
                    this.m_objFilter.Dispose();
                    this.m_objFilter = null;
                }
            }
            #endregion DisposeFilter
            #region OnFilterPropertyReferenceResolve

            /// <summary>
            /// Called through FilterExpressionEvaluator when an expression uses a property
            /// reference; views that support references must override it.
            /// </summary>
            protected virtual PropertyDescriptor OnFilterPropertyReferenceResolve(object objPropertyReferenceId)
            {
                throw new NotImplementedException("OnFilterPropertyReferenceResolve");
            }
            #endregion OnFilterPropertyReferenceResolve

            #endregion ApplyFilter

            #region ApplySort

            #region DoSort

            /// <summary>
            /// Runs the sort only while IsSorted is true; otherwise Items keeps the order
            /// BuildViewCore produced.
            /// </summary>
            private void DoSortInternal()
            {
                if (this.IsSorted)
                    this.ApplySortCore(this.SortDescriptions, this.SortCulture);
            }
            #endregion DoSort
            #region ApplySort

            /// <summary>
            /// Sorts with the calling thread's current culture.
            /// </summary>
            public void ApplySort(ListSortDescriptionCollection objSortDescriptions)
            {
                this.ApplySort(objSortDescriptions, CultureInfo.CurrentCulture);
            }

            /// <summary>
            /// The collection is stored by reference, so changing it later affects the sort of the
            /// next rebuild.
            /// </summary>
            public void ApplySort(ListSortDescriptionCollection objSortDescriptions, CultureInfo objSortCulture)
            {
                this.CancelEdit();

                this.m_objSortDescriptions = objSortDescriptions;
                this.m_objSortCulture = objSortCulture;
                // The flag is set before DoSortInternal, which sorts only when IsSorted is true.
                // Bindings are reset even if nothing is loaded yet.
                this.m_bIsSorted = true;

                this.DoSortInternal();

                // Bindings are reset even when nothing is loaded yet.
                this.ResetBindings();
            }
            #endregion ApplySort
            #region RemoveSort

            /// <summary>
            /// Clears the flag, the descriptions and the culture before the rebuild, so
            /// DoSortInternal inside the rebuild sorts nothing.
            /// </summary>
            public void RemoveSort()
            {
                this.m_bIsSorted = false;
                this.m_objSortDescriptions = null;
                this.m_objSortCulture = null;

                // A rebuild restores the source order, because BuildViewCore always fills items in
                // source order and no sort is applied now.
                if (this.IsLoaded)
                    this.BuildViewInternal(true);
            }
            #endregion RemoveSort
            #region ApplySortCore

            /// <summary>
            /// Sorts Items in place with a comparer built from all sort descriptions and the
            /// culture. The multiple-views base overrides this to compare by property name.
            /// </summary>
            protected virtual void ApplySortCore(ListSortDescriptionCollection objSortDescriptions, CultureInfo objSortCulture)
            {
                // List.Sort is not stable, so items that compare equal can change their relative
                // order.
                this.Items.Sort(new DynamicObjectMultiplePropertyComparer<T>(objSortDescriptions, objSortCulture, ListSortDirection.Ascending));
            }
            #endregion ApplySortCore

            #region SortDescriptions

            /// <summary>
            /// Never returns null: an empty collection is created on demand, and after RemoveSort a
            /// new one replaces the dropped collection.
            /// </summary>
            public virtual ListSortDescriptionCollection SortDescriptions
            {
                get
                {
                    if (m_objSortDescriptions == null)
                        m_objSortDescriptions = new ListSortDescriptionCollection();

                    return m_objSortDescriptions;
                }
            }
            #endregion SortDescriptions
            #region SortCulture

            /// <summary>
            /// Null until ApplySort runs, and null again after RemoveSort.
            /// </summary>
            public CultureInfo SortCulture
            {
                get
                {
                    return this.m_objSortCulture;
                }
            }
            #endregion SortCulture
            #region SupportsAdvancedSorting

            /// <summary>
            /// Advanced sorting, like simple sorting, is available only when the view builds items.
            /// </summary>
            public virtual bool SupportsAdvancedSorting
            {
                get
                {
                    return this.ShouldLoadItems;
                }
            }
            #endregion SupportsAdvancedSorting

            #endregion ApplySort

            #region IsParentingCycle

            /// <summary>
            /// Throws CircularReferenceException when IsParentingCycleCore reports a cycle for
            /// objNewChild.
            /// </summary>
            protected void CheckParentingCycle(object objNewChild)
            {
                if (this.IsParentingCycle(objNewChild))
                    throw new CircularReferenceException();
            }

            /// <summary>
            /// The cast to T accepts null and throws InvalidCastException for objects of another
            /// type.
            /// </summary>
            public bool IsParentingCycle(object objNewChild)
            {
                T objRealNewChild = (T)objNewChild;
                return this.IsParentingCycleCore(objRealNewChild);
            }

            protected abstract bool IsParentingCycleCore(T objNewChild);

            /// <summary>
            /// Stops at the first item that would create a cycle; an empty sequence gives false.
            /// </summary>
            public bool IsRangeParentingCycle(IEnumerable objEnumerable)
            {
                foreach (object objItem in objEnumerable)
                {
                    if (this.IsParentingCycle(objItem))
                        return true;
                }
                return false;
            }
            #endregion IsParentingCycle
            
            #region IBindingList
            #region Events

            /// <summary>
            /// Custom accessors let subscribing trigger loading; the delegate is kept in a field
            /// excluded from serialization.
            /// </summary>
            public event ListChangedEventHandler ListChanged
            {
                add
                {
                    // The first subscriber, typically a binding, causes the items to load.
                    // Otherwise later add and remove notifications would be skipped while the view
                    // is unloaded.
                    this.EnsureItemsLoaded();

                    m_objListChangedEvent += value;
                }
                remove
                {
                    // Removing a subscriber does not unload the view.
                    m_objListChangedEvent -= value;
                }
            }
            #endregion Events

            #region SupportsChangeNotification

            /// <summary>
            /// The base view raises change notifications; source-based views report their source's
            /// support instead.
            /// </summary>
            public virtual bool SupportsChangeNotification
            {
                get
                {
                    return true;
                }
            }
            #endregion SupportsChangeNotification
            #region AddNew

            /// <summary>
            /// IBindingList entry; uses EUndoRedoMode.None.
            /// </summary>
            public object AddNew()
            {
                return this.AddNew(EUndoRedoMode.None);
            }

            /// <summary>
            /// Sets AddNew mode, announces it through EditableListChanged, then lets the subclass
            /// create and place the item. The subclass, not this method, sets AddNewIndex.
            /// </summary>
            public object AddNew(EUndoRedoMode intUndoState)
            {
                // The UI manager is resolved before any state changes and is passed to AddNewCore.
                UIManager objUIManager = UIManagerUtility.GetRequiredUIManager(this);

                // The edit mode is set and announced before AddNewCore runs, so handlers see
                // AddNew while the item is being created.
                this.EditMode = EUIEditableListEditMode.AddNew;

                this.OnEditableListChanged(new UIEditableListChangedEventArgs(EUIEditableListEditMode.AddNew, intUndoState));
                return this.AddNewCore(objUIManager, intUndoState);
            }

            protected abstract object AddNewCore(UIManager objUIManager, EUndoRedoMode intUndoState);

            /// <summary>
            /// -1 while no new row is pending; the field starts at -1.
            /// </summary>
            public virtual int AddNewIndex
            {
                get
                {
                    return m_intAddNewIndex;
                }

                // Subclasses set it when they create a new row and reset it to -1 when the row is
                // ended or canceled.
                protected set
                {
                    m_intAddNewIndex = value;
                }
            }
            #endregion AddNew
            #region IsInAddMode

            public virtual bool IsNew
            {
                get
                {
                    // -1 means no pending new row.
                    return this.AddNewIndex >= 0;
                }
            }
            #endregion IsInAddMode

            #region AllowNew

            /// <summary>
            /// Each concrete view decides whether AddNew is allowed.
            /// </summary>
            public abstract bool AllowNew
            {
                get;
            }
            #endregion AllowNew
            #region AllowInsert

            /// <summary>
            /// Checks insertion at the end, at index Count; for a view with 5 items that is index
            /// 5.
            /// </summary>
            public bool CanAdd(object objItem)
            {
                return this.CanInsert(this.Count, objItem);
            }

            /// <summary>
            /// The cycle check comes first and always wins; only after it does the subclass judge
            /// the index.
            /// </summary>
            public bool CanInsert(int intIndex, object objItem)
            {
                if (this.IsParentingCycle(objItem))
                    return false;

                return this.CanInsertCore(intIndex, (T)objItem);
            }

            /// <summary>
            /// Base rule: insertion follows AllowInsert, regardless of index or item.
            /// </summary>
            protected virtual bool CanInsertCore(int intIndex, T objItem)
            {
                return this.AllowInsert;
            }

            public abstract bool AllowInsert
            {
                get;
            }
            #endregion AllowInsert
            #region AllowRemove

            /// <summary>
            /// The index is read through the indexer only after AllowRemove passes, so an invalid
            /// index throws only when removal is allowed at all.
            /// </summary>
            public bool CanRemove(int intIndex)
            {
                if (!this.AllowRemove)
                    return false;

                T objItem = (T)this[intIndex];
                return this.CanRemoveCore(intIndex, objItem);
            }

            /// <summary>
            /// Items that implement IUIObjectInUse and report IsInUseByAny cannot be removed; every
            /// other item can be, while AllowRemove is true.
            /// </summary>
            protected virtual bool CanRemoveCore(int intIndex, T objItem)
            {
                if (AllowRemove)
                {
                    // Items in use elsewhere cannot be removed.
                    IUIObjectInUse objObjectInUse = objItem as IUIObjectInUse;
                    if (objObjectInUse != null && objObjectInUse.IsInUseByAny)
                        return false;
                    else
                        return true;
                }
                else
                    return false;
            }

            public abstract bool AllowRemove
            {
                get;
            }
            #endregion AllowRemove
            #region AllowMove

            /// <summary>
            /// No index checks happen here; the subclass core decides.
            /// </summary>
            public bool CanMove(int intOldIndex, int intNewIndex)
            {
                return this.CanMoveCore(intOldIndex, intNewIndex);
            }

            /// <summary>
            /// Base rule: moving follows AllowMove for any pair of indexes.
            /// </summary>
            protected virtual bool CanMoveCore(int intOldIndex, int intNewIndex)
            {
                return this.AllowMove;
            }

            public abstract bool AllowMove
            {
                get;
            }
            #endregion AllowMove
            #region AllowEdit

            public abstract bool AllowEdit
            {
                get;
            }
            #endregion AllowEdit

            #region AddIndex

            /// <summary>
            /// Index support is not available; both AddIndex and RemoveIndex throw
            /// NotSupportedException.
            /// </summary>
            public virtual void AddIndex(PropertyDescriptor property)
            {
                throw new NotSupportedException("The method or operation is not implemented.");
            }
            #endregion AddIndex

            #region RemoveIndex

            public virtual void RemoveIndex(PropertyDescriptor property)
            {
                throw new NotSupportedException("The method or operation is not implemented.");
            }
            #endregion RemoveIndex

            #region SupportsSearching

            /// <summary>
            /// Searching is offered only when the view builds items.
            /// </summary>
            public virtual bool SupportsSearching
            {
                get
                {
                    return this.ShouldLoadItems;
                }
            }
            #endregion SupportsSearching
            #region Find

            /// <summary>
            /// Returns the view index of the first item whose property equals objKey, or -1.
            /// </summary>
            public int Find(PropertyDescriptor objProperty, object objKey)
            {
                return this.FindCore(objProperty, objKey);
            }

            /// <summary>
            /// Example: Items [a, b, c] with only b matching give 1. The index comes from IndexOf,
            /// so an override of IndexOfCore changes what is returned.
            /// </summary>
            protected virtual int FindCore(PropertyDescriptor objProperty, object objKey)
            {
                DynamicObjectSinglePropertyComparer<T> objComparer = new DynamicObjectSinglePropertyComparer<T>(objProperty, ListSortDirection.Ascending);

                for (int i = 0; i < this.Items.Count; i++)
                {
                    T item = this.Items[i];

                    if (objComparer.CompareItemToValueAscending(item, objKey) == ECompareResult.Equal)
                        return this.IndexOf(item);
                }

                return -1;
            }
            #endregion Find
            #region SupportsSorting

            public virtual bool SupportsSorting
            {
                get
                {
                    return this.ShouldLoadItems;
                }
            }
            #endregion SupportsSorting
            #region ApplySort

            /// <summary>
            /// The single-property overloads wrap the property and direction into a one-element
            /// collection.
            /// </summary>
            public void ApplySort(PropertyDescriptor objSortProperty, ListSortDirection intSortDirection)
            {
                this.ApplySort(objSortProperty, intSortDirection, CultureInfo.CurrentCulture);
            }

            public void ApplySort(PropertyDescriptor objSortProperty, ListSortDirection intSortDirection, CultureInfo objSortCulture)
            {
                this.ApplySort(new ListSortDescriptionCollection(new ListSortDescription[]{new ListSortDescription(objSortProperty, intSortDirection)}), objSortCulture);
            }

            public void ApplySort(string strPropertyName, ListSortDirection intSortDirection)
            {
                this.ApplySort(strPropertyName, intSortDirection, CultureInfo.CurrentCulture);
            }

            /// <summary>
            /// Resolves the name through this view's item properties. The collection indexer
            /// returns null for an unknown name, and that null is passed on.
            /// </summary>
            public void ApplySort(string strPropertyName, ListSortDirection intSortDirection, CultureInfo objSortCulture)
            {
                PropertyDescriptor objProperty = this.GetItemProperties(null)[strPropertyName];
                this.ApplySort(objProperty, intSortDirection, objSortCulture);
            }
            #endregion ApplySort
            #region IsSortedProperty

            /// <summary>
            /// Ascending when the view is not sorted or holds no descriptions.
            /// </summary>
            public ListSortDirection SortDirection
            {
                get
                {
                    // Only the first sort description is reported through the single-property
                    // members.
                    if (this.IsSorted && this.SortDescriptions.Count > 0)
                        return this.SortDescriptions[0].SortDirection;

                    return ListSortDirection.Ascending;
                }
            }

            /// <summary>
            /// Null unless the view is sorted with at least one description.
            /// </summary>
            public PropertyDescriptor SortProperty
            {
                get
                {
                    if (this.IsSorted && this.SortDescriptions.Count > 0)
                        return this.SortDescriptions[0].PropertyDescriptor;

                    return null;
                }
            }

            /// <summary>
            /// Set by ApplySort and cleared by RemoveSort.
            /// </summary>
            public bool IsSorted
            {
                get
                {
                    return this.m_bIsSorted;
                }
            }
            #endregion IsSortedProperty

            #endregion IBindingList

            #region IList
            #region Add

            /// <summary>
            /// IList entry; uses EUndoRedoMode.None and no options.
            /// </summary>
            public int Add(object value)
            {
                return this.Add(value, EUndoRedoMode.None);
            }

            public int Add(object value, EUndoRedoMode intUndoState)
            {
                return this.Add(value, intUndoState, EChildCollectionViewAddOptions.None);
            }

            public int Add(object value, EUndoRedoMode intUndoState, EChildCollectionViewAddOptions intOptions)
            {
                // Returns the count before the insert. A subclass may still place the item
                // elsewhere, for example at the source end in Add mode.
                int intAddedIndex = this.Count;
                // Inserting at Count appends in this view's terms; subclasses may map that
                // position differently in their source.
                this.Insert(intAddedIndex, value, intUndoState, intOptions);
                return intAddedIndex;
            }
            #endregion Add
            #region Clear

            /// <summary>
            /// Example: with three items, RemoveAt runs for 2, 1 and 0. Each removal raises its
            /// usual events, and a failing removal stops the loop with the earlier items already
            /// gone.
            /// </summary>
            public void Clear()
            {
                if (!this.AllowRemove)
                    throw new ApplicationException("Not allowed to remove items!");

                // Removes from the end so that the remaining indexes stay valid.
                for (int i = this.Count - 1; i >= 0; i--)
                {
                    this.RemoveAt(i);
                }
            }
            #endregion Clear
            #region Contains

            /// <summary>
            /// Goes to the overridable core, so multi-edit and wrapper views can answer
            /// differently.
            /// </summary>
            public bool Contains(object value)
            {
                return this.ContainsCore(value);
            }

            /// <summary>
            /// Membership in Items by Equals, as List&lt;T&gt; checks it; reading Items loads the
            /// view.
            /// </summary>
            protected virtual bool ContainsCore(object value)
            {
                return ((IList)this.Items).Contains(value);
            }
            #endregion Contains
            #region IndexOf

            public int IndexOf(object value)
            {
                return this.IndexOfCore(value);
            }

            /// <summary>
            /// The position in Items, or -1; reading Items loads the view.
            /// </summary>
            protected virtual int IndexOfCore(object value)
            {
                return ((IList)this.Items).IndexOf(value);
            }
            #endregion IndexOf
            #region AddRange

            public void AddRange(IEnumerable objEnumerable)
            {
                ExceptionCollection objExceptions = new ExceptionCollection();

                // Only parenting-cycle failures are collected; the remaining items are still added
                // and the first such exception is thrown at the end. Any other exception stops the
                // loop and leaves earlier items added.
                foreach (object objItem in objEnumerable)
                {
                    try
                    {
                        this.Add(objItem);
                    }
                    catch (CircularReferenceException e)
                    {
                        objExceptions.Add(e);
                    }
                }
                // Only the first collected exception is thrown; the others are dropped.
                if (objExceptions.Count > 0)
                    throw objExceptions[0];
            }
            #endregion AddRange
            #region Insert

            /// <summary>
            /// IList entry; uses EUndoRedoMode.None and no options.
            /// </summary>
            public void Insert(int intIndex, object value)
            {
                this.Insert(intIndex, value, EUndoRedoMode.None);
            }

            public void Insert(int intIndex, object objItem, EUndoRedoMode intUndoState)
            {
                this.Insert(intIndex, objItem, intUndoState, EChildCollectionViewAddOptions.None);
            }

            /// <summary>
            /// The options are not passed to InsertCore; only the index, the item and the undo
            /// state reach the subclass.
            /// </summary>
            public void Insert(int intIndex, object objItem, EUndoRedoMode intUndoState, EChildCollectionViewAddOptions intOptions)
            {
                // A null item passes this cast; an item of another type throws
                // InvalidCastException.
                T objTypedItem = (T)objItem;
                this.InsertCore(intIndex, objTypedItem, intUndoState);
            }

            protected abstract void InsertCore(int intIndex, T objItem, EUndoRedoMode intUndoState);
            #endregion Insert
            #region Move(int, int)

            /// <summary>
            /// IList-style move with EUndoRedoMode.None.
            /// </summary>
            public void Move(int intOldIndex, int intNewIndex)
            {
                this.Move(intOldIndex, intNewIndex, EUndoRedoMode.None);
            }

            public void Move(int intOldIndex, int intNewIndex, EUndoRedoMode intUndoState)
            {
                // The item is read first, so an invalid old index throws even when both indexes
                // are equal.
                T objItem = (T)this[intOldIndex];

                // Moving an item onto its own position does nothing and reaches no subclass code.
                if (intOldIndex != intNewIndex)
                    this.MoveCore(intOldIndex, intNewIndex, objItem, intUndoState);
            }

            protected abstract void MoveCore(int intOldIndex, int intNewIndex, T objItem, EUndoRedoMode intUndoState);

            /// <summary>
            /// Reorders the items by real moves, which subclasses record, using EUndoRedoMode.None.
            /// </summary>
            public void MoveSort(IComparer objComparer)
            {
                this.MoveSort(objComparer, EUndoRedoMode.None);
            }

            public void MoveSort(IComparer objComparer, EUndoRedoMode intUndoState)
            {
                // Zero or one item is already sorted.
                if (this.Count <= 1)
                    return;

                this.MoveSortCore(objComparer, intUndoState);
            }

            protected abstract void MoveSortCore(IComparer objComparer, EUndoRedoMode intUndoState);
            #endregion Move(int, int)
            #region MoveSwap(int, int)

            public void MoveSwap(int intIndex1, int intIndex2)
            {
                this.MoveSwap(intIndex1, intIndex2, EUndoRedoMode.None);
            }

            /// <summary>
            /// Equal indexes do nothing; any other pair goes to the subclass without index checks
            /// here.
            /// </summary>
            public void MoveSwap(int intIndex1, int intIndex2, EUndoRedoMode intUndoState)
            {
                if (intIndex1 == intIndex2)
                    return;

                this.MoveSwapCore(intIndex1, intIndex2, intUndoState);
            }

            protected abstract void MoveSwapCore(int intIndex1, int intIndex2, EUndoRedoMode intUndoState);

            #endregion MoveSwap(int, int)
            #region IsFixedSize

            /// <summary>
            /// Child views can grow and shrink by default.
            /// </summary>
            public virtual bool IsFixedSize
            {
                get
                {
                    return false;
                }
            }
            #endregion IsFixedSize
            #region IsReadOnly

            /// <summary>
            /// Writable by default; source-based views report their source's state instead.
            /// </summary>
            public virtual bool IsReadOnly
            {
                get
                {
                    return false;
                }
            }
            #endregion IsReadOnly
            #region Remove

            /// <summary>
            /// Removes by value with EUndoRedoMode.None.
            /// </summary>
            public void Remove(object value)
            {
                this.Remove(value, EUndoRedoMode.None);
            }

            public void Remove(object value, EUndoRedoMode intUndoState)
            {
                this.Remove(value, intUndoState, EChildCollectionViewRemoveOptions.None);
            }

            /// <summary>
            /// An item that is not in the view is ignored without error. The options are not passed
            /// to RemoveCore.
            /// </summary>
            public void Remove(object value, EUndoRedoMode intUndoState, EChildCollectionViewRemoveOptions intOptions)
            {
                int intIndex = this.IndexOf(value);
                if (intIndex >= 0)
                {
                    // The index is found once here and passed on, so RemoveInternal does not
                    // search again.
                    this.RemoveInternal(intIndex, (T)value, intUndoState, intOptions);
                }
            }
            #endregion Remove
            #region RemoveAt

            /// <summary>
            /// Removes by position with EUndoRedoMode.None.
            /// </summary>
            public void RemoveAt(int intIndex)
            {
                this.RemoveAt(intIndex, EUndoRedoMode.None);
            }

            public void RemoveAt(int intIndex, EUndoRedoMode intUndoState)
            {
                this.RemoveAt(intIndex, intUndoState, EChildCollectionViewRemoveOptions.None);
            }

            public void RemoveAt(int intIndex, EUndoRedoMode intUndoState, EChildCollectionViewRemoveOptions intOptions)
            {
                // An out-of-range index throws ArgumentOutOfRangeException from the list before
                // any event is raised.
                T objItem = this.Items[intIndex];
                this.RemoveInternal(intIndex, objItem, intUndoState, intOptions);   
            }

            /// <summary>
            /// The shared removal path for Remove and RemoveAt.
            /// </summary>
            private void RemoveInternal(int intIndex, T objItem, EUndoRedoMode intUndoState, EChildCollectionViewRemoveOptions intOptions)
            {
                // A pending new row is committed before anything is removed, so AddNewIndex cannot
                // refer to a shifted position.
                this.EndEdit();

                // Raised before RemoveCore so that the deletion which RemoveCore triggers in a
                // source view does not produce a second ItemDeleted here. The finally block lowers
                // the count again even if RemoveCore or a handler throws.
                this.DelayItemDeletedEvent = true;
                try
                {
                    // The order is fixed: ItemDeleting, then the actual removal, then ItemDeleted
                    // on the list and on the editable list, then OnAfterRemove. Wrapper views free
                    // the wrapper in OnAfterRemove, so the wrapper is still intact while the
                    // delete handlers run.
                    this.OnEditableListChanged(new UIEditableListChangedEventArgs(EUIEditableListEditMode.ItemDeleting, intIndex, objItem, intUndoState));
                    this.RemoveCore(intIndex, objItem, intUndoState);
                    this.OnListChanged(new UIListChangedEventArgs(ListChangedType.ItemDeleted, intIndex, objItem, intUndoState));
                    this.OnEditableListChanged(new UIEditableListChangedEventArgs(EUIEditableListEditMode.ItemDeleted, intIndex, objItem, intUndoState));

                    this.OnAfterRemove(intIndex, objItem, intUndoState);
                }
                finally
                {
                    this.DelayItemDeletedEvent = false;
                }
            }

            /// <summary>
            /// Hook that runs after the delete events, once for each removal; wrapper views free
            /// the wrapper here.
            /// </summary>
            protected virtual void OnAfterRemove(int intIndex, T objItem, EUndoRedoMode intUndoState)
            {
            }

            /// <summary>
            /// Must take the item out of the view's storage or its source; RemoveInternal raises
            /// the events around it.
            /// </summary>
            protected abstract void RemoveCore(int intIndex, T objItem, EUndoRedoMode intUndoState);
            #endregion RemoveAt

            #region this[]

            /// <summary>
            /// Indexer over Items; assigning through it throws NotSupportedException.
            /// </summary>
            public virtual object this[int intIndex]
            {
                get
                {
                    return this.Items[intIndex];
                }
                set
                {
                    throw new NotSupportedException("The method or operation is not implemented.");
                }
            }
            #endregion this[]

            #endregion IList
            #region ICollection

            #region CopyTo

            /// <summary>
            /// Copies Items into the array starting at index, with the usual Array bounds checks.
            /// </summary>
            public virtual void CopyTo(Array array, int index)
            {
                ((ICollection)this.Items).CopyTo(array, index);
            }
            #endregion CopyTo

            #region Count

            /// <summary>
            /// Reading Count loads the view. Builds do not fill an Add-only view's list, so it
            /// holds only what a subclass adds to it directly.
            /// </summary>
            public virtual int Count
            {
                get
                {
                    return this.Items.Count;
                }
            }
            #endregion Count

            #region IsSynchronized

            /// <summary>
            /// Reports what the underlying List reports.
            /// </summary>
            public virtual bool IsSynchronized
            {
                get
                {
                    return ((ICollection)this.Items).IsSynchronized;
                }
            }
            #endregion IsSynchronized

            #region SyncRoot

            /// <summary>
            /// The List's own synchronization object.
            /// </summary>
            public virtual object SyncRoot
            {
                get
                {
                    return ((ICollection)this.Items).SyncRoot;
                }
            }
            #endregion SyncRoot

            #endregion ICollection

            #region IEnumerable

            #region GetEnumerator

            /// <summary>
            /// Enumerates Items directly; changing the view during enumeration makes the enumerator
            /// throw InvalidOperationException.
            /// </summary>
            public virtual IEnumerator GetEnumerator()
            {
                return this.Items.GetEnumerator();
            }
            #endregion GetEnumerator
            #endregion IEnumerable

            #region ICancelAddNew

            #region CancelNew

            /// <summary>
            /// ICancelAddNew entry with EUndoRedoMode.None.
            /// </summary>
            public void CancelNew(int intItemIndex)
            {
                this.CancelNew(intItemIndex, EUndoRedoMode.None);
            }

            /// <summary>
            /// Does nothing when no row is pending. Otherwise the subclass cancels first, then the
            /// edit mode is cleared and CancelNew is announced with the index passed in.
            /// </summary>
            public void CancelNew(int intItemIndex, EUndoRedoMode intUndoState)
            {
                if (this.IsNew)
                {
                    this.CancelNewCore(intItemIndex, intUndoState);
                    this.EditMode = EUIEditableListEditMode.None;
                    this.OnEditableListChanged(new UIEditableListChangedEventArgs(EUIEditableListEditMode.CancelNew, intItemIndex, intUndoState));
                }
            }

            protected abstract void CancelNewCore(int intItemIndex, EUndoRedoMode intUndoState);
            #endregion CancelNew
            #region EndNew

            /// <summary>
            /// ICancelAddNew entry with EUndoRedoMode.None.
            /// </summary>
            public void EndNew(int intItemIndex)
            {
                this.EndNew(intItemIndex, EUndoRedoMode.None);
            }

            /// <summary>
            /// Does nothing when no row is pending; otherwise the subclass commits and EndNew is
            /// announced.
            /// </summary>
            public void EndNew(int intItemIndex, EUndoRedoMode intUndoState)
            {
                if (this.IsNew)
                {
                    // The item is captured before EndNewCore runs, so the event can report it.
                    object addedItem = this[intItemIndex];
                    // The subclass core resets AddNewIndex; the base only clears the edit mode
                    // afterwards.
                    this.EndNewCore(intItemIndex, intUndoState);
                    this.EditMode = EUIEditableListEditMode.None;
                    this.OnEditableListChanged(new UIEditableListChangedEventArgs(EUIEditableListEditMode.EndNew, intItemIndex, addedItem, intUndoState));
                }
            }

            protected abstract void EndNewCore(int intItemIndex, EUndoRedoMode intUndoState);
            
            #endregion EndNew

            #endregion ICancelAddNew

            #region IRaiseItemChangedEvents

            /// <summary>
            /// Item changes are reported as ItemChanged by default.
            /// </summary>
            public virtual bool RaisesItemChangedEvents
            {
                get
                {
                    return true;
                }
            }
            #endregion IRaiseItemChangedEvents

            #region ITypedList Members

            #region GetItemProperties

            protected PropertyDescriptorCollection GetItemProperties(PropertyDescriptor[] arrListAccessors)
            {
                // Built on the first call and cached until Dispose; accessors passed later are
                // ignored.
                if (m_objProperties == null)
                    m_objProperties = this.GetItemPropertiesCore(arrListAccessors);

                return m_objProperties;
            }

            /// <summary>
            /// Explicit ITypedList entry that shares the cache.
            /// </summary>
            PropertyDescriptorCollection ITypedList.GetItemProperties(PropertyDescriptor[] arrListAccessors)
            {
                return this.GetItemProperties(arrListAccessors);
            }

            /// <summary>
            /// Builds the column set for bound controls.
            /// </summary>
            protected abstract PropertyDescriptorCollection GetItemPropertiesCore(PropertyDescriptor[] arrListAccessors);
            #endregion GetItemProperties
            #region GetListName

            /// <summary>
            /// The name reported to ITypedList callers unless a subclass overrides it.
            /// </summary>
            protected virtual string GetListNameCore(PropertyDescriptor[] arrListAccessors)
            {
                return "List";
            }

            string ITypedList.GetListName(PropertyDescriptor[] arrListAccessors)
            {
                return this.GetListNameCore(arrListAccessors);
            }
            #endregion GetListName

            #endregion ITypedList Members

            #region IDisposable Members

            #region Dispose

            /// <summary>
            /// On the first disposing call, drops the items, the filter, the sort state, the cached
            /// properties and all subscribers; base.Dispose runs on every call.
            /// </summary>
            protected override void Dispose(bool bIsDisposing)
            {
                if (!this.IsDisposed)
                {
                    if (bIsDisposing)
                    {
                        // Items are not disposed here; the base view does not own them.
                        if (this.m_objItems != null)
                            this.m_objItems = null;

                        // The filter evaluator is the only disposable resource this class holds.
                        this.DisposeFilter();

                        this.m_objSortDescriptions = null;
                        this.m_objSortCulture = null;

                        this.m_objProperties = null;

                        this.EditableListChanged = null;

                        // ListChanged subscribers are dropped without being notified.
                        this.m_objListChangedEvent = null;
                    }
                }
                base.Dispose(bIsDisposing);
            }
            #endregion Dispose

            #endregion IDisposable Members

            #region IServiceProvider Members

            /// <summary>
            /// Services come from the subclass core; source-based views ask their source views.
            /// </summary>
            public object GetService(Type objServiceType)
            {
                return this.GetServiceCore(objServiceType);
            }

            protected abstract object GetServiceCore(Type objServiceType);
            #endregion IServiceProvider Members


            #region IUIManagerProvider Members


            /// <summary>
            /// The UI manager is looked up from this view each time it is requested.
            /// </summary>
            UIManager IUIManagerProvider.GetUIManager()
            {
                return UIManagerUtility.GetRequiredUIManager(this);
            }
            #endregion IUIManagerProvider Members
            #region Clone

            /// <summary>
            /// ICloneable returns a clone in the same mode.
            /// </summary>
            object ICloneable.Clone()
            {
                return this.Clone();
            }

            public IChildCollectionView Clone()
            {
                return this.Clone(this.Mode);
            }

            /// <summary>
            /// Subclasses build a view of the same kind in the given mode, usually over clones of
            /// their sources.
            /// </summary>
            public IChildCollectionView Clone(EChildCollectionViewMode intMode)
            {
                return this.CloneCore(intMode);
            }

            protected abstract IChildCollectionView CloneCore(EChildCollectionViewMode intMode);
            #endregion Clone

            #region Validate

            /// <summary>
            /// Validates this view's list with the given options and culture; source-based views
            /// override this to validate their source instead.
            /// </summary>
            public virtual ListValidationResult Validate(EValidationPropertyOptions intOptions, CultureInfo objCulture)
            {
                return ValidationUtility.ValidateList(this, intOptions, objCulture);
            }
            #endregion Validate
            #region Fields

            /// <summary>
            /// Null until the first load; see IsLoaded.
            /// </summary>
            private ItemList m_objItems;
            /// <summary>
            /// -1 means no pending new row.
            /// </summary>
            private int m_intAddNewIndex = -1;

            /// <summary>
            /// Backing delegate of ListChanged, excluded from serialization.
            /// </summary>
            [NonSerialized]
            private ListChangedEventHandler m_objListChangedEvent;

            /// <summary>
            /// Sort flag set by ApplySort; SortDescriptions and SortCulture keep what was given.
            /// </summary>
            private bool m_bIsSorted;
            private ListSortDescriptionCollection m_objSortDescriptions;
            private CultureInfo m_objSortCulture;

            /// <summary>
            /// Number of removals in progress; see DelayItemDeletedEvent.
            /// </summary>
            private int m_intIsRemovingRef;

            /// <summary>
            /// The installed filter; IsFiltered also depends on SupportsFiltering.
            /// </summary>
            private FilterExpressionEvaluator m_objFilter;

            /// <summary>
            /// Cached item properties; see GetItemProperties.
            /// </summary>
            private PropertyDescriptorCollection m_objProperties;

            /// <summary>
            /// Overwritten by the constructor.
            /// </summary>
            private EChildCollectionViewMode m_intMode = EChildCollectionViewMode.Move;

            /// <summary>
            /// Backing field of EditMode.
            /// </summary>
            private EUIEditableListEditMode m_intEditMode;
            #endregion Fields

            #region EditableListChanged

            /// <summary>
            /// Edit notifications such as AddNew, ItemAdding, ItemDeleting, EndNew and CancelNew,
            /// for code that follows list edits; not serialized.
            /// </summary>
            [field: NonSerialized]
            public event UIEditableListChangedEventHandler EditableListChanged;

            /// <summary>
            /// Raises EditableListChanged; IUIEditableList.RaiseEditableListChanged also ends here.
            /// </summary>
            protected virtual void OnEditableListChanged(UIEditableListChangedEventArgs e)
            {
                if (EditableListChanged != null)
                    EditableListChanged(this, e);
            }

            #endregion EditableListChanged

            /// <summary>
            /// Called by subclasses when a source reports an added item. It appends the item to
            /// Items and raises ItemAdding, ItemAdded on the list and ItemAdded on the editable
            /// list.
            /// </summary>
            protected void HandleItemAdded(T objItem, EUndoRedoMode intUndoState) 
            {
                // Views that do not build items, or have not built them yet, ignore additions; the
                // item is picked up on the first build.
                if (!this.ShouldLoadItems)
                    return;

                if (!this.IsLoaded)
                    return;

                // The subclass hook sees every added item that gets this far, including items the
                // filter then drops.
                this.OnItemAdding(objItem);

                // Optimization
                if (AllowNew == false && AllowInsert == false)
                {
                    if (!this.EvaluateFilter(objItem))
                    {
                        return;                        
                    }
                }

                // While an AddNew is pending, the adding events are not raised; AddNew has already
                // announced the edit.
                if (!this.IsNew)
                    this.OnEditableListChanged(new UIEditableListChangedEventArgs(EUIEditableListEditMode.ItemAdding, objItem, intUndoState));

                // Items are appended at the end even when the view is sorted, and the index
                // reported is the position after appending.
                this.Items.Add(objItem);
                // IndexOf returns the first position, so the result equals Count - 1 unless the
                // item was already present earlier in the list.
                int intIndex = this.Items.IndexOf(objItem);

                try
                {
                    this.OnListChanged(new UIListChangedEventArgs(ListChangedType.ItemAdded, intIndex, objItem, intUndoState));
                }
                catch (Exception e)
                {
                    // The new exception nests the ApplicationException that OnListChanged already
                    // creates when a handler fails.
                    throw new ApplicationException("Item Added exception.", e);
                }

                if (!this.IsNew)
                    this.OnEditableListChanged(new UIEditableListChangedEventArgs(EUIEditableListEditMode.ItemAdded, intIndex, objItem, intUndoState));
            }
            
            /// <summary>
            /// Hook that runs before an item joins Items.
            /// </summary>
            protected virtual void OnItemAdding(T objItem)
            {
            }

            /// <summary>
            /// Hook that runs before an item leaves Items in HandleItemRemoved.
            /// </summary>
            protected virtual void OnItemRemoving(T objItem)
            {
            }

            /// <summary>
            /// Called by subclasses when a source reports a deleted item. It removes the item from
            /// Items and, unless a removal started in this view is running, raises ItemDeleting,
            /// ItemDeleted and OnAfterRemove.
            /// </summary>
            protected void HandleItemRemoved(T objItem, EUndoRedoMode intUndoState) 
            {
                if (!this.ShouldLoadItems)
                    return;

                if (!this.IsLoaded)
                    return;
                
                // A missing item is tolerated only while a filter is active, because it may have
                // been filtered out.
                if (!this.Items.Contains(objItem))
                {
                    // raise error if base view not filtered or it's a insert filter property
                    if (!this.IsFiltered)
                        throw new ArgumentException("The item does not exists in the view!", "objItem");

                    return;
                }

                // The index is taken before the removal, so the events report where the item was.
                int intIndex = this.Items.IndexOf(objItem);

                if (!DelayItemDeletedEvent)
                    this.OnEditableListChanged(new UIEditableListChangedEventArgs(EUIEditableListEditMode.ItemDeleting, intIndex, objItem, intUndoState));
                    
                // The hook runs before the item leaves Items, so it can still find the item there.
                this.OnItemRemoving(objItem);
                this.Items.Remove(objItem);

                if (!DelayItemDeletedEvent)
                {
                    this.OnListChanged(new UIListChangedEventArgs(ListChangedType.ItemDeleted, intIndex, objItem, intUndoState));
                    this.OnEditableListChanged(new UIEditableListChangedEventArgs(EUIEditableListEditMode.ItemDeleted, intIndex, objItem, intUndoState));

                    this.OnAfterRemove(intIndex, objItem, intUndoState);
                }
            }

            /// <summary>
            /// Hook that runs before a move is applied to Items.
            /// </summary>
            protected virtual void OnItemMoving(T objItem)
            {
            }

            /// <summary>
            /// Called by subclasses when a source reports a move.
            /// </summary>
            protected void HandleItemMoved(T objItem, int intOldIndex, int intNewIndex, EUndoRedoMode intUndoState) 
            {
                if (!this.ShouldLoadItems)
                    return;

                if (!this.IsLoaded)
                    return;
                
                if (!this.Items.Contains(objItem))
                {
                    // raise error if base view not filtered or it's a insert filter property
                    if (!this.IsFiltered)
                        throw new ArgumentException("The item does not exists in the view!", "objItem");   

                    return;
                }

                // Only unsorted views follow the source order, and they raise Reset instead of
                // ItemMoved.
                if (this.SupportsSorting == false && this.SupportsAdvancedSorting == false)
                {
                    this.OnEditableListChanged(new UIEditableListChangedEventArgs(EUIEditableListEditMode.ItemMoving, intOldIndex, intNewIndex, objItem, intUndoState));
                    this.OnItemMoving(objItem);
                    // Moves within Items using the indexes from the notification, treated as this
                    // view's own positions.
                    ListUtility.Move(this.Items, intOldIndex, intNewIndex);
                    this.OnListChanged(new UIListChangedEventArgs(ListChangedType.Reset, intUndoState));
                    this.OnEditableListChanged(new UIEditableListChangedEventArgs(EUIEditableListEditMode.ItemMoved, intOldIndex, intNewIndex, objItem, intUndoState));
                }
            }

            #region Find

            /// <summary>
            /// Returns the first item for which objMatch is true, or null when none matches,
            /// because List.Find returns default(T).
            /// </summary>
            public object Find(Predicate objMatch)
            {
                return this.Items.Find(delegate(T objItem) { return objMatch(objItem); });
            }
            #endregion Find
            #region RaiseEditableListChanged

            /// <summary>
            /// Lets other code raise edit notifications on this view through the interface.
            /// </summary>
            void IUIEditableList.RaiseEditableListChanged(UIEditableListChangedEventArgs e)
            {
                this.OnEditableListChanged(e);
            }
            #endregion RaiseEditableListChanged
        }
        #endregion ChildCollectionViewBase

        #region EChildCollectionViewMode

        /// <summary>
        /// Flags describing what a view may do. Remove also decides whether a view builds items at
        /// all; see ShouldLoadItems.
        /// </summary>
        [Flags]
        public enum EChildCollectionViewMode: ushort
        {
            /// <summary>
            /// All adds Move, which is already Add | Remove, so All, Move and Default all equal 3.
            /// </summary>
            None = 0x0, // 0
            Add = 0x1 << 0x0, // 1
            Remove = 0x1 << 1, // 2
            /// <summary>
            /// Add | Remove gives 3.
            /// </summary>
            Move = Add | Remove, // 3
            All = Add | Remove | Move, // 3
            Default = All
        }
        #endregion EChildCollectionViewMode

        #region EChildCollectionViewAddOptions

        /// <summary>
        /// No options are defined yet besides None.
        /// </summary>
        [Flags]
        public enum EChildCollectionViewAddOptions: byte
        {
            None = 0x0,
            Default = None
        }
        #endregion EChildCollectionViewAddOptions

        #region EChildCollectionViewRemoveOptions

        /// <summary>
        /// No remove options exist besides None; Remove and RemoveAt accept the value but do not
        /// pass it on.
        /// </summary>
        [Flags]
        public enum EChildCollectionViewRemoveOptions : byte
        {
            None = 0x0,
            Default = None
        }
        #endregion EChildCollectionViewRemoveOptions

        #region IChildCollectionView

        /// <summary>
        /// Contract of every child view: binding-list behaviour plus undo-aware add, insert, remove
        /// and move, filtering, sorting, parenting-cycle checks, cloning, validation and loading.
        /// </summary>
        [Browsable(false)]
        public interface IChildCollectionView: IBindingList, IBindingListView, IBindingListEx, ICancelAddNew, IRaiseItemChangedEvents, ITypedList, IServiceProvider, IUIEditableList, IDisposableObject, IDisposable
        {
            /// <summary>
            /// The mode the view was created with.
            /// </summary>
            EChildCollectionViewMode Mode
            {
                get;
            }

            void CancelEdit();

            void EndEdit();
            void EndEdit(EUndoRedoMode intUndoState);


            bool IsNew
            {
                get;
            }

            int AddNewIndex
            {
                get;
            }
            
            bool AllowInsert
            {
                get;
            }

            bool AllowMove
            {
                get;
            }

            void AddRange(IEnumerable objEnumerable);
            bool CanAdd(object objItem);
            bool CanInsert(int intIndex, object objItem);
            bool CanMove(int intOldIndex, int intNewIndex);

            object AddNew(EUndoRedoMode intUndoState);

            void CancelNew(int intItemIndex, EUndoRedoMode intUndoState);

            void EndNew(int intItemIndex, EUndoRedoMode intUndoState);

            int Add(object objItem, EUndoRedoMode intUndoState);
            int Add(object objItem, EUndoRedoMode intUndoState, EChildCollectionViewAddOptions intOptions);
            void Insert(int intIndex, object objItem, EUndoRedoMode intUndoState);
            void Insert(int intIndex, object objItem, EUndoRedoMode intUndoState, EChildCollectionViewAddOptions intOptions);
            void Remove(object objItem, EUndoRedoMode intUndoState);
            void Remove(object objItem, EUndoRedoMode intUndoState, EChildCollectionViewRemoveOptions intOptions);
            void RemoveAt(int intIndex, EUndoRedoMode intUndoState);
            void RemoveAt(int intIndex, EUndoRedoMode intUndoState, EChildCollectionViewRemoveOptions intOptions);

            void Move(int intOldIndex, int intNewIndex);
            void Move(int intOldIndex, int intNewIndex, EUndoRedoMode intUndoState);
            
            void MoveSort(IComparer objComparer);
            void MoveSort(IComparer objComparer, EUndoRedoMode intUndoState);

            void MoveSwap(int intIndex1, int intIndex2);
            void MoveSwap(int intIndex1, int intIndex2, EUndoRedoMode intUndoState);

            bool IsParentingCycle(object objNewChild);
            bool IsRangeParentingCycle(IEnumerable objEnumerable);

            void ApplyFilter(string strFilter, ExpressionParameter[] arrParameters, ExpressionPropertyReference[] arrReferences);

            bool IsFiltered
            {
                get;
            }

            void ApplySort(PropertyDescriptor objProperty, ListSortDirection intSortDirection, CultureInfo objCulture);

            void ApplySort(string strPropertyName, ListSortDirection intSortDirection, CultureInfo objCulture);
            void ApplySort(string strPropertyName, ListSortDirection intSortDirection);

            ListValidationResult Validate(EValidationPropertyOptions intOptions, CultureInfo objCulture);

            IChildMultiEditSelectionCollectionView CreateSelectionView(EChildCollectionViewMode intMode, IEnumerable objSelectedItems);

            IChildCollectionView Clone(EChildCollectionViewMode intMode);

            void EnsureLoaded(IAsyncInvokeProvider objProvider);
            void EnsureLoadedAsync(IAsyncInvokeProvider objInvokes);

            object Find(Predicate objMatch);
        }
        #endregion IChildCollectionView

        #region IChildMultipleViewsCollectionView

        /// <summary>
        /// A view built from several views; GetViews exposes them, and TryGetProxyView walks
        /// through them.
        /// </summary>
        public interface IChildMultipleViewsCollectionView : IChildCollectionView
        {
            IList<IChildCollectionView> GetViews();
        }
        #endregion IChildMultipleViewsCollectionView
        #region IChildSourceCollectionView

        /// <summary>
        /// A view built over one source view, exposed so lookups can walk down the chain of
        /// sources.
        /// </summary>
        public interface IChildSourceCollectionView : IChildCollectionView
        {
            IChildCollectionView SourceView
            {
                get;
            }
        }
        #endregion IChildSourceCollectionView

        #region ChildSelectionCollectionView

        /// <summary>
        /// View over a chosen subset of a source view's items. InitialItems keeps the current
        /// selection and HistoryItems every item ever selected; items leave the selection when the
        /// source deletes them and can come back when the source adds them again.
        /// </summary>
        public class ChildSelectionCollectionView<T> : ChildSourceCollectionViewBase<T>, IChildSelectionCollectionView where T : class
        {
            /// <summary>
            /// The current selection in selection order, including items the filter hides.
            /// </summary>
            private List<T> m_objInitialItems;
            /// <summary>
            /// Every item ever selected. It only grows, and it decides which source additions
            /// rejoin the selection.
            /// </summary>
            private List<T> m_objHistoryItems;

            #region Constructors

            /// <summary>
            /// Copies the enumerable into a list and uses the same setup as the list constructor.
            /// </summary>
            public ChildSelectionCollectionView(IChildCollectionView objSourceView, EChildCollectionViewMode intMode, IEnumerable objItems):
                base(objSourceView, intMode)
            {
                List<T> objList = EnumerableUtility.ToList<T>(objItems);
                Initialize(objList);
            }

            /// <summary>
            /// The list is copied, so later changes to objItems do not affect the view.
            /// </summary>
            public ChildSelectionCollectionView(IChildCollectionView objSourceView, EChildCollectionViewMode intMode, IList<T> objItems):
                base(objSourceView, intMode)
            {
                this.Initialize(objItems);
            }

            /// <summary>
            /// Duplicates in the input are kept in both lists.
            /// </summary>
            private void Initialize(IList<T> objItems)
            {
                for(int i = 0; i < objItems.Count; i++)
                {
                    T objItem = objItems[i];
                    this.InitialItems.Add(objItem);
                    this.HistoryItems.Add(objItem);
                }
            }
            #endregion Constructors

            #region InitialItems

            /// <summary>
            /// Created on first access, so Initialize can add items without a null check.
            /// </summary>
            protected List<T> InitialItems
            {
                get
                {
                    if (this.m_objInitialItems == null)
                        this.m_objInitialItems = new List<T>();

                    return this.m_objInitialItems;
                }
            }
            #endregion InitialItems
            #region HistoryItems

            /// <summary>
            /// Created on first access.
            /// </summary>
            protected List<T> HistoryItems
            {
                get
                {
                    if (this.m_objHistoryItems == null)
                        this.m_objHistoryItems = new List<T>();

                    return this.m_objHistoryItems;
                }
            }
            #endregion HistoryItems

            /// <summary>
            /// Example: InitialItems [a, b, c], where the source has lost b and the filter rejects
            /// c. Step i = 2 skips c, i = 1 removes b from InitialItems, and i = 0 inserts a,
            /// giving Items [a].
            /// </summary>
            protected override void BuildViewCore(IList<T> objItems)
            {
                // Walks backwards and inserts at position 0. This keeps the original selection
                // order while items that left the source are removed from InitialItems during the
                // same loop. Items rejected by the filter stay in InitialItems and can come back
                // when the filter changes.
                for(int i = this.InitialItems.Count - 1; i >= 0; i--)
                {
                    T objItem = this.InitialItems[i];
                    // Membership is tested against the source view, which may load it.
                    if (this.SourceView.Contains(objItem))
                    {
                        if (this.EvaluateFilter(objItem))
                            this.Items.Insert(0, objItem);
                    }
                    else
                        this.InitialItems.Remove(objItem);
                }
            }

            /// <summary>
            /// Follows the source: re-adds previously selected items, drops deleted ones and
            /// refuses Reset. Other change types go to the source-view base.
            /// </summary>
            protected override void SourceViewListChangedCore(UIListChangedEventArgs e)
            {
                switch (e.ListChangedType)
                {
                    case ListChangedType.ItemAdded:
                        if (this.ShouldLoadItems && this.IsLoaded)
                        {
                            // The item is read from the source at the reported index.
                            T objItem = (T)this.SourceView[e.NewIndex];

                            // Only items that were selected at some point (HistoryItems) return to
                            // the selection when the source adds them, for example after an undo
                            // of their removal. Other source additions are ignored.
                            if (!this.Items.Contains(objItem) && this.HistoryItems.Contains(objItem))
                            {
                                // The filter is applied only when the view accepts neither new nor
                                // inserted items.
                                if (this.AllowNew || this.AllowInsert || this.EvaluateFilter(objItem))
                                {
                                    this.Items.Add(objItem);
                                    this.InitialItems.Add(objItem);
                                    // The item is appended, so the reported index is the new last
                                    // position.
                                    int intIndex = this.Items.IndexOf(objItem);
                                    this.OnListChanged(new UIListChangedEventArgs(ListChangedType.ItemAdded, intIndex, objItem, e.UndoState));
                                }
                            }
                        }
                        break;
                    case ListChangedType.ItemDeleted:
                        if (this.ShouldLoadItems && this.IsLoaded)
                        {
                            // The deleted item is taken from the event, because the source no
                            // longer holds it.
                            T objItem = (T)e.Item;

                            if (this.Items.Contains(objItem))
                            {
                                int intIndex = this.Items.IndexOf(objItem);
                                // InitialItems is updated as well, so that clones and rebuilds no
                                // longer include the removed item.
                                this.Items.RemoveAt(intIndex);
                                this.InitialItems.Remove(objItem);

                                if (!this.DelayItemDeletedEvent)
                                {
                                    this.OnListChanged(new UIListChangedEventArgs(ListChangedType.ItemDeleted, intIndex, objItem, e.UndoState));
                                    this.OnAfterRemove(intIndex, objItem, e.UndoState);
                                }
                            }
                        }
                        break;
                    case ListChangedType.Reset:
                        throw new ApplicationException("Reset not supported!");
                    // ItemChanged, ItemMoved and property-descriptor changes are handled by the
                    // source-view base.
                    default:
                        base.SourceViewListChangedCore(e);
                        break;
                }
            }

            /// <summary>
            /// Creates the item in the source view and appends it to this selection.
            /// </summary>
            protected override object AddNewCore(UIManager objUIManager, EUndoRedoMode intUndoState)
            {
                T objSourceItem = (T)this.SourceView.AddNew(intUndoState);

                Items.Add(objSourceItem);
                InitialItems.Add(objSourceItem);
                // HistoryItems gets the new item only after SourceView.AddNew has returned. The
                // source's ItemAdded notification raised inside AddNew therefore fails the
                // HistoryItems check and is ignored, and the item is added once here instead.
                this.HistoryItems.Add(objSourceItem);

                int intIndex = this.Items.IndexOf(objSourceItem);
                // ItemAdded is raised here for the appended item, with the caller's undo state.
                this.OnListChanged(new UIListChangedEventArgs(ListChangedType.ItemAdded, intIndex, objSourceItem, intUndoState));

                // The caller of AddNew receives the source's new item.
                return objSourceItem;
            }

            #region IList

            /// <summary>
            /// Items cannot be inserted into a selection; this throws NotImplementedException.
            /// </summary>
            protected override void InsertCore(int intIndex, T objItem, EUndoRedoMode intUndoState)
            {
                throw new NotImplementedException("InsertCore");
            }

            /// <summary>
            /// A selection can change size as items are added or removed.
            /// </summary>
            public override bool IsFixedSize
            {
                get
                {
                    return false;
                }
            }

            public override bool IsReadOnly
            {
                get
                {
                    return false;
                }
            }

            /// <summary>
            /// Removing from the selection also removes the item from the source view.
            /// </summary>
            protected override void RemoveCore(int intIndex, T objItem, EUndoRedoMode intUndoState)
            {
                // InitialItems is updated first. Base RemoveCore then removes the item from Items
                // and from the source view.
                this.InitialItems.Remove(objItem);
                base.RemoveCore(intIndex, objItem, intUndoState);
            }
            #endregion IList

            #region AllowMove

            /// <summary>
            /// Moving is not offered, and the property is sealed so subclasses cannot change that.
            /// </summary>
            public override sealed bool AllowMove
            {
                get
                {
                    return false;
                }
            }
            #endregion AllowMove

            #region MoveCore

            /// <summary>
            /// Moves, sorting moves and swaps are not available on a selection; each throws
            /// NotImplementedException.
            /// </summary>
            protected override void MoveCore(int intOldIndex, int intNewIndex, T objItem, EUndoRedoMode intUndoState)
            {
                throw new NotImplementedException("MoveCore");
            }
            #endregion MoveCore

            protected override void MoveSortCore(IComparer objComparer, EUndoRedoMode intUndoState)
            {
                throw new NotImplementedException("MoveSortCore");
            }

            protected override void MoveSwapCore(int intIndex1, int intIndex2, EUndoRedoMode intUndoState)
            {
                throw new NotImplementedException("MoveSwapCore");
            }

            /// <summary>
            /// The clone uses a clone of the source and the current InitialItems, so its
            /// HistoryItems starts as a copy of InitialItems, not of this view's history.
            /// </summary>
            protected override IChildCollectionView CloneCore(EChildCollectionViewMode intMode)
            {
                return new ChildSelectionCollectionView<T>(this.SourceView.Clone(intMode), intMode, this.InitialItems);
            }

            #region Dispose

            /// <summary>
            /// Drops both lists; the base disposes the source view.
            /// </summary>
            protected override void Dispose(bool bIsDisposing)
            {
                if (!this.IsDisposed)
                {
                    if (bIsDisposing)
                    {
                        if (this.m_objInitialItems != null)
                            this.m_objInitialItems = null;

                        if (this.m_objHistoryItems != null)
                            this.m_objHistoryItems = null;
                    }
                }
                base.Dispose(bIsDisposing);
            }
            #endregion Dispose
        }
        #endregion ChildSelectionCollectionView
        #region IChildMultiEditSelectionCollectionView

        /// <summary>
        /// Selection view that can present all selected items as one multi-edit manager.
        /// </summary>
        public interface IChildMultiEditSelectionCollectionView : IChildSelectionCollectionView, IChildSourceCollectionView
        {
            bool SupportsMultiEdit
            {
                get;
            }

            bool IsMultiEdit
            {
                get;
            }

            void ApplyMultiEdit();
            void RemoveMultiEdit();

            int MultiEditCount
            {
                get;
            }
        }
        #endregion IChildMultiEditSelectionCollectionView

        #region ChildMultiEditSelectionCollectionView

        /// <summary>
        /// Selection view with multi-edit. ApplyMultiEdit replaces the list surface with one
        /// UIMultiEditManager built from the selected items, so a bound editor edits all of them at
        /// once. While multi-edit is active, Count, the indexer, enumeration and the item
        /// properties describe the manager, and additions or deletions rebuild it or end it.
        /// </summary>
        public class ChildMultiEditSelectionCollectionView<T> : ChildSelectionCollectionView<T>, IChildMultiEditSelectionCollectionView where T : class, IUIObject
        {
            #region Fields

            /// <summary>
            /// True while the view presents the manager.
            /// </summary>
            private bool m_bIsMultiEdit;
            /// <summary>
            /// The current manager; null outside multi-edit.
            /// </summary>
            private UIMultiEditManager m_objMultiEdit;
            /// <summary>
            /// Managers retired by RemoveMultiEdit, kept until Dispose.
            /// </summary>
            private UIMultiEditManagerCollection m_objOldMultiEdit;
            #endregion Fields

            /// <summary>
            /// Raised whenever multi-edit starts, is rebuilt or ends; not serialized.
            /// </summary>
            [field: NonSerialized]
            public event EventHandler MultiEditChanged;

            #region Constructors

            /// <summary>
            /// Both constructors run the selection setup and then Initialize.
            /// </summary>
            public ChildMultiEditSelectionCollectionView(IChildCollectionView objSource, EChildCollectionViewMode intMode, IEnumerable objItems)
                : base(objSource, intMode, objItems)
            {
                this.Initialize();
            }

            public ChildMultiEditSelectionCollectionView(IChildCollectionView objSource, EChildCollectionViewMode intMode, IList<T> objItems)
                : base(objSource, intMode, objItems)
            {
                this.Initialize();
            }

            /// <summary>
            /// Applies multi-edit at once only if IsMultiEdit already reports true during
            /// construction; with the backing field still false, that requires a subclass override
            /// of IsMultiEdit.
            /// </summary>
            private void Initialize()
            {
                if (this.IsMultiEdit && this.SupportsMultiEdit)
                    this.ApplyMultiEditCore();
            }
            #endregion Constructors

            #region OldMultiEdit

            /// <summary>
            /// Created when the first manager is retired.
            /// </summary>
            private UIMultiEditManagerCollection OldMultiEdit
            {
                get
                {
                    if (this.m_objOldMultiEdit == null)
                        this.m_objOldMultiEdit = new UIMultiEditManagerCollection();

                    return this.m_objOldMultiEdit;
                }
            }
            #endregion OldMultiEdit

            #region Validate

            /// <summary>
            /// Validates this view's own list, not the source that the source-view base would
            /// validate.
            /// </summary>
            public override ListValidationResult Validate(EValidationPropertyOptions intOptions, CultureInfo objCulture)
            {
                return ValidationUtility.ValidateList(this, intOptions, objCulture);
            }
            #endregion Validate

            #region Dispose

            /// <summary>
            /// Disposes the retired managers and the current one, then drops the subscribers.
            /// </summary>
            protected override void Dispose(bool bIsDisposing)
            {
                if (!this.IsDisposed)
                {
                    if (bIsDisposing)
                    {
                        if (this.m_objOldMultiEdit != null)
                        {
                            this.m_objOldMultiEdit.Dispose();
                            this.m_objOldMultiEdit = null;
                        }

                        if (this.m_objMultiEdit != null)
                        {
                            this.m_objMultiEdit.Dispose();
                            this.m_objMultiEdit = null;
                        }

                        this.MultiEditChanged = null;
                    }
                }
                base.Dispose(bIsDisposing);
            }
            #endregion Dispose

            #region OnListChanged

            protected override void OnListChanged(UIListChangedEventArgs e)
            {
                // While multi-edit is active, item additions and removals are not passed on as
                // such. The manager is rebuilt for the new set, or multi-edit ends when fewer than
                // two items remain. Bindings then see the Reset raised by ResetBindings, which
                // reaches base.OnListChanged because Reset is neither an add nor a delete.
                if ((e.ListChangedType == ListChangedType.ItemAdded || e.ListChangedType == ListChangedType.ItemDeleted) && this.IsMultiEdit)
                {
                    // Example: three selected items in multi-edit and the source deletes one. Two
                    // remain, so the manager is rebuilt; if only one remained, multi-edit would
                    // end.
                    if (!this.SupportsMultiEdit)
                        this.RemoveMultiEdit();
                    else
                        this.ApplyMultiEditCore();

                    return;
                }

                base.OnListChanged(e);
            }
            #endregion OnListChanged

            #region Allow

            public override bool AllowNew
            {
                get
                {
                    // Adding and removing are blocked while one multi-edit manager stands for all
                    // items.
                    return base.AllowNew && !this.IsMultiEdit;
                }
            }

            public override bool AllowRemove
            {
                get
                {
                    return base.AllowRemove && !this.IsMultiEdit;
                }
            }

            /// <summary>
            /// Editing stays as the base allows, since the manager is edited in place of the items.
            /// </summary>
            public override bool AllowEdit
            {
                get
                {
                    return base.AllowEdit;
                }
            }
            #endregion Allow

            #region MultiEdit

            public virtual bool SupportsMultiEdit
            {
                get
                {
                    // base.Count is the real number of selected items; this.Count returns 1 while
                    // multi-edit is active. Multi-edit needs at least two items.
                    return base.Count > 1;
                }
            }

            /// <summary>
            /// Example: four selected items in multi-edit give 4; outside multi-edit, or with fewer
            /// than two items, the result is 0.
            /// </summary>
            public virtual int MultiEditCount
            {
                get
                {
                    if (!this.IsMultiEdit || !this.SupportsMultiEdit)
                        return 0;

                    return base.Count;
                }
            }

            public virtual bool IsMultiEdit
            {
                get
                {
                    return this.m_bIsMultiEdit;
                }
            }

            /// <summary>
            /// Starts multi-edit only when it is not active; ApplyMultiEditCore also serves to
            /// rebuild.
            /// </summary>
            public virtual void ApplyMultiEdit()
            {
                if (!this.IsMultiEdit)
                    this.ApplyMultiEditCore();
            }

            /// <summary>
            /// Throws ApplicationException when fewer than two items are selected.
            /// </summary>
            private void ApplyMultiEditCore()
            {
                if (!this.SupportsMultiEdit)
                    throw new ApplicationException("Multi edit not supported!");

                // Any previous manager is retired first, so at most one manager is active and the
                // replaced one ends up in OldMultiEdit.
                this.RemoveMultiEdit();

                this.m_bIsMultiEdit = true;

                // The site manager is taken from this view and used to site the new manager.
                IUISiteManager objSiteManager = UISiteManagerUtility.GetUISiteManager(this);
                // base.ToArray bypasses the override, which would return the multi-edit manager.
                // It yields the real items. The cast works through array covariance, because the
                // runtime array is a T[] and T implements IUIObject.
                IUIObject[] arrItems = (IUIObject[])base.ToArray();
                // Created through the overridable factory, so subclasses can supply their own
                // manager type.
                this.m_objMultiEdit = this.CreateUIMultiEditManagerInstance(arrItems);
                UISiteManagerUtility.InitializeObject(objSiteManager, this.m_objMultiEdit);

                // MultiEditChanged comes first, then Reset, so bindings see the single-entry list.
                this.OnMultiEditChanged(EventArgs.Empty);
                this.ResetBindings();
            }

            /// <summary>
            /// Default factory; override it to create a derived manager.
            /// </summary>
            protected virtual UIMultiEditManager CreateUIMultiEditManagerInstance(IList<IUIObject> objComponents)
            {
                return new UIMultiEditManager(objComponents);
            }

            /// <summary>
            /// Ends multi-edit; does nothing when it is not active.
            /// </summary>
            public virtual void RemoveMultiEdit()
            {
                if (this.IsMultiEdit)
                {
                    this.m_bIsMultiEdit = false;

                    // The manager is detached before events are raised, so handlers already see
                    // the plain item list.
                    UIMultiEditManager objOldMultiEdit = this.m_objMultiEdit;
                    this.m_objMultiEdit = null;

                    try
                    {
                        this.OnMultiEditChanged(EventArgs.Empty);
                        this.ResetBindings();
                    }
                    finally
                    {
                        // The retired manager is not disposed here. It is kept until this view is
                        // disposed, so bindings that still refer to it during the Reset stay
                        // valid. The finally block keeps it even when a handler throws.
                        this.OldMultiEdit.Add(objOldMultiEdit);
                    }
                }
            }

            /// <summary>
            /// Raises MultiEditChanged.
            /// </summary>
            protected virtual void OnMultiEditChanged(EventArgs e)
            {
                if (this.MultiEditChanged != null)
                    this.MultiEditChanged(this, e);
            }
            #endregion MultiEdit

            /// <summary>
            /// base.ToArray returns the selected items; ApplyMultiEditCore uses it to build the
            /// manager.
            /// </summary>
            public override object[] ToArray()
            {
                // During multi-edit the view exposes only the manager, at index 0.
                if (this.IsMultiEdit)
                    return new object[] { this.m_objMultiEdit };

                return base.ToArray();
            }

            #region Supports

            /// <summary>
            /// Filtering, sorting and searching are switched off during multi-edit, since only the
            /// manager is shown.
            /// </summary>
            public override bool SupportsFiltering
            {
                get
                {
                    return !this.IsMultiEdit && base.SupportsFiltering;
                }
            }

            public override bool SupportsAdvancedSorting
            {
                get
                {
                    return !this.IsMultiEdit && base.SupportsAdvancedSorting;
                }
            }

            /// <summary>
            /// Change notification is not affected by multi-edit.
            /// </summary>
            public override bool SupportsChangeNotification
            {
                get
                {
                    return base.SupportsChangeNotification;
                }
            }

            public override bool SupportsSearching
            {
                get
                {
                    return !this.IsMultiEdit && base.SupportsSearching;
                }
            }

            public override bool SupportsSorting
            {
                get
                {
                    return !this.IsMultiEdit && base.SupportsSorting;
                }
            }
            #endregion Supports

            #region IList

            protected override bool ContainsCore(object value)
            {
                // During multi-edit only the manager is contained; the underlying items are not.
                if (this.IsMultiEdit)
                    return value == this.m_objMultiEdit;

                return base.ContainsCore(value);
            }

            /// <summary>
            /// During multi-edit the manager is at index 0 and nothing else is found.
            /// </summary>
            protected override int IndexOfCore(object value)
            {
                if (this.IsMultiEdit)
                {
                    if (value == this.m_objMultiEdit)
                        return 0;

                    return -1;
                }

                return base.IndexOfCore(value);
            }

            /// <summary>
            /// Inserting into the selection is not available.
            /// </summary>
            protected override void InsertCore(int intIndex, T objItem, EUndoRedoMode intUndoState)
            {
                throw new NotImplementedException("InsertCore");
            }

            public override bool IsFixedSize
            {
                get
                {
                    return this.IsMultiEdit && base.IsFixedSize;
                }
            }

            /// <summary>
            /// The read-only state follows the base.
            /// </summary>
            public override bool IsReadOnly
            {
                get
                {
                    return base.IsReadOnly;
                }
            }

            /// <summary>
            /// Removing during multi-edit throws NotSupportedException; AllowRemove is also false
            /// then.
            /// </summary>
            protected override void RemoveCore(int intIndex, T objItem, EUndoRedoMode intUndoState)
            {
                if (this.IsMultiEdit)
                    throw new NotSupportedException();

                base.RemoveCore(intIndex, objItem, intUndoState);
            }

            /// <summary>
            /// All reads go through GetItem, so multi-edit can answer with the manager.
            /// </summary>
            public override object this[int index]
            {
                get
                {
                    return this.GetItem(index);
                }
            }

            /// <summary>
            /// Outside multi-edit, the base indexer returns the selected item.
            /// </summary>
            private object GetItem(int intIndex)
            {
                if (this.IsMultiEdit)
                {
                    // Index 0 is the only valid index during multi-edit.
                    if (intIndex != 0)
                        throw new ArgumentOutOfRangeException("intIndex");

                    return this.m_objMultiEdit;
                }

                return base[intIndex];
            }
            #endregion IList

            #region ICollection

            /// <summary>
            /// Copying is refused during multi-edit.
            /// </summary>
            public override void CopyTo(Array array, int index)
            {
                if (this.IsMultiEdit)
                    throw new NotSupportedException();

                base.CopyTo(array, index);
            }

            /// <summary>
            /// Example: five selected items give 5 normally and 1 during multi-edit.
            /// </summary>
            public override int Count
            {
                get
                {
                    if (!this.IsMultiEdit)
                        return base.Count;

                    return 1;
                }
            }

            /// <summary>
            /// During multi-edit the enumerator yields the manager once.
            /// </summary>
            public override IEnumerator GetEnumerator()
            {
                if (this.IsMultiEdit)
                    return new MultiEditEnumerator(this.m_objMultiEdit);

                return base.GetEnumerator();
            }
            #endregion ICollection

            #region Start/SaveAdd, EndAdd

            protected override void CancelNewCore(int intItemIndex, EUndoRedoMode intUndoState)
            {
                if (this.IsMultiEdit)
                {
                    // During multi-edit there is no real new row; index 0 is accepted as a no-op
                    // and any other index throws.
                    if (intItemIndex != 0)
                        throw new NotSupportedException();

                    return;
                }

                base.CancelNewCore(intItemIndex, intUndoState);
            }

            /// <summary>
            /// Same rule as CancelNewCore: during multi-edit, index 0 is accepted and does nothing.
            /// </summary>
            protected override void EndNewCore(int intItemIndex, EUndoRedoMode intUndoState)
            {
                if (this.IsMultiEdit)
                {
                    if (intItemIndex != 0)
                        throw new NotSupportedException();

                    return;
                }

                base.EndNewCore(intItemIndex, intUndoState);
            }
            #endregion Start/SaveAdd, EndAdd

            /// <summary>
            /// During multi-edit the columns are the manager's properties.
            /// </summary>
            protected override PropertyDescriptorCollection GetItemPropertiesCore(PropertyDescriptor[] listAccessors)
            {
                if (this.IsMultiEdit)
                    return TypeDescriptor.GetProperties(this.m_objMultiEdit);

                return base.GetItemPropertiesCore(listAccessors);
            }

            protected override IChildCollectionView CloneCore(EChildCollectionViewMode intMode)
            {
                // The clone gets the selection but not the multi-edit state.
                return new ChildMultiEditSelectionCollectionView<T>(this.SourceView.Clone(intMode), intMode, this.InitialItems);
            }

            #region MultiEditEnumerator

            /// <summary>
            /// Enumerator over the single multi-edit manager.
            /// </summary>
            private class MultiEditEnumerator : DisposableObject, IEnumerator
            {
                private UIMultiEditManager m_objManager;
                private int m_intIndex = -1;

                /// <summary>
                /// Starts before the first element.
                /// </summary>
                public MultiEditEnumerator(UIMultiEditManager objManager)
                {
                    this.m_objManager = objManager;
                    this.Reset();
                }

                public object Current
                {
                    get
                    {
                        return this.GetCurrent();
                    }
                }

                /// <summary>
                /// Current is valid only while the index is 0, which the first successful MoveNext
                /// sets.
                /// </summary>
                private object GetCurrent()
                {
                    if (this.m_intIndex != 0)
                        throw new InvalidOperationException("Invalid index!");

                    return this.m_objManager;
                }

                /// <summary>
                /// Example: the first call moves the index from -1 to 0 and returns true; each
                /// later call moves it from 0 to 1, returns false and resets it to 0.
                /// </summary>
                public bool MoveNext()
                {
                    this.m_intIndex++;
                    // Yields the manager once. Past the end the index is set back to 0, so later
                    // MoveNext calls keep returning false.
                    bool bResult = this.m_intIndex == 0;

                    if (this.m_intIndex > 0)
                        this.m_intIndex = 0;

                    return bResult;
                }

                /// <summary>
                /// Moves back to before the first element.
                /// </summary>
                public void Reset()
                {
                    this.m_intIndex = -1;
                }

                /// <summary>
                /// Drops the manager reference; the manager itself is not disposed here.
                /// </summary>
                protected override void Dispose(bool bIsDisposing)
                {
                    if (!this.IsDisposed)
                    {
                        if (bIsDisposing)
                        {
                            this.m_objManager = null;
                        }
                    }
                    base.Dispose(bIsDisposing);
                }
            }
            #endregion MultiEditEnumerator
        }
        #endregion ChildMultiEditSelectionCollectionView

        #region ChildSourceCollectionViewBase

        // Basis view class that decorates source view items
        public abstract class ChildSourceCollectionViewBase<T> : ChildCollectionViewBase<T>, IChildSourceCollectionView where T : class
        {
            /// <summary>
            /// The source view, owned by this view and disposed with it.
            /// </summary>
            private IChildCollectionView m_objSourceView;

            /// <summary>
            /// The subscription is made at construction, so the view follows the source from the
            /// start, loaded or not.
            /// </summary>
            protected ChildSourceCollectionViewBase(IChildCollectionView objSourceView, EChildCollectionViewMode intMode)
                : base(intMode)
            {
                this.m_objSourceView = objSourceView;

                // Only sources that raise notifications are subscribed; Dispose unsubscribes with
                // the same check.
                if (this.m_objSourceView.SupportsChangeNotification)
                    this.m_objSourceView.ListChanged += new ListChangedEventHandler(SourceView_ListChanged);
            }

            /// <summary>
            /// The view this one decorates; null after Dispose.
            /// </summary>
            public IChildCollectionView SourceView
            {
                get
                {
                    return this.m_objSourceView;
                }
            }

            /// <summary>
            /// Handling per change type that subclasses extend. The base handles ItemChanged and
            /// property-descriptor changes and refuses Reset.
            /// </summary>
            protected virtual void SourceViewListChangedCore(UIListChangedEventArgs e)
            {
                switch (e.ListChangedType)
                {
                    case ListChangedType.ItemAdded:
                        /* handled by deriving classes */
                        break;
                    case ListChangedType.ItemDeleted:
                        /* handled by deriving classes */
                        break;
                    case ListChangedType.ItemMoved:
                        /* handled by deriving classes */
                        break;
                    case ListChangedType.ItemChanged:
                        if (this.ShouldLoadItems && this.IsLoaded)
                        {
                            // Reads the changed item from the source at the reported index.
                            T objItem = (T)this.SourceView[e.NewIndex];

                            // The jump goes to this class's own ItemAdded case, which does
                            // nothing. A source item that changes while it is not in this view
                            // raises no event here.
                            if (!Items.Contains(objItem))
                                goto case ListChangedType.ItemAdded;

                            // ItemChanged is raised again at this view's index, with the source's
                            // descriptor.
                            int intIndex = this.Items.IndexOf(objItem);
                            this.OnListChanged(new UIListChangedEventArgs(ListChangedType.ItemChanged, intIndex, e.PropertyDescriptor, objItem, e.UndoState));
                        }
                        break;
                    // Property-descriptor changes are passed on with the source's index and
                    // descriptor.
                    case ListChangedType.PropertyDescriptorAdded:
                    case ListChangedType.PropertyDescriptorDeleted:
                    case ListChangedType.PropertyDescriptorChanged:
                        this.OnListChanged(new UIListChangedEventArgs(e.ListChangedType, e.NewIndex, (object)e.PropertyDescriptor, e.UndoState));
                        break;
                    // A source Reset throws ApplicationException.
                    case ListChangedType.Reset:
                        throw new ApplicationException("Reset not supported!");
                }
            }

            /// <summary>
            /// Subscribed in the constructor; forwards to the overridable handler.
            /// </summary>
            private void SourceView_ListChanged(object sender, ListChangedEventArgs e)
            {
                // Source views must raise UIListChangedEventArgs; a plain ListChangedEventArgs
                // makes this cast throw InvalidCastException.
                UIListChangedEventArgs objArgs = ((UIListChangedEventArgs)e);

                this.SourceViewListChangedCore(objArgs);
            }

            /// <summary>
            /// Example: Items [x, y] and source [w, x, y]; index 1, which is y, gives 2.
            /// </summary>
            protected int ConvertToSourceIndex(int intIndex)
            {
                // The source position is found by identity; -1 when the source no longer has the
                // item.
                object item = this.Items[intIndex];
                return this.SourceView.IndexOf(item);
            }

            /// <summary>
            /// Change notification follows the source.
            /// </summary>
            public override bool SupportsChangeNotification
            {
                get
                {
                    return this.SourceView.SupportsChangeNotification;
                }
            }

            /// <summary>
            /// Creates the new row in the source with the caller's undo state.
            /// </summary>
            protected override object AddNewCore(UIManager objUIManager, EUndoRedoMode intUndoState)
            {
                return (T)this.SourceView.AddNew(intUndoState);
            }

            /// <summary>
            /// Read from the source; setting throws NotSupportedException.
            /// </summary>
            public override int AddNewIndex
            {
                get
                {
                    return this.GetAddNewIndex();
                }
                protected set
                {
                    // The add-new position always comes from the source view, so it cannot be
                    // assigned here.
                    throw new NotSupportedException();
                }
            }

            /// <summary>
            /// Example: the source's pending row is at 3 and holds z, and z is at position 1 here,
            /// so the result is 1; if this view does not contain z, the result is -1.
            /// </summary>
            private int GetAddNewIndex()
            {
                // The pending new row is owned by the source. Its index is mapped into this view,
                // and the result is -1 when the source has no pending row or when this view does
                // not contain it.
                int intSourceIndex = this.SourceView.AddNewIndex;
                if (intSourceIndex < 0)
                    return -1;
                else
                {
                    object item = SourceView[intSourceIndex];

                    return this.IndexOf(item);
                }
            }

            /// <summary>
            /// The edit, new, insert and remove permissions come from the source.
            /// </summary>
            public override bool AllowEdit
            {
                get
                {
                    return this.SourceView.AllowEdit;
                }
            }

            public override bool AllowNew
            {
                get
                {
                    return this.SourceView.AllowNew;
                }
            }

            public override bool AllowInsert
            {
                get
                {
                    return this.SourceView.AllowInsert;
                }
            }

            public override bool AllowRemove
            {
                get
                {
                    return this.SourceView.AllowRemove;
                }
            }

            /// <summary>
            /// Read-only views cannot move items.
            /// </summary>
            public override bool AllowMove
            {
                get
                {
                    if (this.IsReadOnly)
                        return false;

                    // Moving is allowed only when this view applies no sorting of its own, because
                    // a sorted view would place the moved item back by its sort key.
                    if (this.SupportsSorting == false && this.SupportsAdvancedSorting == false)
                        return this.SourceView.AllowMove;

                    return false;
                }
            }

            /// <summary>
            /// Searching is always offered here, unlike the base, which ties it to ShouldLoadItems.
            /// </summary>
            public override bool SupportsSearching
            {
                get
                {
                    return true;
                }
            }

            /// <summary>
            /// Insert, move, sorting moves and swaps are not available in this base; each throws
            /// NotImplementedException unless a subclass overrides it.
            /// </summary>
            protected override void InsertCore(int intIndex, T objItem, EUndoRedoMode intUndoState)
            {
                throw new NotImplementedException("InsertCore");
            }

            protected override void MoveCore(int intOldIndex, int intNewIndex, T objItem, EUndoRedoMode intUndoState)
            {
                throw new NotImplementedException("MoveCore");
            }

            protected override void MoveSortCore(IComparer objComparer, EUndoRedoMode intUndoState)
            {
                throw new NotImplementedException("MoveSortCore");
            }

            protected override void MoveSwapCore(int intIndex1, int intIndex2, EUndoRedoMode intUndoState)
            {
                throw new NotImplementedException("MoveSwapCore");
            }

            /// <summary>
            /// Cycles are judged by the source view that really holds the items.
            /// </summary>
            protected override bool IsParentingCycleCore(T objNewChild)
            {
                return this.SourceView.IsParentingCycle(objNewChild);
            }

            /// <summary>
            /// Insert permission is the source's CanAdd for the item; the index is not considered.
            /// </summary>
            protected override bool CanInsertCore(int intIndex, T objItem)
            {
                return this.SourceView.CanAdd(objItem);
            }

            /// <summary>
            /// Remove permission comes from the source, at the item's source position.
            /// </summary>
            protected override bool CanRemoveCore(int intIndex, T objItem)
            {
                int intSourceItemIndex = this.SourceView.IndexOf(objItem);
                return this.SourceView.CanRemove(intSourceItemIndex);
            }

            /// <summary>
            /// The size can change along with the source.
            /// </summary>
            public override bool IsFixedSize
            {
                get
                {
                    return false;
                }
            }

            /// <summary>
            /// Read-only follows the source.
            /// </summary>
            public override bool IsReadOnly
            {
                get
                {
                    return this.SourceView.IsReadOnly;
                }
            }

            /// <summary>
            /// Example: Items [x, y] and source [w, x, y]; removing index 1 takes y out here and
            /// then removes source index 2.
            /// </summary>
            protected override void RemoveCore(int intIndex, T objItem, EUndoRedoMode intUndoState)
            {
                int intSourceItemIndex = ConvertToSourceIndex(intIndex);

                // The source index is taken before the local removal, because ConvertToSourceIndex
                // reads Items[intIndex]. The item is removed locally before the source removes it,
                // so the ItemDeleted echo from the source no longer finds it here.
                this.Items.RemoveAt(intIndex);
                this.SourceView.RemoveAt(intSourceItemIndex, intUndoState);
            }
            #region Start/SaveAdd, EndAdd

            /// <summary>
            /// Cancels the pending row in the source at its mapped position.
            /// </summary>
            protected override void CancelNewCore(int intItemIndex, EUndoRedoMode intUndoState)
            {
                int intSourceItemIndex = ConvertToSourceIndex(intItemIndex);
                this.SourceView.CancelNew(intSourceItemIndex, intUndoState);
            }

            /// <summary>
            /// Commits the pending row in the source at its mapped position.
            /// </summary>
            protected override void EndNewCore(int intItemIndex, EUndoRedoMode intUndoState)
            {
                int intSourceItemIndex = ConvertToSourceIndex(intItemIndex);
                this.SourceView.EndNew(intSourceItemIndex, intUndoState);
            }
            #endregion Start/SaveAdd, EndAdd

            /// <summary>
            /// Item-change events follow the source.
            /// </summary>
            public override bool RaisesItemChangedEvents
            {
                get
                {
                    return this.SourceView.RaisesItemChangedEvents;
                }
            }

            /// <summary>
            /// The columns are the source's item properties.
            /// </summary>
            protected override PropertyDescriptorCollection GetItemPropertiesCore(PropertyDescriptor[] listAccessors)
            {
                return this.SourceView.GetItemProperties(listAccessors);
            }

            /// <summary>
            /// The list name is the source's.
            /// </summary>
            protected override string GetListNameCore(PropertyDescriptor[] listAccessors)
            {
                return this.SourceView.GetListName(listAccessors);
            }

            #region Dispose

            /// <summary>
            /// Unsubscribes from and disposes the source once; base.Dispose runs every time.
            /// </summary>
            protected override void Dispose(bool bIsDisposing)
            {
                if (!this.IsDisposed)
                {
                    if (bIsDisposing)
                    {
                        if (this.m_objSourceView != null)
                        {
                            // Unsubscribes with the same condition as the constructor. The source
                            // view is owned by this view and is disposed with it.
                            if (this.m_objSourceView.SupportsChangeNotification)
                                this.m_objSourceView.ListChanged -= new ListChangedEventHandler(SourceView_ListChanged);

                            this.m_objSourceView.Dispose();
                            this.m_objSourceView = null;
                        }
                    }
                }
                base.Dispose(bIsDisposing);
            }
            #endregion Dispose

            /// <summary>
            /// Services come from the source view.
            /// </summary>
            protected override object GetServiceCore(Type objServiceType)
            {
                return this.SourceView.GetService(objServiceType);
            }
            /// <summary>
            /// Validation is delegated to the source view.
            /// </summary>
            public override ListValidationResult Validate(EValidationPropertyOptions intOptions, System.Globalization.CultureInfo objCulture)
            {
                return this.SourceView.Validate(intOptions, objCulture);
            }
        }
        #endregion ChildSourceCollectionViewBase

        #region ChildExcludeCollectionView

        /// <summary>
        /// View of the source's items minus those in an exclude view. It follows both views: a
        /// source addition appears here unless excluded, an item that enters the exclude view
        /// leaves, and an item that leaves the exclude view returns.
        /// </summary>
        public class ChildExcludeCollectionView<T> : ChildSourceCollectionViewBase<T> where T : UIObject
        {
            /// <summary>
            /// The exclude view, owned by this view and disposed with it.
            /// </summary>
            private IChildCollectionView m_objExcludeView;

            #region Constructors

            /// <summary>
            /// Subscribes to the exclude view when it raises notifications; Dispose unsubscribes
            /// under the same check.
            /// </summary>
            public ChildExcludeCollectionView(IChildCollectionView objSourceView, EChildCollectionViewMode intMode, IChildCollectionView objExcludeView)
                : base(objSourceView, intMode)
            {
                this.m_objExcludeView = objExcludeView;

                if (this.m_objExcludeView.SupportsChangeNotification)
                    this.m_objExcludeView.ListChanged += new ListChangedEventHandler(ExcludeView_ListChanged);
            }
            #endregion Constructors

            #region AllowMove

            /// <summary>
            /// Moving is not offered.
            /// </summary>
            public override sealed bool AllowMove
            {
                get
                {
                    return false;
                }
            }
            #endregion AllowMove

            /// <summary>
            /// Handles Reset and ItemAdded here and leaves the other types to the source-view base.
            /// </summary>
            protected override void SourceViewListChangedCore(UIListChangedEventArgs e)
            {
                switch (e.ListChangedType)
                {
                    case ListChangedType.Reset:
                        throw new ApplicationException("Reset not supported!");
                    case ListChangedType.ItemAdded:
                        // The item is read before the loaded check, so e.NewIndex must be valid in
                        // the source.
                        T objItem = (T)this.SourceView[e.NewIndex];

                        if (this.ShouldLoadItems && this.IsLoaded)
                        {
                            // An item reported twice by the source is treated as an error.
                            if (this.Items.Contains(objItem))
                                throw new ApplicationException("The item already exists in the view!");

                            // Excluded items do not appear, even when the source adds them.
                            if (!this.ExcludeView.Contains(objItem))
                            {
                                // The filter applies only when the view accepts neither new nor
                                // inserted items.
                                if (this.AllowNew || this.AllowInsert || this.EvaluateFilter(objItem))
                                {
                                    this.Items.Add(objItem);
                                    // The item is appended, so the reported index is the last
                                    // position.
                                    int intIndex = this.Items.IndexOf(objItem);
                                    this.OnListChanged(new UIListChangedEventArgs(ListChangedType.ItemAdded, intIndex, objItem, e.UndoState));
                                }
                            }
                        }
                        break;
                    default:
                        base.SourceViewListChangedCore(e);
                        break;
                }
            }

            /// <summary>
            /// Reacts to the exclude view; ItemChanged and other change types are ignored.
            /// </summary>
            private void ExcludeView_ListChanged(object sender, ListChangedEventArgs e)
            {
                // The cast requires UIListChangedEventArgs, just as for the source.
                UIListChangedEventArgs objArgs = (UIListChangedEventArgs)e;

                switch (e.ListChangedType)
                {
                    case ListChangedType.ItemAdded:
                        // When the exclude view gains an item, that item leaves this view.
                        if (this.IsLoaded)
                        {
                            // The added item comes from the event.
                            T objItemAdded = (T)objArgs.Item;
                            if (this.Items.Contains(objItemAdded))
                            {
                                int intIndex = this.Items.IndexOf(objItemAdded);
                                this.Items.Remove(objItemAdded);
                                this.OnListChanged(new UIListChangedEventArgs(ListChangedType.ItemDeleted, intIndex, objItemAdded, objArgs.UndoState));
                                // OnAfterRemove runs so subclasses can clean up as for any other
                                // removal.
                                this.OnAfterRemove(intIndex, objItemAdded, objArgs.UndoState);
                            }
                        }
                        break;
                    case ListChangedType.ItemDeleted:
                        if (this.IsLoaded)
                        {
                            // The freed item comes from the event, because the exclude view no
                            // longer holds it.
                            T objItemRemoved = (T)objArgs.Item;
                            // An item freed from the exclude view returns only if the source still
                            // has it. It is appended at the end without a filter check.
                            if (this.SourceView.Contains(objItemRemoved))
                            {
                                this.Items.Add(objItemRemoved);
                                int intIndex = this.Items.IndexOf(objItemRemoved);
                                this.OnListChanged(new UIListChangedEventArgs(ListChangedType.ItemAdded, intIndex, objItemRemoved, objArgs.UndoState));
                            }
                        }
                        break;
                    case ListChangedType.Reset:
                        // A Reset from the exclude view is refused as well.
                        throw new ApplicationException("Reset not supported!");
                }
            }

            /// <summary>
            /// The view whose items are hidden here.
            /// </summary>
            protected IChildCollectionView ExcludeView
            {
                get
                {
                    return this.m_objExcludeView;
                }
            }

            /// <summary>
            /// Example: source [a, b, c] and exclude view [b] give [a, c], in source order.
            /// </summary>
            protected override void BuildViewCore(IList<T> objItems)
            {
                for (int i = 0; i < this.SourceView.Count; i++)
                {
                    T objItem = (T)this.SourceView[i];
                    // Shows source items that are not in the exclude view and that pass the
                    // filter.
                    if (!this.ExcludeView.Contains(objItem) && this.EvaluateFilter(objItem))
                        this.Items.Add(objItem);
                }
            }

            /// <summary>
            /// Inserting is not available; it throws NotImplementedException.
            /// </summary>
            protected override void InsertCore(int intIndex, T objItem, EUndoRedoMode intUndoState)
            {
                throw new NotImplementedException("InsertCore");
            }

            #region Dispose

            /// <summary>
            /// Unsubscribes from and disposes the exclude view; the base disposes the source.
            /// </summary>
            protected override void Dispose(bool bIsDisposing)
            {
                if (!this.IsDisposed)
                {
                    if (bIsDisposing && this.m_objExcludeView != null)
                    {
                        if (this.m_objExcludeView.SupportsChangeNotification)
                            this.m_objExcludeView.ListChanged -= new ListChangedEventHandler(ExcludeView_ListChanged);

                        this.m_objExcludeView.Dispose();
                        this.m_objExcludeView = null;
                    }
                }
                base.Dispose(bIsDisposing);
            }
            #endregion Dispose

            /// <summary>
            /// The source view is asked first.
            /// </summary>
            protected override object GetServiceCore(Type objServiceType)
            {
                object objService = base.GetServiceCore(objServiceType);
                // Falls back to the exclude view when the source view has no such service.
                if (objService == null)
                    objService = this.ExcludeView.GetService(objServiceType);

                return objService;
            }

            protected override IChildCollectionView CloneCore(EChildCollectionViewMode intMode)
            {
                // Both views are cloned, and the clone owns its copies.
                return new ChildExcludeCollectionView<T>(this.SourceView.Clone(intMode), intMode, this.ExcludeView.Clone(intMode));
            }
        }
        #endregion ChildExcludeCollectionView

        #region ChildTransactionCollectionView
        
        /// <summary>
        /// View that writes through to a list descriptor inside undo transactions. AddNew opens a
        /// transaction that stays open until EndNew commits it or CancelNew rolls it back; insert,
        /// remove, move and swap each run in a transaction of their own.
        /// </summary>
        public abstract class ChildTransactionCollectionView<T> : ChildCollectionViewBase<T> where T:class, IUIObject
        {
            #region Constructors

            /// <summary>
            /// The view attaches itself to the owner first, before the properties are copied.
            /// </summary>
            protected ChildTransactionCollectionView(IChildCollectionViewOwner objOwner, EChildCollectionViewMode intMode, PropertyDescriptorCollection objProperties)
                : base(intMode)
            {
                this.m_objOwner = objOwner;
                // The owner keeps the view in its ViewCollection until Dispose calls DetachView.
                this.m_objOwner.AttachView(this);

                // The descriptors are copied into a writable collection of this view's own, so
                // later changes to the caller's collection do not affect it.
                this.m_objProperties = new PropertyDescriptorCollection(new PropertyDescriptor[0], false);
                for (int i = 0; i < objProperties.Count; i++)
                {
                    PropertyDescriptor objProperty = objProperties[i];
                    m_objProperties.Add(objProperty);
                }
            }
            #endregion Constructors

            #region this[]

            /// <summary>
            /// Typed indexer that hides the object indexer.
            /// </summary>
            public new T this[int intIndex]
            {
                get
                {
                    return (T)base[intIndex];
                }
            }
            #endregion this[]

            #region Owner

            /// <summary>
            /// The owner given at construction; null after Dispose.
            /// </summary>
            public IChildCollectionViewOwner Owner
            {
                get
                {
                    return m_objOwner;
                }
            }
            #endregion Owner

            #region Properties

            /// <summary>
            /// This view's own copy of the columns, returned by GetItemPropertiesCore.
            /// </summary>
            public PropertyDescriptorCollection Properties
            {
                get
                {
                    return m_objProperties;
                }
            }
            #endregion
            #region Transactions

            /// <summary>
            /// Stack of open AddNew transactions, created on first use.
            /// </summary>
            protected UITransactionStack Transactions
            {
                get
                {
                    if (this.m_objTransactions == null)
                        this.m_objTransactions = new UITransactionStack();

                    return this.m_objTransactions;
                }
            }
            #endregion Transactions

            #region AllocateNew

            /// <summary>
            /// Creates the object for AddNew. The base throws NotImplementedException, so views
            /// that allow AddNew must override it.
            /// </summary>
            protected virtual T AllocateNewCore(UIManager objUIManager)
            {
                throw new NotImplementedException("AllocateNewCore");
            }
            #endregion AllocateNew

            /// <summary>
            /// Hook to set up the new object before it is inserted; empty by default.
            /// </summary>
            protected virtual void InitializeNewCore(UIManager objUIManager, T objNewObject)
            {
            }

            #region Transaction
            #region BeginTransaction

            /// <summary>
            /// Opens a required transaction through the UI manager and pushes it onto the stack.
            /// </summary>
            private void BeginTransaction(UIManager objUIManager, string strTransactionName)
            {
                UITransaction objTransaction = objUIManager.CreateTransaction(strTransactionName, EUITransactionOptions.Required);
                this.Transactions.Push(objTransaction);
            }
            #endregion BeginTransaction
            #region EndTransaction

            private void EndTransaction(bool bCommit)
            {
                // Transactions are nested as a stack; this ends the most recently begun one,
                // committed or rolled back.
                this.Transactions.Pop().Apply(bCommit);
            }
            #endregion EndTransaction
            #endregion Transaction

            /// <summary>
            /// Passes Count as the insert position; InsertCore may still change it in Add mode.
            /// </summary>
            protected override object AddNewCore(UIManager objUIManager, EUndoRedoMode intUndoState)
            {
                // AddNew always inserts at the end of this view.
                return this.InsertNewCore(objUIManager, this.Items.Count, intUndoState);
            }

            /// <summary>
            /// Allocates the object, opens a transaction, initializes and inserts the object, then
            /// marks it as the pending row.
            /// </summary>
            protected object InsertNewCore(UIManager objUIManager, int intIndex, EUndoRedoMode intUndoState)
            {
                // Allocation happens before the transaction is opened, so a failed allocation
                // leaves no transaction behind.
                T objItem = this.AllocateNewCore(objUIManager);

                // The undo engine produces the transaction name from the new item.
                string strTransactionName = objUIManager.UndoEngine.GetAddItemDescription(objItem, objUIManager.CultureManager);
                // The transaction stays open on the stack after this method returns. EndNewCore
                // commits it and CancelNewCore rolls it back, so everything done while editing the
                // new row is one undo step.
                BeginTransaction(objUIManager, strTransactionName);

                try
                {
                    // Initialization runs inside the outer try, so a failure here disposes the
                    // item and rethrows.
                    this.InitializeNewCore(objUIManager, objItem);

                    this.m_intAllowAddingCounter++;
                    try
                    {
                        // Insert goes through the public path to InsertCore, which writes to the
                        // list descriptor in a nested transaction.
                        this.Insert(intIndex, objItem, intUndoState);
                    }
                    catch (Exception e)
                    {
                        try
                        {
                            // A failed insert rolls back the transaction that was just pushed. A
                            // failure in that rollback is ignored so that the original exception
                            // is the one rethrown.
                            this.EndTransaction(false);
                        }
                        catch
                        {
                        }

                        throw ExceptionUtility.PreserveStackTrace(e);
                    }
                    finally
                    {
                        this.m_intAllowAddingCounter--;
                    }
                }
                catch (Exception e)
                {
                    // Reached for any failure in the block above, including a failed insert after
                    // its rollback.
                    if (objItem != null)
                    {
                        // The allocated item is disposed on any failure, so a half-created object
                        // is never left behind.
                        objItem.Dispose();
                        objItem = null;
                    }
                    throw ExceptionUtility.PreserveStackTrace(e);
                }

                // Views that do not load items get no ItemAdded feedback (HandleItemAdded returns
                // early). The new item is therefore appended here by hand, so that AddNewIndex can
                // point at it.
                if (!this.ShouldLoadItems)
                    this.Items.Add(objItem);

                // Marks the row as pending. IsNew stays true until EndNew or CancelNew resets
                // AddNewIndex to -1.
                this.AddNewIndex = this.Items.IndexOf(objItem);
                return objItem;
            }
            #region InsertCore

            /// <summary>
            /// Writes the item to the list descriptor in a transaction of its own.
            /// </summary>
            protected override void InsertCore(int intIndex, T objItem, EUndoRedoMode intUndoState)
            {
                UIManager objUIManager = UIManagerUtility.GetRequiredUIManager(this);
                // The undo engine names the transaction for adding this item.
                string strTransactionName = objUIManager.UndoController.UndoEngine.GetAddItemDescription(objItem, objUIManager.CultureManager);
                using (UITransaction objTransaction = objUIManager.CreateTransaction(strTransactionName, EUITransactionOptions.Required))
                {
                    // The list descriptor that holds the real list.
                    UIObjectListDescriptor objSourceView = this.GetSourceListDescriptor();

                    // In Add mode an ordinary insert always goes to the end of the source list,
                    // whatever index was asked for. Undo and redo (intUndoState other than None)
                    // keep the recorded index so the list is restored exactly.
                    if (this.Mode == EChildCollectionViewMode.Add && intUndoState == EUndoRedoMode.None)
                        intIndex = objSourceView.Count;

                    // The insert goes to the descriptor with the caller's undo state.
                    objSourceView.Insert(intIndex, objItem, intUndoState);

                    // Committed only when Insert returns; if Insert throws, the using block
                    // disposes the transaction without a Commit.
                    objTransaction.Commit();
                }

            }
            #endregion InsertCore

            #region RemoveCore

            /// <summary>
            /// Removes the item from the list descriptor and destroys its site, both in one
            /// transaction.
            /// </summary>
            protected override void RemoveCore(int intIndex, T objItem, EUndoRedoMode intUndoState)
            {
                UIManager objUIManager = UIManagerUtility.GetRequiredUIManager(this);
                string strTransactionName = objUIManager.UndoController.UndoEngine.GetRemoveItemDescription(objItem, objUIManager.CultureManager);
                using (UITransaction objTransaction = objUIManager.CreateTransaction(strTransactionName, EUITransactionOptions.Required))
                {
                    // The descriptor removes by value, with the caller's undo state.
                    this.GetSourceListDescriptor().Remove(objItem, intUndoState);

                    IUISiteManager objSiteManager;
                    // The item's site is destroyed in the same transaction as its removal from the
                    // list, so one undo restores both. Items without a site or without a site
                    // manager are only removed.
                    if (objItem.Site != null && UISiteManagerUtility.TryGetUISiteManager(objItem, out objSiteManager))
                        UISiteManagerUtility.DestroyObject(objSiteManager, objItem);

                    // Commits both steps as one undo unit.
                    objTransaction.Commit();
                }
            }
            #endregion RemoveCore
            #region MoveCore

            /// <summary>
            /// Moves in the list descriptor inside one transaction named by the undo engine.
            /// </summary>
            protected override void MoveCore(int intOldIndex, int intNewIndex, T objItem, EUndoRedoMode intUndoState)
            {
                UIManager objUIManager = UIManagerUtility.GetRequiredUIManager(this);
                string strTransactionName = objUIManager.UndoController.UndoEngine.GetMoveItemDescription(objItem, intOldIndex, intNewIndex, objUIManager.CultureManager);
                using (UITransaction objTransaction = objUIManager.CreateTransaction(strTransactionName, EUITransactionOptions.Required))
                {
                    // The indexes are passed unchanged, so they are taken as positions in the
                    // descriptor's list.
                    this.GetSourceListDescriptor().Move(intOldIndex, intNewIndex, intUndoState);
                    objTransaction.Commit();
                }
            }
            #endregion MoveCore
            #region MoveSort
            /// <summary>
            /// Sorts the whole list inside one transaction, so a single undo restores the old
            /// order.
            /// </summary>
            protected override void MoveSortCore(IComparer objComparer, EUndoRedoMode intUndoState)
            {
                UIManager objUIManager = UIManagerUtility.GetRequiredUIManager(this);
                using (UITransaction objTransaction = objUIManager.CreateTransaction(objUIManager.UndoController.UndoEngine.GetMoveSortDescription(objUIManager.CultureManager), EUITransactionOptions.Required))
                {
                    // Covers indexes 0 to Count - 1; MoveSort has already returned for fewer than
                    // two items.
                    this.QuickSortInternal(0, this.Count - 1, objComparer, intUndoState);
                    objTransaction.Commit();
                }
            }

            /// <summary>
            /// Every exchange goes through MoveSwap, so each step becomes an undoable move inside
            /// the transaction opened by MoveSortCore. The sort happens in the source list, not in
            /// a private copy.
            /// </summary>
            private void QuickSortInternal(int intLeft, int intRight, IComparer objComparer, EUndoRedoMode intUndoState)
            {
                // QuickSort( int left, int right )
                // eingesprungener QuickSort-Algorithmus (siehe auch ArrayList.Sort)
                // verwendet loop statt rekursion wenn nur kleines Intervall zu
                // sortieren bleibt und sortiert dann mit Insertion Sort.
                // Ausgehend von besten Sichten, auf Datenmengen aufzuteilen,
                // so dass sie in den Cache passen (Ende 80er, Anfang 90er Jahre)
                do
                {
                    // i and j start at the ends of the range and move toward each other.
                    int i = intLeft;
                    int j = intRight;
                    // Middle of the range, written so that it cannot overflow. Example: left 2,
                    // right 9 gives 2 + (7 >> 1) = 5.
                    int index = i + ((j - i) >> 1);
                    // Median of three: after these three conditional swaps, items[i] <=
                    // items[index] <= items[j]. The two outer positions therefore act as sentinels
                    // for the scanning loops below.
                    QuickSortSwapIfGreaterInternal(i, index, objComparer, intUndoState);
                    QuickSortSwapIfGreaterInternal(i, j, objComparer, intUndoState);
                    QuickSortSwapIfGreaterInternal(index, j, objComparer, intUndoState);
                    // The pivot is held as an object rather than as a position, because MoveSwap
                    // may move it to another index during partitioning.
                    object objPivot = this[index];
                    do
                    {
                        try
                        {
                            // Moves i right past items smaller than the pivot and j left past
                            // items larger than it.
                            while (CompareUtility.IsLessThan(objComparer, this[i], objPivot))
                                i++;

                            while (CompareUtility.IsLessThan(objComparer, objPivot, this[j]))
                                j--;
                        }
                        catch (Exception e)
                        {
                            throw ExceptionUtility.PreserveStackTrace(e);
                        }

                        // Once the pointers cross, the partition is finished.
                        if (i > j)
                            break;

                        // Equal pointers need no swap.
                        if (i < j)
                            this.MoveSwap(i, j, intUndoState);

                        // Both pointers step past the exchanged pair.
                        i++;
                        j--;
                    }
                    while (i <= j);
                    // Recurses into the smaller part and loops on the larger one. This keeps the
                    // recursion depth at about log2 of the range length.
                    if ((j - intLeft) <= (intRight - i))
                    {
                        if (intLeft < j)
                        {
                            QuickSortInternal(intLeft, j, objComparer, intUndoState);
                        }
                        intLeft = i;
                    }
                    else
                    {
                        if (i < intRight)
                        {
                            QuickSortInternal(i, intRight, objComparer, intUndoState);
                        }
                        intRight = j;
                    }
                }
                while (intLeft < intRight);
            }

            /// <summary>
            /// Swaps only when the first item compares larger, which the median-of-three step
            /// relies on.
            /// </summary>
            private void QuickSortSwapIfGreaterInternal(int intIndex1, int intIndex2, IComparer objComparer, EUndoRedoMode intUndoState)
            {
                if ((intIndex1 != intIndex2) && CompareUtility.IsLargerThan(objComparer, this[intIndex1], this[intIndex2]))
                    this.MoveSwap(intIndex1, intIndex2, intUndoState);
            }
            #endregion MoveSort
            #region MoveSwap
            protected override void MoveSwapCore(int intIndex1, int intIndex2, EUndoRedoMode intUndoState)
            {
                UIManager objUIManager = UIManagerUtility.GetRequiredUIManager(this);
                using (UITransaction objTransaction = objUIManager.CreateTransaction(objUIManager.UndoController.UndoEngine.GetMoveSwapItemDescription(intIndex1, intIndex2, objUIManager.CultureManager), EUITransactionOptions.Required))
                {
                    // Performs the swap with two moves. Example with [A,B,C,D,E] and indexes 1 and
                    // 4: Move(4,1) gives [A,E,B,C,D]. Move(2,4) then gives [A,E,C,D,B]. For
                    // adjacent indexes, such as 1 and 2, the second call is Move(2,2), which Move
                    // skips because the indexes are equal. Both moves share one transaction.
                    int intOldIndexToUse = Math.Min(intIndex1, intIndex2);
                    int intNewIndexToUse = Math.Max(intIndex1, intIndex2);
                    this.Move(intNewIndexToUse, intOldIndexToUse, intUndoState);
                    this.Move(intOldIndexToUse + 1, intNewIndexToUse, intUndoState);
                    objTransaction.Commit();
                }
            }
            #endregion MoveSwap

            #region Dispose

            /// <summary>
            /// Detaches from the owner and disposes the transaction stack, which holds any
            /// transaction a pending AddNew left open.
            /// </summary>
            protected override void Dispose(bool bIsDisposing)
            {
                if (!this.IsDisposed)
                {
                    if (bIsDisposing)
                    {
                        if (this.m_objOwner != null)
                        {
                            this.m_objOwner.DetachView(this);
                            this.m_objOwner = null;
                        }

                        if (this.m_objTransactions != null)
                        {
                            this.m_objTransactions.Dispose();
                            this.m_objTransactions = null;
                        }

                        this.m_objProperties = null;
                    }
                }

                base.Dispose(bIsDisposing);
            }
            #endregion Dispose
            #region Cancel/Save Add
            #region StartAdd

            protected override void CancelNewCore(int intItemIndex, EUndoRedoMode intUndoState)
            {
                if (this.IsNew)
                {
                    // Only the pending row can be canceled. Canceling another index while a
                    // transaction is open means the caller and this view disagree about which row
                    // is new, so an exception is thrown.
                    if (this.AddNewIndex == intItemIndex)
                    {
                        T objNewItem = this[intItemIndex];
                        // AddNewIndex is cleared before the rollback, so the view no longer treats
                        // the row as new while the undo removes it.
                        this.AddNewIndex = -1;

                        // Rolls back the transaction that InsertNewCore opened, which undoes the
                        // insert.
                        this.EndTransaction(false);
                    }
                    else
                    {
                        // With no transaction open there is nothing to undo, so a mismatched index
                        // is ignored.
                        if (this.Transactions.Count > 0)
                            throw new ApplicationException("The wrong item was canceled!");
                    }
                }
            }
            #endregion StartAdd
            #region EndAdd

            /// <summary>
            /// Commits the pending row: the descriptor ends the edit, the row stops being new and
            /// the open transaction is committed.
            /// </summary>
            protected override void EndNewCore(int intItemIndex, EUndoRedoMode intUndoState)
            {
                if (this.IsNew)
                {
                    if (this.AddNewIndex == intItemIndex)
                    {
                        // The list descriptor is needed to end the edit.
                        UIObjectListDescriptor objListDescriptor = this.GetSourceListDescriptor();

                        // The item is read from Items at the pending index.
                        T objItem = this.Items[intItemIndex];

                        // The list descriptor finishes the edit of the new item before the
                        // transaction is committed, so that step is part of the same undo unit.
                        objListDescriptor.EndEdit(intItemIndex, objItem, intUndoState);

                        this.AddNewIndex = -1;

                        // Pops and commits the transaction that InsertNewCore opened.
                        this.EndTransaction(true);
                    }
                }
            }
            #endregion EndAdd
            #endregion Cancel/Save Add

            #region GetItemProperties Core
            /// <summary>
            /// Returns the column set copied in the constructor.
            /// </summary>
            protected override PropertyDescriptorCollection GetItemPropertiesCore(PropertyDescriptor[] listAccessors)
            {
                return this.Properties;
            }
            #endregion GetItemProperties Core

            /// <summary>
            /// Subclasses return the descriptor of the real list that inserts, removes, moves and
            /// end-edits are written to.
            /// </summary>
            protected abstract UIObjectListDescriptor GetSourceListDescriptor();

            #region Fields

            private IChildCollectionViewOwner m_objOwner;
            private PropertyDescriptorCollection m_objProperties;
            private UITransactionStack m_objTransactions;

            private int m_intAllowAddingCounter;
            #endregion Fields
        }
        #endregion ChildTransactionCollectionView

        #region ChildUnionCollectionView

        /// <summary>
        /// View that lists the items of several views one after another. It accepts no inserts,
        /// moves or sorting moves, and a removal goes to the view that holds the item.
        /// </summary>
        public class ChildUnionCollectionView<T> : ChildMultipleViewsCollectionViewBase<T>
            where T : class
        {
            #region Constructors

            /// <summary>
            /// The views become owned by this view; see the multiple-views base.
            /// </summary>
            public ChildUnionCollectionView(IList<IChildCollectionView> objViews, EChildCollectionViewMode intMode)
                : base(objViews, intMode)
            {
            }
            #endregion Constructors

            #region Items

            /// <summary>
            /// Example: views [a, b] and [c], with nothing filtered, give [a, b, c].
            /// </summary>
            protected override void BuildViewCore(IList<T> objItems)
            {
                // Items come view by view in the order of Views, each view in its own order, and
                // the filter is applied per item.
                for (int i = 0; i < this.Views.Count; i++)
                {
                    IChildCollectionView objView = this.Views[i];
                    for (int x = 0; x < objView.Count; x++)
                    {
                        T objItem = (T)objView[x];
                        
                        if (this.EvaluateFilter(objItem))
                            this.Items.Add(objItem);
                    }
                }
            }
            #endregion Items
            #region SourceView_ListChanged

            /// <summary>
            /// Additions and deletions in any member view go through HandleItemAdded and
            /// HandleItemRemoved; Reset throws, and other change types are ignored.
            /// </summary>
            protected override void ViewListChangedCore(IChildCollectionView objView, UIListChangedEventArgs e)
            {
                switch (e.ListChangedType)
                {
                    case ListChangedType.ItemAdded:
                        // The added item is read from the view that raised the event, at that
                        // view's index.
                        T objItemAdded = (T)objView[e.NewIndex];
                        // HandleItemAdded applies the loaded and filter checks and appends the
                        // item.
                        this.HandleItemAdded(objItemAdded, e.UndoState);
                        break;
                    case ListChangedType.ItemDeleted:
                        T objItemRemoved = (T)e.Item;
                        // The deleted item comes from the event, because the member view no longer
                        // holds it.
                        this.HandleItemRemoved(objItemRemoved, e.UndoState);
                        break;
                    case ListChangedType.Reset:
                        throw new ApplicationException("Reset not supported!");
                }
            }
            #endregion SourceView_ListChanged

            #region InsertCore
            /// <summary>
            /// Inserting is not available.
            /// </summary>
            protected override void InsertCore(int intIndex, T objItem, EUndoRedoMode intUndoState)
            {
                throw new NotSupportedException();
            }
            #endregion InsertCore

            /// <summary>
            /// A union has no single target view for a new item, so inserting is refused.
            /// </summary>
            protected override bool CanInsertCore(int intIndex, T objItem)
            {
                return false;
            }

            protected override bool CanRemoveCore(int intIndex, T objItem)
            {
                // Removal is allowed only when every view that contains the item allows it.
                for (int i = 0; i < this.Views.Count; i++)
                {
                    IChildCollectionView objView = Views[i];
                    if (objView.Contains(objItem))
                    {
                        int intViewIndex = objView.IndexOf(objItem);
                        if(!objView.CanRemove(intViewIndex))
                            return false;
                    }
                }
                return true;
            }

            /// <summary>
            /// Moves are refused.
            /// </summary>
            protected override bool CanMoveCore(int intOldIndex, int intNewIndex)
            {
                return false;
            }

            #region AllowMove

            /// <summary>
            /// Moving is not offered, and subclasses cannot change that.
            /// </summary>
            public override sealed bool AllowMove
            {
                get
                {
                    return false;
                }
            }
            #endregion AllowMove
            #region Move/Sort

            /// <summary>
            /// The move operations throw NotImplementedException.
            /// </summary>
            protected override void MoveCore(int intOldIndex, int intNewIndex, T objItem, EUndoRedoMode intUndoState)
            {
                throw new NotImplementedException("MoveCore");
            }

            protected override void MoveSortCore(IComparer objComparer, EUndoRedoMode intUndoState)
            {
                throw new NotImplementedException("MoveSortCore");
            }

            protected override void MoveSwapCore(int intIndex1, int intIndex2, EUndoRedoMode intUndoState)
            {
                throw new NotImplementedException("MoveSwapCore");
            }
            #endregion Move/Sort

            #region Dispose

            /// <summary>
            /// There is nothing to release beyond what the base disposes.
            /// </summary>
            protected override void Dispose(bool bIsDisposing)
            {
                if (!this.IsDisposed)
                {
                    if (bIsDisposing)
                    {
                    }
                }
                base.Dispose(bIsDisposing);
            }
            #endregion Dispose

            /// <summary>
            /// The clone is built over clones of every member view in the given mode.
            /// </summary>
            protected override IChildCollectionView CloneCore(EChildCollectionViewMode intMode)
            {
                return new ChildUnionCollectionView<T>(this.CloneViews(intMode), intMode);
            }
        }
        #endregion ChildUnionCollectionView

        #region ChildIntersectCollectionView
        
        /// <summary>
        /// View of the items present in every member view. Inserting adds the item to each view
        /// that lacks it, and removing takes it out of all views.
        /// </summary>
        public class ChildIntersectCollectionView<T>: ChildMultipleViewsCollectionViewBase<T> where T: class
        {
            #region Constructors

            public ChildIntersectCollectionView(IList<IChildCollectionView> objViews, EChildCollectionViewMode intMode)
                : base(objViews, intMode)
            {
            }
            #endregion Constructors

            protected override void BuildViewCore(IList<T> objItems)
            {
                // The first view gives the order of the result; the other views are only tested
                // for membership. At least one view is required.
                IChildCollectionView objFirstView = this.Views[0];
                for (int i = 0; i < objFirstView.Count; i++)
                {
                    T objItem = (T)objFirstView[i];
                    // The filter is checked before the membership scan.
                    if (this.EvaluateFilter(objItem))
                    {
                        bool bBelong = true;
                        for (int x = 1; x < this.Views.Count; x++)
                        {
                            IChildCollectionView objView = this.Views[x];
                            if (!objView.Contains(objItem))
                            {
                                bBelong = false;
                                break;
                            }
                        }
                        if (bBelong)
                            this.Items.Add(objItem);
                    }
                }
            }

            /// <summary>
            /// Updates the intersection for additions, deletions and moves in any member view, then
            /// passes the change on to the base.
            /// </summary>
            protected override void ViewListChangedCore(IChildCollectionView objView, UIListChangedEventArgs e)
            {
                switch (e.ListChangedType)
                {
                    case ListChangedType.ItemAdded:
                        if (this.ShouldLoadItems && this.IsLoaded)
                        {
                            // The added item comes from the event, so the event must carry it.
                            T objItemAdded = (T)e.Item;
                            bool bBelong = true;
                            // Every view, including the one that raised the event, must contain
                            // the item.
                            for (int x = 0; x < this.Views.Count; x++)
                            {
                                IChildCollectionView objViewItem = this.Views[x];
                                if (!objViewItem.Contains(objItemAdded))
                                {
                                    bBelong = false;
                                    break;
                                }
                            }
                            if (bBelong)
                            {
                                // The item is appended at the end of this view.
                                Items.Add(objItemAdded);
                                int intItemIndex = this.Items.IndexOf(objItemAdded);
                                this.OnListChanged(new UIListChangedEventArgs(ListChangedType.ItemAdded, intItemIndex, objItemAdded, e.UndoState));
                            }
                        }
                        break;
                    case ListChangedType.ItemDeleted:
                        if (this.ShouldLoadItems && this.IsLoaded)
                        {
                            T objItemRemoved = (T)e.Item;
                            if (this.Items.Contains(objItemRemoved))
                            {
                                int intItemIndex = this.Items.IndexOf(objItemRemoved);
                                // An item that leaves any member view leaves the intersection.
                                this.Items.RemoveAt(intItemIndex);

                                if (!DelayItemDeletedEvent)
                                {
                                    this.OnListChanged(new UIListChangedEventArgs(ListChangedType.ItemDeleted, intItemIndex, objItemRemoved, e.UndoState));
                                    this.OnAfterRemove(intItemIndex, objItemRemoved, e.UndoState);
                                }
                            }
                        }
                        break;
                    case ListChangedType.ItemMoved:
                        {
                            T objItemMoved = (T)e.Item;
                            bool bBelong = true;
                            // A move is reported only for items that are in every view. The index
                            // reported is this view's own, and the local order is left unchanged.
                            for (int x = 0; x < this.Views.Count; x++)
                            {
                                IChildCollectionView objItemView = Views[x];
                                if (!objItemView.Contains(objItemMoved))
                                {
                                    bBelong = false;
                                    break;
                                }
                            }
                            if (bBelong)
                            {
                                int intItemIndex = this.Items.IndexOf(objItemMoved);
                                this.OnListChanged(new UIListChangedEventArgs(ListChangedType.ItemMoved, intItemIndex, objItemMoved, e.UndoState));
                            }
                        }
                        break;
                    case ListChangedType.Reset:
                        throw new ApplicationException("Reset not supported!");
                }
                // The base class is always called after the local handling, so subclasses further
                // down receive every notification.
                base.ViewListChangedCore(objView, e);
            }

            /// <summary>
            /// No cycle check here, unlike the multiple-views base, which asks each view.
            /// </summary>
            protected override bool IsParentingCycleCore(T objNewChild)
            {
                return false;
            }

            /// <summary>
            /// Inserting is allowed for any item and index.
            /// </summary>
            protected override bool CanInsertCore(int intIndex, T objItem)
            {
                return true;
            }

            /// <summary>
            /// Example: an item is removable only if it is in both view A and view B and both allow
            /// removing it at its position.
            /// </summary>
            protected override bool CanRemoveCore(int intIndex, T objItem)
            {
                for (int i = 0; i < this.Views.Count; i++)
                {
                    IChildCollectionView objView = this.Views[i];

                    if (!objView.Contains(objItem))
                        return false;

                    int intViewIndex = objView.IndexOf(objItem);

                    if (!objView.CanRemove(intViewIndex))
                        return false;
                }
                return true;
            }

            /// <summary>
            /// A move counts as a removal plus an insert, so both permissions are needed.
            /// </summary>
            protected override bool CanMoveCore(int intOldIndex, int intNewIndex)
            {
                if (!this.AllowInsert)
                    return false;

                if (!this.CanRemove(intOldIndex))
                    return false;

                return true;
            }

            #region InsertCore

            /// <summary>
            /// Adds the item to every view that lacks it, in one transaction.
            /// </summary>
            protected override void InsertCore(int intIndex, T objItem, EUndoRedoMode intUndoState)
            {
                UIManager objUIManager = UIManagerUtility.GetRequiredUIManager(this);

                int intParentingCycleCount = 0;

                // One transaction for all views. Views that already contain the item are skipped,
                // and views where it would create a parenting cycle are counted instead of failing
                // at once.
                using (UITransaction objTransaction = objUIManager.CreateTransaction(objUIManager.UndoController.UndoEngine.GetAddItemDescription(objItem, objUIManager.CultureManager), EUITransactionOptions.Required))
                {
                    for (int i = 0; i < this.Views.Count; i++)
                    {
                        IChildCollectionView objView = this.Views[i];

                        if (!objView.Contains(objItem))
                        {
                            if (!objView.IsParentingCycle(objItem))
                                objView.Add(objItem, intUndoState);
                            else
                                intParentingCycleCount++;
                        }
                    }
                    objTransaction.Commit();
                }

                // Thrown only after the commit, so the views that accepted the item keep it, while
                // the caller still learns that some views refused it.
                if (intParentingCycleCount > 0)
                    throw new CircularReferenceException();
            }
            #endregion InsertCore
            #region RemoveCore

            /// <summary>
            /// Removes the item from every view inside one transaction named by the undo engine.
            /// </summary>
            protected override void RemoveCore(int intIndex, T objItem, EUndoRedoMode intUndoState)
            {
                UIManager objUIManager = UIManagerUtility.GetRequiredUIManager(this);

                using (UITransaction objTransaction = objUIManager.CreateTransaction(objUIManager.UndoController.UndoEngine.GetRemoveItemDescription(objItem, objUIManager.CultureManager), EUITransactionOptions.Required))
                {
                    for (int i = 0; i < this.Views.Count; i++)
                    {
                        IChildCollectionView objView = this.Views[i];
                        // An item is removed from every combined view, so it also leaves the
                        // intersection.
                        objView.Remove(objItem, intUndoState);
                    }
                    objTransaction.Commit();
                }
            }
            #endregion RemoveCore

            #region AllowMove

            /// <summary>
            /// Moving is not offered.
            /// </summary>
            public override sealed bool AllowMove
            {
                get
                {
                    return false;
                }
            }
            #endregion AllowMove
            #region Move/Sort

            protected override void MoveCore(int intOldIndex, int intNewIndex, T objItem, EUndoRedoMode intUndoState)
            {
                throw new NotImplementedException("MoveCore");
            }

            protected override void MoveSortCore(IComparer objComparer, EUndoRedoMode intUndoState)
            {
                throw new NotImplementedException("MoveSortCore");
            }

            protected override void MoveSwapCore(int intIndex1, int intIndex2, EUndoRedoMode intUndoState)
            {
                throw new NotImplementedException("MoveSwapCore");
            }
            #endregion Move/Sort
            #region Dispose

            /// <summary>
            /// Nothing to release beyond the base cleanup.
            /// </summary>
            protected override void Dispose(bool bIsDisposing)
            {
                if (!this.IsDisposed)
                {
                    if (bIsDisposing)
                    {
                    }
                }
                base.Dispose(bIsDisposing);
            }
            #endregion Dispose

            protected override IChildCollectionView CloneCore(EChildCollectionViewMode intMode)
            {
                return new ChildIntersectCollectionView<T>(this.CloneViews(intMode), intMode);
            }
        }
        #endregion ChildIntersectCollectionView

        #region ChildMultipleViewsCollectionViewBase

        /// <summary>
        /// Base for views that combine several member views. It owns and follows them, merges the
        /// columns down to the properties all views share, and derives permissions, services and
        /// validation from all of them.
        /// </summary>
        public abstract class ChildMultipleViewsCollectionViewBase<T> : ChildCollectionViewBase<T>, IChildMultipleViewsCollectionView
            where T : class
        {
            #region Constructors

            /// <summary>
            /// Adds and subscribes to each view in order.
            /// </summary>
            public ChildMultipleViewsCollectionViewBase(IList<IChildCollectionView> objViews, EChildCollectionViewMode intMode)
                : base(intMode)
            {
                this.Initialize(objViews);
            }

            private void Initialize(IList<IChildCollectionView> objViews)
            {
                for (int i = 0; i < objViews.Count; i++)
                {
                    IChildCollectionView objView = objViews[i];
                    // Views passed in become owned by this view; Dispose unsubscribes from them
                    // and disposes them.
                    this.Views.Add(objView);

                    if (objView.SupportsChangeNotification)
                        objView.ListChanged += new ListChangedEventHandler(View_ListChanged);
                }
            }
            #endregion Constructors

            #region Views

            /// <summary>
            /// The member views, in order; the list is created on first access.
            /// </summary>
            protected ListBase<IChildCollectionView> Views
            {
                get
                {
                    if (this.m_objViews == null)
                        this.m_objViews = new ListBase<IChildCollectionView>();

                    return this.m_objViews;
                }
            }

            /// <summary>
            /// Returns the live list, not a copy.
            /// </summary>
            public IList<IChildCollectionView> GetViews()
            {
                return this.Views;
            }
            #endregion Views

            #region SourceView_ListChanged

            /// <summary>
            /// Handles ItemChanged here for all combined views and passes every other change to
            /// ViewListChangedCore.
            /// </summary>
            private void View_ListChanged(object sender, ListChangedEventArgs e)
            {
                // The sender must be a member view.
                IChildCollectionView objView = (IChildCollectionView)sender;

                UIListChangedEventArgs objArgs = ((UIListChangedEventArgs)e);

                // ItemChanged is translated into the combined property with the same name. A
                // property that is not shared by every view has no combined descriptor and raises
                // nothing.
                if (objArgs.ListChangedType == ListChangedType.ItemChanged)
                {
                    // The item is read at the member view's index.
                    T objItem = (T)objView[objArgs.NewIndex];
                    if (this.IsLoaded && this.Items.Contains(objItem))
                    {
                        int intItemIndex = Items.IndexOf(objItem);
                        // The member's descriptor is mapped to the combined one by name.
                        PropertyDescriptor objChildPropertyDescriptor = this.FindChildPropertyDescriptor(objView, objArgs.PropertyDescriptor);
                        if (objChildPropertyDescriptor != null)
                            this.OnListChanged(new UIListChangedEventArgs(ListChangedType.ItemChanged, intItemIndex, objChildPropertyDescriptor, objItem, objArgs.UndoState));
                    }
                }
                else
                    this.ViewListChangedCore(objView, objArgs);
            }

            /// <summary>
            /// Empty in the base; union and intersect override it.
            /// </summary>
            protected virtual void ViewListChangedCore(IChildCollectionView objView, UIListChangedEventArgs e)
            {
            }
            #endregion SourceView_ListChanged
            #region FindView

            /// <summary>
            /// Returns the first member view, in Views order, that contains the item.
            /// </summary>
            protected IChildCollectionView GetItemOwnerView(T objItem)
            {
                for (int i = 0; i < this.Views.Count; i++)
                {
                    IChildCollectionView objView = this.Views[i];
                    if (objView.Contains(objItem))
                        return objView;
                }

                // Callers rely on the item being in one of the views; an unknown item is an error.
                throw new ArgumentException("The item does not belong to any view!");
            }
            #endregion FindView

            #region Properties

            private void Properties_PropertyAdded(object sender, EventArgs e)
            {
                this.m_objPropertyDescriptors = null;
            }

            private void Properties_PropertyRemoved(object sender, EventArgs e)
            {
                this.m_objPropertyDescriptors = null;
            }

            private PropertyDescriptor FindChildPropertyDescriptor(T objItem, PropertyDescriptor objViewProperty)
            {
                IChildCollectionView objOwnerView = GetItemOwnerView(objItem);
                return this.FindChildPropertyDescriptor(objOwnerView, objViewProperty);
            }

            /// <summary>
            /// Looks up the combined descriptor by the member descriptor's name in this view's own
            /// item properties; null when that column was not combined.
            /// </summary>
            private PropertyDescriptor FindChildPropertyDescriptor(IChildCollectionView objView, PropertyDescriptor objViewProperty)
            {
                return this.GetItemProperties(null).Find(objViewProperty.Name, false);
            }
            #endregion Properties

            #region ApplySort

            protected override void ApplySortCore(ListSortDescriptionCollection objSortDescriptions, CultureInfo objSortCulture)
            {
                // Items may come from different types, so sorting resolves each property by name
                // on each item instead of using one descriptor.
                this.Items.Sort(new DynamicObjectMultiplePropertyByNameComparer<T>(objSortDescriptions, objSortCulture, ListSortDirection.Ascending));
            }
            #endregion ApplySort

            #region AddNew

            /// <summary>
            /// Combined views cannot create new items.
            /// </summary>
            protected override object AddNewCore(UIManager objUIManager, EUndoRedoMode intUndoState)
            {
                throw new NotSupportedException();
            }
            #endregion AddNew

            #region AllowNew

            public override bool AllowNew
            {
                get
                {
                    return false;
                }
            }
            #endregion AllowNew
            #region AllowInsert

            /// <summary>
            /// Example: with three views where the second refuses inserts, the result is false.
            /// </summary>
            public override bool AllowInsert
            {
                get
                {
                    if (this.IsReadOnly)
                        return false;

                    // Inserting is allowed only when every combined view allows it; a read-only
                    // view blocks it.
                    for (int i = 0; i < this.Views.Count; i++)
                    {
                        IChildCollectionView objView = this.Views[i];
                        if (!objView.AllowInsert)
                            return false;
                    }
                    return true;
                }
            }
            #endregion AllowInsert
            #region AllowEdit

            /// <summary>
            /// Editing needs every member view to allow it.
            /// </summary>
            public override bool AllowEdit
            {
                get
                {
                    if (this.IsReadOnly)
                        return false;

                    for (int i = 0; i < this.Views.Count; i++)
                    {
                        IBindingList objView = this.Views[i];
                        if (!objView.AllowEdit)
                            return false;
                    }
                    return true;
                }
            }
            #endregion AllowEdit
            #region AllowRemove

            /// <summary>
            /// Removing needs every member view to allow it.
            /// </summary>
            public override bool AllowRemove
            {
                get
                {
                    if (this.IsReadOnly)
                        return false;

                    for (int i = 0; i < this.Views.Count; i++)
                    {
                        IChildCollectionView objView = this.Views[i];
                        if (!objView.AllowRemove)
                            return false;
                    }
                    return true;
                }
            }
            #endregion AllowRemove
            #region AllowMove

            /// <summary>
            /// Moving needs every member view to allow it; union and intersect seal this to false.
            /// </summary>
            public override bool AllowMove
            {
                get
                {
                    if (this.IsReadOnly)
                        return false;

                    for (int i = 0; i < this.Views.Count; i++)
                    {
                        IChildCollectionView objView = this.Views[i];
                        if (!objView.AllowMove)
                            return false;
                    }
                    return true;
                }
            }
            #endregion AllowMove

            #region Validate

            /// <summary>
            /// Member views are validated in Views order.
            /// </summary>
            public override ListValidationResult Validate(EValidationPropertyOptions intOptions, System.Globalization.CultureInfo objCulture)
            {
                for (int i = 0; i < this.Views.Count; i++)
                {
                    IChildCollectionView objView = this.Views[i];
                    ListValidationResult objResult = objView.Validate(intOptions, objCulture);

                    // Stops at the first failing view and returns that view's result. If every
                    // view passes, a new result for this view is returned.
                    if (objResult.Failed)
                        return objResult;
                }

                // A new result for this view when no member view failed.
                return new ListValidationResult(this);
            }
            #endregion Validate
            #region SearchOperations

            #region SupportsSearching

            /// <summary>
            /// Searching is always offered.
            /// </summary>
            public override bool SupportsSearching
            {
                get
                {
                    return true;
                }
            }
            #endregion SupportsSearching
            #region Find

            protected override int FindCore(PropertyDescriptor objProperty, object objKey)
            {
                // Properties are matched by name so that the comparison works across the item
                // types of the different views.
                DynamicObjectSinglePropertyByNameComparer<T> objComparer = new DynamicObjectSinglePropertyByNameComparer<T>(objProperty.Name, ListSortDirection.Ascending);

                for (int i = 0; i < this.Items.Count; i++)
                {
                    T item = this.Items[i];

                    // Compares the item's property with the key through the name-based comparer.
                    if (objComparer.CompareItemToValue(item, objKey) == ECompareResult.Equal)
                        return this.IndexOf(item);
                }

                return -1;
            }
            #endregion Find
            #endregion SearchOperations

            #region IsParentingCycle

            /// <summary>
            /// A cycle in any member view counts.
            /// </summary>
            protected override bool IsParentingCycleCore(T objNewChild)
            {
                for (int i = 0; i < this.Views.Count; i++)
                {
                    IChildCollectionView objView = this.Views[i];
                    if (objView.IsParentingCycle(objNewChild))
                        return true;
                }
                return false;
            }
            #endregion IsParentingCycle

            #region InsertCore
            /// <summary>
            /// The base does not support inserting; intersect overrides it.
            /// </summary>
            protected override void InsertCore(int intIndex, T objItem, EUndoRedoMode intUndoState)
            {
                throw new NotSupportedException();
            }
            #endregion InsertCore

            /// <summary>
            /// Removes the item from the first view that holds it, after checking that view's
            /// AllowRemove.
            /// </summary>
            protected override void RemoveCore(int intIndex, T objItem, EUndoRedoMode intUndoState)
            {
                IChildCollectionView objView = this.GetItemOwnerView(objItem);
                if (!objView.AllowRemove)
                    throw new ApplicationException("The target view does not allow remove!");

                int intViewIndex = objView.IndexOf(objItem);

                this.ViewRemoveCore(objView, intViewIndex, objItem, intUndoState);
            }

            /// <summary>
            /// Hook for subclasses that remove from a member view in another way; the index is not
            /// used here.
            /// </summary>
            protected virtual void ViewRemoveCore(IChildCollectionView objView, int intIndex, T objItem, EUndoRedoMode intUndoState)
            {
                objView.Remove(objItem, intUndoState);
            }

            #region Start/SaveAdd, EndAdd

            /// <summary>
            /// AddNew is not supported by combined views, so there is never a pending row to end or
            /// cancel.
            /// </summary>
            protected override void CancelNewCore(int intItemIndex, EUndoRedoMode intUndoState)
            {
            }

            /// <summary>
            /// Nothing to commit, just as CancelNewCore has nothing to cancel.
            /// </summary>
            protected override void EndNewCore(int intItemIndex, EUndoRedoMode intUndoState)
            {
            }
            #endregion Start/SaveAdd, EndAdd

            #region GetItemProperties

            /// <summary>
            /// Example: view A has browsable Name and Size, view B has browsable Name only; the
            /// result holds one combined Name column.
            /// </summary>
            protected override PropertyDescriptorCollection GetItemPropertiesCore(PropertyDescriptor[] listAccessors)
            {
                // Built once and cached. The property events below clear the cache so that it is
                // rebuilt.
                if (this.m_objPropertyDescriptors == null)
                {
                    // Created writable, so combined descriptors can be added to it.
                    this.m_objPropertyDescriptors = new PropertyDescriptorCollection(null, false);
                    List<PropertyDescriptor> objCombinedPropertyDescriptors = new List<PropertyDescriptor>();

                    // The first view gives the candidate properties and their order, so Views must
                    // not be empty.
                    PropertyDescriptorCollection objViewProperties = this.Views[0].GetItemProperties(listAccessors);
                    for (int i = 0; i < objViewProperties.Count; i++)
                    {
                        PropertyDescriptor objPropertyDescriptor = objViewProperties[i];
                        if (objPropertyDescriptor.IsBrowsable)
                        {
                            // The working list restarts for each candidate property.
                            objCombinedPropertyDescriptors.Clear();
                            objCombinedPropertyDescriptors.Add(objPropertyDescriptor);

                            bool bSupportedProperty = true;

                            for (int x = 1; x < this.Views.Count; x++)
                            {
                                IChildCollectionView objView = this.Views[x];
                                PropertyDescriptorCollection objChildCollectionList = objView.GetItemProperties(listAccessors);
                                PropertyDescriptor objFoundPropertyDescriptor = objChildCollectionList.Find(objPropertyDescriptor.Name, false);

                                // A property appears only if every view has a browsable property
                                // with the same name; a single missing view removes the column.
                                if (objFoundPropertyDescriptor == null || !objFoundPropertyDescriptor.IsBrowsable)
                                {
                                    bSupportedProperty = false;
                                    break;
                                }

                                objCombinedPropertyDescriptors.Add(objFoundPropertyDescriptor);
                            }

                            if (bSupportedProperty)
                            {
                                // The combined descriptor keeps the first view's property and the
                                // matches from the other views.
                                CombinedPropertyDescriptor objCombinedPropertyDescriptor = new CombinedPropertyDescriptor(objPropertyDescriptor.Name, objCombinedPropertyDescriptors);

                                this.m_objPropertyDescriptors.Add(objCombinedPropertyDescriptor);
                            }
                        }
                    }
                }
                return m_objPropertyDescriptors;
            }
            #endregion GetItemProperties

            #region Dispose

            /// <summary>
            /// Unsubscribes from and disposes every member view, then the list itself.
            /// </summary>
            protected override void Dispose(bool bIsDisposing)
            {
                if (!this.IsDisposed)
                {
                    if (bIsDisposing)
                    {
                        if (this.m_objViews != null)
                        {
                            for (int i = 0; i < this.m_objViews.Count; i++)
                            {
                                IChildCollectionView objView = this.m_objViews[i];
                            
                                if (objView.SupportsChangeNotification)
                                    objView.ListChanged -= new ListChangedEventHandler(View_ListChanged);

                                objView.Dispose();
                            }

                            this.m_objViews.Dispose();
                            this.m_objViews = null;
                        }

                        this.m_objPropertyDescriptors = null;
                    }
                }
                base.Dispose(bIsDisposing);
            }
            #endregion Dispose

            /// <summary>
            /// Returns null when no member view supplies the service.
            /// </summary>
            protected override object GetServiceCore(Type objServiceType)
            {
                for (int i = 0; i < this.Views.Count; i++)
                {
                    // Returns the first service found, asking the views in order.
                    object objService = this.Views[i].GetService(objServiceType);
                    if (objService != null)
                        return objService;
                }
                return null;
            }

            #region Fields

            /// <summary>
            /// The member views; see Views.
            /// </summary>
            private ListBase<IChildCollectionView> m_objViews;
            /// <summary>
            /// Cached combined columns; see GetItemPropertiesCore.
            /// </summary>
            private PropertyDescriptorCollection m_objPropertyDescriptors;

            #endregion Fields

            /// <summary>
            /// Returns clones in Views order, for the clone's constructor.
            /// </summary>
            protected IChildCollectionView[] CloneViews(EChildCollectionViewMode intMode)
            {
                List<IChildCollectionView> objCloneViews = new List<IChildCollectionView>(this.Views.Count);
                for (int i = 0; i < this.Views.Count; i++)
                {
                    IChildCollectionView objClonedView = this.Views[i].Clone(intMode);
                    objCloneViews.Add(objClonedView);
                }
                return objCloneViews.ToArray();
            }
        }
        #endregion ChildMultipleViewsCollectionViewBase

        #region CombinedPropertyDescriptor
        
        /// <summary>
        /// Property that stands for the same-named properties of several item types. Each call
        /// looks up the real property by name on the component at hand and forwards to it.
        /// </summary>
        public sealed class CombinedPropertyDescriptor : UIMergablePropertyDescriptor
        {
            /// <summary>
            /// Cached result of IsReadOnly.
            /// </summary>
            private bool? m_bIsReadOnly;

            /// <summary>
            /// The merged descriptors go to the base, which exposes them as Properties.
            /// </summary>
            public CombinedPropertyDescriptor(string strName, IList<PropertyDescriptor> objProperties)
                : base(strName, objProperties)
            {
            }

            #region Component

            /// <summary>
            /// Resolves the property by name through TypeDescriptor, matching case exactly; null
            /// when the component has no such property.
            /// </summary>
            public static PropertyDescriptor GetComponentProperty(object objComponent, string strPropertyName)
            {
                return FindPropertyByName(TypeDescriptor.GetProperties(objComponent), strPropertyName);
            }

            private static PropertyDescriptor FindPropertyByName(PropertyDescriptorCollection objProperties, string strPropertyName)
            {
                return objProperties.Find(strPropertyName, false);
            }
            #endregion Component

            #region ValidateCurrentValue

            /// <summary>
            /// Validates with a context built for the component's own property; a component without
            /// that property is skipped.
            /// </summary>
            public override void ValidateCurrentValue(ValidationAttribute objValidate, ITypeDescriptorContext objContext, CultureInfo objCulture)
            {
                object objComponent = objContext.Instance;
                // The real property is looked up by name on each component every time, because the
                // merged properties belong to different types.
                PropertyDescriptor objChildProperty = GetComponentProperty(objComponent, this.Name);
                if (objChildProperty != null)
                {
                    DynamicTypeDescriptorContext objRealContext = new DynamicTypeDescriptorContext(objComponent, objChildProperty);
                    
                    objValidate.ValidateCurrentValue(objRealContext, objCulture);
                }
            }
            #endregion ValidateCurrentValue
            #region Validate

            /// <summary>
            /// Validates a proposed value against the component's own property; skipped when the
            /// component lacks it.
            /// </summary>
            public override void Validate(ValidationAttribute objValidate, ITypeDescriptorContext objContext, CultureInfo objCulture, object objValue)
            {
                object objComponent = objContext.Instance;

                PropertyDescriptor objChildProperty = GetComponentProperty(objComponent, this.Name);
                if (objChildProperty != null)
                {
                    DynamicTypeDescriptorContext objNewContext = new DynamicTypeDescriptorContext(objComponent, objChildProperty);

                    objValidate.Validate(objNewContext, objCulture, objValue);
                }
            }
            #endregion Validate

            #region GetValue

            /// <summary>
            /// Null when the component has no property of that name.
            /// </summary>
            public override object GetValue(object component)
            {
                PropertyDescriptor objChildProperty = GetComponentProperty(component, this.Name);
                if (objChildProperty != null)
                    return objChildProperty.GetValue(component);

                return null;
            }
            #endregion GetValue
            #region SetValue

            /// <summary>
            /// Replaces the base sequence of lock and events: the write goes straight to the
            /// component's own descriptor, which for a UIObject is its wrapped
            /// UIObjectPropertyDescriptor and raises the events there.
            /// </summary>
            public override void SetValue(UIObject objUIObject, object value, EUndoRedoMode intMode)
            {
                PropertyDescriptor objChildProperty = GetComponentProperty(objUIObject, this.Name);

                // A read-only child property can still be ignored without error when the combined
                // property is read-only as well. Only a writable combined property over a
                // read-only child throws.
                if (objChildProperty.IsReadOnly)
                {
                    if (!this.IsReadOnly)
                        throw new ApplicationException("The property '" + objChildProperty.Name + "' of the component is read-only!");
                }
                else
                    objChildProperty.SetValue(objUIObject, value);
            }
            #endregion SetValue


            /// <summary>
            /// Sealed; reset permission comes from the component's own property, and is false when
            /// there is none.
            /// </summary>
            public override sealed bool CanResetValue(object component)
            {
                PropertyDescriptor objChildProperty = GetComponentProperty(component, this.Name);

                if (objChildProperty != null)
                    return objChildProperty.CanResetValue(component);

                return false;
            }

            /// <summary>
            /// Resets through the component's own property; does nothing when there is none.
            /// </summary>
            public override sealed void ResetValue(object component)
            {
                PropertyDescriptor objChildProperty = GetComponentProperty(component, this.Name);

                if (objChildProperty != null)
                    objChildProperty.ResetValue(component);
            }

            /// <summary>
            /// False when the component has no such property.
            /// </summary>
            public override bool ShouldSerializeValue(object component)
            {
                PropertyDescriptor objChildProperty = GetComponentProperty(component, this.Name);
                if (objChildProperty != null)
                    return objChildProperty.ShouldSerializeValue(component);

                return false;
            }

            /// <summary>
            /// Combined properties apply to components of several types, so no single component
            /// type can be given.
            /// </summary>
            public override Type ComponentType
            {
                get
                {
                    return typeof(object);
                }
            }

            #region IsReadOnly

            /// <summary>
            /// Example: merged properties that are read-only, writable and read-only give false.
            /// </summary>
            public override bool IsReadOnly
            {
                get
                {
                    // The combined property is read-only only when every merged property is
                    // read-only. The result is computed once and cached.
                    if (!m_bIsReadOnly.HasValue)
                    {
                        m_bIsReadOnly = true;
                        for (int i = 0; i < this.Properties.Length; i++)
                        {
                            if(!this.Properties[i].IsReadOnly)
                            {
                                m_bIsReadOnly = false;
                                break;
                            }
                        }
                    }

                    return m_bIsReadOnly.Value;
                }
            }
            #endregion IsReadOnly
        }
        #endregion CombinedPropertyDescriptor

        #region ChildWrapper

        /// <summary>
        /// Contract for wrapper objects placed around items. The attribute names the descriptor
        /// type that builds a wrapper's columns.
        /// </summary>
        [ChildWrapperDescriptor(typeof(ChildWrapperDescriptor))]
        public interface IChildWrapper : IDisposable, IServiceProvider
        {
            /// <summary>
            /// Raised for changes the wrapper reports about itself or its item.
            /// </summary>
            event ChildWrapperPropertyChangedEventHandler PropertyChanged;
            /// <summary>
            /// Attaches the item to wrap.
            /// </summary>
            void Load(object objItem);
            /// <summary>
            /// Detaches the item.
            /// </summary>
            void Unload();

            [Browsable(false)]
            object Item
            {
                get;
            }

            [Browsable(false)]
            bool IsWrapper
            {
                get;
            }
        }

        /// <summary>
        /// Handler for wrapper property changes.
        /// </summary>
        public delegate void ChildWrapperPropertyChangedEventHandler(object sender, ChildWrapperPropertyChangedEventArgs e);

        #region ChildWrapperPropertyChangedEventArgs

        /// <summary>
        /// Carries the changed property and the undo state.
        /// </summary>
        public class ChildWrapperPropertyChangedEventArgs : EventArgs
        {
            #region Constructors

            public ChildWrapperPropertyChangedEventArgs(PropertyDescriptor objProperty, EUndoRedoMode intUndoState)
                : base()
            {
                this.Property = objProperty;
                this.UndoState = intUndoState;
            }
            #endregion Constructors

            public PropertyDescriptor Property
            {
                get;
                private set;
            }

            public EUndoRedoMode UndoState
            {
                get;
                private set;
            }
        }
        #endregion ChildWrapperPropertyChangedEventArgs

        /// <summary>
        /// Base wrapper: holds the item set by Load, gives access to the item's properties by name,
        /// and forwards service requests to the item.
        /// </summary>
        public abstract class ChildWrapper : DisposableObject, IChildWrapper
        {
            /// <summary>
            /// The wrapped item; null before Load, after Unload and after Dispose.
            /// </summary>
            private object m_objItem;

            /// <summary>
            /// Not serialized; cleared on Dispose.
            /// </summary>
            [field: NonSerialized]
            public event ChildWrapperPropertyChangedEventHandler PropertyChanged;

            #region Constructors

            protected ChildWrapper()
            {
            }

            #endregion Constructors

            /// <summary>
            /// Raises PropertyChanged; ChildWrapperCollectionView subscribes to it.
            /// </summary>
            protected virtual void OnPropertyChanged(ChildWrapperPropertyChangedEventArgs e)
            {
                if (PropertyChanged != null)
                    PropertyChanged(this, e);
            }

            #region Dispose

            /// <summary>
            /// Drops the item and the subscribers once; the item itself is not disposed.
            /// </summary>
            protected override void Dispose(bool bIsDisposing)
            {
                if (!this.IsDisposed)
                {
                    if (bIsDisposing)
                    {
                        this.m_objItem = null;
                        this.PropertyChanged = null;
                    }
                }
                base.Dispose(bIsDisposing);
            }
            #endregion Dispose
            #region IChildWrapper

            void IChildWrapper.Load(object objItem)
            {
                // Load stores the item and then notifies the subclass. Unload clears the item
                // without any notification.
                this.m_objItem = objItem;
                this.OnItemChanged(EventArgs.Empty);
            }

            void IChildWrapper.Unload()
            {
                this.m_objItem = null;
            }

            /// <summary>
            /// Hook after Load has set a new item; empty by default.
            /// </summary>
            protected virtual void OnItemChanged(EventArgs e)
            {
            }

            /// <summary>
            /// The wrapped item, hidden from property grids.
            /// </summary>
            [Browsable(false)]
            public object Item
            {
                get
                {
                    return m_objItem;
                }
            }

            /// <summary>
            /// True in the base; GetService forwards only while this is true.
            /// </summary>
            [Browsable(false)]
            public virtual bool IsWrapper
            {
                get
                {
                    return true;
                }
            }
            #endregion IChildWrapper

            /// <summary>
            /// By default an indexer compiles to a property called Item, which would clash with the
            /// Item property above. The indexer is therefore given another name.
            /// </summary>
            [Browsable(false)]
            [System.Runtime.CompilerServices.IndexerName("__Item")]
            public object this[string strPropertyName]
            {
                get
                {
                    // Reads and writes by property name go to the wrapped item, not to the
                    // wrapper.
                    return Privivan.ComponentModel.PropertyDescriptorUtility.GetPropertyValue(GetItem(this), strPropertyName);
                }
                // Writes the named property on the wrapped item.
                set
                {
                    Privivan.ComponentModel.PropertyDescriptorUtility.SetPropertyValue(GetItem(this), strPropertyName, value);
                }
            }

            #region GetService

            public virtual object GetService(Type objServiceType)
            {
                // Services are taken from the wrapped item only while IsWrapper is true; otherwise
                // there is none.
                IServiceProvider objWrapper = this.IsWrapper ? GetItem(this) as IServiceProvider : null;

                if (objWrapper != null)
                    return objWrapper.GetService(objServiceType);

                return null;
            }
            #endregion GetService

            /// <summary>
            /// Reads Item through the interface; a null wrapper throws NullReferenceException.
            /// </summary>
            public static object GetItem(IChildWrapper objWrapper)
            {
                return objWrapper.Item;
            }
        }
        #endregion ChildWrapper

        #region ChildWrapperDescriptor

        #region ChildWrapperDescriptor

        /// <summary>
        /// Builds the column set for a wrapper view: the wrapper type's own properties, followed by
        /// item properties a subclass adds.
        /// </summary>
        public class ChildWrapperDescriptor
        {
            #region Constructors

            /// <summary>
            /// Stores the view, the wrapper type and the caller's state for use by subclasses.
            /// </summary>
            public ChildWrapperDescriptor(IChildCollectionView objView, Type objChildWrapperType, object objState)
            {
                this.View = objView;
                this.ChildWrapperType = objChildWrapperType;
                this.State = objState;
            }
            #endregion Constructors

            public IChildCollectionView View
            {
                get;
                private set;
            }

            public Type ChildWrapperType
            {
                get;
                private set;
            }

            public object State
            {
                get;
                private set;
            }
            /// <summary>
            /// Hook to append item properties. It is empty in the base, so the base yields only the
            /// wrapper's own properties.
            /// </summary>
            protected virtual void PopulateItemProperties(IList<PropertyDescriptor> objList)
            {
            }

            public PropertyDescriptorCollection GetChildProperties(PropertyDescriptor[] listAccessors)
            {
                // The wrapper type's own properties come first, and subclasses append item
                // properties in PopulateItemProperties. The result is a new collection on each
                // call.
                PropertyDescriptorCollection objWrapperProperties = TypeDescriptor.GetProperties(this.ChildWrapperType);
                List<PropertyDescriptor> objResult = new List<PropertyDescriptor>(objWrapperProperties.Count);

                for (int i = 0; i < objWrapperProperties.Count; i++)
                {
                    PropertyDescriptor objSrcProperty = objWrapperProperties[i];
                    objResult.Add(objSrcProperty);
                }

                PopulateItemProperties(objResult);

                // The collection is writable.
                return new PropertyDescriptorCollection(objResult.ToArray());
            }
        }
        #endregion ChildWrapperDescriptor

        #region ChildWrapperDescriptorAttribute

        /// <summary>
        /// Names the ChildWrapperDescriptor subclass for a wrapper type; one per type, inherited by
        /// derived types.
        /// </summary>
        [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface, AllowMultiple = false, Inherited = true)]
        public class ChildWrapperDescriptorAttribute : Attribute
        {
            #region Constructors

            public ChildWrapperDescriptorAttribute()
                : base()
            {
            }

            /// <summary>
            /// A null type throws NullReferenceException when its name is read.
            /// </summary>
            public ChildWrapperDescriptorAttribute(Type objDescriptorType)
                : this()
            {
                // The assembly-qualified name is stored so that Type.GetType in CreateInstance can
                // resolve types from other assemblies.
                this.DescriptorTypeName = objDescriptorType.AssemblyQualifiedName;
            }

            /// <summary>
            /// Takes a type name in the form Type.GetType accepts.
            /// </summary>
            public ChildWrapperDescriptorAttribute(string strDescriptorTypeName)
                : this()
            {
                this.DescriptorTypeName = strDescriptorTypeName;
            }
            #endregion Constructors

            public string DescriptorTypeName
            {
                get;
                private set;
            }

            /// <summary>
            /// Creates the descriptor named by the attribute found for the wrapper type.
            /// </summary>
            public static ChildWrapperDescriptor CreateInstance(IChildCollectionView objView, Type objChildWrapperType, object objState)
            {
                ChildWrapperDescriptorAttribute objAttribute = (ChildWrapperDescriptorAttribute)TypeDescriptor.GetAttributes(objChildWrapperType)[typeof(ChildWrapperDescriptorAttribute)];
                if (objAttribute != null && !string.IsNullOrEmpty(objAttribute.DescriptorTypeName))
                {
                    // The descriptor type needs a constructor taking (IChildCollectionView, Type,
                    // object). Without the attribute, or with an empty type name, the result is
                    // null.
                    Type objDescriptorType = Type.GetType(objAttribute.DescriptorTypeName);
                    // TypeDescriptor.CreateInstance picks the constructor that matches the three
                    // listed argument types.
                    return (ChildWrapperDescriptor)TypeDescriptor.CreateInstance(null, objDescriptorType, new Type[] { typeof(IChildCollectionView), typeof(Type), typeof(object) }, new object[] { objView, objChildWrapperType, objState });
                }

                return null;
            }
        }
        #endregion ChildWrapperDescriptorAttribute

        #region ChildWrapperItemPropertyDescriptor

        /// <summary>
        /// A property shown on a wrapper that reads and writes TargetProperty on the wrapped item.
        /// Reset and serialization checks are forwarded to the item as well.
        /// </summary>
        public abstract class ChildWrapperItemPropertyDescriptor : PropertyDescriptor
        {
            /// <summary>
            /// Uses no extra attributes.
            /// </summary>
            protected ChildWrapperItemPropertyDescriptor(PropertyDescriptor objTargetProperty)
                : this(objTargetProperty, new Attribute[] { })
            {
            }

            /// <summary>
            /// The name and attributes are taken from the target property, and the target is kept
            /// for forwarding.
            /// </summary>
            protected ChildWrapperItemPropertyDescriptor(PropertyDescriptor objTargetProperty, Attribute[] arrAttributes)
                : base(objTargetProperty, arrAttributes)
            {
                this.TargetProperty = objTargetProperty;
            }

            /// <summary>
            /// The item property that this descriptor reads and writes.
            /// </summary>
            public PropertyDescriptor TargetProperty
            {
                get;
                private set;
            }

            /// <summary>
            /// Null for components that are not wrappers.
            /// </summary>
            protected IChildWrapper GetWrapper(object objComponent)
            {
                return objComponent as IChildWrapper;
            }

            /// <summary>
            /// Goes through ChildWrapper.GetItem, so a component that is not a wrapper throws
            /// NullReferenceException.
            /// </summary>
            protected object GetItem(object objComponent)
            {
                return ChildWrapper.GetItem(GetWrapper(objComponent));
            }

            /// <summary>
            /// Reads the target property from the wrapped item.
            /// </summary>
            public override object GetValue(object objComponent)
            {
                object objItem = this.GetItem(objComponent);
                return this.GetItemValue(objItem);
            }

            protected object GetItemValue(object objItem)
            {
                return this.GetItemValueCore(objItem, this.TargetProperty);
            }

            /// <summary>
            /// Override to change how the value is read from the item.
            /// </summary>
            protected virtual object GetItemValueCore(object objItem, PropertyDescriptor objProperty)
            {
                return objProperty.GetValue(objItem);
            }

            /// <summary>
            /// Writes the target property on the wrapped item.
            /// </summary>
            public override void SetValue(object objComponent, object value)
            {
                object objItem = this.GetItem(objComponent);
                this.SetItemValue(objItem, value);
            }

            protected void SetItemValue(object objItem, object objValue)
            {
                this.SetItemValueCore(objItem, this.TargetProperty, objValue);
            }

            /// <summary>
            /// Override to change how the value is written to the item.
            /// </summary>
            protected virtual void SetItemValueCore(object objItem, PropertyDescriptor objProperty, object objValue)
            {
                objProperty.SetValue(objItem, objValue);
            }

            /// <summary>
            /// Reset permission, reset and the serialization check are all judged on the item.
            /// </summary>
            public override bool CanResetValue(object objComponent)
            {
                object objItem = this.GetItem(objComponent);
                return this.TargetProperty.CanResetValue(objItem);
            }

            public override void ResetValue(object objComponent)
            {
                object objItem = this.GetItem(objComponent);
                this.TargetProperty.ResetValue(objItem);
            }

            public override bool ShouldSerializeValue(object objComponent)
            {
                object objItem = this.GetItem(objComponent);
                return this.TargetProperty.ShouldSerializeValue(objItem);
            }

            /// <summary>
            /// The type and read-only state come from the target property.
            /// </summary>
            public override Type PropertyType
            {
                get
                {
                    return this.TargetProperty.PropertyType;
                }
            }

            public override bool IsReadOnly
            {
                get
                {
                    return this.TargetProperty.IsReadOnly;
                }
            }

            /// <summary>
            /// Wrappers of any type can host the property, so the component type is object.
            /// </summary>
            public override Type ComponentType
            {
                get
                {
                    return typeof(object);
                }
            }
        }
        #endregion ChildWrapperItemPropertyDescriptor

        #region ChildWrapperDependentPropertyAttribute

        /// <summary>
        /// Placed on a wrapper's own property to name an item property it depends on. When that
        /// item property changes, ItemChanged is raised for this property as well. Several
        /// attributes may be stacked.
        /// </summary>
        [AttributeUsage(AttributeTargets.Property, AllowMultiple = true, Inherited = true)]
        public class ChildWrapperDependentPropertyAttribute : Attribute
        {
            /// <summary>
            /// The item property name; the wrapper view compares it without regard to case.
            /// </summary>
            public ChildWrapperDependentPropertyAttribute(string strPropertyName)
            {
                this.PropertyName = strPropertyName;
            }

            public string PropertyName
            {
                get;
                private set;
            }
        }
        #endregion ChildWrapperDependentPropertyAttribute
        #endregion ChildWrapperDescriptor

        #region ChildWrapperEventArgs

        /// <summary>
        /// Passes the wrapper to OnWrapperCreated.
        /// </summary>
        public class ChildWrapperEventArgs : EventArgs
        {
            #region Constructors

            public ChildWrapperEventArgs(IChildWrapper objWrapper)
                : base()
            {
                this.Wrapper = objWrapper;
            }
            #endregion Constructors

            public IChildWrapper Wrapper
            {
                get;
                private set;
            }
        }
        #endregion ChildWrapperEventArgs

        #region ChildWrapperCollectionView
        
        /// <summary>
        /// Wrapper view contract that exposes the source of the wrapped items.
        /// </summary>
        public interface IChildWrapperCollectionView: IChildCollectionView
        {
            IChildCollectionView SourceView
            {
                get;
            }
        }

        /// <summary>
        /// Handler type for wrapper events.
        /// </summary>
        public delegate void ChildWrapperEventHandler(object sender, ChildWrapperEventArgs e);

        /// <summary>
        /// A view with one wrapper per source item. Wrappers are created, sited and subscribed when
        /// items appear, and unsubscribed and disposed when they leave or when the view is
        /// disposed.
        /// </summary>
        public abstract class ChildWrapperCollectionView<TWrapper> : ChildSourceCollectionViewBase<TWrapper>, IChildWrapperCollectionView where TWrapper : class, IChildWrapper
        {
            #region Constructors

            /// <summary>
            /// Wrappers are created at the first build, not here.
            /// </summary>
            public ChildWrapperCollectionView(IChildCollectionView objSourceView, EChildCollectionViewMode intMode)
                : base(objSourceView, intMode)
            {
            }
            #endregion Constructors

            /// <summary>
            /// Creates an unloaded wrapper for an item; CreateAndInitializeWrapperInternal then
            /// loads, sites and subscribes it.
            /// </summary>
            protected abstract TWrapper CreateWrapperInstance(object objItem);

            /// <summary>
            /// Full creation, in this order: instance, Load, siting, the UIPropertyChanged
            /// subscription, OnWrapperCreated, and the PropertyChanged subscription.
            /// </summary>
            private TWrapper CreateAndInitializeWrapperInternal(object objItem)
            {
                TWrapper objWrapper = this.CreateWrapperInstance(objItem);

                // The item is loaded before the wrapper is sited or announced, so OnWrapperCreated
                // handlers and site initialization see a wrapper that already holds its item.
                objWrapper.Load(objItem);

                // Only wrappers that are IUIObjects are sited and followed through
                // UIPropertyChanged.
                IUIObject objUIObjectWrapper = objWrapper as IUIObject;
                if (objUIObjectWrapper != null)
                {
                    // The wrapper is registered with this view's site manager.
                    UISiteManagerUtility.InitializeObject(UISiteManagerUtility.GetUISiteManager(this), objUIObjectWrapper);
                    objUIObjectWrapper.UIPropertyChanged += new UIObjectChangedEventHandler(Wrapper_UIPropertyChanged);
                }

                this.OnWrapperCreated(new ChildWrapperEventArgs(objWrapper));
                // The PropertyChanged subscription is made last; FreeWrapperInternal undoes it
                // first.
                objWrapper.PropertyChanged += new ChildWrapperPropertyChangedEventHandler(Wrapper_PropertyChanged);
                return objWrapper;
            }

            /// <summary>
            /// Reverses CreateAndInitializeWrapperInternal.
            /// </summary>
            private void FreeWrapperInternal(TWrapper objWrapper) 
            {
                // Events are detached before Unload and Dispose, so the wrapper's teardown cannot
                // report back into this view.
                objWrapper.PropertyChanged -= new ChildWrapperPropertyChangedEventHandler(Wrapper_PropertyChanged);
                IUIObject objUIObjectWrapper = objWrapper as IUIObject;
                if (objUIObjectWrapper != null)
                    objUIObjectWrapper.UIPropertyChanged -= new UIObjectChangedEventHandler(Wrapper_UIPropertyChanged);
                objWrapper.Unload();
                objWrapper.Dispose();
            }
            
            /// <summary>
            /// Frees each wrapper in the list; the list itself is not cleared.
            /// </summary>
            private void FreeWrappersInternal(IList<TWrapper> objList)
            {
                for (int i = 0; i < objList.Count; i++)
                {
                    TWrapper objWrapper = objList[i];
                    FreeWrapperInternal(objWrapper);
                }
            }

            /// <summary>
            /// Reports a change to one of a wrapper's own properties as ItemChanged at the
            /// wrapper's index.
            /// </summary>
            private void Wrapper_UIPropertyChanged(object sender, UIObjectChangedEventArgs e)
            {
                // The wrapper is taken from the event's object, not from sender.
                TWrapper objWrapper = (TWrapper)e.UIObject;

                if (this.IsLoaded)
                {
                    // A wrapper missing from Items is tolerated only while a filter is active,
                    // because the filter may have rejected it.
                    if (!this.Items.Contains(objWrapper))
                    {
                        // raise error if base view not filtered or it's a insert filter property
                        if (!this.IsFiltered)
                            throw new ArgumentException("The item was not found in the view!", "objWrapper");

                        return;
                    }

                    int intIndex = this.Items.IndexOf(objWrapper);
                    PropertyDescriptor objProperty = e.Property;
                    // Changes without a property are not reported.
                    if (objProperty != null)
                        this.OnListChanged(new UIListChangedEventArgs(ListChangedType.ItemChanged, intIndex, objProperty, objWrapper, e.UndoState));
                }
            }

            /// <summary>
            /// Reports a change the wrapper raised through PropertyChanged as ItemChanged, then
            /// raises the dependent columns.
            /// </summary>
            private void Wrapper_PropertyChanged(object sender, ChildWrapperPropertyChangedEventArgs e)
            {
                TWrapper objWrapper = (TWrapper)sender;
                // The index in this view; IndexOf loads the view if needed.
                int intIndex = IndexOf(objWrapper);

                PropertyDescriptorCollection objProperties = this.GetItemProperties(null);

                // Matched by target descriptor reference; null when no wrapper column targets it.
                ChildWrapperItemPropertyDescriptor objChildProperty = this.FindPropertyByTargetInternal(objProperties, e.Property);

                this.OnListChanged(new UIListChangedEventArgs(ListChangedType.ItemChanged, intIndex, objChildProperty, objWrapper, e.UndoState));

                // A change on the wrapper is also raised for wrapper properties that declare a
                // dependency on it.
                this.UpdateDependentPropertiesInternal(objProperties, objChildProperty, intIndex, objWrapper, e.UndoState);
            }

            /// <summary>
            /// Hook after a wrapper is created and sited; empty in this class.
            /// </summary>
            protected virtual void OnWrapperCreated(ChildWrapperEventArgs e)
            {
            }

            #region Changes on itself

            protected override void BuildViewCore(IList<TWrapper> objList)
            {
                // During a rebuild the old list holds wrappers from the previous build; they are
                // freed here, because new wrappers are created for every source item.
                if (this.IsLoaded)
                    this.FreeWrappersInternal(objList); // Free previusly allocated wrappers

                // One wrapper per source item, in source order.
                for (int i = 0; i < this.SourceView.Count; i++)
                {
                    object objItem = this.SourceView[i];
                    TWrapper objWrapper = this.CreateAndInitializeWrapperInternal(objItem);

                    // The filter is evaluated on the wrapper, not on the item, so filter
                    // expressions refer to wrapper properties. Rejected wrappers are freed at
                    // once.
                    if (this.EvaluateFilter(objWrapper))
                        this.Items.Add(objWrapper);
                    else
                        this.FreeWrapperInternal(objWrapper); // Free not allocated wrappers
                }
            }

            protected override void OnAfterRemove(int intIndex, TWrapper objItem, EUndoRedoMode intUndoState)
            {
                base.OnAfterRemove(intIndex, objItem, intUndoState);

                // The wrapper is freed only after base processing and the delete events, because
                // handlers still use it.
                FreeWrapperInternal(objItem); // Free previusly allocated wrappers
            }
            #endregion Changes on itself

            #region Changes on the source view
            /// <summary>
            /// Keeps the wrappers in step with the source: creates one for an added item, frees one
            /// for a deleted item, and maps item changes to wrapper columns.
            /// </summary>
            protected override void SourceViewListChangedCore(UIListChangedEventArgs e)
            {
                switch (e.ListChangedType)
                {
                    case ListChangedType.ItemAdded:
                        // The source item is read before the checks, so e.NewIndex must be valid
                        // in the source.
                        object objAddedItem = this.SourceView[e.NewIndex];

                        // Add-only views build no wrappers; the jump to ItemMoved leaves the
                        // switch.
                        if (!this.ShouldLoadItems)
                            goto case ListChangedType.ItemMoved;

                        // The wrapper is created before the filter check, because the filter works
                        // on wrappers.
                        TWrapper objAddedWrapper = this.CreateAndInitializeWrapperInternal(objAddedItem);

                        // Optimization
                        if (AllowNew == false && AllowInsert == false)
                        {
                            if (!EvaluateFilter(objAddedWrapper))
                            {
                                FreeWrapperInternal(objAddedWrapper);
                                return;
                            }
                        }

                        // The wrapper is appended, so the index is the new last position.
                        this.Items.Add(objAddedWrapper);
                        int intAddedIndex = this.Items.IndexOf(objAddedWrapper);
                        this.OnListChanged(new UIListChangedEventArgs(ListChangedType.ItemAdded, intAddedIndex, objAddedWrapper, e.UndoState));
                        break;
                    case ListChangedType.ItemDeleted:
                        // The item comes from the event, because the source no longer holds it.
                        object objRemovedItem = e.Item;

                        // Unloaded or Add-only views have nothing to remove.
                        if (!this.ShouldLoadItems || !this.IsLoaded)
                            goto case ListChangedType.ItemMoved;

                        // The lookup is by wrapped item, because the source reports the item
                        // itself, not the wrapper.
                        if (ContainsByItem(objRemovedItem) == false)
                        {
                            // it's a insert filter property
                            if (IsFiltered)
                                goto case ListChangedType.ItemMoved;

                            throw new ApplicationException("The item does not exists in the view!");
                        }

                        // The position of the wrapper that holds the item.
                        int intRemovedIndex = this.IndexOfByItem(objRemovedItem);

                        if (intRemovedIndex < 0)
                            throw new ApplicationException("Invalid index!");

                        // The wrapper is taken before RemoveAt so it can be reported and then
                        // freed.
                        TWrapper objRemovedWrapper = this[intRemovedIndex];

                        // Removed from Items before the events, so listeners see the new list.
                        this.Items.RemoveAt(intRemovedIndex);
                        
                        if (!this.DelayItemDeletedEvent)
                        {
                            this.OnListChanged(new UIListChangedEventArgs(ListChangedType.ItemDeleted, intRemovedIndex, objRemovedWrapper, e.UndoState));
                            this.OnAfterRemove(intRemovedIndex, objRemovedWrapper, e.UndoState);
                        }
                        break;
                    case ListChangedType.ItemChanged:
                        // The changed item is read from the source at the reported index.
                        object objItem = this.SourceView[e.NewIndex];

                        int intItemIndex = this.IndexOfByItem(objItem);

                        TWrapper objItemWrapper = this[intItemIndex];

                        // This view's wrapper columns, needed to map the source descriptor.
                        PropertyDescriptorCollection objProperties = this.GetItemProperties(null);

                        // First tries a wrapper property that targets exactly the changed source
                        // descriptor. If there is none, it falls back to a wrapper item property
                        // with the same name, and then raises every dependent property.
                        ChildWrapperItemPropertyDescriptor objChildPropertyDescriptor = this.FindPropertyByTargetInternal(objProperties, e.PropertyDescriptor);

                        if (objChildPropertyDescriptor != null)
                        {
                            this.OnListChanged(new UIListChangedEventArgs(ListChangedType.ItemChanged, intItemIndex, objChildPropertyDescriptor, objItemWrapper, e.UndoState));
                            break;
                        }

                        // Fallback lookup by name, matching case exactly.
                        PropertyDescriptor objChildAttributePropertyDescriptor = objProperties.Find(e.PropertyDescriptor.Name, false);
                        if (objChildAttributePropertyDescriptor is ChildWrapperItemPropertyDescriptor)
                            this.OnListChanged(new UIListChangedEventArgs(ListChangedType.ItemChanged, intItemIndex, objChildAttributePropertyDescriptor, objItemWrapper, e.UndoState));

                        // Dependent wrapper columns are raised for the name of the changed source
                        // property.
                        UpdateDependentPropertiesInternal(objProperties, e.PropertyDescriptor, intItemIndex, objItemWrapper, e.UndoState);
                        break;
                    case ListChangedType.Reset:
                        throw new ApplicationException("Reset not supported!");
                    // Does nothing; it is also the target of the jumps above that leave the
                    // switch.
                    case ListChangedType.ItemMoved:
                        break;
                }
            }

            /// <summary>
            /// Example: a wrapper column Total marked with ChildWrapperDependentProperty("Price")
            /// gets ItemChanged whenever a property named Price or price changes.
            /// </summary>
            private void UpdateDependentPropertiesInternal(PropertyDescriptorCollection objProperties, PropertyDescriptor objChangedProperty, int intItemIndex, TWrapper objWrapper, EUndoRedoMode intUndoState)
            {
                for (int i = 0; i < objProperties.Count; i++)
                {
                    PropertyDescriptor objProperty = objProperties[i];
                    if (!(objProperty is ChildWrapperItemPropertyDescriptor))
                    {
                        AttributeCollection objAttributes = objProperty.Attributes;
                        for (int x = 0; x < objAttributes.Count; x++)
                        {
                            ChildWrapperDependentPropertyAttribute objDependent = objAttributes[x] as ChildWrapperDependentPropertyAttribute;
                            // Dependency names are compared without regard to case.
                            if (objDependent != null && string.Equals(objDependent.PropertyName, objChangedProperty.Name, StringComparison.OrdinalIgnoreCase))
                                this.OnListChanged(new UIListChangedEventArgs(ListChangedType.ItemChanged, intItemIndex, objProperty, objWrapper, intUndoState));
                        }
                    }
                }
            }

            /// <summary>
            /// Linear search through the columns.
            /// </summary>
            private ChildWrapperItemPropertyDescriptor FindPropertyByTargetInternal(PropertyDescriptorCollection objProperties, PropertyDescriptor objTargetProperty)
            {
                for (int i = 0; i < objProperties.Count; i++)
                {
                    ChildWrapperItemPropertyDescriptor objProperty = objProperties[i] as ChildWrapperItemPropertyDescriptor;
                    // Target properties are matched by reference, so only the very descriptor
                    // instance the wrapper was built on matches.
                    if (objProperty != null && objProperty.TargetProperty == objTargetProperty)
                        return objProperty;
                }
                return null;
            }

            /// <summary>
            /// Finds the wrapper whose item is objItem, ignoring the index.
            /// </summary>
            protected TWrapper FindByItem(object objItem)
            {
                int intIndex;
                return this.FindByItem(objItem, out intIndex);
            }

            /// <summary>
            /// Linear search that compares wrapped items by reference. intIndex is -1 when nothing
            /// matches.
            /// </summary>
            protected TWrapper FindByItem(object objItem, out int intIndex)
            {
                // The search uses this view's indexer and Count, which load the view.
                intIndex = 0;
                while (intIndex < this.Count)
                {
                    TWrapper objWrapper = this[intIndex];
                    if (ChildWrapper.GetItem(objWrapper) == objItem)
                        return objWrapper;

                    intIndex++;
                }
                intIndex = -1;
                return null;
            }

            /// <summary>
            /// -1 when no wrapper holds the item.
            /// </summary>
            protected int IndexOfByItem(object objItem)
            {
                int intIndex = 0;
                this.FindByItem(objItem, out intIndex);
                return intIndex;
            }

            /// <summary>
            /// True when some wrapper holds the item.
            /// </summary>
            protected bool ContainsByItem(object objItem)
            {
                return this.FindByItem(objItem) != null;
            }

            /// <summary>
            /// Contains accepts either a wrapper or the wrapped item itself.
            /// </summary>
            protected override bool ContainsCore(object value)
            {
                IChildWrapper objWrapper = value as IChildWrapper;
                if (objWrapper != null)
                    return base.ContainsCore(objWrapper);

                return this.ContainsByItem(value);
            }

            /// <summary>
            /// Typed wrapper indexer that hides the object indexer for subclasses.
            /// </summary>
            protected new TWrapper this[int intIndex]
            {
                get
                {
                    return (TWrapper)base[intIndex];
                }
            }
            #endregion Changes on the source view

            /// <summary>
            /// Finds a wrapper by its wrapped item.
            /// </summary>
            private TWrapper GetWrapperByItemInternal(object objItem)
            {
                return FindByItem(objItem);
            }

            protected override object AddNewCore(UIManager objUIManager, EUndoRedoMode intUndoState)
            {
                // The source's ItemAdded notification creates the wrapper while AddNew runs, so it
                // can be looked up right after.
                object objItem = SourceView.AddNew();

                return this.GetWrapperByItemInternal(objItem);
            }

            protected override bool CanInsertCore(int intIndex, TWrapper objWrapper)
            {
                object objEditItem = ChildWrapper.GetItem(objWrapper);

                // The insert check is made with the wrapped item against the source view.
                return this.SourceView.CanInsert(intIndex, objEditItem);
            }

            /// <summary>
            /// Remove permission is the source's, at the wrapped item's position.
            /// </summary>
            protected override bool CanRemoveCore(int intIndex, TWrapper objWrapper)
            {
                object objItem = ChildWrapper.GetItem(objWrapper);
                int intSourceItemIndex = SourceView.IndexOf(objItem);
                return SourceView.CanRemove(intSourceItemIndex);
            }

            /// <summary>
            /// Inserts the wrapped item into the source at the same index; the wrapper then appears
            /// through the source's ItemAdded.
            /// </summary>
            protected override void InsertCore(int intIndex, TWrapper objWrapper, EUndoRedoMode intUndoState)
            {
                object objItem = ChildWrapper.GetItem(objWrapper);
                this.SourceView.Insert(intIndex, objItem, intUndoState);
            }

            /// <summary>
            /// Removes the wrapped item from the source.
            /// </summary>
            protected override void RemoveCore(int intIndex, TWrapper objWrapper, EUndoRedoMode intUndoState)
            {
                object objItem = ChildWrapper.GetItem(objWrapper);
                this.SourceView.Remove(objItem, intUndoState);
            }

            /// <summary>
            /// Example: the wrapper at 2 wraps item q, and q is at 5 in the source, so the result
            /// is 5.
            /// </summary>
            protected int GetItemIndexFromWrapperIndex(int intWrapperIndex)
            {
                object objItem = ChildWrapper.GetItem(this[intWrapperIndex]);
                return SourceView.IndexOf(objItem);
            }

            /// <summary>
            /// Maps a source position to the position of that item's wrapper here.
            /// </summary>
            protected int GetWrapperIndexFromItemIndex(int intItemIndex)
            {
                object objItem = SourceView[intItemIndex];

                TWrapper objWrapper = GetWrapperByItemInternal(objItem);
                return IndexOf(objWrapper);
            }

            protected override void CancelNewCore(int intItemIndex, EUndoRedoMode intUndoState)
            {
                // Indexes outside this view are ignored instead of being passed to the source.
                if (intItemIndex >= 0 && intItemIndex < this.Count)
                {
                    int intSourceItemIndex = this.GetItemIndexFromWrapperIndex(intItemIndex);
                    this.SourceView.CancelNew(intSourceItemIndex, intUndoState);
                }
            }

            /// <summary>
            /// Out-of-range indexes are ignored, as in CancelNewCore.
            /// </summary>
            protected override void EndNewCore(int intItemIndex, EUndoRedoMode intUndoState)
            {
                if (intItemIndex >= 0 && intItemIndex < this.Count)
                {
                    int intSourceItemIndex = this.GetItemIndexFromWrapperIndex(intItemIndex);
                    this.SourceView.EndNew(intSourceItemIndex, intUndoState);
                }
            }

            public override int AddNewIndex
            {
                get
                {
                    // The source's pending item is mapped to its wrapper's position; -1 when the
                    // source has no pending item.
                    int intSourceIndex = this.SourceView.AddNewIndex;
                    if (intSourceIndex >= 0)
                        return GetWrapperIndexFromItemIndex(intSourceIndex);
                    else
                        return -1;
                }
                protected set
                {
                    throw new NotSupportedException();
                }
            }

            #region GetItemProperties

            /// <summary>
            /// State passed to the wrapper descriptor; null by default.
            /// </summary>
            protected virtual object GetChildWrapperDescriptorState()
            {
                return null;
            }

            protected override PropertyDescriptorCollection GetItemPropertiesCore(PropertyDescriptor[] listAccessors)
            {
                object objState = this.GetChildWrapperDescriptorState();
                // A new descriptor is created on every call; the base class caches the result.
                ChildWrapperDescriptor objDescriptor = ChildWrapperDescriptorAttribute.CreateInstance(this, typeof(TWrapper), objState);
                // Builds the columns through the descriptor named by the wrapper type's attribute.
                return objDescriptor.GetChildProperties(listAccessors);
            }
            #endregion GetItemProperties

            /// <summary>
            /// Frees all wrappers of a loaded view before the base disposes the source.
            /// </summary>
            protected override void Dispose(bool bIsDisposing)
            {
                if (!this.IsDisposed)
                {
                    if (bIsDisposing)
                    {
                        // Wrappers exist only when items were loaded. Checking IsLoaded avoids
                        // loading the view just to dispose it.
                        if (this.IsLoaded)
                            FreeWrappersInternal(this.Items);
                    }
                }
                base.Dispose(bIsDisposing);
            }

            public override IChildMultiEditSelectionCollectionView CreateSelectionView(EChildCollectionViewMode intMode, IEnumerable objSelectedItems)
            {
                // The selection is built over a clone of the source view, so it holds source
                // items, not wrappers.
                return new ChildMultiEditSelectionCollectionView<UIObject>(this.SourceView.Clone(intMode), intMode, objSelectedItems);
            }
        }
        #endregion ChildWrapperCollectionView

        #region ChildWrapperOwnerCollectionView
        /// <summary>
        /// Takes wrapper creation from an owner. The owner is shared with clones and is not
        /// disposed here.
        /// </summary>
        public class ChildWrapperOwnerCollectionView<TWrapper> : ChildWrapperCollectionView<TWrapper> where TWrapper : class, IChildWrapper
        {
            /// <summary>
            /// Supplies the wrappers; this view does not dispose it.
            /// </summary>
            private IChildWrapperCollectionViewProvider m_objOwner;

            #region Constructors

            /// <summary>
            /// Stores the owner; the base handles the source.
            /// </summary>
            public ChildWrapperOwnerCollectionView(IChildWrapperCollectionViewProvider objOwner, EChildCollectionViewMode intMode, IChildCollectionView objSourceView)
                : base(objSourceView, intMode)
            {
                this.m_objOwner = objOwner;
            }
            #endregion Constructors

            [Browsable(false)]
            protected IChildWrapperCollectionViewProvider Owner
            {
                get
                {
                    return this.m_objOwner;
                }
            }

            /// <summary>
            /// The owner decides the wrapper type and how it is built.
            /// </summary>
            protected override TWrapper CreateWrapperInstance(object objItem)
            {
                return (TWrapper)Owner.CreateWrapperInstance(objItem);
            }

            protected override void OnWrapperCreated(ChildWrapperEventArgs e)
            {
                // The owner is notified before the base hook runs.
                this.Owner.OnWrapperCreated(e);
                base.OnWrapperCreated(e);
            }

            /// <summary>
            /// The clone shares the owner and gets a clone of the source.
            /// </summary>
            protected override IChildCollectionView CloneCore(EChildCollectionViewMode intMode)
            {
                return new ChildWrapperOwnerCollectionView<TWrapper>(this.Owner, intMode, this.SourceView.Clone(intMode));
            }

            /// <summary>
            /// Drops only the owner reference.
            /// </summary>
            protected override void Dispose(bool bIsDisposing)
            {
                if (!this.IsDisposed)
                {
                    if (bIsDisposing)
                    {
                        this.m_objOwner = null;
                    }
                }

                base.Dispose(bIsDisposing);
            }
        }
        #endregion ChildWrapperOwnerCollectionView

        #region ChildCollectionConverter

        /// <summary>
        /// Expandable converter for child collections in property grids. Each item appears as a
        /// numbered sub-property, and setting one to null removes that item.
        /// </summary>
        public class ChildCollectionConverter: ExpandableListConverter<IUIObjectChildCollection, IUIObject>
        {
            public ChildCollectionConverter()
                : base()
            {
            }

            /// <summary>
            /// Display indexing starts at 1.
            /// </summary>
            protected override int StartDisplayIndex
            {
                get
                {
                    return 1;
                }
            }

            protected override CultureInfo GetCurrentCulture(ITypeDescriptorContext objContext, CultureInfo objDefaultCulture)
            {
                // With a context, the culture comes from the UI services behind it; without one,
                // the default culture is used.
                if (objContext != null)
                    return CultureManagerUtility.GetRequiredCulture(TypeDescriptorContextUtility.GetRequiredUIServiceProvider(objContext), objDefaultCulture);

                return objDefaultCulture;
            }

            /// <summary>
            /// Creates the sub-property descriptor for the item at the given index.
            /// </summary>
            protected override PropertyDescriptor CreatePropertyDescriptorInstance(int intIndex, string strPropertyName, Type objPropertyType)
            {
                return new UIItemPropertyDescriptor(intIndex, strPropertyName, objPropertyType);
            }

            /// <summary>
            /// Sub-property for one item, carrying the undo, change-tracking and refresh
            /// attributes.
            /// </summary>
            protected class UIItemPropertyDescriptor: ExpandableListConverter<IUIObjectChildCollection, IUIObject>.ItemPropertyDescriptor
            {
                /// <summary>
                /// Every item property supports undo and change tracking and refreshes the grid
                /// when it changes.
                /// </summary>
                private static readonly Attribute[] DefaultAttributes = new Attribute[] { RefreshPropertiesAttribute.Default, AllowUndoAttribute.Yes, AllowTrackChangesAttribute.Yes };
            
                /// <summary>
                /// Passes the shared default attributes to the base.
                /// </summary>
                public UIItemPropertyDescriptor(int intIndex, string strPropertyName, Type objPropertyType)
                    : base(intIndex, strPropertyName, objPropertyType, UIItemPropertyDescriptor.DefaultAttributes)
                {
                }

                public override void SetValue(object objComponent, object value)
                {
                    // A null value removes the item when that is allowed; otherwise nothing
                    // happens.
                    if (value == null)
                    {
                        if (this.CanResetValue(objComponent))
                        {
                            this.ResetValue(objComponent);
                            return;
                        }
                    }
                    else
                    {
                        object objItem;
                        if (base.TryGetItem(objComponent, out objItem))
                            base.SetValue(objComponent, objItem);
                    }
                }

                /// <summary>
                /// Every item may be reset, and resetting removes it.
                /// </summary>
                public override bool CanResetValue(object component)
                {
                    return true;
                }

                public override void ResetValue(object objComponent)
                {
                    IUIObjectChildCollection objCollection = objComponent as IUIObjectChildCollection;
                    object objItem;
                    if (objCollection != null && base.TryGetItem(objComponent, out objItem))
                    {
                        // A temporary view in Remove mode removes the item. It is disposed
                        // straight after, and removal happens only if the view allows it for that
                        // index.
                        using (IChildCollectionView objView = objCollection.CreateDefaultView(EChildCollectionViewMode.Remove))
                        {
                            // The position of the item in the temporary view.
                            int intIndex = objView.IndexOf(objItem);

                            if (objView.AllowRemove && objView.CanRemove(intIndex))
                                objView.Remove(objItem);
                        }
                    }
                    // The base reset runs whether or not an item was removed.
                    base.ResetValue(objComponent);
                }
            }
        }
        #endregion ChildCollectionConverter

        #region ChildProxyCollectionViewBase

        /// <summary>
        /// The source view holds proxy objects. The property given by ProxyPropertyDescriptor on
        /// each proxy points to the real item, and this view lists those items. Inserting adds a
        /// new proxy in the source, and removing deletes the proxy.
        /// </summary>
        public abstract class ChildProxyCollectionViewBase<TProxy, TItem> : ChildSourceCollectionViewBase<TItem>
            where TProxy : UIObject
            where TItem : UIObject
        {
            #region Constructors

            /// <summary>
            /// The source view holds the proxies.
            /// </summary>
            public ChildProxyCollectionViewBase(IChildCollectionView objSourceProxyView, EChildCollectionViewMode intMode)
                : base(objSourceProxyView, intMode)
            {
            }
            #endregion Constructors

            #region ItemPropertyDescriptor

            private PropertyDescriptor GetProxyPropertyDescriptorInternal()
            {
                // The descriptor is read once from the subclass and then cached until Dispose.
                if (this.m_objProxyPropertyDescriptor == null)
                    this.m_objProxyPropertyDescriptor = this.ProxyPropertyDescriptor;

                return this.m_objProxyPropertyDescriptor;
            }

            /// <summary>
            /// Descriptor of the proxy property that points to the item.
            /// </summary>
            protected abstract PropertyDescriptor ProxyPropertyDescriptor
            {
                get;
            }
            #endregion ItemPropertyDescriptor
            #region ItemLookup

            /// <summary>
            /// Maps each proxy to the item it pointed to when added. On deletion the proxy's
            /// property may already be cleared, so the item is found here instead.
            /// </summary>
            private Dictionary<TProxy, TItem> ItemLookup
            {
                get
                {
                    if (this.m_objItemLookup == null)
                        this.m_objItemLookup = new Dictionary<TProxy, TItem>();
                    
                    return this.m_objItemLookup;
                }
            }
            #endregion ItemLookup

            #region SourceView_ListChanged

            /// <summary>
            /// Turns proxy changes in the source into item additions and removals here.
            /// </summary>
            protected override void SourceViewListChangedCore(UIListChangedEventArgs e)
            {
                switch (e.ListChangedType)
                {
                    case ListChangedType.ItemAdded:
                        if (this.ShouldLoadItems && this.IsLoaded)
                        {
                            TProxy objProxyAdded = (TProxy)e.Item;

                            // A proxy added with no item set is ignored for now. Setting its
                            // property later raises ItemChanged, which adds the item.
                            if (this.GetItemFromProxy(objProxyAdded) == null)
                                goto case ListChangedType.ItemMoved; // is not a valid child (source view maybe exclude, intersect or union)

                            // An added proxy that already has an item is handled as if its proxy
                            // property had just changed.
                            this.SourceViewListChangedCore(new UIListChangedEventArgs(ListChangedType.ItemChanged, e.NewIndex, this.GetProxyPropertyDescriptorInternal(), objProxyAdded, e.UndoState));
                        }
                        break;
                    case ListChangedType.ItemChanged:
                        if (this.ShouldLoadItems && this.IsLoaded)
                        {
                            // The proxy comes from the event.
                            TProxy objProxyChanged = (TProxy)e.Item;

                            // Only changes to the proxy property affect membership. Other proxy
                            // changes are ignored, because item changes arrive through
                            // Child_PropertyChanged.
                            if (e.PropertyDescriptor != GetProxyPropertyDescriptorInternal())
                                goto case ListChangedType.ItemMoved;

                            // The item the proxy now points to.
                            TItem objItemChanged = this.GetItemFromProxy(objProxyChanged);

                            // When the view accepts neither new nor inserted items, an item
                            // rejected by the filter is not added.
                            if (objItemChanged == null || (AllowNew == false && AllowInsert == false && EvaluateFilter(objItemChanged) == false))
                                goto case ListChangedType.ItemMoved; // is not a valid child (source view maybe exclude, intersect or union)

                            // Checked before the item is added, so a cycle throws without changing
                            // the view.
                            this.CheckParentingCycle(objItemChanged);
                            // The view subscribes to the item before adding it, so later changes
                            // are reported.
                            this.HookPropertyChanged(objItemChanged);
                            this.Items.Add(objItemChanged);
                           
                            int intItemIndex = this.Items.IndexOf(objItemChanged);

                            // The lookup records the pair so a later deletion can find the item.
                            // If the proxy is already in the lookup, Add throws ArgumentException.
                            ItemLookup.Add(objProxyChanged, objItemChanged);
                            this.OnListChanged(new UIListChangedEventArgs(ListChangedType.ItemAdded, intItemIndex, objItemChanged, e.UndoState));
                        }
                        break;
                    case ListChangedType.ItemDeleted:
                        if (this.ShouldLoadItems && this.IsLoaded)
                        {
                            TProxy objProxyRemoved = (TProxy)e.Item;

                            // Tries the proxy's current value first.
                            TItem objItemRemoved = this.GetItemFromProxy(objProxyRemoved);

                            // Falls back to the lookup when the proxy no longer points to its
                            // item.
                            if (objItemRemoved == null)
                                ItemLookup.TryGetValue(objProxyRemoved, out objItemRemoved);

                            if (objItemRemoved == null)
                                goto case ListChangedType.ItemMoved; // is not a valid child (source view maybe exclude, intersect or union)

                            if (!this.Items.Contains(objItemRemoved))
                            {
                                // raise error if base view not filtered or it's a insert filter property
                                if (!this.IsFiltered)
                                    throw new ApplicationException("Invalid index!");

                                goto case ListChangedType.ItemMoved;
                            }

                            // The position before removal, reported in the events.
                            int intItemIndex = this.Items.IndexOf(objItemRemoved);

                            this.Items.Remove(objItemRemoved);

                            // The item's events are no longer followed.
                            UnhookPropertyChanged(objItemRemoved);

                            ItemLookup.Remove(objProxyRemoved);

                            if (!DelayItemDeletedEvent)
                            {
                                this.OnListChanged(new UIListChangedEventArgs(ListChangedType.ItemDeleted, intItemIndex, objItemRemoved, e.UndoState));
                                this.OnAfterRemove(intItemIndex, objItemRemoved, e.UndoState);
                            }
                        }
                        break;
                    case ListChangedType.Reset:
                        throw new ApplicationException("Reset not supported!");
                    case ListChangedType.ItemMoved:
                        break;
                }
            }

            /// <summary>
            /// Changes on an item are raised as ItemChanged at its position in this view, using the
            /// item's own descriptor.
            /// </summary>
            private void Child_PropertyChanged(object sender, UIObjectChangedEventArgs e)
            {
                // The item that raised the event; an object that is not a TItem gives null.
                TItem objChild = e.UIObject as TItem;

                if (!this.ShouldLoadItems || !this.IsLoaded)
                    return;

                if (!this.Items.Contains(objChild))
                {
                    // raise error if base view not filtered or it's a insert filter property
                    if (!this.IsFiltered)
                        throw new ArgumentException("The item was not found in the view!", "objChild");

                    return;
                }

                // The position reported in ItemChanged.
                int intOldIndex = this.Items.IndexOf(objChild);

                object objChildProperty = e.Property;

                if (objChildProperty != null)
                    this.OnListChanged(new UIListChangedEventArgs(ListChangedType.ItemChanged, intOldIndex, (PropertyDescriptor)objChildProperty, objChild, e.UndoState));
            }
            #endregion SourceView_ListChanged

            #region Hooks

            /// <summary>
            /// Items whose events this view has subscribed to, so all of them can be unsubscribed
            /// on rebuild and on Dispose.
            /// </summary>
            private List<TItem> HookedItems
            {
                get
                {
                    if (this.m_objHookedItems == null)
                        this.m_objHookedItems = new List<TItem>();

                    return this.m_objHookedItems;
                }
            }

            /// <summary>
            /// Records the item and subscribes to its UIPropertyChanged.
            /// </summary>
            private void HookPropertyChanged(TItem objChild)
            {
                HookedItems.Add(objChild);
                objChild.UIPropertyChanged += new UIObjectChangedEventHandler(Child_PropertyChanged);
            }

            /// <summary>
            /// Removes one occurrence from the record and unsubscribes.
            /// </summary>
            private void UnhookPropertyChanged(TItem objChild)
            {
                HookedItems.Remove(objChild);
                objChild.UIPropertyChanged -= new UIObjectChangedEventHandler(Child_PropertyChanged);
            }

            /// <summary>
            /// Unsubscribes from every recorded item.
            /// </summary>
            private void UnhookAllPropertyChanged()
            {
                if (m_objHookedItems != null)
                {
                    // Walks backwards because UnhookPropertyChanged removes entries from this
                    // list.
                    for (int i = m_objHookedItems.Count - 1; i >= 0; i--)
                    {
                        TItem objChild = m_objHookedItems[i];
                        UnhookPropertyChanged(objChild);
                    }
                }
            }
            #endregion Hooks

            #region BuildView

            protected override void BuildViewCore(IList<TItem> objItems)
            {
                // Old subscriptions and lookups are dropped first, because the rebuild subscribes
                // again for every item it keeps.
                UnhookAllPropertyChanged();

                // The lookup is refilled below.
                ItemLookup.Clear();

                for (int i = 0; i < this.SourceView.Count; i++)
                {
                    // The cast goes through object, because TProxy and the source's item type are
                    // not related generically.
                    TProxy objProxyItem = (TProxy)(object)this.SourceView[i];
                    // The item this proxy points to; proxies without an item are skipped.
                    var objItem = this.GetItemFromProxy(objProxyItem);

                    if (objItem != null && this.EvaluateFilter(objItem))
                    {
                        this.Items.Add(objItem);
                        this.HookPropertyChanged(objItem);
                        this.ItemLookup.Add(objProxyItem, objItem);
                    }
                }
            }
            #endregion BuildView

            protected override bool CanRemoveCore(int intIndex, TItem objItem)
            {
                // Removal permission comes from the source, checked for the item's proxy.
                TProxy objProxy = this.GetProxyFromItem(objItem);
                int intProxyIndex = this.SourceView.IndexOf(objProxy);

                return this.SourceView.CanRemove(intProxyIndex);
            }
            #region AllowInsert

            public override bool AllowNew
            {
                get
                {
                    // New items cannot be created through this view; the items must already exist.
                    return false; // Add not supported
                }
            }

            public override bool AllowInsert
            {
                get
                {
                    // Inserting creates a new proxy in the source, so it depends on the source
                    // allowing new items.
                    return SourceView.AllowNew;
                }
            }
            #endregion AllowInsert
            #region IList

            /// <summary>
            /// Removal and editing permissions come from the source.
            /// </summary>
            public override bool AllowRemove
            {
                get
                {
                    return this.SourceView.AllowRemove;
                }
            }

            public override bool AllowEdit
            {
                get
                {
                    return this.SourceView.AllowEdit;
                }
            }

            /// <summary>
            /// AddNew is not supported.
            /// </summary>
            protected override object AddNewCore(UIManager objUIManager, EUndoRedoMode intUndoState)
            {
                throw new NotSupportedException(); // not supported via list
            }


            #region Insert

            protected override void InsertCore(int intIndex, TItem objItem, EUndoRedoMode intUndoState)
            {
                this.CheckParentingCycle(objItem);
                // Creates a proxy, points it at the item and ends the edit in the source. The
                // source's ItemChanged notification then adds the item here.
                TProxy objProxyNew = (TProxy)this.SourceView.AddNew(intUndoState);
                // Points the new proxy at the item through the proxy descriptor.
                this.GetProxyPropertyDescriptorInternal().SetValue(objProxyNew, objItem);
                // Ends the source's pending row with the caller's undo state.
                this.SourceView.EndEdit(intUndoState);
            }

            /// <summary>
            /// Finds the item's proxy and removes it from the source; GetProxyFromItem throws when
            /// there is none.
            /// </summary>
            protected override void RemoveCore(int intIndex, TItem objItem, EUndoRedoMode intUndoState)
            {
                TProxy objProxy = GetProxyFromItem(objItem);
                this.SourceView.Remove(objProxy, intUndoState);
            }
            #endregion Insert

            #region Start/SaveAdd, EndAdd

            /// <summary>
            /// New rows are not created through this view, so there is nothing to end or cancel.
            /// </summary>
            protected override void EndNewCore(int intItemIndex, EUndoRedoMode intUndoState)
            {
            }

            protected override void CancelNewCore(int intItemIndex, EUndoRedoMode intUndoState)
            {
            }
            #endregion Start/SaveAdd, EndAdd

            #region GetItemProperties

            protected override PropertyDescriptorCollection GetItemPropertiesCore(PropertyDescriptor[] arrListAccessors)
            {
                // Columns are the item type's properties, wrapped as UIObject descriptors in a
                // read-only collection, not the proxy properties of the source.
                return UIObject.GetUIObjectPropertyDescriptors(TypeDescriptor.GetProperties(typeof(TItem)), true);
            }
            #endregion GetItemProperties
            #endregion IList

            /// <summary>
            /// Services come from the source view.
            /// </summary>
            protected override object GetServiceCore(Type objServiceType)
            {
                return SourceView.GetService(objServiceType);
            }

            #region GetItemFromProxy

            /// <summary>
            /// Reads the proxy property; the cast to TItem accepts null.
            /// </summary>
            protected virtual TItem GetItemFromProxy(TProxy objProxy)
            {
                return (TItem)GetProxyPropertyDescriptorInternal().GetValue(objProxy);
            }

            protected TProxy GetProxyFromItem(TItem objItem)
            {
                // Linear search for the proxy that points to the item; throws if there is none.
                for (int i = 0; i < this.SourceView.Count; i++)
                {
                    TProxy objProxy = (TProxy)this.SourceView[i];
                    TItem objItemSrc = GetItemFromProxy(objProxy);

                    if (objItem == objItemSrc)
                        return objProxy;
                }

                throw new ArgumentException("The proxy was not found!", "objItem");
            }
            #endregion GetItemFromProxy

            #region Dispose

            /// <summary>
            /// Unsubscribes from the items and clears the lookup before the base disposes the
            /// source.
            /// </summary>
            protected override void Dispose(bool bIsDisposing)
            {
                if (!this.IsDisposed)
                {
                    if (bIsDisposing)
                    {
                        if (this.m_objHookedItems != null)
                        {
                            UnhookAllPropertyChanged();
                            m_objHookedItems = null;
                        }

                        if (m_objItemLookup != null)
                        {
                            m_objItemLookup.Clear();
                            m_objItemLookup = null;
                        }

                        this.m_objProxyPropertyDescriptor = null;
                    }
                }
                base.Dispose(bIsDisposing);
            }
            #endregion Dispose

            #region Fields

            /// <summary>
            /// Proxy-to-item pairs; see ItemLookup.
            /// </summary>
            private Dictionary<TProxy, TItem> m_objItemLookup;
            /// <summary>
            /// Items this view has subscribed to; see HookedItems.
            /// </summary>
            private List<TItem> m_objHookedItems;
            /// <summary>
            /// Cached proxy descriptor; see GetProxyPropertyDescriptorInternal.
            /// </summary>
            private PropertyDescriptor m_objProxyPropertyDescriptor;
            #endregion Fields

            /// <summary>
            /// Searches depth first: this view, then each view of a combined view, then down the
            /// chain of source views. Returns false at the first view that is neither combined nor
            /// source-based.
            /// </summary>
            public static bool TryGetProxyView<TView>(IChildCollectionView objView, out TView objOutProxyView)
                where TView : ChildProxyCollectionViewBase<TProxy, TItem>
            {
                // Stays null unless a match is found.
                objOutProxyView = null;

                while (true)
                {
                    objOutProxyView = objView as TView;
                    if (objOutProxyView != null)
                        return true;

                    // Member views of combined views are searched recursively, in order.
                    IChildMultipleViewsCollectionView objCombinedView = objView as IChildMultipleViewsCollectionView;
                    if (objCombinedView != null)
                    {
                        IList<IChildCollectionView> objViews = objCombinedView.GetViews();
                        for (int i = 0; i < objViews.Count; i++)
                        {
                            if (ChildProxyCollectionViewBase<TProxy, TItem>.TryGetProxyView<TView>(objViews[i], out objOutProxyView))
                                return true;
                        }
                    }

                    IChildSourceCollectionView objSourceView = objView as IChildSourceCollectionView;
                    if (objSourceView == null)
                        break;

                    // Moves one step down the chain of source views.
                    objView = objSourceView.SourceView;
                }

                return false;
            }

            /// <summary>
            /// Throws ApplicationException when no proxy view is found.
            /// </summary>
            public static TView GetProxyView<TView>(IChildCollectionView objView)
                where TView : ChildProxyCollectionViewBase<TProxy, TItem>
            {
                TView objProxyView;
                if (ChildProxyCollectionViewBase<TProxy, TItem>.TryGetProxyView<TView>(objView, out objProxyView))
                    return objProxyView;

                throw new ApplicationException("The proxy view was not found!");
            }
        }
        #endregion ChildProxyCollectionViewBase

        #region ChildWrapperCollectionViewImpl

        /// <summary>
        /// The wrapper is created with its parameterless constructor; its item is set afterwards by
        /// Load.
        /// </summary>
        public class ChildWrapperCollectionViewImpl<TWrapper> : ChildWrapperCollectionView<TWrapper> where TWrapper : class, IChildWrapper, new()
        {
            #region Constructors

            /// <summary>
            /// Passes the source and mode to the base.
            /// </summary>
            public ChildWrapperCollectionViewImpl(IChildCollectionView objSourceView, EChildCollectionViewMode intMode)
                : base(objSourceView, intMode)
            {
            }
            #endregion Constructors

            /// <summary>
            /// The item is ignored here; Load attaches it afterwards.
            /// </summary>
            protected override TWrapper CreateWrapperInstance(object objItem)
            {
                return new TWrapper();
            }

            /// <summary>
            /// The clone wraps a clone of the source.
            /// </summary>
            protected override IChildCollectionView CloneCore(EChildCollectionViewMode intMode)
            {
                return new ChildWrapperCollectionViewImpl<TWrapper>(SourceView.Clone(intMode), intMode);
            }
        }
        #endregion ChildWrapperCollectionViewImpl
    }
}
