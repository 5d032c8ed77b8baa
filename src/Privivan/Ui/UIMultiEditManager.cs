using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;

using Privivan.ComponentModel;
using Privivan.Globalization;
using Privivan.Reflection;
using Privivan.Undo;

namespace Privivan.Ui
{
    /// <summary>
    /// Stands for several UI objects edited together, for example in a property grid. It shows the
    /// properties that all of them have (a property marked <c>MergableProperty(false)</c> is left
    /// out): a value that is the same on every object is shown, a value that differs shows empty,
    /// and setting a value sets it on every object, as one transaction of the UI manager. A list
    /// property shows the items that all the lists hold, in a <see cref="ValueIntersectionView"/>.
    /// </summary>
    public class UIMultiEditManager : UIObject, UIObject.IChildCollectionViewOwner
    {
        #region Fields

        private readonly ReadOnlyCollection<IUIObject> m_objComponents;
        private UIObject.ViewCollection m_objViews;
        private Dictionary<string, ValueIntersectionView> m_objValueViews;

        #endregion Fields
        #region Constructor

        public UIMultiEditManager(IList<IUIObject> objComponents)
        {
            m_objComponents = new ReadOnlyCollection<IUIObject>(new List<IUIObject>(objComponents));
        }

        #endregion Constructor
        #region Properties

        /// <summary>
        /// The objects edited together, in the order given.
        /// </summary>
        [Browsable(false)]
        public IList<IUIObject> Components
        {
            get { return m_objComponents; }
        }

        /// <summary>
        /// The first object edited; null when there is none.
        /// </summary>
        [Browsable(false)]
        public IUIObject Component
        {
            get { return m_objComponents.Count > 0 ? m_objComponents[0] : null; }
        }

        private UIObject.ViewCollection Views
        {
            get
            {
                if (m_objViews == null)
                    m_objViews = new UIObject.ViewCollection(this);

                return m_objViews;
            }
        }

        #endregion Properties
        #region Values

        /// <summary>
        /// Gets the value of the property on each object, in the order of Components.
        /// </summary>
        public T[] GetValues<T>(string strPropertyName)
        {
            T[] arrValues = new T[m_objComponents.Count];

            for (int intIndex = 0; intIndex < m_objComponents.Count; intIndex++)
            {
                object objComponent = m_objComponents[intIndex];
                PropertyDescriptor objProperty = TypeDescriptor.GetProperties(objComponent).Find(strPropertyName, false);

                if (objProperty == null)
                    throw new ArgumentException("The object '" + objComponent + "' has no property '" + strPropertyName + "'!", "strPropertyName");

                arrValues[intIndex] = (T)objProperty.GetValue(objComponent);
            }

            return arrValues;
        }

        /// <summary>
        /// Gets the view of the items that the list property holds on every object; the view is
        /// made once for the property and lives as long as the manager.
        /// </summary>
        protected ValueIntersectionView GetValueIntersectionView(UIMultiEditManagerPropertyDescriptor objProperty)
        {
            if (m_objValueViews == null)
                m_objValueViews = new Dictionary<string, ValueIntersectionView>();

            ValueIntersectionView objView;

            if (!m_objValueViews.TryGetValue(objProperty.Name, out objView))
            {
                List<UIObject.IChildCollectionView> objViews = new List<UIObject.IChildCollectionView>(m_objComponents.Count);

                for (int intIndex = 0; intIndex < m_objComponents.Count; intIndex++)
                {
                    UIObject.IChildCollectionViewProvider objProvider = (UIObject.IChildCollectionViewProvider)objProperty.Properties[intIndex].GetValue(m_objComponents[intIndex]);

                    objViews.Add(objProvider.CreateDefaultView(UIObject.EChildCollectionViewMode.Default));
                }

                objView = CreateValueIntersectionViewInstance(UIObject.EChildCollectionViewMode.Default, objViews);
                m_objValueViews.Add(objProperty.Name, objView);
            }

            return objView;
        }

