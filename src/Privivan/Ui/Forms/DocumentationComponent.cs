using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace Privivan.Ui.Forms
{
  /// <summary>
  /// the DocumentationComponent component enables you to
  /// add context-sensitive help to controls. The help can appear
  /// in the following forms:
  ///  - MessageBox via the HelpRequested event
  /// All help text is stored in a Dictionary&lt;,&gt;.
  /// </summary>
  [ProvideProperty( "HelpText", typeof( Component ) ),
  ProvideProperty( "HelpShortcutKeys", typeof( Control ))]
  public class DocumentationComponent
    : Privivan.ComponentModel.DisposableComponent,
    IExtenderProvider
  {
    /// <summary>
    /// A null default lets the designer treat an unset help text as default and leave it out of the
    /// generated code.
    /// </summary>
    private const String DefaultHelpText = null;

    private Dictionary<Component, HelpDescription> m_objDescriptions;

    /// <summary>
    /// Initializes a new instance of the DocumentationComponent class.
    /// </summary>
    /// <param name="objContainer">The parent container.</param>
    public DocumentationComponent( IContainer objContainer )
      : base( objContainer )
    {
    }

    /// <summary>
    /// Gets the help description list.
    /// </summary>
    private Dictionary<Component, HelpDescription> Descriptions
    {
      get
      {
        // Created on first use, so a component that never receives help text allocates no
        // dictionary.
        if( m_objDescriptions == null )
        {
          m_objDescriptions = new Dictionary<Component, HelpDescription>();
        }

        return m_objDescriptions;
      }
    }

    /// <summary>
    /// Remove all items from the help text description list.
    /// </summary>
    public void RemoveAll()
    {
      // Event handlers are detached before the entries are dropped, so cleared components no
      // longer call back into this instance.
      foreach( Component objControl in Descriptions.Keys )
      {
        RemoveListeners( objControl );
      }

      Descriptions.Clear();
    }

    private HelpDescription GetHelpDescription( Component objComponent )
    {
      HelpDescription objDescription;

      // An exact key match comes first. Otherwise a control is matched against the hosted controls
      // of registered entries, for example the control inside a ToolStripControlHost. That
      // fallback is a linear scan.
      if( Descriptions.TryGetValue( objComponent, out objDescription ) )
      {
        return objDescription;
      }

      Control ctl = objComponent as Control;
      if( ctl != null )
      {
        foreach( HelpDescription objDesc in Descriptions.Values )
        {
          if( objDesc.Control == ctl )
          {
            return objDesc;
          }
        }
      }

      return null;
    }

    /// <summary>
    /// Gets the help text for the specified component.
    /// </summary>
    /// <param name="objComponent">
    /// The component for which to return help text.
    /// </param>
    /// <returns>The help text for the component.</returns>
    [DefaultValue( DefaultHelpText ),
    Localizable( true )]
    public string GetHelpText( Component objComponent )
    {
      HelpDescription objDescription = GetHelpDescription( objComponent );

      if( objDescription != null )
      {
        return objDescription.Text;
      }
      else
      {
        return DefaultHelpText;
      }
    }

    /// <summary>
    /// Sets the help text for the specified control.
    /// </summary>
    /// <param name="objComponent">
    /// The component for which to set help text.
    /// </param>
    /// <param name="value">The help text to set for the component.</param>
    [DefaultValue( DefaultHelpText ),
    Localizable( true )]
    public void SetHelpText( Component objComponent, String value )
    {
      bool bFound;
      HelpDescription objDescription;

      // A null component makes TryGetValue throw ArgumentNullException.
      bFound = Descriptions.TryGetValue( objComponent, out objDescription );

      bool bValueIsNullOrEmpty = String.IsNullOrEmpty( value );

      // case 1: existing entry, but value was set to NULL (or empty)
      if( bFound && bValueIsNullOrEmpty )
      {
        // Remove
        RemoveListeners( objComponent );
        Descriptions.Remove( objComponent );
        return;
      }

      // case 2: existing entry
      if( bFound )
      {
        // Only the text changes. The listeners attached when the entry was created stay in place.
        objDescription.Text = value;
        return;
      }

      // case 3: value NOT set to NULL (or empty)
      if( !bValueIsNullOrEmpty )
      {
        // fresh entry - not yet in the list
        AddListeners( objComponent );

        HelpDescription objDesc = new HelpDescription( objComponent, value );

        // Records the control that raises help events. A ToolStripControlHost stores its hosted
        // control, which is what GetHelpDescription matches on.
        Control ctl = objComponent as Control;
        if( ctl != null )
        {
          objDesc.Control = ctl;
        }
        else
        {
          ToolStripControlHost tsCtlHost = objComponent as ToolStripControlHost;

          if( tsCtlHost != null )
          {
            objDesc.Control = tsCtlHost.Control;
          }
        }

        Descriptions.Add( objComponent, objDesc );
      }
    }



    private void AddListeners( Component objComponent )
    {
      // A ToolStripControlHost is also a ToolStripItem. It therefore gets this hook on the hosted
      // control plus the owner and item hooks below.
      ToolStripControlHost tsCtlHost = objComponent as ToolStripControlHost;
      if( tsCtlHost != null )
      {
        tsCtlHost.Control.HelpRequested += Control_HelpRequested;
      }

      ToolStripItem tsItem = objComponent as ToolStripItem;
      if( tsItem != null )
      {
        // The owner is read at registration time. An item added before it has an owner gets no
        // HelpRequested hook.
        if( tsItem.Owner != null )
        {
          tsItem.Owner.HelpRequested += Control_HelpRequested;
        }

        tsItem.QueryAccessibilityHelp += Control_QueryAccessibilityHelp;
      }
      else
      {
        Control ctl = objComponent as Control;
        if( ctl != null )
        {
          ctl.HelpRequested += Control_HelpRequested;
          ctl.QueryAccessibilityHelp += Control_QueryAccessibilityHelp;
        }
      }

    }

    private void RemoveListeners( Component objComponent )
    {
      ToolStripControlHost tsCtlHost = objComponent as ToolStripControlHost;
      if( tsCtlHost != null )
      {
        if( tsCtlHost.Control != null )
        {
          tsCtlHost.Control.HelpRequested -= Control_HelpRequested;
        }
      }

      ToolStripItem tsItem = objComponent as ToolStripItem;
      if( tsItem != null )
      {
        if( tsItem.Owner != null )
        {
          tsItem.Owner.HelpRequested -= Control_HelpRequested;
        }
        tsItem.QueryAccessibilityHelp -= Control_QueryAccessibilityHelp;
      }
      else
      {
        Control ctl = objComponent as Control;
        if( ctl != null )
        {
          ctl.HelpRequested -= Control_HelpRequested;
          ctl.QueryAccessibilityHelp -= Control_QueryAccessibilityHelp;
        }
      }
    }


    /// <summary>
    /// Handle the Control.HelpRequested event for registered controls.
    /// </summary>
    /// <param name="sender">Control that is sending help request.</param>
    /// <param name="e">A HelpEventArgs representing the HelpRequested event.</param>
    private void Control_HelpRequested( object sender, HelpEventArgs e )
    {
      Component source = sender as Component;
      if( source != null && !e.Handled )
      {
        // For a ToolStrip, every selected item that has help shows it, and then the strip's own
        // help is shown if the strip is registered as well.
        ToolStrip tsSource = source as ToolStrip;
        if( tsSource != null )
        {
          foreach( ToolStripItem tsItem in tsSource.Items )
          {
            if( tsItem.Selected && GetHelpDescription( tsItem ) != null )
            {
              e.Handled = true;
              OnShowHelp( tsItem );
            }
          }
        }

        if( GetHelpDescription( source ) != null )
        {
          e.Handled = true;
          OnShowHelp( source );
        }
      }
    }

    /// <summary>
    /// Handle the Control.QueryAccessibilityHelp event for registered controls.
    /// </summary>
    /// <param name="sender">Control that is sending help request.</param>
    /// <param name="e">A QueryAccessibilityHelpEventArgs representing the QueryAccessibilityHelp event.</param>
    private void Control_QueryAccessibilityHelp( object sender, QueryAccessibilityHelpEventArgs e )
    {
    }

    /// <summary>
    /// Displays the help text for the specified control.
    /// </summary>
    /// <param name="objComponent">The control for which to show help.</param>
    protected virtual void OnShowHelp( Component objComponent )
    {
      // Overridable hook. Subclasses can replace the MessageBox display and keep the lookup rules.
      ShowHelp( objComponent );
    }



    /// <summary>
    /// Displays the help text for the specified control.
    /// </summary>
    /// <param name="objComponent">The control for which to show help.</param>
    public void ShowHelp( Component objComponent )
    {
      HelpDescription objDesc = GetHelpDescription( objComponent );

      // Shows nothing for unregistered components or empty text.
      if( objDesc != null && !String.IsNullOrEmpty( objDesc.Text ) )
      {
        MessageBox.Show( objDesc.Text );
      }
    }

    /// <summary>
    /// One entry per registered component. Control holds the control whose events are hooked, or
    /// stays null for plain components.
    /// </summary>
    private class HelpDescription
    {
      public HelpDescription( Component objComponent, String strText )
      {
        Text = strText;
        Component = objComponent;
      }

      public String Text
      {
        get;
        set;
      }

      public Component Component
      {
        get;
        private set;
      }

      public Control Control
      {
        get;
        set;
      }
    }

    protected override void Dispose( bool bIsDisposing )
    {
      // Detaches only on explicit disposal, so finalization never touches other controls.
      if( bIsDisposing )
      {
        this.RemoveAll();
      }

      base.Dispose( bIsDisposing );
    }

    #region IExtenderProvider Members

    bool IExtenderProvider.CanExtend( object extendee )
    {
      // Offers the HelpText property to any component except other documentation components.
      return ( extendee is Component ) && !( extendee is DocumentationComponent );
    }

    #endregion
  }
}
