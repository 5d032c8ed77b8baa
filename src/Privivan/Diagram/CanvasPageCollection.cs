using Privivan.Ui;

namespace Privivan.Diagram
{
	/// <summary>
	/// The pages of a <see cref="CanvasDocument" />.
	/// </summary>
	public class CanvasPageCollection : UIElementChildCollection<CanvasPage>
	{
		/// <summary>
		/// Initializes a new instance of <see cref="CanvasPageCollection" />.
		/// </summary>
		/// <param name="objDocument">The document that owns the pages.</param>
		public CanvasPageCollection(CanvasDocument objDocument)
			: base(objDocument)
		{
		}
	}
}
