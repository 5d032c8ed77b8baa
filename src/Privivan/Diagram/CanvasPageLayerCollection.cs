using System;
using Privivan.Ui;

namespace Privivan.Diagram
{
	/// <summary>
	/// The layers of a <see cref="CanvasPage" />, from the lowest to the topmost.
	/// </summary>
	public class CanvasPageLayerCollection : UIElementChildCollection<CanvasPageLayer>
	{
		/// <summary>
		/// Initializes a new instance of <see cref="CanvasPageLayerCollection" />.
		/// </summary>
		/// <param name="objPage">The page that owns the layers.</param>
		public CanvasPageLayerCollection(CanvasPage objPage)
			: base(objPage)
		{
		}

		/// <summary>
		/// Gets the index of the first layer of the given kind, or -1.
		/// </summary>
		public int IndexOf(ECanvasPageLayerType intLayerType)
		{
			for (int i = 0; i < this.Count; i++)
			{
				if (this[i].LayerType == intLayerType)
					return i;
			}

			return -1;
		}

		/// <summary>
		/// Gets the first layer of the given kind as TLayer, or null.
		/// </summary>
		public TLayer GetLayer<TLayer>(ECanvasPageLayerType intLayerType)
			where TLayer : CanvasPageLayer
		{
			int intIndex = this.IndexOf(intLayerType);
			return intIndex >= 0 ? this[intIndex] as TLayer : null;
		}

		/// <summary>
		/// Gets the first layer of the given kind as TLayer; false when there is none.
		/// </summary>
		public bool TryGetLayer<TLayer>(ECanvasPageLayerType intLayerType, out TLayer objOutLayer)
			where TLayer : CanvasPageLayer
		{
			objOutLayer = this.GetLayer<TLayer>(intLayerType);
			return objOutLayer != null;
		}

		/// <summary>
		/// Gets the first layer of the class TLayer, or null.
		/// </summary>
		public TLayer GetLayerByType<TLayer>()
			where TLayer : CanvasPageLayer
		{
			for (int i = 0; i < this.Count; i++)
			{
				TLayer objLayer = this[i] as TLayer;
				if (objLayer != null)
					return objLayer;
			}

			return null;
		}
	}
}
