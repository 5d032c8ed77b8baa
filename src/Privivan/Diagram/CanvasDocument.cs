/*
 * Acts as the root of a diagram tree: a CanvasElement whose children are pages kept in a
 * CanvasPageCollection, plus document-wide display flags and a name. It has no position, size or
 * transform of its own, so those members return empty values or throw NotSupportedException, and
 * its invalidate rectangle is empty. Every flag setter follows one order: return if unchanged,
 * report the pending change to the base, store the value, report the finished change with repaint
 * or layout options, then raise the flag's own event. Pages forward element and layout changes
 * through the Fire methods so subscribers on the document receive them.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;

using Privivan.Drawing;
using Privivan.Ui;

namespace Privivan.Diagram
{
  public class CanvasDocument : CanvasElement
  {
    #region constructors...

    /// <summary>
    /// These defaults feed the DefaultValue attributes below and equal the initial values of the
    /// backing fields, false for the bools and null for the name, so a new document already matches
    /// its declared defaults.
    /// </summary>
    public const bool            DefaultFloatingText = false;
    public const bool            DefaultAutoScaleText = false;

    public const bool            DefaultShowGrid = false;
    public const bool            DefaultShowPageMargins = false;
    public const bool            DefaultShowRuler = false;
    public const bool            DefaultShowGuides = false;
    public const string          DefaultName = null;

    public CanvasDocument()
    {
    }
    #endregion

    #region transformation...
    /// <summary>
    /// The document is never transformed; callers should test this flag before calling
    /// GetTransform, which throws.
    /// </summary>
    public sealed override bool SupportsTransform
    {
      get
      {
        return false;
      }
    }
    public sealed override Matrix2D GetTransform()
    {
      throw new NotSupportedException();
    }
    /// <summary>
    /// As with SupportsTransform, false here means GetClientTransform must not be called on a
    /// document.
    /// </summary>
    public sealed override bool SupportsClientTransform
    {
      get
      {
        return false;
      }
    }
    public sealed override Matrix2D GetClientTransform()
    {
      throw new NotSupportedException();
    }
    #endregion

    #region children...
    public sealed override bool SupportsChildren
    {
      get
      {
        return true;
      }
    }
    /// <summary>
    /// The children collection is always a CanvasPageCollection, which the cast in Pages depends
    /// on.
    /// </summary>
    protected override Privivan.Ui.UIElementChildCollection CreateChildrenInstance()
    {
      return new CanvasPageCollection(this);
    }
    [Browsable(false)]
    public bool HasPages
    {
      get
      {
        // Same answer as HasChildren, since every child is a page; hidden from the property grid.
        return base.HasChildren;
      }
    }
    public CanvasPageCollection Pages
    {
      get
      {
        // If a subclass returned another collection type from CreateChildrenInstance, this cast
        // would throw InvalidCastException.
        return (CanvasPageCollection)this.Children;
      }
    }
    #endregion

    #region properties...

    /// <summary>
    /// Starts as null, matching DefaultName.
    /// </summary>
    string m_strName;
    [field: NonSerialized]
    public event EventHandler NameChanging;
    [field: NonSerialized]
    public event EventHandler NameChanged;
    [DefaultValue(CanvasDocument.DefaultName)]
    public string Name
    {
      get
      {
        return m_strName;
      }
      set
      {
        // String inequality compares by value, so assigning an equal string raises nothing, while
        // going from null to an empty string counts as a change and raises every notification.
        if (value != m_strName)
        {
          // Unlike the display flags, Name has its own Changing event, raised before the base is
          // told of the pending change, so its handlers still see the old name.
          OnNameChanging(EventArgs.Empty);
          base.OnPropertyChanging(
            "Name",
            ECanvasElementChangeOptions.None,
            ECanvasElementChangeType.Apperance);
          m_strName = value;
          // The name passes SuppressRepaint where the display flags pass Repaint, so renaming asks
          // for no redraw.
          base.OnPropertyChanged(
            "Name",
            ECanvasElementChangeOptions.SuppressRepaint,
            ECanvasElementChangeType.Apperance);
          OnNameChanged(EventArgs.Empty);
        }
      }
    }
    protected virtual void OnNameChanging(EventArgs e)
    {
      // Raises only when a handler is attached; being virtual, subclasses can react here without
      // subscribing.
      if (this.NameChanging != null)
      {
        NameChanging(this, e);
      }
    }
    protected virtual void OnNameChanged(EventArgs e)
    {
      if (this.NameChanged != null)
      {
        NameChanged(this, e);
      }
    }
    private bool m_bFloatingText;
    [field: NonSerialized]
    public event EventHandler FloatingTextChanged;
    [DefaultValue(CanvasDocument.DefaultFloatingText)]
    [DisplayName("Floating Text")]
    public bool FloatingText
    {
      get
      {
        return m_bFloatingText;
      }
      set
      {
        // Equal values return at once, so setting a flag to its current value causes no
        // notification or repaint.
        if (value != m_bFloatingText)
        {
          base.OnPropertyChanging(
            "FloatingText",
            ECanvasElementChangeOptions.None,
            ECanvasElementChangeType.Apperance);
          m_bFloatingText = value;
          // The Repaint option asks for a redraw once the new value is stored; the flag's event
          // fires only after that.
          base.OnPropertyChanged(
            "FloatingText",
            ECanvasElementChangeOptions.Repaint,
            ECanvasElementChangeType.Apperance);
          OnFloatingTextChanged(EventArgs.Empty);
        }
      }
    }
    protected virtual void OnFloatingTextChanged(EventArgs e)
    {
      if (this.FloatingTextChanged != null)
      {
        this.FloatingTextChanged(this, e);
      }
    }
    private bool m_bAutoScaleText;
    [field: NonSerialized]
    public event EventHandler AutoScaleTextChanged;
    [DefaultValue(CanvasDocument.DefaultAutoScaleText)]
    [DisplayName("Auto Scale Text")]
    public bool AutoScaleText
    {
      get
      {
        return m_bAutoScaleText;
      }
      set
      {
        // Same changing, store, changed, event order as FloatingText.
        if (value != m_bAutoScaleText)
        {
          base.OnPropertyChanging(
            "AutoScaleText",
            ECanvasElementChangeOptions.None,
            ECanvasElementChangeType.Apperance);
          m_bAutoScaleText = value;
          base.OnPropertyChanged(
            "AutoScaleText",
            ECanvasElementChangeOptions.Repaint,
            ECanvasElementChangeType.Apperance);
          OnAutoScaleTextChanged(EventArgs.Empty);
        }
      }
    }
    protected virtual void OnAutoScaleTextChanged(EventArgs e)
    {
      if (this.AutoScaleTextChanged != null)
      {
        this.AutoScaleTextChanged(this, e);
      }
    }
    private bool m_bShowGrid;
    [field: NonSerialized]
    public event EventHandler ShowGridChanged;
    [DefaultValue(CanvasDocument.DefaultShowGrid)]
    [DisplayName("Show Grid")]
    public bool ShowGrid
    {
      get
      {
        return m_bShowGrid;
      }
      set
      {
        // Toggling the grid only asks for a repaint, not a new layout.
        if (value != m_bShowGrid)
        {
          base.OnPropertyChanging(
            "ShowGrid",
            ECanvasElementChangeOptions.None,
            ECanvasElementChangeType.Apperance);
          m_bShowGrid = value;
          base.OnPropertyChanged(
            "ShowGrid",
            ECanvasElementChangeOptions.Repaint,
            ECanvasElementChangeType.Apperance);
          OnShowGridChanged(EventArgs.Empty);
        }
      }
    }
    protected virtual void OnShowGridChanged(EventArgs e)
    {
      if (this.ShowGridChanged != null)
      {
        this.ShowGridChanged(this, e);
      }
    }
    private bool m_bShowRuler;
    [field: NonSerialized]
    public event EventHandler ShowRulerChanged;
    [DefaultValue(CanvasDocument.DefaultShowRuler)]
    [DisplayName("Show Ruler")]
    public bool ShowRuler
    {
      get
      {
        return m_bShowRuler;
      }
      set
      {
        if (value != m_bShowRuler)
        {
          base.OnPropertyChanging(
            "ShowRuler",
            ECanvasElementChangeOptions.None,
            ECanvasElementChangeType.Apperance);
          m_bShowRuler = value;
          // ShowRuler is the only flag that also passes RequestLayout alongside Repaint, so
          // turning the ruler on or off triggers a new layout as well as a redraw.
          base.OnPropertyChanged(
            "ShowRuler",
            ECanvasElementChangeOptions.RequestLayout |
            ECanvasElementChangeOptions.Repaint,
            ECanvasElementChangeType.Apperance);
          OnShowRulerChanged(EventArgs.Empty);
        }
      }
    }
    protected virtual void OnShowRulerChanged(EventArgs e)
    {
      if (this.ShowRulerChanged != null)
      {
        this.ShowRulerChanged(this, e);
      }
    }
    private bool m_bShowGuides;
    [field: NonSerialized]
    public event EventHandler ShowGuidesChanged;
    [DefaultValue(CanvasDocument.DefaultShowGuides)]
    [DisplayName("Show Guides")]
    public bool ShowGuides
    {
      get
      {
        return m_bShowGuides;
      }
      set
      {
        // Same pattern as the other flags: no-op on an equal value, repaint on change.
        if (value != m_bShowGuides)
        {
          base.OnPropertyChanging(
            "ShowGuides",
            ECanvasElementChangeOptions.None,
            ECanvasElementChangeType.Apperance);
          m_bShowGuides = value;
          base.OnPropertyChanged(
            "ShowGuides",
            ECanvasElementChangeOptions.Repaint,
            ECanvasElementChangeType.Apperance);
          OnShowGuidesChanged(EventArgs.Empty);
        }
      }
    }
    protected virtual void OnShowGuidesChanged(EventArgs e)
    {
      if (this.ShowGuidesChanged != null)
      {
        this.ShowGuidesChanged(this, e);
      }
    }
    private bool m_bShowPageMargins;
    [field: NonSerialized]
    public event EventHandler ShowPageMarginsChanged;
    [DefaultValue(CanvasDocument.DefaultShowPageMargins)]
    [DisplayName("Show Page Margins")]
    public bool ShowPageMargins
    {
      get
      {
        return m_bShowPageMargins;
      }
      set
      {
        // Same pattern as the other flags: no-op on an equal value, repaint on change.
        if (value != m_bShowPageMargins)
        {
          base.OnPropertyChanging(
            "ShowPageMargins",
            ECanvasElementChangeOptions.None,
            ECanvasElementChangeType.Apperance);
          m_bShowPageMargins = value;
          base.OnPropertyChanged(
            "ShowPageMargins",
            ECanvasElementChangeOptions.Repaint,
            ECanvasElementChangeType.Apperance);
          OnShowPageMarginsChanged(EventArgs.Empty);
        }
      }
    }
    protected virtual void OnShowPageMarginsChanged(EventArgs e)
    {
      if (this.ShowPageMarginsChanged != null)
      {
        this.ShowPageMarginsChanged(this, e);
      }
    }
    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [TypeConverter(typeof(PointFConverter))]
    public override PointF Location
    {
      get
      {
        return PointF.Empty;
      }
      set
      {
        throw new NotSupportedException();
      }
    }
    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public override SizeF Size
    {
      get
      {
        return SizeF.Empty;
      }
      set
      {
        throw new NotSupportedException();
      }
    }
    #endregion

    #region events...
    [field: NonSerialized]
    public event CanvasDocumentElementChangingEventHandler
      CanvasElementChanging;
    /// <summary>
    /// Raised only through FireOnCanvasElementChangingInternal, so subscribers to the document hear
    /// of changes on its pages.
    /// </summary>
    protected virtual void OnCanvasElementChanging(
      CanvasDocumentElementChangingEventArgs e)
    {
      if (this.CanvasElementChanging != null)
      {
        this.CanvasElementChanging(this, e);
      }
    }
    // Wird von der aktuellen Seite aus aufgerufen, da die Seite nicht direkt
    // auf das protected Event zugreifen kann.
    internal void FireOnCanvasElementChangingInternal(
      CanvasDocumentElementChangingEventArgs e)
    {
      OnCanvasElementChanging(e);
    }

    [field: NonSerialized]
    public event CanvasDocumentElementChangedEventHandler CanvasElementChanged;
    /// <summary>
    /// Counterpart of OnCanvasElementChanging, raised after an element on a page has changed.
    /// </summary>
    protected virtual void OnCanvasElementChanged(
      CanvasDocumentElementChangedEventArgs e)
    {
      if (this.CanvasElementChanged != null)
      {
        this.CanvasElementChanged(this, e);
      }
    }
    // Wird von der aktuellen Seite aus aufgerufen, da die Seite nicht direkt
    // auf das protected Event zugreifen kann.
    internal void FireOnCanvasElementChangedInternal(
      CanvasDocumentElementChangedEventArgs e)
    {
      OnCanvasElementChanged(e);
    }
    [field: NonSerialized]
    public event CanvasPageLayoutChangedEventHandler PageLayoutChanged;
    protected virtual void OnPageLayoutChanged(
      CanvasPageLayoutChangedEventArgs e)
    {
      if (this.PageLayoutChanged != null)
      {
        this.PageLayoutChanged(this, e);
      }
    }
    // Wird von der aktuellen Seite aus aufgerufen, da die Seite nicht direkt
    // auf das protected Event zugreifen kann.
    public void FireOnPageLayoutChanged(CanvasPageLayoutChangedEventArgs e)
    {
      OnPageLayoutChanged(e);
    }
    #endregion

    /// <summary>
    /// The document draws nothing of its own, so it ignores both arguments and adds no area to
    /// invalidate; repaint areas come from other elements.
    /// </summary>
    public override RectangleF GetInvalidateRectangle(
      IDpiProvider objDpiProvider,
      CanvasPageView objPageView)
    {
      return RectangleF.Empty;
    }

    /// <summary>
    /// The IsDisposed guard keeps a second call from clearing fields again; base.Dispose is still
    /// called each time, outside the guard.
    /// </summary>
    protected override void Dispose(bool bIsDisposing)
    {
      if (!this.IsDisposed)
      {
        if (bIsDisposing)
        {
          // Setting the name and these event fields to null drops the document's references to
          // subscribers, so they are no longer kept alive by it after disposal.
          m_strName = null;
          this.NameChanging = null;
          this.NameChanged = null;
          this.FloatingTextChanged = null;
          this.FloatingTextChanged = null;
          this.AutoScaleTextChanged = null;
          this.ShowGridChanged = null;
          this.ShowRulerChanged = null;
          this.ShowGuidesChanged = null;
          this.ShowPageMarginsChanged = null;
          this.CanvasElementChanging = null;
          this.CanvasElementChanged = null;
        }
      }
      base.Dispose(bIsDisposing);
    }
  }
}