        protected virtual ValueIntersectionView CreateValueIntersectionViewInstance(UIObject.EChildCollectionViewMode intMode, IList<UIObject.IChildCollectionView> objViews)
        {
            return new ValueIntersectionView(this, intMode, objViews);
        }

        #endregion Values
        #region Properties of the Objects

        /// <summary>
        /// One merged property for each property that every object has with the same type.
        /// </summary>
        protected override PropertyDescriptorCollection GetCustomPropertiesCore(Attribute[] arrAttributes)
        {
            List<PropertyDescriptor> objResult = new List<PropertyDescriptor>();

            if (m_objComponents.Count > 0)
            {
                PropertyDescriptorCollection[] arrComponentProperties = new PropertyDescriptorCollection[m_objComponents.Count];

                for (int intIndex = 0; intIndex < m_objComponents.Count; intIndex++)
                    arrComponentProperties[intIndex] = TypeDescriptor.GetProperties(m_objComponents[intIndex], arrAttributes);

                foreach (PropertyDescriptor objProperty in arrComponentProperties[0])
                {
                    MergablePropertyAttribute objMergable = (MergablePropertyAttribute)objProperty.Attributes[typeof(MergablePropertyAttribute)];

                    if (objMergable != null && !objMergable.AllowMerge)
                        continue;

                    List<PropertyDescriptor> objProperties = new List<PropertyDescriptor>(m_objComponents.Count);
                    objProperties.Add(objProperty);

                    for (int intIndex = 1; intIndex < arrComponentProperties.Length; intIndex++)
                    {
                        PropertyDescriptor objOtherProperty = arrComponentProperties[intIndex].Find(objProperty.Name, false);

                        if (objOtherProperty == null || objOtherProperty.PropertyType != objProperty.PropertyType)
                            break;

                        objProperties.Add(objOtherProperty);
                    }

                    if (objProperties.Count == m_objComponents.Count)
                        objResult.Add(new UIMultiEditManagerPropertyDescriptor(objProperty.Name, objProperties));
                }
            }

            return new PropertyDescriptorCollection(objResult.ToArray(), true);
        }

        #endregion Properties of the Objects
        #region IChildCollectionViewOwner Members

        void UIObject.IChildCollectionViewOwner.AttachView(UIObject.IChildCollectionView objView)
        {
            Views.AttachView(objView);
        }

        void UIObject.IChildCollectionViewOwner.DetachView(UIObject.IChildCollectionView objView)
        {
            Views.DetachView(objView);
        }

        #endregion IChildCollectionViewOwner Members
        #region Dispose

        /// <summary>
        /// Disposes the intersection views it made; the edited objects stay.
        /// </summary>
        protected override void Dispose(bool bIsDisposing)
        {
            if (!IsDisposed)
            {
                if (bIsDisposing)
                {
                    if (m_objValueViews != null)
                    {
                        foreach (ValueIntersectionView objView in new List<ValueIntersectionView>(m_objValueViews.Values))
                            objView.Dispose();

                        m_objValueViews = null;
                    }

                    if (m_objViews != null)
                    {
                        m_objViews.Dispose();
                        m_objViews = null;
                    }
                }
            }

            base.Dispose(bIsDisposing);
        }

        #endregion Dispose
        #region Nested Type: MultiEditArray

        /// <summary>
        /// One value for each edited object, in the order of Components; setting it through a
        /// merged property gives each object its own value.
        /// </summary>
        public class MultiEditArray
        {
            private readonly object[] m_arrValues;

            public MultiEditArray(Type objElementType, int intCount)
            {
                ElementType = objElementType;
                m_arrValues = new object[intCount];
            }

            public Type ElementType
            {
                get;
                private set;
            }

            public int Count
            {
                get { return m_arrValues.Length; }
            }

            /// <summary>
            /// A value that is not of the element type (or null for a value type) throws.
            /// </summary>
            public object this[int intIndex]
            {
                get { return m_arrValues[intIndex]; }
                set
                {
                    if (value == null ? ElementType.IsValueType && Nullable.GetUnderlyingType(ElementType) == null : !ElementType.IsInstanceOfType(value))
                        throw new ArgumentException("The value is not a " + ElementType.Name + "!", "value");

                    m_arrValues[intIndex] = value;
                }
            }
        }

