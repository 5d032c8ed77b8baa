/*
 * Orders property descriptors ascending by a chain of keys that option flags switch on. The keys
 * are the category order attribute, the category name, the property order attribute and the
 * display name, compared in that fixed sequence. The first key that differs decides, and when
 * every enabled key ties the descriptors compare equal. The static CompareAscending applies the
 * same ordering without an instance.
 */
using System.ComponentModel;
using Privivan.Collections;

namespace Privivan.ComponentModel
{
    public class PropertyDescriptorComparer : ComparerBase<PropertyDescriptor>
    {
        public static readonly PropertyDescriptorComparer Default = new PropertyDescriptorComparer(
            EPropertyDescriptorCompareOptions.Default
        );

        /// <summary>
        /// The direction is fixed to ascending; the options only select which keys take part.
        /// </summary>
        public PropertyDescriptorComparer(EPropertyDescriptorCompareOptions intOptions = EPropertyDescriptorCompareOptions.Default)
            : base(ListSortDirection.Ascending)
        {
            this.Options = intOptions;
        }

        public EPropertyDescriptorCompareOptions Options
        {
            get; private set;
        }

        protected override ECompareResult CompareAscending(PropertyDescriptor x, PropertyDescriptor y)
        {
            return CompareAscending(x, y, this.Options);
        }

        public static ECompareResult CompareAscending(PropertyDescriptor x, PropertyDescriptor y, EPropertyDescriptorCompareOptions intOptions)
        {
            // The same reference, including two nulls, is equal before the null checks. Otherwise
            // Smallest1 is returned when only x is null and Smallest2 when only y is null.
            if (object.ReferenceEquals(x, y))
                return ECompareResult.Equal;

            if (x == null)
                return ECompareResult.Smallest1;

            if (y == null)
                return ECompareResult.Smallest2;

            // With None every key is skipped, so any two distinct non-null descriptors compare
            // equal.
            if (intOptions != EPropertyDescriptorCompareOptions.None)
            {
                //CategoryOrderAttribute
                if ((intOptions & EPropertyDescriptorCompareOptions.CategoryOrder) == EPropertyDescriptorCompareOptions.CategoryOrder)
                {
                    // OrderAttribute.Compare receives the attributes exactly as the collection
                    // lookup yields them, including when one side has none.
                    var attributeX = (CategoryOrderAttribute)x.Attributes[typeof(CategoryOrderAttribute)];
                    var attributeY = (CategoryOrderAttribute)y.Attributes[typeof(CategoryOrderAttribute)];

                    var result = OrderAttribute.Compare(attributeX, attributeY);
                    if (result != ECompareResult.Equal)
                        return result;
                }

                if ((intOptions & EPropertyDescriptorCompareOptions.CategoryName) == EPropertyDescriptorCompareOptions.CategoryName)
                {
                    // Reached only when the category order attributes tie or that flag is off; the
                    // category strings are then compared through CompareUtility.
                    var result = CompareUtility.Compare(x.Category, y.Category);
                    if (result != ECompareResult.Equal)
                        return result;
                }

                if ((intOptions & EPropertyDescriptorCompareOptions.PropertyOrder) == EPropertyDescriptorCompareOptions.PropertyOrder)
                {
                    var attributeX = (PropertyOrderAttribute)x.Attributes[typeof(PropertyOrderAttribute)];
                    var attributeY = (PropertyOrderAttribute)y.Attributes[typeof(PropertyOrderAttribute)];

                    var result = OrderAttribute.Compare(attributeX, attributeY);
                    if (result != ECompareResult.Equal)
                        return result;
                }

                // Trace with CategoryName and PropertyDisplayName set: x in "Data" named "Zip" and
                // y in "Data" named "City" tie on category, and the display names then place y
                // first.
                if ((intOptions & EPropertyDescriptorCompareOptions.PropertyDisplayName) == EPropertyDescriptorCompareOptions.PropertyDisplayName)
                {
                    var result = CompareUtility.Compare(x.DisplayName, y.DisplayName);
                    if (result != ECompareResult.Equal)
                        return result;
                }
            }

            // Reached when no enabled key tells the two descriptors apart.
            return ECompareResult.Equal;
        }
    }
}
