namespace Privivan.Collections
{
    using System;
    using System.ComponentModel;
    using System.Collections;
    using System.Globalization;
    using System.Reflection;
    using System.Diagnostics.CodeAnalysis;
    using System.Text;

    /// <summary>
    /// Converts a system List or Collection object to something readable in the PropertyBrowser.<br/>
    /// Set the coloumn for this converter in the PropertyBrowser to expandable.
    /// </summary>
    /// <typeparam name="TList">The type of the list, this converter will be applied to.</typeparam>
    /// <typeparam name="TItem">The items type of the list.</typeparam>
    [Serializable]
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    [Obfuscation(Feature = "renaming", Exclude = true, ApplyToMembers = true)]
    public class ExpandableListConverter<TList, TItem> : TypeConverter
        where TList : class, IList
        where TItem : class
    {
        /// <summary>
        /// Type not shown here; only Suspend and Resume are called on it, and nothing in this class
        /// assigns it, so it holds whatever the field default or a subclass leaves in it.
        /// </summary>
        private SuspendEvent m_objConvertFromSuspended;
        /// <summary>
        /// Initializes a new instance of the <see cref="ExpandableListConverter{TList, TItem}"/> class.
        /// </summary>
        public ExpandableListConverter()
        {
        }

        /// <summary>
        /// Suspends the call the convert from..
        /// </summary>
        /// <returns>
        ///		The result of suspending the convert from.
        /// </returns>
        protected bool SuspendConvertFrom()
        {
            // Passes through the bool result of Suspend unchanged; nothing in this class reads it
            // or checks the flag before converting.
            return m_objConvertFromSuspended.Suspend();
        }

        /// <summary>
        /// Resumes the convert from..
        /// </summary>
        /// <returns>
        ///		The result of resuming the convert from.
        /// </returns>
        protected bool ResumeConvertFrom()
        {
            // Passes through the bool result of Resume unchanged, so callers pairing this with
            // SuspendConvertFrom see the same kind of result.
            return m_objConvertFromSuspended.Resume();
        }

        /// <summary>
        /// Gets the start display index the first time a item of the list is convertet to string.
        /// </summary>
        /// <value>
        ///	The start display index.<br/>
        ///	Start somewhere from 0 to int.MaxValue.
        /// </value>
        /// <remarks>
        ///	If a list contains more than 1 item, this converter will add an indexer to that item. Like: "[0]", "[12]", "[1313]".<br/>
        ///	Using this property, you may start the indexer from any number from 0 to int.MaxValue. Default value is 0.
        /// </remarks>
        protected virtual int StartDisplayIndex
        {
            // Added to each zero-based list index in GetPropertyName, so a subclass returning 1
            // labels the first item "[1]"; a large value can overflow the int sum.
            get { return 0; }
        }

        /// <summary>
        /// Gets the name of the property that will be created for the one item inside the list.
        /// </summary>
        /// <param name="objList">The list that contains the object.</param>
        /// <param name="intIndex">The index of the item in the list.</param>
        /// <param name="objItem">The item that the get displayed.</param>
        /// <returns>
        ///	The indexer, that is used inside the PropertyBrowser for the item of the given list.
        /// </returns>
        protected virtual string GetPropertyName(IList objList, int intIndex, TItem objItem)
        {
            // Only the label shifts by StartDisplayIndex; the descriptor still keeps the raw
            // zero-based index to read the list, e.g. index 2 with start 1 shows "[3]" but reads
            // item 2.
            int intItemIndex = intIndex + this.StartDisplayIndex;
            StringBuilder objIndexerBuilder = new StringBuilder(5);
            objIndexerBuilder.Append("[");
            // Invariant culture keeps the label digits identical whatever culture the grid runs
            // under.
            objIndexerBuilder.Append(intItemIndex.ToString(CultureInfo.InvariantCulture));
            objIndexerBuilder.Append("]");
            return objIndexerBuilder.ToString();
        }
        /// <summary>
        /// Returns the culture that would be used in this converter.
        /// </summary>
        /// <param name="objContext">An <see cref="ITypeDescriptorContext"/> that provides a format context. You can use this object to get additional information about the environment the converter is being invoked from. This parameter may be a null reference (Nothing in Visual Basic).</param>
        /// <param name="objDefaultCulture">The default culture that would be used in this converter.</param>
        /// <returns>
        ///		The culture that should be used in this converter.<br/>
        ///	Return <paramref name="objDefaultCulture"/> as default value. You can
        ///	Override this method to learn about the UICulture your collection editor is localized in.
        /// </returns>
        protected virtual CultureInfo GetCurrentCulture(ITypeDescriptorContext objContext, CultureInfo objDefaultCulture)
        {
            // The culture passed in here may be null, which ListToString receives unchanged when
            // no override replaces it.
            return objDefaultCulture;
        }

        /// <summary>
        /// Returns whether this converter can convert an object to the given destination type using the context.
        /// </summary>
        /// <param name="objContext">An <see cref="ITypeDescriptorContext"/> that provides a format context. You can use this object to get additional information about the environment the converter is being invoked from. This parameter may be a null reference (Nothing in Visual Basic).</param>
        /// <param name="objDestinationType">A <see cref="Type"/> that represents the type you want to convert to.</param>
        /// <returns>
        /// 	<c>true</c> if this converter can perform the conversion; otherwise, <c>false</c>.
        /// </returns>
        public override bool CanConvertTo(ITypeDescriptorContext objContext, Type objDestinationType)
        {
            // Only string is offered as a target, so the grid shows text for the list and never
            // asks for another type.
            return typeof(string).Equals(objDestinationType);
        }

        /// <summary>
        /// Converts the given value object to the specified type, using the arguments.
        /// </summary>
        /// <param name="objContext">An <see cref="ITypeDescriptorContext"/> that provides a format context. You can use this object to get additional information about the environment the converter is being invoked from. This parameter may be a null reference (Nothing in Visual Basic).</param>
        /// <param name="objCulture">A CultureInfo. If a null reference (Nothing in Visual Basic) is passed, the current culture is assumed.</param>
        /// <param name="value">The Object to convert.</param>
        /// <param name="objDestinationType">The Type to convert the value parameter to.</param>
        /// <returns>An Object that represents the converted value.</returns>
        public override object ConvertTo(ITypeDescriptorContext objContext, CultureInfo objCulture, object value, Type objDestinationType)
        {
            // Anything that is not a string request or not an IList falls through to the base
            // converter.
            if (typeof(string).Equals(objDestinationType))
            {
                IList objList = value as IList;
                if (objList != null)
                {
                    // The overridable culture is used for the list text only; the base call below
                    // still gets the original culture.
                    CultureInfo objCurrentCulture = GetCurrentCulture(objContext, objCulture);
                    return ListToString(objContext, objCurrentCulture, objList);
                }
            }
            return base.ConvertTo(objContext, objCulture, value, objDestinationType);
        }

        /// <summary>
        /// Converts a list to a string.
        /// </summary>
        /// <param name="objContext">Containing context.</param>
        /// <param name="objCulture">Current culture.</param>
        /// <param name="objList">List to convert.</param>
        /// <returns>
        ///	String representation of the <paramref name="objList"/>, or <c>null</c> if the list is empty.
        /// </returns>
        protected virtual string ListToString(ITypeDescriptorContext objContext, CultureInfo objCulture, IList objList)
        {
            // An empty list gives null instead of "0 items", so the grid cell shows no text for
            // it.
            if (objList.Count > 0)
            {
                if (objList.Count == 1)
                {
                    // Format uses the current culture and fixed English words; the culture
                    // argument does not affect this text, e.g. 3 items gives "3 items".
                    return string.Format("{0} item", objList.Count);
                }
                return string.Format("{0} items", objList.Count);
            }
            return null;
        }
        /// <summary>
        /// Returns whether this converter can convert from a specific <paramref name="sourceType"/>.
        /// </summary>
        /// <param name="context">Containing tyype descriptor context.</param>
        /// <param name="sourceType">Type to convert from.</param>
        /// <returns>
        ///	Always <c>false</c>.
        /// </returns>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            // Editing the text cell can never turn a string back into a list; items are changed
            // only through the expanded entries.
            return false;
        }