        #endregion Nested Type: MultiEditArray
        #region Nested Type: ValueIntersectionView

        /// <summary>
        /// The items that the lists of all the edited objects hold, in the order of the first list.
        /// </summary>
        public class ValueIntersectionView : UIObject.ChildIntersectCollectionView<IUIObject>
        {
            private UIObject.IChildCollectionViewOwner m_objOwner;

            public ValueIntersectionView(UIObject.IChildCollectionViewOwner objOwner, UIObject.EChildCollectionViewMode intMode, IList<UIObject.IChildCollectionView> objViews)
                : base(objViews, intMode)
            {
                m_objOwner = objOwner;
                m_objOwner.AttachView(this);
            }

            public UIObject.IChildCollectionViewOwner Owner
            {
                get { return m_objOwner; }
            }

            protected override UIObject.IChildCollectionView CloneCore(UIObject.EChildCollectionViewMode intMode)
            {
                return new ValueIntersectionView(Owner, intMode, CloneViews(intMode));
            }

            protected override void Dispose(bool bIsDisposing)
            {
                if (!IsDisposed)
                {
                    if (bIsDisposing)
                    {
                        if (m_objOwner != null)
                        {
                            m_objOwner.DetachView(this);
                            m_objOwner = null;
                        }
                    }
                }

                base.Dispose(bIsDisposing);
            }
        }

        #endregion Nested Type: ValueIntersectionView
        #region Nested Type: UIMultiEditManagerPropertyDescriptor

        /// <summary>
        /// A property of the manager that stands for the same property on every edited object;
        /// Properties holds the object's own property, in the order of Components.
        /// </summary>
        public class UIMultiEditManagerPropertyDescriptor : UIMergablePropertyDescriptor
        {
            public UIMultiEditManagerPropertyDescriptor(string strName, IList<PropertyDescriptor> objProperties)
                : base(strName, objProperties)
            {
            }

            public override Type ComponentType
            {
                get { return typeof(UIMultiEditManager); }
            }

            private bool IsListProperty
            {
                get { return typeof(UIObject.IChildCollectionViewProvider).IsAssignableFrom(InternalPropertyType); }
            }

            /// <summary>
            /// The value all the objects share; null when they differ. A list property gives the
            /// view of the items all the lists hold.
            /// </summary>
            public override object GetValue(object objComponent)
            {
                UIMultiEditManager objManager = (UIMultiEditManager)objComponent;

                if (IsListProperty)
                    return objManager.GetValueIntersectionView(this);

                object objValue;

                if (TryGetCommonValue(objManager, out objValue))
                    return objValue;

                return null;
            }

            /// <summary>
            /// The shared value as text; empty when the objects differ.
            /// </summary>
            public string GetStringValue(UIMultiEditManager objManager, CultureInfo objCulture)
            {
                object objValue;

                if (!TryGetCommonValue(objManager, out objValue))
                    return string.Empty;

                DynamicTypeDescriptorContext objContext = new DynamicTypeDescriptorContext(objManager.Component, Properties[0]);

                return Properties[0].Converter.ConvertToString(objContext, objCulture, objValue);
            }

            private bool TryGetCommonValue(UIMultiEditManager objManager, out object objOutValue)
            {
                IList<IUIObject> objComponents = objManager.Components;

                objOutValue = null;

                if (objComponents.Count == 0)
                    return false;

                object objFirstValue = Properties[0].GetValue(objComponents[0]);

                for (int intIndex = 1; intIndex < objComponents.Count; intIndex++)
                {
                    if (!Equals(objFirstValue, Properties[intIndex].GetValue(objComponents[intIndex])))
                        return false;
                }

                objOutValue = objFirstValue;
                return true;
            }

