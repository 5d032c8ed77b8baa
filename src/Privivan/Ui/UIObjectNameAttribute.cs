/*
 * Resolves a component's localized singular or plural display name from the UIObjectNameAttribute
 * instances on its class; several are allowed per class, and subclasses inherit them. The object
 * and Type overloads fetch the attributes and defer to the list overload. That overload picks the
 * first non-default attribute whose Plural flag matches the request and yields a non-empty string;
 * otherwise it falls back to the first non-matching attribute. The GetString wrappers turn every
 * failure into null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

using Privivan.Resource;
using Privivan.Globalization;

namespace Privivan.Ui
{
  [Serializable]
  [AttributeUsage( AttributeTargets.Class, AllowMultiple = true, Inherited = true )]
  public sealed class UIObjectNameAttribute : StringResourceAttribute
  {
    public const string DisplayName = "DisplayName";
    public const string DisplayNamePlural = "DisplayNamePlural";

    public UIObjectNameAttribute( Type objType, string strResourceName )
      : base( objType, strResourceName )
    {
    }

    public static string GetString( object objComponent, bool bIsPlural, CultureInfo objCulture )
    {
      if( TryGetString( objComponent, bIsPlural, objCulture, out string strResult ) )
      {
        return strResult;
      }
      return null;
    }

    public static bool TryGetString( object objComponent, bool bIsPlural, CultureInfo objCulture, out string strOutResult )
    {
      strOutResult = null;
      UIObjectNameAttribute[] objAttributes;
      if( TryGetResourceAttributes( objComponent, out objAttributes ) )
      {
        if( TryGetString( objAttributes, bIsPlural, objCulture, out strOutResult ) )
        {
          return true;
        }
      }
      return false;
    }

    public static bool TryGetString( Type objComponentType, bool bIsPlural, CultureInfo objCulture, out string strOutResult )
    {
      strOutResult = null;
      UIObjectNameAttribute[] objAttributes;
      if( TryGetResourceAttributes( objComponentType, out objAttributes ) )
      {
        if( TryGetString( objAttributes, bIsPlural, objCulture, out strOutResult ) )
        {
          return true;
        }
      }
      return false;
    }

    public static string GetString( Type objComponentType, bool bIsPlural, CultureInfo objCulture )
    {
      if( TryGetString( objComponentType, bIsPlural, objCulture, out string strResult ) )
      {
        return strResult;
      }
      return null;
    }

    public static string GetString<T>( bool bIsPlural, CultureInfo objCulture )
    {
      if( TryGetString( typeof( T ), bIsPlural, objCulture, out string strResult ) )
      {
        return strResult;
      }
      return null;
    }

    public static bool TryGetString( IList<UIObjectNameAttribute> objAttributes, bool bIsPlural, CultureInfo objCulture, out string strOutResult )
    {
      strOutResult = null;
      if( objAttributes != null && objAttributes.Count > 0 )
      {
        UIObjectNameAttribute objDefault = null;
        for( int i = 0; i < objAttributes.Count; i++ )
        {
          UIObjectNameAttribute objAttribute = objAttributes[i];
          if( objAttribute != null && !objAttribute.IsDefaultAttribute() )
          {
            // The condition is equivalent to bIsPlural == objAttribute.Plural.
            if( ( ( bIsPlural && objAttribute.Plural ) || ( !bIsPlural && !objAttribute.Plural ) ) )
            {
              strOutResult = objAttribute.GetString( objCulture );
              // An empty result from a matching attribute does not end the search; later matching
              // attributes are still tried.
              if( !string.IsNullOrEmpty( strOutResult ) )
              {
                return true;
              }
            }
            else if( objDefault == null )
            {
              objDefault = objAttribute;
            }
          }
        }
        if( objDefault != null )
        {
          strOutResult = objDefault.GetString( objCulture );
          // On a false result strOutResult may hold an empty string from a rejected attribute;
          // callers go by the return value.
          return !string.IsNullOrEmpty( strOutResult );
        }
      }
      return false;
    }
  }
}
