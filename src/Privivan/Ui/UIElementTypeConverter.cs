/*
 * Type converter that reports property support in every context and returns the value's own
 * TypeDescriptor properties, filtered by the given attributes, so the element can be expanded in
 * property grids.
 */
using System;
using System.ComponentModel;

namespace Privivan.Ui
{
  public class UIElementTypeConverter : TypeConverter
  {
    #region Constructors

    public UIElementTypeConverter()
    {
    }

    #endregion

    public override bool GetPropertiesSupported( ITypeDescriptorContext context )
    {
      return true;
    }

    public override PropertyDescriptorCollection GetProperties( ITypeDescriptorContext context, object value, Attribute[] attributes )
    {
      return TypeDescriptor.GetProperties( value, attributes );
    }
  }
}
