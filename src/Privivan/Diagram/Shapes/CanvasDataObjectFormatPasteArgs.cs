/*
 * Bundles what one canvas paste step needs: the data object, the paste settings, the chosen
 * format, the extracted data, the target page view and the drop target. The paste handler builds
 * one instance per paste and disposes it when the paste ends. The Graphics is created from the
 * canvas control only when first read, and Dispose releases it.
 */
using System.Drawing;
using Privivan.Ui;
using Privivan.Ui.Forms;

namespace Privivan.Diagram.Shapes
{
	public sealed class CanvasDataObjectFormatPasteArgs : DisposableObject
	{
		private ICustomDataObject m_objDataObject;

		private DataObjectFormatPasteSettings m_objSettings;

		private DataObjectFormat m_objFormat;

		private object m_objData;

		private Graphics m_objGraphics;

		private ShapePageView m_objPageView;

		private IDropTargetElement m_objDropTarget;

		public ICustomDataObject DataObject => m_objDataObject;

		public DataObjectFormatPasteSettings Settings => m_objSettings;

		public DataObjectFormat Format => m_objFormat;

		public object Data => m_objData;

		public ShapePageView PageView => m_objPageView;

		public IDropTargetElement DropTarget => m_objDropTarget;

		/// <summary>
		/// The explicit cast throws InvalidCastException when the page view's control is not a
		/// ShapeCanvasControl.
		/// </summary>
		public ShapeCanvasControl CanvasControl => (ShapeCanvasControl)PageView.CanvasControl;

		public Graphics Graphics
		{
			get
			{
				// The first read creates the Graphics and caches it, so every later read returns
				// the same instance until Dispose disposes it and sets it to null.
				if (m_objGraphics == null)
				{
					m_objGraphics = CanvasControl.CreateGraphics();
				}
				return m_objGraphics;
			}
		}

		public CanvasDataObjectFormatPasteArgs(ICustomDataObject objDataObject, DataObjectFormatPasteSettings objSettings, DataObjectFormat objFormat, object objData, ShapePageView objPageView, IDropTargetElement objDropTarget)
		{
			m_objDataObject = objDataObject;
			m_objSettings = objSettings;
			m_objFormat = objFormat;
			m_objData = objData;
			m_objPageView = objPageView;
			m_objDropTarget = objDropTarget;
		}

		protected override void Dispose(bool bIsDisposing)
		{
			// The IsDisposed guard stops a second Dispose call from disposing the cached Graphics
			// again. References are cleared only on the managed path.
			if (!base.IsDisposed)
			{
				if (bIsDisposing)
				{
					if (m_objGraphics != null)
					{
						m_objGraphics.Dispose();
						m_objGraphics = null;
					}
					m_objDataObject = null;
					m_objSettings = null;
					m_objFormat = null;
					m_objData = null;
					m_objPageView = null;
					m_objDropTarget = null;
				}
			}
			base.Dispose(bIsDisposing);
		}
	}
}
