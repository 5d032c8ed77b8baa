/*
 * Initialize stores the selected object, the property descriptor, optional custom converter and
 * editor types, a container and a service provider, and builds the type descriptor context that
 * every converter and editor call receives. Getters then compute their answers on first read:
 * LoadConverter feeds string conversion, standard values and the control type, LoadEditors picks
 * one editor per style, and LoadReadOnly combines both. VisibleControls joins those results into
 * display flags, which the Has* properties test. Initialize must run before any getter, and
 * Refresh or Clone re-run it with the same inputs. GetControlLocation places a control inside a
 * cell, and GetService asks two providers in turn.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using System.Collections;
using System.ComponentModel;
using System.Globalization;
using Privivan.ComponentModel;
using Privivan.Globalization;
using System.Drawing.Design;
using System.Drawing;

namespace Privivan.Reflection
{
    /// <summary>
    /// Wraps one property of one selected object for the grid. Converter, editors, read-only state,
    /// default value and other attribute data are loaded lazily and cached through the bits in
    /// m_intIsLoaded.
    /// </summary>
    public class PropertyEntry : IServiceProvider
    {
        /// <summary>
        /// Each flag marks one lazily loaded group as cached. Close and Initialize reset all of
        /// them, so the next access loads again.
        /// </summary>
        [Flags()]
        enum ELoadedState : short
        {
            /// <summary>
            /// The values are distinct powers of two, so any mix of loaded groups fits in one
            /// field; Password at 256 needs more than a byte, which the short backing type allows.
            /// </summary>
            None = 0,
            Converter = 1,
            ValueValidator = 2,
            Editors = 4,
            MaxLength = 8,
            RefreshProperties = 16,
            ReadOnly = 32,
            DefaultValue = 64,
            VisibleControls = 128,
            Password = 256,
        }
        /// <summary>
        /// Each loader tests its own bit, sets it and then fills its fields, so each group is
        /// computed once per initialisation; only Initialize and CloseCore clear it.
        /// </summary>
        ELoadedState m_intIsLoaded;
        /// <summary>
        /// Nearly every getter reads this descriptor, so it must be set through Initialize before
        /// the entry is used.
        /// </summary>
        private PropertyDescriptor m_objProperty;
        /// <summary>
        /// Handed to every converter and editor call, for example GetEditStyle, CanConvertTo and
        /// GetStandardValues.
        /// </summary>
        private ITypeDescriptorContext m_objContext;

        /// <summary>
        /// Leaves every field unset, so a derived class has to call Initialize before any getter is
        /// read.
        /// </summary>
        protected PropertyEntry()
        {
        }
        /// <summary>
        /// All work is done in Initialize, so this constructor and a later Refresh leave the entry
        /// in the same state.
        /// </summary>
        public PropertyEntry(object objSelectedObject, PropertyDescriptor objProperty,
            IContainer objContainerControl, Type objCustomConverterType, Type objCustomEditorType, IServiceProvider objServiceProvider)
        {
            this.Initialize(objSelectedObject, objProperty, objContainerControl,
                objCustomConverterType, objCustomEditorType, objServiceProvider);
        }
        protected void Initialize(object objSelectedObject, PropertyDescriptor objProperty, 
            IContainer objContainerControl, Type objCustomConverterType, Type objCustomEditorType, IServiceProvider objServiceProvider)
        {
            // Clearing state first keeps caches from an earlier object or property from outliving
            // a re-initialisation.
            this.Close();
            this.m_intIsLoaded = ELoadedState.None;
            this.m_objSelectedObject = objSelectedObject;
            this.m_objProperty = objProperty;     
            this.m_objCustomConverterType = objCustomConverterType;
            this.m_objCustomEditorType = objCustomEditorType;
            this.m_objContainerControl = objContainerControl;
            this.m_objServiceProvider = objServiceProvider;
            // Built after the assignments above because it is made from the stored selected object
            // and descriptor together with the container.
            this.m_objContext = new DynamicTypeDescriptorContext(this.m_objSelectedObject, this.m_objProperty, objContainerControl);
        }
        protected void Close()
        {
            this.CloseCore();
        }
        /// <summary>
        /// Only references are dropped and the loaded flags cleared; nothing held here is disposed.
        /// </summary>
        protected void CloseCore()
        {
            if (this.m_objValueValidators != null)
            {
                this.m_objValueValidators = null;
            }
            this.m_objSelectedObject = null;
            this.m_objProperty = null;
            this.m_objDefaultValue = null;
            this.m_objContainerControl = null;
            this.m_objContext = null;
            this.m_objConverter = null;
            this.m_objCustomConverterType = null;
            this.m_objCustomEditorType = null;
            this.m_objEditors = null;
            this.m_editDropDown = null;
            this.m_editBrowse = null;
            this.m_editPaint = null;
            this.m_objContainerControl = null;
            this.m_objAutoCompleteCollection = null;
            this.m_objServiceProvider = null;
            this.m_intIsLoaded = ELoadedState.None;
        }
        /// <summary>
        /// Only the selected object is asked, when it is an IServiceProvider; the separate service
        /// provider passed to Initialize is not consulted here, unlike in GetService.
        /// </summary>
        public ICultureManager CultureManager
        {
            get
            {
                IServiceProvider objSelectedObjectServiceProvider = this.SelectedObject as IServiceProvider;
                if (objSelectedObjectServiceProvider != null)
                {
                    return ServiceProviderUtility.GetService<ICultureManager>(objSelectedObjectServiceProvider);
                }
                return null;
            }
        }
        /// <summary>
        /// Falls back to the thread's CultureInfo.CurrentCulture both when there is no culture
        /// manager and when the manager reports no culture.
        /// </summary>
        protected CultureInfo CurrentCulture
        {
            get
            {
                CultureInfo objCulture = null;
                ICultureManager objCultureManager = this.CultureManager;
                if (objCultureManager != null)
                {
                    objCulture = objCultureManager.CurrentCulture;
                }
                if (objCulture != null)
                {
                    return objCulture;
                }

                return CultureInfo.CurrentCulture;
            }
        }
        /// <summary>
        /// Cleared by CloseCore, so after Refresh the list is rebuilt with the culture passed on
        /// the next call.
        /// </summary>
        private AutoCompleteStringCollection m_objAutoCompleteCollection;
        /// <summary>
        /// The list is built once, from StandardValues, using the culture of the first call; later
        /// calls with another culture still return the cached strings. Values that convert to null
        /// or an empty string are left out.
        /// </summary>
        public AutoCompleteStringCollection GetAutoCompleteCollection(CultureInfo objCulture)
        {
            if (this.m_objAutoCompleteCollection == null)
            {
                this.m_objAutoCompleteCollection = new AutoCompleteStringCollection();
                // Each read of StandardValues asks the converter for its standard values again,
                // for the bound check and for each item.
                for (int intIndex = 0; intIndex < this.StandardValues.Count; intIndex++)
                {
                    object objValue = this.StandardValues[intIndex];
                    // Converts with the culture passed in and without computing the read-only
                    // flag.
                    string strThisValue = this.GetStringValue(objValue, objCulture);
                    if (string.IsNullOrEmpty(strThisValue) == false)
                    {
                        this.m_objAutoCompleteCollection.Add(strThisValue);
                    }
                }
            }
            return this.m_objAutoCompleteCollection;
        }
        /// <summary>
        /// Refresh re-runs Initialize with the current arguments, which drops every cached value.
        /// Initialize calls Close first, so the getters are read into the arguments before the
        /// fields are cleared.
        /// </summary>
        public void Refresh()
        {
            this.Initialize(this.SelectedObject, this.PropertyDescriptor, this.Container,
                this.CustomConverterType, this.CustomEditorType, this.ServiceProvider);
        }
        /// <summary>
        /// Read straight from the descriptor on each call, not cached.
        /// </summary>
        public bool IsBrowsable
        {
            get { return this.PropertyDescriptor.IsBrowsable; }
        }
        //Converter
        private TypeConverter m_objConverter;
        /// <summary>
        /// Filled from ValidationUtility on the first read of ValueValidators and set back to null
        /// by CloseCore.
        /// </summary>
        private List<ValidationAttribute> m_objValueValidators = null;
        /// <summary>
        /// The converter stays null when there is no custom converter type and the descriptor
        /// reports none; StandardValues, HasStandardValues, HasExclusiveStandardValues and
        /// GetStringValue all check for null.
        /// </summary>
        private void LoadConverter()
        {
            if ((this.m_intIsLoaded & ELoadedState.Converter) != ELoadedState.Converter)
            {
                // The loaded flag is set before loading, so a converter that reads this entry
                // again during loading does not loop.
                this.m_intIsLoaded |= ELoadedState.Converter;

                this.m_objConverter = null;
                // A custom converter type takes precedence over the descriptor's own converter.
                if (this.m_objCustomConverterType != null)
                {
                    this.m_objConverter = DynamicProperty.CreateConverterInstance(this.m_objCustomConverterType, this.PropertyDescriptor.PropertyType);
                    return;
                }
                this.m_objConverter = this.PropertyDescriptor.Converter;
            }
        }

        //Editor
        private object m_objSelectedObject;
        /// <summary>
        /// Holds every editor pair found for the property, including pairs whose base type is not
        /// UITypeEditor.
        /// </summary>
        private EditorCollection m_objEditors;
        /// <summary>
        /// The editor chosen for each style: drop-down, modal for the browse button, and value
        /// painter; each stays null when no editor of that style turns up.
        /// </summary>
        private UITypeEditor m_editDropDown;
        private UITypeEditor m_editBrowse;
        private UITypeEditor m_editPaint;
        private Type m_objCustomEditorType = null;
        private Type m_objCustomConverterType = null;
        /// <summary>
        /// Whether the chosen painter draws values in the current context; set while editors are
        /// picked.
        /// </summary>
        private bool m_bPaintValueSupported;
        /// <summary>
        /// Whether the property as a whole cannot be changed, as opposed to whether its value
        /// cannot be typed as text.
        /// </summary>
        private bool m_bIsReadOnly;
        private bool m_bIsValueReadOnly;
        private bool m_bIsDropDownResizable;
        /// <summary>
        /// Text limit for the editing box; int.MaxValue when no limit is given.
        /// </summary>
        private int m_intMaxLength;
        /// <summary>
        /// Re-set to the attribute default each time the group is loaded, so this initial value
        /// only covers reads before then.
        /// </summary>
        private System.ComponentModel.RefreshProperties m_intRefreshProperties = RefreshPropertiesAttribute.Default.RefreshProperties;
        private IContainer m_objContainerControl;
        private bool m_bIsPassword;
        private object m_objDefaultValue;
        /// <summary>
        /// Combined EDisplayControl flags built by VisibleControls.
        /// </summary>
        private EDisplayControl m_intVisibleControls;
        /// <summary>
        /// Asked first by GetService, before the selected object.
        /// </summary>
        private IServiceProvider m_objServiceProvider;

        /// <summary>
        /// Editors, DropDownEditor, BrowseEditor, PaintEditor, IsPaintValueSupported and
        /// IsDropDownResizable all call this method, so the first of them to be read fills every
        /// editor field at once.
        /// </summary>
        private void LoadEditors()
        {
            if ((this.m_intIsLoaded & ELoadedState.Editors) != ELoadedState.Editors)
            {
                // The Editors flag is set before loading, so nested access from editor code does
                // not load again.
                this.m_intIsLoaded |= ELoadedState.Editors;

                // Every output field is cleared first, so only editors found in this pass are
                // kept.
                this.m_editBrowse = null;
                this.m_editDropDown = null;
                this.m_editPaint = null;
                this.m_bIsDropDownResizable = false;
                this.m_bPaintValueSupported = false;

                if (this.m_objEditors == null)
                {
                    this.m_objEditors = new EditorCollection();
                }
                else
                {
                    this.m_objEditors.Clear();
                }
                // Attribute editors come first and the custom editor is added after them. The
                // descriptor's default editor is tried last, so the first editor of each style
                // wins.
                this.m_objEditors.AddFromAttributes(this.PropertyDescriptor.Attributes);
                if (this.m_objCustomEditorType != null)
                {
                    this.m_objEditors.Add(this.m_objCustomEditorType, 
                        typeof(System.Drawing.Design.UITypeEditor));
                }
                foreach (EditorBasePair objDefinedEditor in this.m_objEditors)
                {
                    try
                    {
                        // Each editor is built through CreateInstance, which passes the property
                        // type to a constructor that takes a Type.
                        object objEdit = this.CreateInstance(objDefinedEditor.EditorType);
                        // Only editors registered against exactly UITypeEditor are used; other
                        // base types are still created but then ignored.
                        if (typeof(UITypeEditor).Equals(objDefinedEditor.EditorBaseType))
                        {
                            // Editors registered against UITypeEditor must derive from it, or the
                            // cast throws and the exception goes through the rethrow below.
                            this.InitializeSingleEditor((UITypeEditor)objEdit);
                        }

                    }
                    catch (Exception ex)
                    {
                        // Any failure stops the load and reaches the caller; since the Editors
                        // flag is already set, later reads return what was picked before the
                        // failure until the entry is initialised again.
                        throw ExceptionUtility.PreserveStackTrace(ex);
                    }
                }
                // The descriptor's own editor passes through the same rules: it fills a drop-down
                // or modal slot only when that slot is still empty, while a no-style editor that
                // paints replaces any painter already chosen.
                UITypeEditor objDefEditor = (UITypeEditor)this.PropertyDescriptor.GetEditor(typeof(UITypeEditor));
                if (objDefEditor != null)
                {
                    InitializeSingleEditor(objDefEditor);
                }

                // A paint-capable drop-down editor is preferred for painting over a modal one, but
                // both choices are made only when no painter was set yet and only by the later
                // checks.
                if (this.m_editDropDown != null)
                {
                    this.m_bPaintValueSupported = this.m_editDropDown.GetPaintValueSupported(this.Context);
                    if (this.m_bPaintValueSupported == true)
                    {
                        this.m_editPaint = this.m_editDropDown;
                    }
                }
                if (this.m_bPaintValueSupported == false && this.m_editBrowse != null)
                {
                    this.m_bPaintValueSupported = this.m_editBrowse.GetPaintValueSupported(this.Context);
                    if (this.m_bPaintValueSupported == true)
                    {
                        this.m_editPaint = this.m_editBrowse;
                    }
                }
            }
        }
        /// <summary>
        /// GetConstructor finds only a public instance constructor with exactly one Type parameter.
        /// For example, an editor with a constructor taking a Type, used on a property of type
        /// Color, is created with typeof(Color).
        /// </summary>
        protected object CreateInstance(System.Type objType)
        {
            System.Type[] parameterTypes = new System.Type[] { typeof(System.Type) };
            // Editors with a constructor taking a Type receive the property type. Otherwise the
            // parameterless constructor is used.
            if (objType.GetConstructor(parameterTypes) != null)
            {
                return System.ComponentModel.TypeDescriptor.CreateInstance((IServiceProvider)null, objType, parameterTypes, new object[] { this.PropertyDescriptor.PropertyType });
            }
            else
            {
                return System.ComponentModel.TypeDescriptor.CreateInstance((IServiceProvider)null, objType, (System.Type[])null, (object[])null);
            }
        }
        /// <summary>
        /// Only the first drop-down and the first modal editor are kept. An editor with no edit
        /// style is kept only as a value painter.
        /// </summary>
        private void InitializeSingleEditor(UITypeEditor objEditor)
        {
            // The style is asked with this entry's context, so an editor can report different
            // styles for different objects or properties.
            UITypeEditorEditStyle intEditorStyle = objEditor.GetEditStyle(this.Context);
            if (intEditorStyle == UITypeEditorEditStyle.DropDown)
            {
                if (this.m_editDropDown == null)
                {
                    this.m_editDropDown = objEditor;
                    // The resizable flag comes only from the drop-down editor that is kept, and
                    // stays false when there is none.
                    this.m_bIsDropDownResizable = objEditor.IsDropDownResizable;
                }
            }
            else if (intEditorStyle == UITypeEditorEditStyle.Modal)
            {
                if (this.m_editBrowse == null)
                {
                    this.m_editBrowse = objEditor;
                }
            }
            else if (intEditorStyle == UITypeEditorEditStyle.None)
            {
                if (objEditor.GetPaintValueSupported(this.Context) == true)
                {
                    this.m_editPaint = objEditor;
                    this.m_bPaintValueSupported = true;
                }
            }
        }

        /// <summary>
        /// ReadOnly and IsValueReadOnly both come from this one load.
        /// </summary>
        private void LoadReadOnly()
        {
            if ((this.m_intIsLoaded & ELoadedState.ReadOnly) != ELoadedState.ReadOnly)
            {
                this.m_intIsLoaded |= ELoadedState.ReadOnly;
                // Both flags start false; GetStringValue then overwrites the value flag with its
                // own out result, which starts as true.
                this.m_bIsValueReadOnly = false;
                this.m_bIsReadOnly = false;

                // Value read-only means the current value cannot be typed as text, because the
                // converter cannot convert from string. The collection check then decides whether
                // the property itself is read-only.
                this.GetStringValue(this.Value, this.CurrentCulture, out this.m_bIsValueReadOnly, true);
                // For list-typed properties a non-null list instance decides through its own
                // IsReadOnly, overriding the descriptor's flag.
                if (typeof(IList).IsAssignableFrom(this.PropertyDescriptor.PropertyType))
                {
                    // A list-typed property whose value is null falls through to the descriptor's
                    // IsReadOnly.
                    IList objList = this.Value as IList;
                    if (objList != null)
                    {
                        this.m_bIsReadOnly = objList.IsReadOnly;
                        return;
                    }
                }
                this.m_bIsReadOnly = this.PropertyDescriptor.IsReadOnly;
            }
        }
        /// <summary>
        /// Converts the current value and discards the read-only flag.
        /// </summary>
        public string GetStringValue(CultureInfo objCulture)
        {
            bool bDummy;
            return this.GetStringValue(this.Value, objCulture, out bDummy, false);
        }
        /// <summary>
        /// Converts any value of the property's type, for example a standard value, and discards
        /// the read-only flag.
        /// </summary>
        public string GetStringValue(object objValue, CultureInfo objCulture)
        {
            bool bDummy;
            return this.GetStringValue(objValue, objCulture, out bDummy, false);
        }
        /// <summary>
        /// bReadOnly starts true and becomes false only when text can be converted back: the
        /// converter accepts strings or, with no converter, the property type is assignable from
        /// string.
        /// </summary>
        public string GetStringValue(object objValue, CultureInfo objCulture, out bool bReadOnly, bool bCheckReadOnlyState)
        {
            bReadOnly = true;
            // Reading Converter loads it on first use and gives null when no converter exists.
            TypeConverter objConverter = this.Converter;
            PropertyDescriptor objPropDescriptor = this.PropertyDescriptor;
            
            if (objConverter != null)
            {
                ITypeDescriptorContext objContext = this.Context;
                if (objConverter.CanConvertTo(objContext, typeof(string)) == true)
                {
                    try
                    {
                        // From here on objValue holds the converted result, which may itself be
                        // null, and not the original value.
                        objValue = objConverter.ConvertTo(objContext, objCulture, objValue, typeof(string));
                    }
                    catch (Exception ex)
                    {
                        // A conversion failure is swallowed only for a null value, which then
                        // gives an empty string.
                        if (objValue != null)
                        {
                            throw ExceptionUtility.PreserveStackTrace(ex);
                        }
                    }
                    // When only the text is wanted, the method returns straight after conversion
                    // without working out bReadOnly.
                    if (bCheckReadOnlyState == false)
                    {
                        if (objValue == null)
                        {
                            return string.Empty;
                        }
                        return objValue.ToString();
                    }
                }
                // Reached when the converter cannot produce strings, or when the read-only state
                // was asked for; the text returned then depends on which case applied.
                if (objConverter.CanConvertFrom(objContext, typeof(string)) == true)
                {
                    bReadOnly = false;
                }
            }
            else if (objPropDescriptor.PropertyType.IsAssignableFrom(typeof(string)) == true)
            {
                bReadOnly = false;
            }
            // When no conversion happened, objValue is still the original object and its own
            // ToString gives the text; with no converter an int property holding 5 gives "5".
            if (objValue == null)
            {
                return string.Empty;
            }
            return objValue.ToString();
        }
        public EEditControlType EditControlType
        {
            get
            {
                // Not cached: the property type and the converter are checked on each call, the
                // converter itself being loaded once.
                Type tPropertyType = this.PropertyDescriptor.PropertyType;
                // Both a bool property and any property using BooleanConverter get a two-state
                // checkbox; CheckState properties get a three-state one.
                if (typeof(bool).IsAssignableFrom(tPropertyType) 
                    || this.Converter is BooleanConverter)
                {
                    return EEditControlType.Checkbox2;
                }
                else if (typeof(CheckState).IsAssignableFrom(tPropertyType))
                {
                    return EEditControlType.Checkbox3;
                }
                return EEditControlType.Textbox;
            }
        }
        //Property
        public object Value
        {
            get
            {
                
                // Each read goes through the descriptor to the selected object; nothing is cached.
                PropertyDescriptor objPropDescriptor = this.PropertyDescriptor;
                object objObject = this.SelectedObject;
                return objPropDescriptor.GetValue(objObject);
            }
            set
            {
                // Setting the value does not clear any loaded flag, so DefaultValue, ReadOnly,
                // IsValueReadOnly and VisibleControls keep results computed from the earlier value
                // until Refresh.
                PropertyDescriptor objPropDescriptor = this.PropertyDescriptor;
                object objObject = this.SelectedObject;
                objPropDescriptor.SetValue(objObject, value);
            }
        }
        public object DefaultValue
        {
            get
            {
                // Without an explicit DefaultValueAttribute the value at first access becomes the
                // default, so a later reset restores that value.
                if ((this.m_intIsLoaded & ELoadedState.DefaultValue) != ELoadedState.DefaultValue)
                {
                    this.m_intIsLoaded |= ELoadedState.DefaultValue;
                    this.m_objDefaultValue = null;
                    DefaultValueAttribute objDefValueAttr = this.PropertyDescriptor.Attributes[typeof(DefaultValueAttribute)]
                        as DefaultValueAttribute;
                    if (objDefValueAttr != null && objDefValueAttr.IsDefaultAttribute() == false)
                    {
                        this.m_objDefaultValue = objDefValueAttr.Value;
                    }
                    else
                    {
                        this.m_objDefaultValue = this.Value;
                    }
                }
                return this.m_objDefaultValue;
            }
        }
        public int MaxLength
        {
            get
            {
                if ((this.m_intIsLoaded & ELoadedState.MaxLength) != ELoadedState.MaxLength)
                {
                    this.m_intIsLoaded |= ELoadedState.MaxLength;
                    // int.MaxValue means no limit, unless a non-default
                    // StringMaximumLengthAttribute gives one.
                    this.m_intMaxLength = int.MaxValue;
                    PropertyDescriptor objPropDescriptor = this.PropertyDescriptor;
                    AttributeCollection objAttributes = objPropDescriptor.Attributes;
                    StringMaximumLengthAttribute objMaxLength = (StringMaximumLengthAttribute)objAttributes[typeof(StringMaximumLengthAttribute)];
                    if (objMaxLength != null && objMaxLength.IsDefaultAttribute() == false)
                    {
                        this.m_intMaxLength = objMaxLength.Maximum;
                    }
                }
                return this.m_intMaxLength;
            }
        }
        /// <summary>
        /// Set by Initialize and cleared by Close, so after Close this returns null.
        /// </summary>
        public PropertyDescriptor PropertyDescriptor
        {
            get { return this.m_objProperty;}
        }

        public string GetToolTipText(CultureInfo objCulture)
        {
            string strToolTip;

            strToolTip = this.PropertyDescriptor.Description;
            // With no description, the tooltip shows the current value as text.
            if (string.IsNullOrEmpty(strToolTip))
            {
                // The fallback gives an empty string when the value is null, so the tooltip can be
                // empty.
                strToolTip = this.GetStringValue(objCulture);
            }

            return strToolTip;
        }
        /// <summary>
        /// Created once per Initialize and null after Close.
        /// </summary>
        public ITypeDescriptorContext Context
        {
            get { return this.m_objContext; }
        }
        public TypeConverter Converter
        {
            get
            {
                this.LoadConverter(); return this.m_objConverter;
            }
        }
        public object SelectedObject
        {
            get
            {
                return this.m_objSelectedObject;
            }
        }
        /// <summary>
        /// The internal list itself is returned, so changes made by a caller stay in this entry,
        /// although the editor per style is not chosen again until the next load.
        /// </summary>
        public EditorCollection Editors
        {
            get
            {
                this.LoadEditors();
                return this.m_objEditors;
            }
        }
        public UITypeEditor DropDownEditor
        {
            get
            {
                this.LoadEditors();
                return this.m_editDropDown;
            }
        }
        public UITypeEditor BrowseEditor
        {
            get
            {
                this.LoadEditors();
                return this.m_editBrowse;
            }
        }
        public UITypeEditor PaintEditor
        {
            get
            {
                this.LoadEditors();
                return this.m_editPaint;
            }
        }
        /// <summary>
        /// Not cached: each read calls GetStandardValues on the converter, and the result is null
        /// when there is no converter or when the converter returns none.
        /// </summary>
        public TypeConverter.StandardValuesCollection StandardValues
        {

            get
            {
                this.LoadConverter();
                if (this.Converter != null)
                {
                    return this.Converter.GetStandardValues(this.Context);
                }
                return null;
            }
        }
        public System.Type CustomEditorType
        {
            get
            {
                return this.m_objCustomEditorType;
            }
        }
        public System.Type CustomConverterType
        {
            get
            {
                return this.m_objCustomConverterType;
            }
        }
        /// <summary>
        /// Private, so only GetService, Refresh and Clone read it.
        /// </summary>
        private IServiceProvider ServiceProvider
        {
            get
            {
                return this.m_objServiceProvider;
            }
        }
        public bool IsPaintValueSupported
        {

            get
            {
                this.LoadEditors();
                return m_bPaintValueSupported;
            }

        }
        /// <summary>
        /// Both conditions are needed: a converter that supports standard values but returns an
        /// empty or null collection gives false.
        /// </summary>
        public bool HasStandardValues
        {

            get
            {
                this.LoadConverter();
                if (this.Converter != null && this.Converter.GetStandardValuesSupported(this.Context) == true)
                {
                    TypeConverter.StandardValuesCollection objStandardValues = this.Converter.GetStandardValues(this.Context);
                    return (objStandardValues != null && objStandardValues.Count > 0);
                }
                return false;
            }

        }
        /// <summary>
        /// Does not check that any standard values exist, so an exclusive converter with an empty
        /// list still gives true.
        /// </summary>
        public bool HasExclusiveStandardValues
        {
            get
            {
                this.LoadConverter();

                return this.Converter != null && this.Converter.GetStandardValuesExclusive(this.Context);
            }
        }
        /// <summary>
        /// Auto-complete is used only for an editable text box with at least one standard value.
        /// </summary>
        public bool UseAutoComplete
        {
            // The checks short-circuit in order, so the read-only load, which converts the current
            // value, runs only for a text box with standard values.
            get
            {
                return this.EditControlType == EEditControlType.Textbox && this.HasStandardValues 
                    && this.IsValueReadOnly == false;
                        
            }
        }
        public bool ReadOnly
        {
            get
            {
                this.LoadReadOnly();
                return this.m_bIsReadOnly;
            }
        }


        /// <summary>
        /// Flags are cleared on each load and then OR-ed in, so earlier loads do not carry over. Checkbox
        /// and Textbox never both appear, and Dropdown is added only with Textbox.
        /// </summary>
        public EDisplayControl VisibleControls
        {
            get
            {
                if ((this.m_intIsLoaded & ELoadedState.VisibleControls) != ELoadedState.VisibleControls)
                {
                    this.m_intIsLoaded |= ELoadedState.VisibleControls;
                    this.m_intVisibleControls = 0;

                    // Both the painting flag and a painter are required, since the flag alone can
                    // be set while no painter is stored.
                    if (this.IsPaintValueSupported == true && this.PaintEditor != null)
                    {
                        this.m_intVisibleControls |= EDisplayControl.Preview;
                    }
                    if (this.BrowseEditor != null)
                    {
                        this.m_intVisibleControls |= EDisplayControl.Browse;
                    }
     
                    // A checkbox takes the place of the text box, so a bool or CheckState property
                    // never gets a drop-down from this block.
                    EEditControlType intEditControlType = this.EditControlType;
                    if (intEditControlType == EEditControlType.Checkbox2 || intEditControlType == EEditControlType.Checkbox3)
                    {
                        this.m_intVisibleControls |= EDisplayControl.Checkbox;
                    }
                    else
                    {
                        this.m_intVisibleControls |= EDisplayControl.Textbox;
                        // For example, an enum property whose converter lists its values gets a
                        // drop-down even without a drop-down editor.
                        if (this.HasStandardValues == true || this.DropDownEditor != null)
                        {
                            this.m_intVisibleControls |= EDisplayControl.Dropdown;
                        }

                    }
                }
                return this.m_intVisibleControls;
            }
        }
        /// <summary>
        /// Each of these Has* properties reads VisibleControls, so the flags are built once on the
        /// first of them to be called.
        /// </summary>
        public bool HasBrowseControl
        {
            get
            {
                return (this.VisibleControls & EDisplayControl.Browse) == EDisplayControl.Browse;
            }
        }
        public bool HasDropdownControl
        {
            get
            {
                return (this.VisibleControls & EDisplayControl.Dropdown) == EDisplayControl.Dropdown;
            }
        }
        public bool HasPreviewControl
        {
            get
            {
                return (this.VisibleControls & EDisplayControl.Preview) == EDisplayControl.Preview;
            }
        }
        public bool HasCheckboxControl
        {
            get
            {
                return (this.VisibleControls & EDisplayControl.Checkbox) == EDisplayControl.Checkbox;
            }
        }
        public bool HasTextboxControl
        {
            get
            {
                return (this.VisibleControls & EDisplayControl.Textbox) == EDisplayControl.Textbox;
            }
        }
        public RefreshProperties RefreshProperties
        {
            get
            {
                if ((this.m_intIsLoaded & ELoadedState.RefreshProperties) != ELoadedState.RefreshProperties)
                {
                    this.m_intIsLoaded |= ELoadedState.RefreshProperties;
                    // With no RefreshPropertiesAttribute on the descriptor the default value of
                    // the attribute is kept.
                    this.m_intRefreshProperties = RefreshPropertiesAttribute.Default.RefreshProperties;
                    RefreshPropertiesAttribute objRefreshProps = this.PropertyDescriptor.Attributes[typeof(RefreshPropertiesAttribute)]
                        as RefreshPropertiesAttribute;
                    if (objRefreshProps != null)
                    {
                        this.m_intRefreshProperties = objRefreshProps.RefreshProperties;
                    }
                }
                return this.m_intRefreshProperties;
            }
        }

        public bool IsPassword
        {
            get
            {
                if ((this.m_intIsLoaded & ELoadedState.Password) != ELoadedState.Password)
                {
                    this.m_intIsLoaded |= ELoadedState.Password;
                    // With no PasswordPropertyTextAttribute the text is shown plainly.
                    this.m_bIsPassword = false;
                    PasswordPropertyTextAttribute objRefreshProps = this.PropertyDescriptor.Attributes[typeof(PasswordPropertyTextAttribute)]
                        as PasswordPropertyTextAttribute;
                    if (objRefreshProps != null)
                    {
                        this.m_bIsPassword = objRefreshProps.Password;
                    }
                }
                return this.m_bIsPassword;
            }
        }
        /// <summary>
        /// True when the current value cannot be typed back as text, even if the property itself
        /// can be set by an editor.
        /// </summary>
        public bool IsValueReadOnly
        {
            get
            {
                this.LoadReadOnly();
                return this.m_bIsValueReadOnly;
            }
        }
        /// <summary>
        /// Comes from the chosen drop-down editor only, so it is false when none exists.
        /// </summary>
        public bool IsDropDownResizable
        {
            get
            {
                this.LoadEditors();
                return m_bIsDropDownResizable;
            }

        }
        /// <summary>
        /// The container given to Initialize, also used to build the context.
        /// </summary>
        public IContainer Container
        {
            get
            {
                return this.m_objContainerControl;
            }
        }
        /// <summary>
        /// Whatever ValidationUtility returns is cached until the next Initialize, so validators
        /// are looked up once per entry.
        /// </summary>
        public List<ValidationAttribute> ValueValidators
        {
            get
            {
                if ((this.m_intIsLoaded & ELoadedState.ValueValidator) != ELoadedState.ValueValidator)
                {
                    this.m_intIsLoaded |= ELoadedState.ValueValidator;
                    this.m_objValueValidators = ValidationUtility.GetValidators(this.PropertyDescriptor);
                }
                return this.m_objValueValidators;
            }
        }
        /// <summary>
        /// The new entry shares the selected object, descriptor and providers, but none of the
        /// cached results; everything is loaded again on first use.
        /// </summary>
        public PropertyEntry Clone()
        {
            return new PropertyEntry(this.SelectedObject, this.PropertyDescriptor, this.Container,
                this.CustomConverterType, this.CustomEditorType, this.ServiceProvider);
        }
        /// <summary>
        /// Left and top alignment work with any size. Centre, right, middle and bottom alignment
        /// need a fixed size and otherwise throw NotSupportedException. A 1-pixel margin is kept at
        /// the near edges. For example, a 20-wide control in a 100-wide cell at X 10 is centred at
        /// 10 + (100 - 20) / 2 = 50.
        /// </summary>
        public static Point GetControlLocation(Rectangle rcClient, Size szControlSize, ContentAlignment intAlignment,
            bool bFixedWidth, bool bFixedHeight)
        {
            // Starts at (0, 0), so an alignment outside the nine named ContentAlignment values
            // leaves that coordinate at 0.
            Point pntLocation = new Point();
            #region Horizontal location

            if (intAlignment == ContentAlignment.TopLeft
                || intAlignment == ContentAlignment.MiddleLeft
                || intAlignment == ContentAlignment.BottomLeft)
            {
                pntLocation.X = rcClient.Left + 1;
            }
            else if (intAlignment == ContentAlignment.TopCenter
                || intAlignment == ContentAlignment.MiddleCenter
                || intAlignment == ContentAlignment.BottomCenter)
            {
                if (bFixedWidth == false)
                {
                    throw new NotSupportedException("Not fixed width!");
                }
                // Integer division drops the remainder, and centring has no 1-pixel margin: a
                // 21-wide control in a 100-wide cell at X 10 lands at 10 + 79 / 2 = 49.
                pntLocation.X = rcClient.X + (rcClient.Width - szControlSize.Width) / 2;
            }
            else if (intAlignment == ContentAlignment.TopRight
                || intAlignment == ContentAlignment.MiddleRight
                || intAlignment == ContentAlignment.BottomRight)
            {
                if (bFixedWidth == false)
                {
                    throw new NotSupportedException("Not fixed width!");
                }
                // Right is one past the last pixel, so a 20-wide control in a cell at X 10, width
                // 100 gets X = 110 - 1 - 20 = 89.
                pntLocation.X = rcClient.Right - 1 - szControlSize.Width;
            }

            #endregion


            #region Vertical location
            if (intAlignment == ContentAlignment.TopLeft
                || intAlignment == ContentAlignment.TopCenter
                || intAlignment == ContentAlignment.TopRight
                )
            {
                // Keeps the same 1-pixel margin at the top as at the left.
                pntLocation.Y = rcClient.Top + 1;
            }
            else if (intAlignment == ContentAlignment.MiddleLeft
                || intAlignment == ContentAlignment.MiddleCenter
                || intAlignment == ContentAlignment.MiddleRight
                )
            {
                if (bFixedHeight == false)
                {
                    throw new NotSupportedException("Not fixed height!");
                }
                // For example, a 16-high control in a 20-high cell at Y 5 gets Y = 5 + (20 - 16) /
                // 2 = 7.
                pntLocation.Y = rcClient.Y + (rcClient.Height - szControlSize.Height) / 2;
            }
            else if (intAlignment == ContentAlignment.BottomLeft
                || intAlignment == ContentAlignment.BottomCenter
                || intAlignment == ContentAlignment.BottomRight
                )
            {
                if (bFixedHeight == false)
                {
                    throw new NotSupportedException("Not fixed height!");
                }
                // Bottom is one past the last row, so a 16-high control in a cell at Y 5, height
                // 20 gets Y = 25 - 1 - 16 = 8.
                pntLocation.Y = rcClient.Bottom - 1 - szControlSize.Height;
            }
            #endregion


            // Negative coordinates, from a control larger than the cell, are clamped to 0.
            if (pntLocation.X < 0)
            {
                pntLocation.X = 0;
            }
            if (pntLocation.Y < 0)
            {
                pntLocation.Y = 0;
            }
            return pntLocation;
        }

        /// <summary>
        /// The explicit service provider is asked first, then the selected object if it provides
        /// services. Null is returned when neither can supply the service.
        /// </summary>
        public object GetService(Type objServiceType)
        {
            IServiceProvider objServiceProvider = this.ServiceProvider;
            if (objServiceProvider != null)
            {
                object objService = objServiceProvider.GetService(objServiceType);
                if (objService != null)
                {
                    return objService;
                }
            }
            // The selected object is asked only when the explicit provider is missing or returns
            // null.
            objServiceProvider = this.SelectedObject as IServiceProvider;
            if (objServiceProvider != null)
            {
                object objService = objServiceProvider.GetService(objServiceType);
                if (objService != null)
                {
                    return objService;
                }
            }
            return null;
        }
    }
}
