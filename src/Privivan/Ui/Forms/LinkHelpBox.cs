using System;
using System.Drawing;
using System.Windows.Forms;
using Privivan.Windows.Win32;


namespace Privivan.Ui.Forms
{
  /// <summary>
  /// Provides a specialized <see cref="HelpBox"/> that displays a <see cref="LinkLabel"/> at
  /// the bottom.
  /// </summary>
  [System.ComponentModel.DefaultEvent("LinkClicked")]
  public class LinkHelpBox : HelpBox
  {
    /// <summary>
    /// Vertical gap in pixels between the help content and the link; it is added to the preferred
    /// height in GetHelpBoxSize.
    /// </summary>
    private const int LINK_MARGIN = 10;
    private const string DefaultLinkText = "Link...";

    private LinkLabel m_objLink;

    /// <summary>
    /// Occurs when the user clicks on the <see cref="LinkText"/>.
    /// </summary>
    [field: NonSerialized()]
    public event EventHandler LinkClicked;

    /// <summary>
    /// Initializes a new instance of the <see cref="LinkHelpBox"/> class.
    /// </summary>
    public LinkHelpBox()
    {
      // The box is not a container control, so the link label inside it does not change how focus
      // is handled for the box.
      this.SetStyle(ControlStyles.ContainerControl, false);

      m_objLink = new LinkLabel();

      // Layout is suspended while the link label is set up and added, so only one layout pass
      // runs, from ResumeLayout in the finally block.
      this.SuspendLayout();
      try
      {
        m_objLink.AutoSize = true;
        m_objLink.LinkBehavior = LinkBehavior.HoverUnderline;
        m_objLink.TabStop = true;
        m_objLink.Text = DefaultLinkText;
        // Link clicks are forwarded as this control's own LinkClicked event, so callers never
        // handle the inner label directly.
        m_objLink.LinkClicked += Link_LinkClicked;

        this.Controls.Add(m_objLink);
      }
      finally
      {
        this.ResumeLayout();
      }
    }

    /// <summary>
    /// Gets the default size for a <see cref="HelpBox"/> instance based on the specified
    /// size constraint.
    /// </summary>
    /// <param name="e">Describes the preferred size constraint and <see cref="FixedSizeArgs.DisplaySize"/>.</param>
    /// <remarks>
    /// <para>
    /// The specified <see cref="FixedSizeArgs.DisplaySize"/> is the already occupied size (available size)
    /// for the <see cref="HelpBox"/>.
    /// </para>
    /// <para>
    /// Set the corresponding <see cref="EFixedSizeLayoutOptions"/> flags in the <see cref="FixedSizeArgs.LayoutUpdated"/>
    /// if the <see cref="HelpBox"/> "wants" to change its size because of width or height.
    /// </para>
    /// <para>
    /// If the <see cref="HelpBox"/> wants to change width or height it will <b>not</b> receive
    /// the corresponding <paramref name="e">size constraint</paramref> but instead a free size constraint.
    /// </para>
    /// </remarks>
    /// <returns>The preferred size for the <see cref="HelpBox"/>.</returns>
    protected override Size GetHelpBoxSize(FixedSizeArgs e)
    {
      Size szFull = base.GetHelpBoxSize(e);
      // The field is null after disposal, and then the link adds no height.
      if (m_objLink != null)
      {        
        // Flags the height as changed, so the layout passes a free height constraint rather than a
        // fixed one.
        e.LayoutUpdated |= EFixedSizeLayoutOptions.Height;
        
        // Example: a 60 pixel content height plus a 13 pixel label plus the 10 pixel margin gives
        // 83 pixels.
        szFull.Height += m_objLink.Height;

        // A little space between the content and the Link...
        szFull.Height += LINK_MARGIN;
      }

      return szFull;
    }
    
    /// <summary>
    /// Raises the <see cref="Control.Layout"/> event.
    /// </summary>
    /// <param name="e">The <see cref="LayoutEventArgs"/> instance containing the event data.</param>
    protected override void OnLayout(LayoutEventArgs e)
    {
      // Base layout is not called here; the only placement done is for the link label.
      Rectangle rcClient = this.ClientRectangle;      
      Rectangle rcTextArea = TextArea;


      if (m_objLink != null)
      {
        // The link starts at the text's left edge and sits on the bottom padding.
        Point ptLocation = new Point(rcTextArea.Left, rcClient.Bottom - this.Padding.Bottom - m_objLink.Height);

        // Move the link label
        NativeMethods.SetWindowPos(m_objLink.Handle, ptLocation);
      }
    }

    /// <summary>
    /// Gets or sets the link label text.
    /// </summary>
    [System.ComponentModel.DefaultValue(DefaultLinkText)]
		[System.ComponentModel.Localizable(true)]
    public string LinkText
    {
      get
      {
        // Reads from the label, so the getter throws once disposal has cleared the field.
        return m_objLink.Text;
      }
      set
      {
        m_objLink.Text = value;        
      }
    }


    /// <summary>
    /// Raises the <see cref="LinkClicked"/> event.
    /// </summary>
    /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
    protected virtual void OnLinkClicked(EventArgs e)
    {
      if (this.LinkClicked != null)
        this.LinkClicked(this, e);
    }

    /// <summary>
    /// Handles the <see cref="E:Link.LinkClicked"/> event.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="LinkLabelLinkClickedEventArgs"/> instance containing the event data.</param>
    void Link_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
      // The link-specific event data is passed on as plain EventArgs.
      OnLinkClicked(e);
    }

    /// <summary>
    /// Releases the unmanaged resources used by the <see cref="T:System.ComponentModel.Component"/> and optionally releases the managed resources.
    /// </summary>
    /// <param name="bIsDisposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
    protected override void Dispose( bool bIsDisposing )
    {
      if (!IsDisposed)
      {
        if (bIsDisposing)
        {
          // Only the reference is dropped here; the label is in Controls, so the base disposal
          // disposes it.
          m_objLink = null;
        }
        // Clearing the subscribers releases the objects that hold them even if the control itself
        // stays referenced.
        LinkClicked = null;        
      }
    
      base.Dispose (bIsDisposing);
    }
  }

}
