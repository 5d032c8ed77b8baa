using Privivan.Undo;
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Runtime.Serialization;

#nullable disable
namespace Privivan.Ui
{
  /// <summary>
  /// Represents an UI object aware of another UI object who own it.
  /// </summary>
  [Serializable]
  public abstract class UIObjectWithOwner : UIObject
  {
    private IUIObject m_objOwner;

    /// <summary>
    /// Occurs when the <see cref="Owner" /> is changed.
    /// </summary>
    public event EventHandler OwnerChanged;

    protected UIObjectWithOwner()
    {
    }

    protected UIObjectWithOwner(IUIObject objOwner)
    {
      // Assigned directly, so construction raises no OwnerChanged.
      this.m_objOwner = objOwner;
    }

    /// <summary>
    /// Nothing restores the owner here, so a deserialized object starts without one.
    /// </summary>
    protected UIObjectWithOwner(SerializationInfo info, StreamingContext context)
      : base(info, context)
    {
    }

    /// <summary>
    /// Gets a value indicating if the object has an owner or not.
    /// </summary>
    /// <value>
    /// <b>True</b> if an owner exists; otherwise <b>False</b>.
    /// </value>
    [Browsable(false)]
    public bool HasOwner
    {
      get
      {
        return this.m_objOwner != null;
      }
    }

    /// <summary>
    /// Gets or sets the owner of this UI object.
    /// </summary>
    /// <value>
    /// An <see cref="IUIObject" />.
    /// </value>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    public IUIObject Owner
    {
      get
      {
        return this.m_objOwner;
      }
      private set
      {
        //Attention, ne pas envoyer l'événement OwnerChanged en cas de nouvelle de valeur identique.
        if (this.m_objOwner != value)
        {
          // The field is set before raising, so handlers read the new Owner.
          this.m_objOwner = value;
          this.OnOwnerChanged(EventArgs.Empty);
        }
      }
    }

    /// <summary>
    /// Raises the <see cref="OwnerChanged"/> event.
    /// </summary>
    /// <param name="e">
    /// An <see cref="EventArgs" /> that contains the event data.
    /// </param>
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    protected virtual void OnOwnerChanged(EventArgs e)
    {
      if (this.OwnerChanged != null)
        this.OwnerChanged(this, e);
    }

    protected override Privivan.CloneableObject CloneCore()
    {
      UIObjectWithOwner objNew = (UIObjectWithOwner)base.CloneCore();
      // The clone keeps the same owner reference without raising OwnerChanged.
      objNew.m_objOwner = this.m_objOwner;
      return objNew;
    }

    protected override void Dispose(bool bIsDisposing)
    {
      if (!this.IsDisposed)
      {
        if (bIsDisposing)
        {
          // Fields are written directly, so disposing raises no OwnerChanged, and handlers are
          // dropped.
          this.m_objOwner = null;
          this.OwnerChanged = null;
        }
      }
      base.Dispose(bIsDisposing);
    }

    [Serializable]
    public class ChildCollection<T>
        : UIObjectChildCollection<T>
        where T : UIObjectWithOwner
    {
      public ChildCollection(IUIObject objOwner)
          : base(objOwner)
      {
      }

      protected override void InsertCore(int intIndex, T objItem)
      {
        // Owner is assigned before the base insert, so OwnerChanged handlers run before the item
        // reaches the list.
        objItem.Owner = this.Owner;
        base.InsertCore(intIndex, objItem);
      }

      protected override void RemoveCore(int intIndex, T objItem, bool bIsDisposing)
      {
        // While disposing, the owner is kept, so removal raises no OwnerChanged.
        if (!bIsDisposing)
          objItem.Owner = null;
        base.RemoveCore(intIndex, objItem, bIsDisposing);
      }
    }
  }
}