        /// <summary>
        /// Gets whether the standard values are an exclusive list.
        /// </summary>
        /// <param name="context">An <see cref="ITypeDescriptorContext"/> that provides a format context that can be used to extract additional information about the environment this converter is being invoked from. This parameter or properties of this parameter can be a null reference (Nothing in Visual Basic).</param>
        /// <returns>
        /// 	<c>false</c> because this converter supports no standard values.
        /// </returns>
        public sealed override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return false;
        }

        /// <summary>
        /// Gets whether this converter supports standard values.
        /// </summary>
        /// <param name="context">An <see cref="ITypeDescriptorContext"/> that provides a format context that can be used to extract additional information about the environment this converter is being invoked from. This parameter or properties of this parameter can be a null reference (Nothing in Visual Basic).</param>
        /// <returns>
        /// 	<c>false</c> because this converter supports no standard values.
        /// </returns>
        public sealed override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return false;
        }

        /// <summary>
        /// Gets a collection of standard values for the data type this validator is designed for.
        /// </summary>
        /// <param name="context">An <see cref="ITypeDescriptorContext"/> that provides a format context that can be used to extract additional information about the environment this converter is being invoked from. This parameter or properties of this parameter can be a null reference (Nothing in Visual Basic).</param>
        /// <returns>
        /// 	Nothing; always throws <see cref="NotSupportedException"/>.
        /// </returns>
        public sealed override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            // Consistent with GetStandardValuesSupported returning false, so the grid is not
            // expected to call this.
            throw new System.NotSupportedException();
        }

        /// <summary>
        /// Gets a value indicating whether the list supports properties for its items.
        /// </summary>
        /// <param name="objContext">An <see cref="ITypeDescriptorContext"/> that provides a format context. You can use this object to get additional information about the environment the converter is being invoked from. This parameter may be a null reference (Nothing in Visual Basic).</param>
        /// <returns>
        ///		<c>true</c> if the list stored
        ///		within the <paramref name="objContext"/> contains at least one item.
        /// </returns>
        public override bool GetPropertiesSupported(ITypeDescriptorContext objContext)
        {
            // Without a context there is no owner to read the list from, so the row is not made
            // expandable.
            if (objContext != null)
            {
                object objComponent = objContext.Instance;
                // Reads the live value through the descriptor instead of the converted value, so
                // the check follows the current list contents; PropertyDescriptor is assumed
                // non-null when a context is present.
                IList objList = objContext.PropertyDescriptor.GetValue(objComponent) as IList;
                if (objList != null)
                {
                    // An empty list gets no expand button, matching the null text from
                    // ListToString.
                    return (objList.Count > 0);
                }
            }
            return false;
        }

        /// <summary>
        /// Gets a collection of properties for the type of array specified by the value parameter using the specified context and attributes.
        /// </summary>
        /// <param name="objContext">An <see cref="ITypeDescriptorContext"/> that provides a format context. You can use this object to get additional information about the environment the converter is being invoked from. This parameter may be a null reference (Nothing in Visual Basic).</param>
        /// <param name="value">The <see cref="Object"/> value of type array to get the <c>PropertyDescriptorCollection</c> for.</param>
        /// <param name="attributes">An array of type <see cref="Attribute"/> that will be used as a filter.</param>
        /// <returns>
        /// 	<see cref="PropertyDescriptorCollection"/> with the properties that are exposed for this data type.
        /// </returns>
        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext objContext, object value, Attribute[] attributes)
        {
            // With a null or non-list value the array stays null and an empty collection is
            // returned.
            PropertyDescriptor[] objItemDescriptors = null;
            IList objList = value as IList;
            if (objList != null)
            {
                objItemDescriptors = new PropertyDescriptor[objList.Count];
                for (int intIndex = 0; intIndex < objList.Count; intIndex++)
                {
                    // The cast throws if an entry is not a TItem, and a null entry throws at
                    // GetType below, so every entry must be a non-null TItem.
                    TItem objItem = (TItem)objList[intIndex];
                    string strPropertyName = this.GetPropertyName(objList, intIndex, objItem);
                    // The runtime type of the item, not TItem, becomes the property type, so the
                    // grid shows the members of the derived type.
                    PropertyDescriptor objItemDescriptor = this.CreatePropertyDescriptorInstance(intIndex, strPropertyName, objItem.GetType());
                    objItemDescriptors[intIndex] = objItemDescriptor;
                }
            }
            return new PropertyDescriptorCollection(objItemDescriptors);
        }

        /// <summary>
        /// Creates a new property descriptor instance.
        /// </summary>
        /// <param name="intIndex">Index of the item to create the et the descriptor for.</param>
        /// <param name="strPropertyName">The str property name.</param>
        /// <param name="objPropertyType">Type of the property.</param>
        /// <returns></returns>
        protected virtual PropertyDescriptor CreatePropertyDescriptorInstance(int intIndex, string strPropertyName, Type objPropertyType)
        {
            // The descriptor keeps the raw index and rereads the list each time, so it shows
            // whatever sits at that position now.
            return new ItemPropertyDescriptor(intIndex, strPropertyName, objPropertyType);
        }

        /// <summary>
        /// Used to represent the items of the list as properties in the property browser.
        /// </summary>
        protected class ItemPropertyDescriptor : SimplePropertyDescriptor
        {
            /// <summary>
            /// RefreshProperties.Default asks the grid to refresh the item's row when its value
            /// changes.
            /// </summary>
            private static readonly Attribute[] DefaultAttributes = new Attribute[] { RefreshPropertiesAttribute.Default };

            /// <summary>
            /// Initializes a new instance of the <see cref="ItemPropertyDescriptor"/> class.
            /// </summary>
            /// <param name="intIndex">Index of the item in the list this property descriptor represents.</param>
            /// <param name="strPropertyName">Name of the property.</param>
            /// <param name="objPropertyType">Type of the property.</param>
            public ItemPropertyDescriptor(int intIndex, string strPropertyName, Type objPropertyType)
                : this(intIndex, strPropertyName, objPropertyType, DefaultAttributes)
            {
            }

            /// <summary>
            /// Initializes a new instance of the <see cref="ItemPropertyDescriptor"/> class.
            /// </summary>
            /// <param name="intIndex">Index of the item in the list this property descriptor represents.</param>
            /// <param name="strPropertyName">Name of the property.</param>
            /// <param name="objPropertyType">Type of the property.</param>
            /// <param name="arrAttributes">Array preset attributes.</param>
            public ItemPropertyDescriptor(int intIndex, string strPropertyName, Type objPropertyType, Attribute[] arrAttributes)
                : base(typeof(TList), strPropertyName, objPropertyType, arrAttributes)
            {
                // Kept separate from the display name, which may be offset by StartDisplayIndex.
                this.Index = intIndex;
            }

            /// <summary>
            /// Gets the index of the item in the list this property descriptor represents.
            /// </summary>
            /// <value>The index of the item in the represented list.</value>
            public int Index { get; private set; }

            /// <summary>
            /// Tries to get the item at the <see cref="Index"/> of the given component (list).
            /// </summary>
            protected bool TryGetItem(object objComponent, out object objOutItem)
            {
                objOutItem = null;
                IList objList = objComponent as IList;
                // The bounds check covers a list that shrank after the descriptors were built;
                // CollectionUtility is not shown here and is taken to return false for an
                // out-of-range index.
                if (objList != null && CollectionUtility.IsIndexInBounds(objList, Index))
                {
                    // Reads the list live by position, so after a removal a descriptor may show
                    // the item that moved into its slot.
                    objOutItem = objList[Index];
                    return true;
                }
                return false;
            }

            /// <summary>
            /// Gets the item inside this lists item, using the item indexer.
            /// </summary>
            /// <param name="objComponent">An <see cref="IList"/> as item this descriptor gets the item from.</param>
            /// <returns></returns>
            public override object GetValue(object objComponent)
            {
                object objItem;
                if (this.TryGetItem(objComponent, out objItem))
                {
                    return objItem;
                }
                // A missing list or an index out of range shows as an empty value instead of
                // throwing.
                return null;
            }

            /// <summary>
            /// Raises the value changed notification for the list.
            /// </summary>
            /// <param name="objComponent">The <see cref="IList"/> this descriptor represents an item of.</param>
            /// <param name="value">New item to set.</param>
            public override void SetValue(object objComponent, object value)
            {
                // The new value is not stored in the list; this only raises the change
                // notification so listeners refresh.
                this.OnValueChanged(objComponent, EventArgs.Empty);
            }

            /// <summary>
            /// Gets a value indicating whether reset properties can modify this property.
            /// </summary>
            /// <param name="component">The component to test for reset capability.</param>
            /// <returns>
            /// 	Always <c>true</c>.
            /// </returns>
            public override bool CanResetValue(object component)
            {
                // Reports true although ResetValue only defers to the base descriptor.
                return true;
            }

            /// <summary>
            /// Resets the value for the property of the component to the default value.
            /// </summary>
            /// <param name="objComponent">The component with the property value that is to be reset to the default value.</param>
            public override void ResetValue(object objComponent)
            {
                base.ResetValue(objComponent);
            }
        }
    }
}
