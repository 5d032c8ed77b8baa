/*
 * Captures a component for undo and redo and replays it later. Serialize methods record the
 * component and a mode. In property mode they also capture the current values of properties that
 * support undo, are visibly serialized and are writable. DeserializeAdd initializes the component
 * and inserts it into a list at a given index or appends it. DeserializeRemove takes it out and
 * has the undo engine destroy it. DeserializeProperties writes the captured values back, using the
 * UI object's undo-mode-aware setter where it applies. Release does nothing, and IsReleased always
 * reports true.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;

using Privivan.Collections;
using Privivan.Undo;

namespace Privivan.Ui
{
  [Serializable]
  public class UISerializationStore : DisposableObject, ISerializationStore
  {
    /// <summary>
    /// Component captured by the last Serialize call; every Deserialize method works on it.
    /// </summary>
    object m_objComponent;
    EUISerializationMode m_intMode;
    /// <summary>
    /// Captured values accumulate across Serialize calls and are cleared only by Dispose.
    /// </summary>
    List<PropertyInfo> m_lstValues;

    #region Constructors

    public UISerializationStore()
    {
    }

    #endregion

    #region ISerializationStore Members

    public virtual void Release()
    {
    }

    public virtual bool IsReleased
    {
      get { return true; }
    }

    #endregion

    public EUISerializationMode Mode
    {
      get { return m_intMode; }
    }

    private List<PropertyInfo> Values
    {
      get
      {
        if( m_lstValues == null )
        {
          m_lstValues = new List<PropertyInfo>();
        }
        return m_lstValues;
      }
    }

    public void SerializeAdd( object objComponent )
    {
      m_objComponent = objComponent;
      m_intMode = EUISerializationMode.Add;
    }

    public void SerializeProperties( object objComponent )
    {
      m_objComponent = objComponent;
      m_intMode = EUISerializationMode.Properties;
      SerializeAllMembersInternal( objComponent );
    }

    public void SerializeMemberAbsolute( object objComponent, PropertyDescriptor objProperty )
    {
      m_objComponent = objComponent;
      m_intMode = EUISerializationMode.Properties;
      // A property marked RefreshProperties.All can change other properties, so the whole
      // component is captured instead of the one value.
      if( objProperty.Attributes.Contains( RefreshPropertiesAttribute.All ) )
      {
        SerializeAllMembersInternal( objComponent );
      }
      else
      {
        AddPropertyValueInternal( objComponent, objProperty );
      }
    }

    public void DeserializeAdd( UndoUnitContext objContext, UIManager objUIManager, IList objList, ref int intInOutIndex )
    {
      // Insert the component
      UIObject objUIObject = m_objComponent as UIObject;
      if( objUIObject != null )
      {
        // Only UIObject components are initialized through the UI manager before they are
        // inserted.
        UISiteManagerUtility.InitializeObject( objUIManager, objUIObject );
      }
      UIObjectListDescriptor objUIList = objList as UIObjectListDescriptor;
      if( objUIList != null )
      {
        // An in-bounds index inserts there; otherwise the component is appended and the ref index
        // receives the real position. For example, with 3 items and index 5, Add returns 3 and the
        // index becomes 3.
        if( CollectionUtility.IsIndexInBounds( objUIList, intInOutIndex ) )
        {
          objUIList.Insert( intInOutIndex, m_objComponent, objContext.Mode );
        }
        else
        {
          intInOutIndex = objUIList.Add( m_objComponent, objContext.Mode );
        }
      }
      else
      {
        if( CollectionUtility.IsIndexInBounds( objList, intInOutIndex ) )
        {
          objList.Insert( intInOutIndex, m_objComponent );
        }
        else
        {
          intInOutIndex = objList.Add( m_objComponent );
        }
      }
    }

    public void DeserializeRemove( UndoUnitContext objContext, IList objList, out int intOutIndex )
    {
      // The index is captured before removal so the caller gets back the position the component
      // held.
      intOutIndex = objList.IndexOf( m_objComponent );
      Debug.Assert( CollectionUtility.IsIndexInBounds( objList, intOutIndex ), "Item not in the list...!" );

      UIObjectListDescriptor objUIList = objList as UIObjectListDescriptor;
      if( objUIList != null )
      {
        objUIList.Remove( m_objComponent, objContext.Mode );
      }
      else
      {
        objList.Remove( m_objComponent );
      }

      // The component is destroyed only after it has left the list.
      objContext.UndoEngine.DestroyComponent( m_objComponent );
    }

    public void DeserializeProperties( UndoUnitContext objContext )
    {
      DeserializeAllMembersInternal( objContext, m_objComponent );
    }

    void SerializeAllMembersInternal( object objComponent )
    {
      PropertyDescriptorCollection objProperties = TypeDescriptor.GetProperties( objComponent );
      for( int i = 0; i < objProperties.Count; i++ )
      {
        PropertyDescriptor objProperty = objProperties[i];
        AddPropertyValueInternal( objComponent, objProperty );
      }
    }

    void AddPropertyValueInternal( object objComponent, PropertyDescriptor objProperty )
    {
      // Make sure it's not readonly => would throw an exception!
      if( AllowUndoAttribute.SupportsUndo( objComponent, objProperty ) && objProperty.SerializationVisibility == DesignerSerializationVisibility.Visible && !objProperty.IsReadOnly )
      {
        PropertyInfo objInfo = new PropertyInfo()
        {
          Property = objProperty,
          Value = objProperty.GetValue( objComponent )
        };
        Values.Add( objInfo );
      }
    }

    void DeserializeAllMembersInternal( UndoUnitContext objContext, object objComponent )
    {
      // Values are replayed in capture order, so a property captured twice ends with its later
      // value.
      for( int i = 0; i < Values.Count; i++ )
      {
        PropertyInfo objPropertyInfo = Values[i];
        PropertyDescriptor objProperty = objPropertyInfo.Property;
        object objValue = objPropertyInfo.Value;

        // A UIObject property on a UIObject is set with the undo context's mode, and continue
        // skips the plain setter; any other pairing uses PropertyDescriptor.SetValue.
        UIObject.UIObjectPropertyDescriptor objUIObjectProperty = objProperty as UIObject.UIObjectPropertyDescriptor;
        if( objUIObjectProperty != null )
        {
          UIObject objUIObject = objComponent as UIObject;
          if( objUIObject != null )
          {
            objUIObjectProperty.SetValue( objUIObject, objValue, objContext.Mode );
            continue;
          }
        }
        objProperty.SetValue( objComponent, objValue );
      }
    }

    #region IDisposableObject Members

    protected override void Dispose( bool bIsDisposing )
    {
      if( !IsDisposed )
      {
        if( bIsDisposing )
        {
          if( m_objComponent != null )
          {
            m_objComponent = null;
          }
          m_lstValues = null;
        }
      }
      // Call the base class
      base.Dispose( bIsDisposing );
    }

    #endregion

    /// <summary>
    /// Pairs a captured property descriptor with the value read from the component at capture time.
    /// </summary>
    class PropertyInfo
    {
      public PropertyInfo()
      {
      }

      public PropertyDescriptor Property { get; set; }

      public object Value { get; set; }
    }
  }
}
