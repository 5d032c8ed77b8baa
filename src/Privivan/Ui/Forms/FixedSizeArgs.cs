/*
 * Event data holding a control size, a display size and which dimensions of the layout changed.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace Privivan.Ui.Forms
{
  public class FixedSizeArgs : EventArgs
  {

    public FixedSizeArgs( Size szControlSize, Size szDisplaySize, EFixedSizeLayoutOptions intLayoutUpdated )
    {
      this.ControlSize = szControlSize;
      this.DisplaySize = szDisplaySize;
      this.LayoutUpdated = intLayoutUpdated;
    }


    public FixedSizeArgs( Size szControlSize, Size szDisplaySize, BoundsSpecified intSpecified )
    {


      EFixedSizeLayoutOptions intLayoutUpdated = EFixedSizeLayoutOptions.None;


      // Maps BoundsSpecified onto EFixedSizeLayoutOptions, carrying over Width and Height and
      // ignoring location bits. BoundsSpecified.Size gives Width | Height, and
      // BoundsSpecified.Location leaves None.
      if( ( intSpecified & BoundsSpecified.Width ) == BoundsSpecified.Width )
      {
        intLayoutUpdated |= EFixedSizeLayoutOptions.Width;
      }

      if( ( intSpecified & BoundsSpecified.Height ) == BoundsSpecified.Height )
      {
        intLayoutUpdated |= EFixedSizeLayoutOptions.Height;
      }

      this.ControlSize = szControlSize;
      this.DisplaySize = szDisplaySize;
      this.LayoutUpdated = intLayoutUpdated;
    }

    /// <summary>
    /// ControlSize is read-only after construction, unlike DisplaySize and LayoutUpdated, which any
    /// holder of the args can change.
    /// </summary>
    public Size ControlSize
    {
      get;
      private set;
    }

    public Size DisplaySize
    {
      get;
      set;
    }

    public EFixedSizeLayoutOptions LayoutUpdated
    {
      get;
      set;
    }
  }
}
