
namespace Privivan.Diagram.Shapes
{
	/// <summary>
	/// Specifies the common functionality for a shape that supports in place edit.
	/// </summary>
	public interface IInPlaceEditableShape : 
		IShape
	{
		#region Methods
		/// <summary>
		/// Begins the in place edit.
		/// </summary>
		/// <param name="objEditor">ShapeInPlaceEditor with the options.</param>
		void BeginInPlaceEdit(ShapeInPlaceEditor objEditor);
		
		/// <summary>
		/// Ends the in place edit.
		/// </summary>
		/// <param name="objEditor">ShapeInPlaceEditor with the options.</param>
		void EndInPlaceEdit(ShapeInPlaceEditor objEditor);
		#endregion
	}
}
