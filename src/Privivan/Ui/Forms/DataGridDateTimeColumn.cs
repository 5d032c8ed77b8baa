/*
 * Provides a DataGrid column style that draws each cell's DateTime as formatted text and edits it
 * through one hidden DateTimePicker hosted in the grid's controls. Edit places and shows the
 * picker over the current cell and subscribes to its ValueChanged. The first change sets the
 * editing flag and notifies the grid, and Commit or Abort later writes or discards the value and
 * unsubscribes. Cell values that cannot be cast to DateTime are shown and edited as DefaultValue.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Privivan.Ui.Forms
{
  public class DataGridDateTimeColumn
    : DataGridColumnStyle
  {
    private bool m_bIsEditing;
    private DataGridDateTimePicker m_dtDateTimePicker = new DataGridDateTimePicker();
    private String m_strFormat = "d";
    private DateTime m_dtDefaultValue = DateTime.MinValue;

    public DataGridDateTimeColumn()
    {
      m_dtDateTimePicker.Visible = false;
      m_dtDateTimePicker.Format = DateTimePickerFormat.Custom;
      m_dtDateTimePicker.CustomFormat = m_strFormat;
      // Replaces the DateTime.MinValue initializer, so by default unreadable cells fall back to
      // the picker's MinDate.
      m_dtDefaultValue = m_dtDateTimePicker.MinDate;
    }

    public String Format
    {
      get
      {
        return m_strFormat;
      }
      set
      {
        m_strFormat = value;
        m_dtDateTimePicker.CustomFormat = m_strFormat;
        Invalidate();
      }
    }

    public DateTime DefaultValue
    {
      get { return m_dtDefaultValue; }
      set { m_dtDefaultValue = value; }
    }

    private DateTime GetDateTimeAtRow( CurrencyManager source, int rowNum )
    {
      try
      {
        // Any failure, such as a DBNull or non-DateTime value, yields DefaultValue instead of
        // throwing during Paint or Edit.
        return (DateTime)GetColumnValueAtRow( source, rowNum );
      }
      catch
      {
        return m_dtDefaultValue;
      }
    }


    protected override void Abort( int rowNum )
    {
      m_bIsEditing = false;
      m_dtDateTimePicker.ValueChanged -= TimePickerValueChanged;
      Invalidate();
    }

    protected override bool Commit( CurrencyManager dataSource, int rowNum )
    {
      // Shrinks the picker to an empty rectangle so it no longer covers the cell once the edit
      // ends.
      m_dtDateTimePicker.Bounds = new Rectangle( 0, 0, 0, 0 );
      m_dtDateTimePicker.ValueChanged -= TimePickerValueChanged;

      // When the value was never changed during this edit, nothing is written back and the commit
      // counts as successful.
      if( !m_bIsEditing )
      {
        return true;
      }

      m_bIsEditing = false;

      try
      {
        DateTime dt = m_dtDateTimePicker.Value;
        SetColumnValueAtRow( dataSource, rowNum, dt );
      }
      catch( Exception )
      {
        // A failed write resets the editing state and unsubscribes, and returning false tells the
        // grid the commit did not succeed.
        Abort( rowNum );
        return false;
      }

      Invalidate();
      return true;
    }

    protected override void Edit( CurrencyManager source, int rowNum, Rectangle bounds, bool readOnly, String displayText, bool cellIsVisible )
    {
      m_dtDateTimePicker.Visible = false;
      DateTime edVal = GetDateTimeAtRow( source, rowNum );

      if( cellIsVisible )
      {
        // A MinValue cell, which is also what a failed read returns unless DefaultValue was
        // changed, opens the picker at its MinDate instead.
        if( edVal != DateTime.MinValue )
        {
          m_dtDateTimePicker.Value = edVal;
        }
        else
        {
          m_dtDateTimePicker.Value = m_dtDateTimePicker.MinDate;
        }

        m_dtDateTimePicker.Visible = true;
        m_dtDateTimePicker.ValueChanged += TimePickerValueChanged;
        // Insets the picker two pixels on each side, so cell bounds (10, 20, 120, 24) give the
        // picker (12, 22, 116, 20).
        m_dtDateTimePicker.Bounds = new Rectangle( bounds.X + 2, bounds.Y + 2, bounds.Width - 4, bounds.Height - 4 );
      }
      else
      {
        if( edVal != DateTime.MinValue )
        {
          m_dtDateTimePicker.Value = edVal;
          m_dtDateTimePicker.Visible = false;
        }
        else
        {
          m_dtDateTimePicker.Value = m_dtDateTimePicker.MinDate;
        }
      }

      if( m_dtDateTimePicker.Visible )
      {
        DataGridTableStyle.DataGrid.Invalidate( bounds );
      }

      m_dtDateTimePicker.Focus();
    }

    protected override Size GetPreferredSize( Graphics g, Object value )
    {
      // The extra four pixels match the two-pixel inset on each side used when the picker is
      // placed over a cell.
      return new Size( 100, m_dtDateTimePicker.PreferredHeight + 4 );
    }

    protected override int GetMinimumHeight()
    {
      return m_dtDateTimePicker.PreferredHeight + 4;
    }

    protected override int GetPreferredHeight( Graphics g, Object value )
    {
      return m_dtDateTimePicker.PreferredHeight + 4;
    }

    protected override void Paint( Graphics g, Rectangle bounds, CurrencyManager source, int rowNum )
    {
      Paint( g, bounds, source, rowNum, false );
    }

    protected override void Paint( Graphics g, Rectangle bounds, CurrencyManager source, int rowNum, bool alignToRight )
    {
      Paint( g, bounds, source, rowNum, Brushes.Red, Brushes.Blue, alignToRight );
    }

    protected override void Paint( Graphics g, Rectangle bounds, CurrencyManager source, int rowNum, Brush backBrush, Brush foreBrush, bool alignToRight )
    {
      DateTime val = GetDateTimeAtRow( source, rowNum );
      Rectangle rc = bounds;

      g.FillRectangle( backBrush, rc );
      rc.Offset( 0, 2 );
      rc.Height -= 2;

      g.DrawString( val.ToString( m_strFormat ), DataGridTableStyle.DataGrid.Font, foreBrush, rc );
    }

    protected override void SetDataGridInColumn( DataGrid value )
    {
      base.SetDataGridInColumn( value );

      if( m_dtDateTimePicker.Parent != null )
      {
        m_dtDateTimePicker.Parent.Controls.Remove( m_dtDateTimePicker );
      }

      if( value != null )
      {
        value.Controls.Add( m_dtDateTimePicker );
      }
    }

    private void TimePickerValueChanged( Object sender, EventArgs e )
    {
      // Unsubscribing here means only the first value change in each edit marks the column as
      // editing and calls ColumnStartedEditing.
      m_dtDateTimePicker.ValueChanged -= TimePickerValueChanged;
      m_bIsEditing = true;
      ColumnStartedEditing( m_dtDateTimePicker );
    }

    /// <summary> 
    /// Ctl that we construct for Datetime editing
    /// </summary>
    public class DataGridDateTimePicker
      : DateTimePicker
    {
      /// <summary> 
      /// Handle the key events 
      /// </summary>
      /// <param name="m">Message</param>
      /// <returns>bool</returns>
      protected override bool ProcessKeyMessage( ref Message m )
      {
        // Hands key messages straight to ProcessKeyEventArgs, so the picker raises its own key
        // events without the parent ProcessKeyPreview step the base method performs first.
        return ProcessKeyEventArgs( ref m );
      }
    }
  }

}
