/*
 * Supplies fixed colors for tool strip, menu and status strip rendering by overriding the color
 * properties of UiProfessionalColorTable, whose progress colors stay in effect. The static fields
 * hold the shared parts of the scheme, built once per type. Each property returns either one of
 * these fields or its own literal, so related surfaces match: tool strips and the image margin
 * share one three-step bar gradient, and menu strips, panels, rafting containers and status strips
 * share one two-step gradient. The table keeps no instance state and needs no call order, and each
 * property returns the same color on every read.
 */
using System.Drawing;

namespace Privivan.Ui.Forms
{
	/// <summary>
	/// The color table of the blue Luna scheme, the default of the program's forms and UI service:
	/// tool strips, menus and status strips keep these colors whatever theme the system runs. The
	/// progress colors are those of <see cref="UiProfessionalColorTable"/>.
	/// </summary>
	public class BlueLunaProfessionalColorTable : UiProfessionalColorTable
	{
		#region Colors of the scheme

		/// <summary>
		/// Light, middle and dark steps of the bar gradient, read in that order by both the tool
		/// strip and the image margin properties, so a change here alters both surfaces. Every
		/// color in this table is opaque, since the three-argument Color.FromArgb sets alpha to
		/// 255.
		/// </summary>
		private static readonly Color s_objBarLight = Color.FromArgb(227, 239, 255);
		private static readonly Color s_objBarMiddle = Color.FromArgb(203, 225, 252);
		private static readonly Color s_objBarDark = Color.FromArgb(123, 164, 224);
		/// <summary>
		/// Begin and end of the two-step gradient behind menu strips, tool strip panels, content
		/// panels, rafting containers and status strips.
		/// </summary>
		private static readonly Color s_objMenuBarBegin = Color.FromArgb(158, 190, 245);
		private static readonly Color s_objMenuBarEnd = Color.FromArgb(196, 218, 250);
		/// <summary>
		/// Only ToolStripBorder reads this; MenuBorder returns its own literal.
		/// </summary>
		private static readonly Color s_objBorder = Color.FromArgb(59, 97, 156);
		/// <summary>
		/// Outline shared by selected and pressed buttons and by menu items.
		/// </summary>
		private static readonly Color s_objItemBorder = Color.FromArgb(0, 0, 128);
		private static readonly Color s_objSeparatorDark = Color.FromArgb(106, 140, 203);
		/// <summary>
		/// Hover gradient of selected buttons; selected menu items use only its begin and end steps
		/// and skip the middle one.
		/// </summary>
		private static readonly Color s_objHoverBegin = Color.FromArgb(255, 255, 222);
		private static readonly Color s_objHoverMiddle = Color.FromArgb(255, 225, 172);
		private static readonly Color s_objHoverEnd = Color.FromArgb(255, 203, 136);
		/// <summary>
		/// The begin step also serves as the pressed button highlight and as the selected and
		/// pressed check backgrounds.
		/// </summary>
		private static readonly Color s_objPressedBegin = Color.FromArgb(254, 128, 62);
		private static readonly Color s_objPressedMiddle = Color.FromArgb(255, 177, 109);
		private static readonly Color s_objPressedEnd = Color.FromArgb(255, 223, 154);
		/// <summary>
		/// The checked gradient starts at the same value the pressed gradient ends with.
		/// </summary>
		private static readonly Color s_objCheckedBegin = Color.FromArgb(255, 223, 154);
		private static readonly Color s_objCheckedMiddle = Color.FromArgb(255, 195, 116);
		private static readonly Color s_objCheckedEnd = Color.FromArgb(255, 166, 76);

		#endregion

		/// <summary>
		/// Nothing to set up: every color comes from a static field or a literal.
		/// </summary>
		public BlueLunaProfessionalColorTable()
		{
		}

		#region Buttons