            /// <summary>
            /// Sets the value on every object, inside one transaction when the manager is sited in
            /// a UI manager. A <see cref="MultiEditArray"/> gives each object its own value; a
            /// multi-edit cloneable value is cloned for every object after the first.
            /// </summary>
            public override void SetValue(UIObject objUIObject, object value, EUndoRedoMode intMode)
            {
                UIMultiEditManager objManager = (UIMultiEditManager)objUIObject;
                UIManager objUIManager = (UIManager)objManager.GetService(typeof(UIManager));

                if (objUIManager == null)
                {
                    SetValues(objManager, value, intMode);
                    return;
                }

                string strDescription = objUIManager.UndoEngine.GetChangeItemDescription(objManager.Component, this, objUIManager.CultureManager);

                using (UITransaction objTransaction = objUIManager.CreateTransaction(strDescription))
                {
                    SetValues(objManager, value, intMode);

                    objTransaction.Commit();
                }
            }

            private void SetValues(UIMultiEditManager objManager, object value, EUndoRedoMode intMode)
            {
                IList<IUIObject> objComponents = objManager.Components;
                MultiEditArray objArray = value as MultiEditArray;

                for (int intIndex = 0; intIndex < objComponents.Count; intIndex++)
                {
                    object objValue = value;

                    if (objArray != null)
                        objValue = objArray[intIndex];
                    else if (intIndex > 0 && value is IMultiEditCloneable && ((IMultiEditCloneable)value).IsMultiEditCloneable && value is ICloneable)
                        objValue = ((ICloneable)value).Clone();

                    PropertyDescriptor objProperty = Properties[intIndex];
                    UIObject.UIObjectPropertyDescriptor objUIProperty = objProperty as UIObject.UIObjectPropertyDescriptor;
                    UIObject objComponent = objComponents[intIndex] as UIObject;

                    if (objUIProperty != null && objComponent != null)
                        objUIProperty.SetValue(objComponent, objValue, intMode);
                    else
                        objProperty.SetValue(objComponents[intIndex], objValue);
                }
            }

            public override bool CanResetValue(object objComponent)
            {
                IList<IUIObject> objComponents = ((UIMultiEditManager)objComponent).Components;

                for (int intIndex = 0; intIndex < objComponents.Count; intIndex++)
                {
                    if (!Properties[intIndex].CanResetValue(objComponents[intIndex]))
                        return false;
                }

                return objComponents.Count > 0;
            }

            public override void ResetValue(object objComponent)
            {
                IList<IUIObject> objComponents = ((UIMultiEditManager)objComponent).Components;

                for (int intIndex = 0; intIndex < objComponents.Count; intIndex++)
                    Properties[intIndex].ResetValue(objComponents[intIndex]);
            }

            /// <summary>
            /// The manager is never saved, so none of its values is.
            /// </summary>
            public override bool ShouldSerializeValue(object objComponent)
            {
                return false;
            }

            public override void ValidateCurrentValue(ValidationAttribute objValidate, ITypeDescriptorContext objContext, CultureInfo objCulture)
            {
                IList<IUIObject> objComponents = ((UIMultiEditManager)objContext.Instance).Components;

                for (int intIndex = 0; intIndex < objComponents.Count; intIndex++)
                    objValidate.ValidateCurrentValue(new DynamicTypeDescriptorContext(objComponents[intIndex], Properties[intIndex]), objCulture);
            }

            public override void Validate(ValidationAttribute objValidate, ITypeDescriptorContext objContext, CultureInfo objCulture, object objValue)
            {
                IList<IUIObject> objComponents = ((UIMultiEditManager)objContext.Instance).Components;
                MultiEditArray objArray = objValue as MultiEditArray;

                for (int intIndex = 0; intIndex < objComponents.Count; intIndex++)
                    objValidate.Validate(new DynamicTypeDescriptorContext(objComponents[intIndex], Properties[intIndex]), objCulture, objArray != null ? objArray[intIndex] : objValue);
            }
        }

        #endregion Nested Type: UIMultiEditManagerPropertyDescriptor
    }
}
