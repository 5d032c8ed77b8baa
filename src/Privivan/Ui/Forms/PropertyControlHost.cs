/*
 * Wraps a PropertyControl in a tool strip item so it can sit on tool strips, menu strips and
 * context menus. The parameterless constructor builds the hosted control itself and turns off auto
 * sizing, and the name constructor chains to it. Most properties pass reads and writes straight
 * through to the hosted control, and Initialize hands the selected object and property name on to
 * it. The constructor that takes an arbitrary control throws.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Privivan.Globalization;
using System.Windows.Forms.Design;

namespace Privivan.Ui.Forms
{
	[ToolStripItemDesignerAvailability (ToolStripItemDesignerAvailability.ToolStrip |
		ToolStripItemDesignerAvailability.MenuStrip | 
		ToolStripItemDesignerAvailability.ContextMenuStrip)]
	public class PropertyControlHost: ToolStripControlHost
	{
		/// <summary>
		/// A static factory is used because a base constructor argument cannot touch instance
		/// members.
		/// </summary>
		public PropertyControlHost(): base(CreateControlInstance())
		{
			// With auto sizing off, the item keeps whatever size it is given instead of sizing to
			// the control.
			AutoSize = false;
		}
		public PropertyControlHost(string strName): this()
		{
			Name = strName;
		}
		public PropertyControlHost(Control objControl): base(objControl)
		{
			// The base constructor has already hosted objControl before this throws.
			throw new NotSupportedException();
		}

		private static Control CreateControlInstance()
		{
			return new PropertyControl();
		}

		public void Initialize(object objSelectedObject, string strPropertyName)
		{
			Control.Initialize(objSelectedObject, strPropertyName);
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool Autosize
		{
			get{ return AutoSize; }
			// Reads report AutoSize, which the constructors set to false; every write throws.
			set { throw new NotSupportedException(); }
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public PropertyControl Control { get { return base.Control as PropertyControl; } }
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ICultureManager CultureManager
		{
			get{ return Control.CultureManager; }
			set{ Control.CultureManager = value; }
		}
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public RefreshProperties RefreshProperties
		{
			get{ return Control.RefreshProperties; }
		}
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Type CustomEditor
		{
			get{ return Control.CustomEditor; }
			set{ Control.CustomEditor = value; }
		}
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DefaultValue(HorizontalAlignment.Left)]
		public HorizontalAlignment PropertyTextAlign { 
			get{ return Control.TextAlign; }
			set {Control.TextAlign = value; }
		}
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DefaultValue(false)]
		public bool Multiline
		{
			get{ return Control.Multiline; }
			set{ Control.Multiline = value; }
		}
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DefaultValue(BorderStyle.Fixed3D)]
		new public BorderStyle BorderStyle
		{
			get{ return Control.BorderStyle; }
			set{ Control.BorderStyle = value; }
		}
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DefaultValue(ScrollBars.None)]
		new public ScrollBars ScrollBars
		{
			get{ return Control.ScrollBars; }
			set{ Control.ScrollBars = value; }
		}
	}
}
