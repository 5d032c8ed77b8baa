using System;
namespace Privivan.Diagram
{
	/// <summary>
	/// Options of the transforms between an element, its parents and the canvas.
	/// </summary>
	[Flags]
	public enum ETransformOptions
	{
		None = 0,
		/// <summary>
		/// Includes the element's client transform.
		/// </summary>
		ElementClient = 1,
		/// <summary>
		/// Includes the parents' client transforms.
		/// </summary>
		ParentClient = 2,
		ClientScrollOffset = 4,
		ParentScrollOffset = 8,
		/// <summary>
		/// Updates layouts that are suspended before transforming.
		/// </summary>
		CheckLayoutSuspended = 16,
		ApplyCanvasTransforms = 32,
		Spatial = 64,
		Default = ElementClient | ParentClient
	}
}
