using System;

namespace Privivan.Ui.Forms {
	/// <summary>
	/// Herkunft der Terminzellen je Tag
	/// </summary>
	[Serializable]
	public enum EDayViewQueryMode : byte {
		/// <summary>
		/// Aus einem Zwischenspeicher
		/// </summary>
		Cache = 0,

		/// <summary>
		/// Asynchn vom Server
		/// </summary>
		ServerAsync = 1,
	}
}
