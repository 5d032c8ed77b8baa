/*
 * Keeps a live view of an owner's child collection. On construction it subscribes to the owner's
 * ListChanged and hooks property-change and edit events on each current owner item. Owner inserts,
 * removes and moves are then forwarded to the base view handlers, while OnItemAdding and
 * OnItemRemoving keep the item hooks in step. A child property change or committed edit is
 * re-raised as a list change carrying the item's index in this view. BuildViewCore rebuilds the
 * view from the owner items that pass the filter. HookedItems records every hooked item so that
 * UnhookAll and Dispose can detach them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

using Privivan.Undo;

namespace Privivan.Ui
{
  public class UIObjectChildCollectionView<T> : UIObject.ChildTransactionCollectionView<T> where T : class, IUIObject
  {
    List<T> m_objHookedItems;

    /// <summary>
    /// The default property set is the one UIObject.GetProperties returns for T with an empty
    /// attribute filter.
    /// </summary>
    public UIObjectChildCollectionView( IUIObjectChildCollection objOwner, UIObject.EChildCollectionViewMode intMode ) : this( objOwner, intMode, UIObject.GetProperties( typeof( T ), new Attribute[0], true ) )
    {
    }

    public UIObjectChildCollectionView( IUIObjectChildCollection objOwner, UIObject.EChildCollectionViewMode intMode, PropertyDescriptorCollection objProperties ) : base( objOwner, intMode, objProperties )
    {
      // The owner subscription is made before existing items are hooked, and Dispose removes it
      // again.
      Owner.ListChanged += Owner_ListChanged;

      for( int i = 0; i < Owner.Count; i++ )
      {
        // Owner items are read through the non-generic IList and cast, so each one must be a T.
        T objItem = (T)( (IList)Owner )[i];
        HookItem( objItem );
      }
    }

    List<T> HookedItems
    {
      get
      {
        if( m_objHookedItems == null )
        {
          m_objHookedItems = new List<T>();
        }
        return m_objHookedItems;
      }
    }

    public virtual new IUIObjectChildCollection Owner
    {
      get { return (IUIObjectChildCollection)base.Owner; }
    }

    #region IUIObject Event Registration

    protected virtual void HookItem( T objChild )
    {
      objChild.UIPropertyChanged += Child_PropertyChanged;
      objChild.EditableObjectChanged += Child_EditableObjectChanged;

      // Recorded so that UnhookAll can later detach exactly the items hooked here.
      HookedItems.Add( objChild );
    }

    protected virtual void UnhookItem( T objChild )
    {
      objChild.UIPropertyChanged -= Child_PropertyChanged;
      objChild.EditableObjectChanged -= Child_EditableObjectChanged;

      HookedItems.Remove( objChild );
    }

    void UnhookAll()
    {
      if( m_objHookedItems != null )
      {
        // Walks backwards because UnhookItem removes each entry; with 3 items, i goes 2, 1, 0 and
        // every index stays valid.
        for( int i = m_objHookedItems.Count - 1; i >= 0; i-- )
        {
          T objItem = m_objHookedItems[i];
          UnhookItem( objItem );
        }
      }
    }

    void Child_PropertyChanged( object sender, UIObjectChangedEventArgs e )
    {
      T objSource = (T)e.UIObject;
      // Changes are ignored until the view is loaded.
      if( IsLoaded )
      {
        if( !Items.Contains( objSource ) )
        {
          // A missing item is expected when a filter excluded it; without a filter it means the
          // view and the hooks disagree, so the method throws.
          if( !IsFiltered )
          {
            throw new ArgumentException( "The item was not found in the view!", "objChild" );
          }
        }
        else
        {
          int intIndex = Items.IndexOf( objSource );
          PropertyDescriptor objProperty = e.Property;
          // A change without a property descriptor raises no list event.
          if( objProperty != null )
          {
            OnListChanged( new UIListChangedEventArgs( ListChangedType.ItemChanged, intIndex, objProperty, objSource, e.UndoState ) );
          }
        }
      }
    }

    void Child_EditableObjectChanged( object sender, UIEditableObjectChangedEventArgs e )
    {
      T objSource = (T)sender;
      if( IsLoaded )
      {
        if( !Items.Contains( objSource ) )
        {
          if( !IsFiltered )
          {
            throw new ArgumentException( "The item was not found in the view!", "objChild" );
          }
        }
        else
        {
          int intIndex = Items.IndexOf( objSource );
          // Only committed edits map to a list edit mode; any other mode throws
          // ArgumentOutOfRangeException here.
          EUIEditableListEditMode intEditMode = GetListEditModeFromObjectEditMode( e.EditMode );
          OnEditableListChanged( new UIEditableListChangedEventArgs( intEditMode, intIndex, objSource, e.UndoState ) );
        }
      }
    }

    #endregion

    static EUIEditableListEditMode GetListEditModeFromObjectEditMode( EUIEditableObjectEditMode intObjectEditMode )
    {
      if( intObjectEditMode == EUIEditableObjectEditMode.Commited )
      {
        return EUIEditableListEditMode.ItemCommited;
      }
      throw new ArgumentOutOfRangeException( "intObjectEditMode" );
    }

    void Owner_ListChanged( object sender, Collections.ListBaseChangedEventArgs e )
    {
      // Changes that come from the owner are forwarded with undo mode None; change types other
      // than insert, remove and move are ignored.
      T objItem = (T)e.Item;
      switch( e.ListChangedType )
      {
        case Collections.EListBaseChangedType.Insert:
          HandleItemAdded( objItem, EUndoRedoMode.None );
          break;

        case Collections.EListBaseChangedType.Remove:
          HandleItemRemoved( objItem, EUndoRedoMode.None );
          break;

        case Collections.EListBaseChangedType.Move:
          HandleItemMoved( objItem, e.OldIndex, e.NewIndex, EUndoRedoMode.None );
          break;
      }
    }

    protected override void OnItemAdding( T objItem )
    {
      // Call the base class
      base.OnItemAdding( objItem );

      // Hook Events
      HookItem( objItem );
    }

    protected override void OnItemRemoving( T objItem )
    {
      // Call the base class
      base.OnItemRemoving( objItem );

      // Unhook Events
      UnhookItem( objItem );
    }

    protected override void BuildViewCore( IList<T> objItems )
    {
      // Unhook the events in case this is a Refresh
      UnhookAll();

      // Add the child view collections to the internal collection
      for( int i = 0; i < Owner.Count; i++ )
      {
        // Items keep the owner's order; items rejected by the filter stay unhooked, so their
        // changes do not reach this view.
        T objItem = (T)( (IList)Owner )[i];
        if( EvaluateFilter( objItem ) )
        {
          Items.Add( objItem );
          HookItem( objItem );
        }
      }
    }

    public override bool AllowEdit
    {
      get { return !IsReadOnly; }
    }

    public override bool AllowInsert
    {
      // Items cannot be inserted at a position, although new items can be added while the view is
      // writable.
      get { return false; }
    }

    public override bool AllowNew
    {
      get { return !IsReadOnly; }
    }

    public override bool AllowRemove
    {
      get { return !IsReadOnly; }
    }

    public override bool AllowMove
    {
      // For example, a writable view that supports any kind of sorting still returns false.
      get { return !IsReadOnly && !SupportsSorting && !SupportsAdvancedSorting; } // Not allowed while sorting
    }

    protected override UIObjectListDescriptor GetSourceListDescriptor()
    {
      return UIObjectTypeDescriptor.GetListDescriptor( Owner );
    }

    protected override bool IsParentingCycleCore( T objNewChild )
    {
      return false;
    }

    #region IDisposableObject Members

    protected override void Dispose( bool bIsDisposing )
    {
      if( !IsDisposed )
      {
        if( bIsDisposing )
        {
          // If events are still hooked -> dispose
          if( m_objHookedItems != null )
          {
            UnhookAll();
            m_objHookedItems = null;
          }

          // The null check lets disposal finish when the owner reference is already gone.
          if( Owner != null )
          {
            Owner.ListChanged -= Owner_ListChanged;
          }
        }
      }
      // Call the base class
      base.Dispose( bIsDisposing );
    }

    protected override object GetServiceCore( Type objServiceType )
    {
      return Owner.GetService( objServiceType );
    }

    #endregion

    protected override UIObject.IChildCollectionView CloneCore( UIObject.EChildCollectionViewMode intMode )
    {
      // The clone shares the owner and the property set but builds its own hooks and owner
      // subscription through the constructor.
      return new UIObjectChildCollectionView<T>( Owner, intMode, Properties );
    }
  }
}
