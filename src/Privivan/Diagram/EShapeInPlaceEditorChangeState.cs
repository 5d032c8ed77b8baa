namespace Privivan.Diagram
{
	/// <summary>
	/// Stage of an in-place edit.
	/// </summary>
	public enum EShapeInPlaceEditorChangeState
	{
		Begin,
		End
	}
}
