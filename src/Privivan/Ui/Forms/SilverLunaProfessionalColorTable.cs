/*
 * Gives tool strips, menus and status strips a fixed silver scheme by overriding
 * UiProfessionalColorTable color properties, leaving its progress colors as they are. The shared
 * colors live in static fields created once per type, and most overrides return one of them, so
 * every surface that reuses a field changes with it. The bar steps feed both the tool strip and
 * image margin gradients, and the menu bar pair feeds every panel and strip background. The hover,
 * pressed and checked triples drive button and menu item states. No instance state is kept, and
 * every property returns the same color each time.
 */
using System.Drawing;

namespace Privivan.Ui.Forms
{
	/// <summary>
	/// The color table of the silver (metallic) Luna scheme: tool strips, menus and status strips
	/// keep these colors whatever theme the system runs, so the program looks the same everywhere.
	/// The progress colors are those of <see cref="UiProfessionalColorTable"/>.
	/// </summary>
	public class SilverLunaProfessionalColorTable : UiProfessionalColorTable
	{
		#region Colors of the scheme

		/// <summary>
		/// Three steps of the bar gradient; ToolStripGradient and ImageMarginGradient read these
		/// same fields in the same order. The three-argument Color.FromArgb makes every color here
		/// fully opaque.
		/// </summary>
		private static readonly Color s_objBarLight = Color.FromArgb(249, 249, 255);
		private static readonly Color s_objBarMiddle = Color.FromArgb(225, 226, 236);
		private static readonly Color s_objBarDark = Color.FromArgb(147, 145, 176);
		/// <summary>
		/// This pair is used for the menu strip, content panel, tool strip panel, rafting container
		/// and status strip backgrounds.
		/// </summary>
		private static readonly Color s_objMenuBarBegin = Color.FromArgb(215, 215, 229);
		private static readonly Color s_objMenuBarEnd = Color.FromArgb(243, 243, 247);
		/// <summary>
		/// Serves both ToolStripBorder and MenuBorder, so tool strips and drop-down menus share one
		/// outline.
		/// </summary>
		private static readonly Color s_objBorder = Color.FromArgb(124, 124, 148);
		/// <summary>
		/// Outline of selected and pressed buttons and of menu items.
		/// </summary>
		private static readonly Color s_objItemBorder = Color.FromArgb(75, 75, 111);
		private static readonly Color s_objSeparatorDark = Color.FromArgb(110, 109, 143);
		/// <summary>
		/// Hover triple for selected buttons; MenuItemSelectedGradient uses only its begin and end.
		/// </summary>
		private static readonly Color s_objHoverBegin = Color.FromArgb(255, 255, 222);
		private static readonly Color s_objHoverMiddle = Color.FromArgb(255, 225, 172);
		private static readonly Color s_objHoverEnd = Color.FromArgb(255, 203, 136);
		/// <summary>
		/// The begin step is reused for ButtonPressedHighlight, CheckSelectedBackground and
		/// CheckPressedBackground.
		/// </summary>
		private static readonly Color s_objPressedBegin = Color.FromArgb(254, 128, 62);
		private static readonly Color s_objPressedMiddle = Color.FromArgb(255, 177, 109);
		private static readonly Color s_objPressedEnd = Color.FromArgb(255, 223, 154);
		/// <summary>
		/// Begins at the value the pressed triple ends with, so the checked and pressed gradients
		/// share that color.
		/// </summary>
		private static readonly Color s_objCheckedBegin = Color.FromArgb(255, 223, 154);
		private static readonly Color s_objCheckedMiddle = Color.FromArgb(255, 195, 116);
		private static readonly Color s_objCheckedEnd = Color.FromArgb(255, 166, 76);

		#endregion

		/// <summary>
		/// Empty, since all colors are static fields or literals.
		/// </summary>
		public SilverLunaProfessionalColorTable()
		{
		}

		#region Buttons

		/// <summary>
		/// Shares its literal with MenuItemSelected.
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
		/// Shares its literal with CheckBackground.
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

		public override Color GripDark => Color.FromArgb(84, 84, 117);
		/// <summary>
		/// The grip and both separator lines use plain white for their light line.
		/// </summary>
		public override Color GripLight => Color.White;
		public override Color SeparatorDark => s_objSeparatorDark;
		public override Color SeparatorLight => Color.White;
		public override Color ImageMarginGradientBegin => s_objBarLight;
		public override Color ImageMarginGradientMiddle => s_objBarMiddle;
		public override Color ImageMarginGradientEnd => s_objBarDark;

		#endregion

		#region Menus

		public override Color MenuBorder => s_objBorder;
		public override Color MenuItemBorder => s_objItemBorder;
		public override Color MenuItemSelected => Color.FromArgb(255, 238, 194);
		public override Color MenuItemSelectedGradientBegin => s_objHoverBegin;
		public override Color MenuItemSelectedGradientEnd => s_objHoverEnd;
		/// <summary>
		/// Pressed menu items use three literals of their own instead of the bar steps.
		/// </summary>
		public override Color MenuItemPressedGradientBegin => Color.FromArgb(232, 233, 242);
		public override Color MenuItemPressedGradientMiddle => Color.FromArgb(184, 185, 202);
		public override Color MenuItemPressedGradientEnd => Color.FromArgb(172, 170, 194);
		public override Color MenuStripGradientBegin => s_objMenuBarBegin;
		public override Color MenuStripGradientEnd => s_objMenuBarEnd;

		#endregion

		#region Tool strips, panels and status strip

		public override Color ToolStripBorder => s_objBorder;
		public override Color ToolStripDropDownBackground => Color.FromArgb(253, 250, 255);
		public override Color ToolStripGradientBegin => s_objBarLight;
		public override Color ToolStripGradientMiddle => s_objBarMiddle;
		public override Color ToolStripGradientEnd => s_objBarDark;
		public override Color ToolStripContentPanelGradientBegin => s_objMenuBarBegin;
		public override Color ToolStripContentPanelGradientEnd => s_objMenuBarEnd;
		public override Color ToolStripPanelGradientBegin => s_objMenuBarBegin;
		public override Color ToolStripPanelGradientEnd => s_objMenuBarEnd;
		/// <summary>
		/// The overflow button gradient also has its own literals.
		/// </summary>
		public override Color OverflowButtonGradientBegin => Color.FromArgb(186, 185, 206);
		public override Color OverflowButtonGradientMiddle => Color.FromArgb(156, 155, 180);
		public override Color OverflowButtonGradientEnd => Color.FromArgb(118, 116, 146);
		public override Color RaftingContainerGradientBegin => s_objMenuBarBegin;
		public override Color RaftingContainerGradientEnd => s_objMenuBarEnd;
		public override Color StatusStripGradientBegin => s_objMenuBarBegin;
		public override Color StatusStripGradientEnd => s_objMenuBarEnd;

		#endregion
	}
}
