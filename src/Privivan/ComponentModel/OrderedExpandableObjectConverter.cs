/*
 * Expandable object converter that refuses conversion from any type and offers no standard values.
 * It returns child properties sorted by PropertyDescriptorComparer. Subclasses choose the ordering
 * keys by overriding SortOptions, and None keeps the order the base converter produced.
 */
using System;
using System.ComponentModel;

using Privivan.Reflection;

namespace Privivan.ComponentModel
{
    public class OrderedExpandableObjectConverter : ExpandableObjectConverter
    {
        public OrderedExpandableObjectConverter()
            : base()
        {
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return false;
        }

        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return false;
        }

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return false;
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            // Matches GetStandardValuesSupported returning false, so callers that respect that
            // flag never reach this.
            throw new NotSupportedException();
        }

        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            var pdsSource = base.GetProperties(context, value, attributes);

            var eOptions = SortOptions;
            if (eOptions != EPropertyDescriptorCompareOptions.None)
            {
                // PropertyDescriptorCollection.Sort returns a new sorted collection and leaves the
                // base result unchanged.
                return pdsSource.Sort(new PropertyDescriptorComparer(eOptions));
            }

            return pdsSource;
        }

        /// <summary>
        /// Override point for subclasses; returning None skips sorting entirely.
        /// </summary>
        protected virtual EPropertyDescriptorCompareOptions SortOptions
        {
            get
            {
                return EPropertyDescriptorCompareOptions.Default;
            }
        }
    }
}
