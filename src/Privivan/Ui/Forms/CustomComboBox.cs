/*
 * An owner-drawn, read-only combo box base that derives item height from font and padding and
 * leaves item painting to subclasses. The constructor fixes draw mode, drop-down style and item
 * height. The new ItemHeight, DrawMode and DropDownStyle setters throw, so these cannot be changed
 * from outside, and height is instead recomputed whenever Font or Padding changes. An optional
 * culture manager is tracked so that a culture change repaints the control, and CurrentCulture
 * falls back to a default when none is set.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Privivan.Drawing;
using Privivan.Globalization;

namespace Privivan.Ui.Forms
{
	public abstract class CustomComboBox : ComboBox
	{
		/// <summary>
		/// Each subclass must paint its own items, because the base fixes the draw mode to
		/// owner-drawn.
		/// </summary>
		protected abstract override void OnDrawItem(DrawItemEventArgs e);

		protected CustomComboBox()
		{
			base.DrawMode = DrawMode.OwnerDrawFixed;
			base.DropDownStyle = ComboBoxStyle.DropDownList;
			// GetItemHeight is virtual and runs here before a subclass constructor body; the shown
			// overrides read only Font and Padding, which are already usable.
			base.ItemHeight = GetItemHeight();
		}

		private ICultureManager m_objCultureManager;

		/// <summary>
		/// Subscribes through the field, not the parameter, so the field must be assigned first, as
		/// the CultureManager setter does.
		/// </summary>
		private void AddCultureManagerListeners(ICultureManager value)
		{
			m_objCultureManager.CurrentCultureChanged += CultureManager_CurrentCultureChanged;
		}

		private void RemoveCultureManagerListeners(ICultureManager value)
		{
			m_objCultureManager.CurrentCultureChanged -= CultureManager_CurrentCultureChanged;
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ICultureManager CultureManager
		{
			get { return m_objCultureManager; }
			set
			{
				// Assigning the same instance does nothing, which avoids a double subscription; a
				// replaced manager is detached before the new one is stored.
				if (m_objCultureManager != value)
				{
					if (m_objCultureManager != null)
					{
						RemoveCultureManagerListeners(m_objCultureManager);
						m_objCultureManager = null;
					}
					m_objCultureManager = value;
					if (m_objCultureManager != null)
					{
						AddCultureManagerListeners(m_objCultureManager);
					}
				}
			}
		}

		private void CultureManager_CurrentCultureChanged(object sender, CultureChangedEventArgs e)
		{
			// Repaints so the owner-drawn items are drawn again with the new culture.
			Invalidate();
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		protected CultureInfo CurrentCulture
		{
			get
			{
				// Uses the manager's culture when one is attached and otherwise the shared
				// default; CurrentUICulture below always uses the thread's UI culture instead.
				if (m_objCultureManager != null)
				{
					return CultureManagerUtility.GetRequiredCulture(m_objCultureManager);
				}
				return CultureManagerUtility.DefaultCulture;
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		protected CultureInfo CurrentUICulture
		{
			get
			{
				return CultureInfo.CurrentUICulture;
			}
		}
		[Browsable(true)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public new Padding Padding
		{
			get { return base.Padding; }
			set { base.Padding = value; }
		}

		protected override void OnFontChanged(EventArgs e)
		{
			// Recomputes the height before the base raises FontChanged, so listeners see the new
			// item height.
			UpdateItemHeight();
			base.OnFontChanged(e);
		}

		protected override void OnPaddingChanged(EventArgs e)
		{
			UpdateItemHeight();
			base.OnPaddingChanged(e);
		}

		/// <summary>
		/// Returns a square as tall as the item minus vertical padding, inset by Padding.Left and
		/// centred vertically; for example, height 40 with padding 4 top and bottom gives a
		/// 32-pixel icon at Top + 4.
		/// </summary>
		protected RectangleF GetIconBounds(DrawItemEventArgs e)
		{
			var bounds = e.Bounds;
			var padding = Padding;
			float fIconSize = bounds.Height - padding.Vertical;
			return new System.Drawing.RectangleF(bounds.Left + padding.Left, bounds.Top + (bounds.Height - fIconSize) / 2, fIconSize, fIconSize);
		}

		/// <summary>
		/// Same layout, but never taller than the image: height 40, image height 24 and 8 vertical
		/// padding give min(40, 24) − 8 = 16, placed at Top + 12.
		/// </summary>
		protected RectangleF GetIconBounds(DrawItemEventArgs e, Image objImage)
		{
			var bounds = e.Bounds;
			var padding = Padding;
			float fIconSize = Math.Min(bounds.Height, objImage.Height) - padding.Vertical;
			return new System.Drawing.RectangleF(bounds.Left + padding.Left, bounds.Top + (bounds.Height - fIconSize) / 2, fIconSize, fIconSize);
		}

		protected void UpdateItemHeight()
		{
			base.ItemHeight = GetItemHeight();
		}

		protected virtual int GetItemHeight()
		{
			// For example, font height 13 with padding 2 top and bottom gives an item height of
			// 17.
			return Font.Height + Padding.Vertical;
		}

		[Obsolete]
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public new int ItemHeight
		{
			get { return base.ItemHeight; }
			// Height is derived from Font and Padding, so subclasses override GetItemHeight
			// instead of setting this.
			set { throw new NotSupportedException(); }
		}

		[Obsolete]
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public new DrawMode DrawMode
		{
			get { return base.DrawMode; }
			set { throw new NotSupportedException(); }
		}

		[Obsolete]
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public new ComboBoxStyle DropDownStyle
		{
			get { return base.DropDownStyle; }
			set { throw new NotSupportedException(); }
		}

		protected override void Dispose(bool bIsDisposing)
		{
			if (!IsDisposed)
			{
				if (bIsDisposing)
				{
					// Clears the items and detaches from the culture manager so that its event no
					// longer references this control.
					Items.Clear();
					if (m_objCultureManager != null)
					{
						RemoveCultureManagerListeners(m_objCultureManager);
						m_objCultureManager = null;
					}
				}
			}
			base.Dispose(bIsDisposing);
		}

	}
}
