using System;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using Privivan.Reflection;

namespace Privivan.Ui.Forms.PropertyListInternal
{
	/// <summary>
	/// The small picture of a property value that the property's editor paints (a colour, an
	/// image), shown left of the value's text.
	/// </summary>
	public class PreviewControl : Control
	{
		private PropertyEntry m_objPropertyEntry;
		private object m_objValue;
		private bool m_bShowBorder = true;

		public PreviewControl()
		{
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint | ControlStyles.SupportsTransparentBackColor, true);
			SetStyle(ControlStyles.Selectable, false);
			BackColor = Color.Transparent;
		}

		/// <summary>Gets or sets the property whose editor paints the preview.</summary>
		public PropertyEntry PropertyEntry
		{
			get
			{
				return m_objPropertyEntry;
			}
			set
			{
				m_objPropertyEntry = value;
				Invalidate();
			}
		}

		/// <summary>Gets or sets the value shown, which may differ from the property's stored value while it is edited.</summary>
		public object Value
		{
			get
			{
				return m_objValue;
			}
			set
			{
				m_objValue = value;
				Invalidate();
			}
		}

		/// <summary>Gets or sets whether a frame is drawn around the preview.</summary>
		public bool ShowBorder
		{
			get
			{
				return m_bShowBorder;
			}
			set
			{
				if (value != m_bShowBorder)
				{
					m_bShowBorder = value;
					Invalidate();
				}
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			if (m_objPropertyEntry != null)
			{
				Rectangle rcClient = ClientRectangle;
				rcClient.Inflate(-1, -1);
				PaintValue(m_objPropertyEntry, m_objValue, e.Graphics, rcClient, m_bShowBorder);
			}
		}

		/// <summary>
		/// Paints the property's current value into <paramref name="rcBounds"/> with its editor.
		/// </summary>
		public static void PaintValue(PropertyEntry objPropertyEntry, Graphics objGraphics, Rectangle rcBounds, bool bShowBorder)
		{
			if (objPropertyEntry == null)
			{
				throw new ArgumentNullException("objPropertyEntry");
			}
			PaintValue(objPropertyEntry, objPropertyEntry.Value, objGraphics, rcBounds, bShowBorder);
		}

		/// <summary>
		/// Paints <paramref name="objValue"/> with the property's editor; nothing is painted when
		/// the editor paints no values or the bounds are empty.
		/// </summary>
		public static void PaintValue(PropertyEntry objPropertyEntry, object objValue, Graphics objGraphics, Rectangle rcBounds, bool bShowBorder)
		{
			if (objPropertyEntry == null)
			{
				throw new ArgumentNullException("objPropertyEntry");
			}
			if (objGraphics == null)
			{
				throw new ArgumentNullException("objGraphics");
			}
			UITypeEditor objEditor = objPropertyEntry.PaintEditor;
			if (objEditor == null || !objPropertyEntry.IsPaintValueSupported || rcBounds.Width <= 0 || rcBounds.Height <= 0)
			{
				return;
			}
			objEditor.PaintValue(new PaintValueEventArgs(objPropertyEntry.Context, objValue, objGraphics, rcBounds));
			if (bShowBorder)
			{
				objGraphics.DrawRectangle(SystemPens.WindowText, rcBounds.X, rcBounds.Y, rcBounds.Width - 1, rcBounds.Height - 1);
			}
		}
	}
}
