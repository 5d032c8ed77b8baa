/*
 * Adds Windows Forms data bindings that turn on formatting only when the bound source property is
 * a nullable value type. Both public overloads route to ValidateAndAddInternal. It resolves a
 * PropertyDescriptor for the data member, through the list's item properties when the source is an
 * IList and otherwise through the object's own properties. It then calls
 * ControlBindingsCollection.Add with formattingEnabled set to match.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Reflection;
using System.Collections;
using System.ComponentModel;
using Privivan.ComponentModel;
using Privivan.Collections;
using Privivan.Reflection;

namespace Privivan.Ui.Forms
{
  public static class DataBindingUtility
  {

    #region Add Validating Binding

    public static Binding ValidateAndAdd( this ControlBindingsCollection objDataBindings, String strControlPropertyName, Object objSelectedObject, String strSelectedObjectPropertyName, DataSourceUpdateMode intUpdateMode )
    {
      return ValidateAndAddInternal( objDataBindings, strControlPropertyName, objSelectedObject, strSelectedObjectPropertyName, intUpdateMode, false );
    }

    public static Binding ValidateAndAdd( this ControlBindingsCollection objDataBindings, String strControlPropertyName, Object objSelectedObject, DataSourceUpdateMode intUpdateMode )
    {
      // Passes a null data member, so the internal method skips the property lookup and binds to
      // the source object as a whole with formatting off.
      return ValidateAndAddInternal( objDataBindings, strControlPropertyName, objSelectedObject, null, intUpdateMode, true );
    }


    private static Binding ValidateAndAddInternal(
      this ControlBindingsCollection objDataBindings,
      String strControlPropertyName,
      Object objSelectedObject,
      String strSelectedObjectPropertyName,
      DataSourceUpdateMode intUpdateMode,
      bool bAllowMissingSelectedObjectPropertyName )
    {

      if( !String.IsNullOrEmpty( strSelectedObjectPropertyName ))
      {

        PropertyDescriptor objProperty = null;

        if( objSelectedObject is System.Collections.IList )
        {
          objProperty = ListUtility.GetItemProperties( (IList)objSelectedObject )
            .Find( strSelectedObjectPropertyName, false );
        }
        else
        {
          TypeDescriptor.GetProperties( objSelectedObject );
          objProperty = PropertyDescriptorUtility.GetProperty( objSelectedObject, strSelectedObjectPropertyName, false );
        }

        if( objProperty != null )
        {
          // Example: a property of type int? yields formattingEnabled true, while int, string or
          // an unresolved name fall through to the call below with false.
          if( NullableUtility.IsNullableValueType( objProperty.PropertyType ) )
          {
            return objDataBindings.Add( strControlPropertyName, objSelectedObject, strSelectedObjectPropertyName, true, intUpdateMode, null );
          }
        }
      }

      return objDataBindings.Add( strControlPropertyName, objSelectedObject, strSelectedObjectPropertyName, false, intUpdateMode, null );
    }

    #endregion

  }
}