		/// <summary>
		/// Same literal as MenuItemSelected, so a hovered button and a selected menu item share one
		/// highlight.
		/// </summary>
		public override Color ButtonSelectedHighlight => Color.FromArgb(255, 238, 194);
		public override Color ButtonSelectedBorder => s_objItemBorder;
		public override Color ButtonSelectedGradientBegin => s_objHoverBegin;
		public override Color ButtonSelectedGradientMiddle => s_objHoverMiddle;
		public override Color ButtonSelectedGradientEnd => s_objHoverEnd;
		public override Color ButtonPressedHighlight => s_objPressedBegin;
		public override Color ButtonPressedBorder => s_objItemBorder;
		public override Color ButtonPressedGradientBegin => s_objPressedBegin;
		public override Color ButtonPressedGradientMiddle => s_objPressedMiddle;
		public override Color ButtonPressedGradientEnd => s_objPressedEnd;
		/// <summary>
		/// Same literal as CheckBackground.
		/// </summary>
		public override Color ButtonCheckedHighlight => Color.FromArgb(255, 192, 111);
		public override Color ButtonCheckedGradientBegin => s_objCheckedBegin;
		public override Color ButtonCheckedGradientMiddle => s_objCheckedMiddle;
		public override Color ButtonCheckedGradientEnd => s_objCheckedEnd;
		public override Color CheckBackground => Color.FromArgb(255, 192, 111);
		public override Color CheckSelectedBackground => s_objPressedBegin;
		public override Color CheckPressedBackground => s_objPressedBegin;

		#endregion

		#region Grip, separators and image margin

		public override Color GripDark => Color.FromArgb(39, 65, 118);
		public override Color GripLight => Color.White;
		public override Color SeparatorDark => s_objSeparatorDark;
		public override Color SeparatorLight => Color.FromArgb(241, 249, 255);
		public override Color ImageMarginGradientBegin => s_objBarLight;
		public override Color ImageMarginGradientMiddle => s_objBarMiddle;
		public override Color ImageMarginGradientEnd => s_objBarDark;

		#endregion

		#region Menus

		public override Color MenuBorder => Color.FromArgb(0, 45, 150);
		public override Color MenuItemBorder => s_objItemBorder;
		public override Color MenuItemSelected => Color.FromArgb(255, 238, 194);
		public override Color MenuItemSelectedGradientBegin => s_objHoverBegin;
		public override Color MenuItemSelectedGradientEnd => s_objHoverEnd;
		/// <summary>
		/// Pressed menu items start at the light bar step but take their middle and end steps from
		/// their own literals.
		/// </summary>
		public override Color MenuItemPressedGradientBegin => s_objBarLight;
		public override Color MenuItemPressedGradientMiddle => Color.FromArgb(161, 197, 249);
		public override Color MenuItemPressedGradientEnd => Color.FromArgb(94, 131, 200);
		public override Color MenuStripGradientBegin => s_objMenuBarBegin;
		public override Color MenuStripGradientEnd => s_objMenuBarEnd;

		#endregion

		#region Tool strips, panels and status strip

		public override Color ToolStripBorder => s_objBorder;
		public override Color ToolStripDropDownBackground => Color.FromArgb(246, 246, 246);
		public override Color ToolStripGradientBegin => s_objBarLight;
		public override Color ToolStripGradientMiddle => s_objBarMiddle;
		public override Color ToolStripGradientEnd => s_objBarDark;
		public override Color ToolStripContentPanelGradientBegin => s_objMenuBarBegin;
		public override Color ToolStripContentPanelGradientEnd => s_objMenuBarEnd;
		public override Color ToolStripPanelGradientBegin => s_objMenuBarBegin;
		public override Color ToolStripPanelGradientEnd => s_objMenuBarEnd;
		/// <summary>
		/// The overflow button gradient uses three literals of its own rather than the bar steps.
		/// </summary>
		public override Color OverflowButtonGradientBegin => Color.FromArgb(127, 177, 250);
		public override Color OverflowButtonGradientMiddle => Color.FromArgb(82, 127, 208);
		public override Color OverflowButtonGradientEnd => Color.FromArgb(0, 53, 145);
		public override Color RaftingContainerGradientBegin => s_objMenuBarBegin;
		public override Color RaftingContainerGradientEnd => s_objMenuBarEnd;
		public override Color StatusStripGradientBegin => s_objMenuBarBegin;
		public override Color StatusStripGradientEnd => s_objMenuBarEnd;

		#endregion
	}
}
