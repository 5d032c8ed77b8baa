using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Privivan.Ui.Forms
{
	/// <summary>
	/// A page of a <see cref="TabControlBase"/>. The owning control shows only the selected page,
	/// places it on its display rectangle and paints the page's tab from its <see cref="Text"/>.
	/// </summary>
	[Designer(typeof(TabPageBaseDesigner))]
	[ToolboxItem(false)]
	[DefaultProperty("Text")]
	public class TabPageBase : Panel
	{
		public TabPageBase()
		{
		}

		/// <summary>
		/// Gets or sets the text shown on the page's tab; a change repaints the owning control.
		/// </summary>
		[Browsable(true)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Localizable(true)]
		public override string Text
		{
			get
			{
				return base.Text;
			}
			set
			{
				if (base.Text != value)
				{
					base.Text = value;
					InvalidateTabControl();
				}
			}
		}

		/// <summary>
		/// Gets the tab control holding this page; null while the page is not in one.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		protected TabControlBase TabControl
		{
			get
			{
				return Parent as TabControlBase;
			}
		}

		/// <summary>
		/// Repaints this page's tab in the owning control; does nothing outside a tab control.
		/// </summary>
		protected void InvalidateTabControl()
		{
			TabControlBase objOwner = TabControl;
			if (objOwner != null)
			{
				objOwner.InvalidateTabPage(this);
			}
		}

		protected override Control.ControlCollection CreateControlsInstance()
		{
			return new TabPageBaseControlCollection(this);
		}

		protected override void OnForeColorChanged(EventArgs e)
		{
			base.OnForeColorChanged(e);
			// The tab text of some controls is drawn in the page's fore colour.
			InvalidateTabControl();
		}
	}
}
