namespace Privivan.Ui.Forms
{
	/// <summary>Describes a tab page's border style.</summary>
	public enum ETabBorderStyle : byte
	{
		/// <summary>No border.</summary>
		None = 0,

		/// <summary>Solid filled on the left side.</summary>
		SolidLeft = 1,

		/// <summary>Vertically gradient filled on the left.</summary>
		GradientLeft = 2,

		/// <summary>Vertically gradient filled on the left with shadow</summary>
		GradientLeftShadow = 3,

		/// <summary>Vertically gradient filled on the top.</summary>
		GradientTop = 4,

		/// <summary>Thin border for the content only(becomes open at left).</summary>
		Content = 5
	}
}
