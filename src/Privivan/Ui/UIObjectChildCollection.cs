/*
 * Abstract list of child UI objects belonging to an owner; it rejects null items and disposes its
 * items. The ByUser methods wrap insert, remove and move and keep a side list of items the user
 * removed: removing records an item once, and reinserting it drops it from that list. Views are
 * created lazily and are attached or detached through the view-owner interface. Services and the
 * UI manager are taken from the owner, so the owner must be set and sited. AddAndInitialize passes
 * each item through the site manager before it is added.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing.Design;
using System.Globalization;
using System.Linq;

using Privivan.Collections;
using Privivan.ComponentModel;
using Privivan.ComponentModel.Design;
using Privivan.Undo;
using Privivan.Ui.Serialization;

namespace Privivan.Ui
{
  [Serializable]
  [TypeConverter( typeof( UIObject.ChildCollectionConverter ) )]
  [Editor( typeof( NotImplementedEditor ), typeof( UITypeEditor ) )]
  public abstract class UIObjectChildCollection<T> : UIEditableListBase<T>, IUIObjectChildCollection, UIObject.IUIList where T : class, IUIObject
  {
    /// <summary>
    /// Owner given to the constructor; GetService, GetUIManager and the views depend on it, and
    /// Dispose clears it last.
    /// </summary>
    IUIObject m_objOwner;
    UIObject.ViewCollection m_objViews;
    /// <summary>
    /// Items removed through RemoveByUser and not reinserted since; the list is created on the
    /// first such removal and disposed with the collection.
    /// </summary>
    ListBaseImpl<IUIObject> m_objUserDeletedItems;

    protected UIObjectChildCollection( IUIObject objOwner )
    {
      m_objOwner = objOwner;
    }

    #region IUIObjectChildCollection Members

    [Browsable( false )]
    [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
    [UISerializableProperty( EUISerializationVisibility.Hidden )]
    public IUIObject Owner
    {
      get { return m_objOwner; }
    }

    [Browsable( false )]
    [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
    [UISerializableProperty( EUISerializationVisibility.Hidden )]
    UIObject.ViewCollection Views
    {
      get
      {
        // Created on first access, so even reading ActiveViews allocates the view collection.
        if( m_objViews == null )
        {
          m_objViews = CreateViewsInstance();
        }
        return m_objViews;
      }
    }

    protected CultureInfo Culture
    {
      get { return CultureInfo.CurrentUICulture; }
    }

    public virtual void InsertByUser( int intIndex, IUIObject objItem, EUndoRedoMode intUndoState )
    {
      if( m_objUserDeletedItems != null )
      {
        // An item the user removed earlier is taken off the deleted list when it comes back, so it
        // is never tracked as deleted while it is in the collection.
        int intOldIndex = m_objUserDeletedItems.IndexOf( objItem );
        if( intOldIndex >= 0 )
        {
          m_objUserDeletedItems.RemoveAt( intOldIndex );
        }
      }
      // The cast throws InvalidCastException if the item is not a T.
      Insert( intIndex, (T)objItem );
    }

    public void AddByUser( IUIObject objItem, EUndoRedoMode intUndoState )
    {
      // Passing Count as the index appends, e.g. with 4 items the new one lands at index 4.
      InsertByUser( Count, objItem, intUndoState );
    }

    public virtual void RemoveByUser( IUIObject objItem, EUndoRedoMode intUndoState )
    {
      // The item is removed first and then recorded; the Contains check keeps one entry per item,
      // so remove, reinsert and remove again leaves a single entry.
      Remove( (T)objItem );
      if( m_objUserDeletedItems == null )
      {
        m_objUserDeletedItems = new ListBaseImpl<IUIObject>( true );
      }
      if( !m_objUserDeletedItems.Contains( objItem ) )
      {
        m_objUserDeletedItems.Add( objItem );
      }
    }

    public virtual void MoveByUser( int intOldIndex, int intNewIndex, EUndoRedoMode intUndoState )
    {
      Move( intOldIndex, intNewIndex );
    }

    [Browsable( false )]
    public bool ActiveViews
    {
      // True once at least one view is attached, e.g. after one AttachView and no DetachView.
      get { return Views.Count > 0; }
    }

    protected virtual UIObject.ViewCollection CreateViewsInstance()
    {
      return new UIObject.ViewCollection( this );
    }

    [Browsable( false )]
    [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
    public UIObject.IChildCollectionView CreateDefaultView( UIObject.EChildCollectionViewMode intMode )
    {
      return CreateDefaultViewCore( intMode );
    }

    /// <summary>
    /// Calls to this method are compiled only into DEBUG builds.
    /// </summary>
    [Conditional( "DEBUG" )]
    protected virtual void ValidateView( UIObject.IChildCollectionView objView )
    {
    }

    protected virtual UIObject.IChildCollectionView CreateDefaultViewCore( UIObject.EChildCollectionViewMode intMode )
    {
      // Subclasses that support views must override this; otherwise CreateDefaultView throws
      // NotImplementedException.
      throw new NotImplementedException();
    }

    void UIObject.IChildCollectionViewOwner.AttachView( UIObject.IChildCollectionView objView )
    {
      Views.AttachView( objView );
    }

    void UIObject.IChildCollectionViewOwner.DetachView( UIObject.IChildCollectionView objView )
    {
      Views.DetachView( objView );
    }

    #endregion

    protected override bool AllowNull
    {
      get { return false; }
    }

    protected override bool DisposeItems
    {
      get { return true; }
    }

    public virtual object GetService( Type objServiceType )
    {
      // Requires Owner and its Site to be non-null.
      return Owner.Site.GetService( objServiceType );
    }

    protected UIManager GetUIManager()
    {
      return Owner.GetUIManager();
    }

    UIManager IUIManagerProvider.GetUIManager()
    {
      return GetUIManager();
    }

    public void AddAndInitialize( IUISiteManager objUISiteManager, T objItem )
    {
      // Initialization comes before Add, so the item is already initialized when it enters the
      // list and when list listeners see it.
      UISiteManagerUtility.InitializeObject( objUISiteManager, objItem );

      Add( objItem );
    }

    public void AddAndInitialize( T objItem )
    {
      IUISiteManager objUISiteManager = UISiteManagerUtility.GetUISiteManager( this );

      AddAndInitialize( objUISiteManager, objItem );
    }

    public void AddRangeAndInitialize( IUISiteManager objUISiteManager, IEnumerable<T> objItems )
    {
      // Items are initialized and added one by one; if one fails, the items before it stay in the
      // collection.
      foreach( T objItem in objItems )
      {
        UISiteManagerUtility.InitializeObject( objUISiteManager, objItem );

        Add( objItem );
      }
    }

    public void AddRangeAndInitialize( IEnumerable<T> objItems )
    {
      IUISiteManager objUISiteManager = UISiteManagerUtility.GetUISiteManager( this );

      AddRangeAndInitialize( objUISiteManager, objItems );
    }

    protected override void DisposeItem( T objItem )
    {
      // Items that track who uses them have that mark cleared before the base disposes them.
      IUIObjectInUse objObjectInUse = objItem as IUIObjectInUse;
      if( objObjectInUse != null )
      {
        objObjectInUse.ClearInUseBy();
      }
      base.DisposeItem( objItem );
    }

    #region IFormattable

    public virtual string ToString( string strFormat, IFormatProvider objFormatProvider )
    {
      return ListUtility.ToString<T>( this, strFormat, objFormatProvider );
    }

    #endregion

    #region IDisposableObject Members

    protected override void Dispose( bool bIsDisposing )
    {
      if( !IsDisposed )
      {
        if( bIsDisposing )
        {
          // Views are disposed before Clear(true) runs, and the owner reference is dropped only
          // after the items are cleared.
          if( m_objUserDeletedItems != null )
          {
            m_objUserDeletedItems.Dispose();
            m_objUserDeletedItems = null;
          }
          if( m_objViews != null )
          {
            m_objViews.Dispose();
            m_objViews = null;
          }
          Clear( true );
          m_objOwner = null;
        }
      }
      // Call base class
      base.Dispose( bIsDisposing );
    }

    #endregion
  }
}
