using Privivan.Ui.Forms;

namespace Privivan.Diagram.Shapes
{
	/// <summary>
	///   <para>Provides utility methods for drag-and-drop operations targeting the <see cref="ShapeCanvasControl" />.</para>
	/// </summary>
    public static class ShapeDragDataUtility
	{
		/// <summary>
		///   <para>Tries to extract shape drag data from a data object provided by the Drag-and-Drop framework.</para>
		/// </summary>
		/// <param name="objCanvasControl">Target shape canvas control.</param>
		/// <param name="objDataObject">Drag data.</param>
		/// <param name="objOutShapeData">Deserialized shape data.</param>
		/// <returns>
		///   <b>True</b> if drag-and-drop data retrieval was successful and in the right format. Otherwise, <b>False</b>.
		/// </returns>
		public static bool TryGetShapeDragData( ShapeCanvasControl objCanvasControl, ICustomDataObject objDataObject,
		                                        out ShapeDragData objOutShapeData )
		{
			// The format key comes from the canvas control, so data dragged for a different canvas
			// format is not recognized. objCanvasControl must therefore not be null.
			return CustomDataObjectUtility.TryGetData<ShapeDragData>( objDataObject, 
				                                                      objCanvasControl.GetShapeDragFormat(), 
				                                                      ShapeDragDataObjectFormatSerializer.Default, 
				                                                      out objOutShapeData );
		}


		/// <summary>
		///   <para>Tries to extract shapes from a data object provided by the Drag-and-Drop framework.</para>
		/// </summary>
		/// <param name="objCanvasControl">Target shape canvas control.</param>
		/// <param name="objDataObject">Drag data.</param>
		/// <param name="arrOutShapes">Shapes extracted from the drag data</param>
		/// <returns>
		///   <b>True</b> if drag-and-drop data retrieval was successful and in the right format. Otherwise, <b>False</b>.
		/// </returns>
		public static bool TryGetShapesFromDataObject(ShapeCanvasControl objCanvasControl,
			                                          ICustomDataObject objDataObject, out IShape[] arrOutShapes)
		{
			// Any failure, such as a wrong format or data that cannot be deserialized, shows up
			// here only as false.
			if( TryGetShapeDragData(objCanvasControl, objDataObject, out var objDragData))
			{
				// This is the same array that is held by the drag data, not a copy. It can still
				// be null if the drag data was built with null shapes, even though the method
				// returns true.
				arrOutShapes = objDragData.Shapes;
				return true;
			}

			// On failure the out value is always null, so callers must check the return value
			// before using it.
			arrOutShapes = null;
			return false;
		}
	}
}
