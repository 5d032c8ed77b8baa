using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using Privivan.Drawing;
using Privivan.Drawing.Geometry;
using Privivan.Drawing.Transform;
using Privivan.Ui.Serialization;

namespace Privivan.Diagram
{
	/// <summary>
	/// A layer of a <see cref="CanvasPage" />. The page passes paint, mouse, keyboard and drag
	/// notices to its layers from the topmost (last) to the lowest; a layer tells the document
	/// when the page's layout changes.
	/// </summary>
	[Serializable]
	public abstract class CanvasPageLayer : VisualElement, IScaleUnitProvider
	{
		#region Vars
		/// <summary>
		/// Not serialized: a deserialized layer starts with the event not suspended.
		/// </summary>
		[NonSerialized]
		private SuspendEvent m_objPageLayoutChangedSuspended;
		#endregion

		#region Init
		protected CanvasPageLayer()
		{
		}

		protected CanvasPageLayer(SerializationInfo objInfo, StreamingContext objStreamingContext)
			: base(objInfo, objStreamingContext)
		{
		}
		#endregion

		#region Properties
		/// <summary>
		/// Gets the kind of the layer.
		/// </summary>
		[Browsable(false)]
		[UISerializableProperty(EUISerializationVisibility.Hidden)]
		public abstract ECanvasPageLayerType LayerType { get; }

		/// <summary>
		/// Gets the page the layer belongs to, or null while it has none.
		/// </summary>
		[Browsable(false)]
		[UISerializableProperty(EUISerializationVisibility.Hidden)]
		public CanvasPage Page
		{
			get { return this.Parent as CanvasPage; }
		}
		#endregion

		#region Geometry
		/// <summary>
		/// A layer is a rectangle over its page.
		/// </summary>
		protected override ElementGeometry2D CreateGeometryInstance(ElementTransform2D objTransform)
		{
			return new RectangleGeometry2D(this, objTransform);
		}

		/// <summary>
		/// The layer's client area is its page's: new shapes are placed and kept inside it.
		/// </summary>
		public override System.Drawing.RectangleF ClientRectangle => this.Page != null ? this.Page.ClientRectangle : base.ClientRectangle;

		/// <summary>
		/// The layer measures in the unit of its page.
		/// </summary>
		EScaleUnit IScaleUnitProvider.GetUnit()
		{
			return this.Page.Unit;
		}
		#endregion

		#region Paint
		/// <summary>
		/// Paints the layer; called by the page view for each visible layer.
		/// </summary>
		public void FireOnPaint(CanvasElementPaintEventArgs e)
		{
			this.OnPaint(e);
		}

		/// <summary>
		/// Paints the layer's own content. The base layer has none.
		/// </summary>
		protected virtual void OnPaint(CanvasElementPaintEventArgs e)
		{
		}
		#endregion

		#region PageLayoutChanged
		/// <summary>
		/// Suspends the page layout changed notice; returns true when this call began the suspension.
		/// </summary>
		public bool SuspendPageLayoutChangedEvent()
		{
			return m_objPageLayoutChangedSuspended.Suspend();
		}

		/// <summary>
		/// Resumes the page layout changed notice; when this call ends the suspension and
		/// bRaisePageLayoutChanged is set, the notice goes out once.
		/// </summary>
		public bool ResumePageLayoutChangedEvent(bool bRaisePageLayoutChanged)
		{
			if (m_objPageLayoutChangedSuspended.Resume())
			{
				if (bRaisePageLayoutChanged)
					this.PerformPageLayoutChanged();
				return true;
			}

			return false;
		}

		/// <summary>
		/// Tells the document that the layout of the layer's page changed.
		/// </summary>
		public void PerformPageLayoutChanged()
		{
			this.OnPageLayoutChanged(new CanvasPageLayoutChangedEventArgs(this));
		}

		/// <summary>
		/// Passes the notice to the document unless it is suspended.
		/// </summary>
		protected virtual void OnPageLayoutChanged(CanvasPageLayoutChangedEventArgs e)
		{
			if (m_objPageLayoutChangedSuspended.Perform())
			{
				CanvasDocument objDocument = this.Document;
				if (objDocument != null)
					objDocument.FireOnPageLayoutChanged(e);
			}
		}
		#endregion
	}
}
