namespace Privivan.Ui.Forms
{
	/// <summary>Describes the options when measuring an active menu item.</summary>
	public enum EActiveMenuItemMeasureOptions : byte
	{
		/// <summary>No measurement performed.</summary>
		None = 0,

		/// <summary>The title only.</summary>
		TitleOnly = 1,

		/// <summary>The title and description only.</summary>
		TitleAndDescriptionOnly = 2,

		/// <summary>The title, description, and image.</summary>
		All = 3
	}
}
