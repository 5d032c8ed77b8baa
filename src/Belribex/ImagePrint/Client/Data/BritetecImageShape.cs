/*
 * Defines the image shape used on Britetec pages. It reports itself as the ImageShape kind and
 * starts image corrections on a left double-click. CreateDefault builds a draggable, groupable
 * shape with a locked aspect ratio and initializes it with the page's UI manager. Each AddImages
 * overload hands the generic base helper two delegates. One creates shapes through
 * BritetecImageToolboxItem, and the other loads each image with size adjustment turned on, so
 * shapes added here match those placed from the toolbox.
 */
using Privivan.Diagram;
using Privivan.Diagram.Shapes;
using Privivan.Drawing;
using Privivan.Drawing.Geometry;
using Privivan.Ui;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Belribex.ImagePrint.Client.Data
{
	/// <summary>
	/// Image shape whose designer is BritetecImageShapeDesigner.
	/// </summary>
	[ShapeDesigner(typeof(BritetecImageShapeDesigner))]
	public class BritetecImageShape : ImageShape, IBritetecImageShape
	{
		public BritetecImageShape()
		{
		}

		#region IBritetecShape

		/// <summary>
		/// The value is fixed for this class; a derived class can override it to report another
		/// kind.
		/// </summary>
		[Browsable(false)]
		public virtual EBritetecShapeSupportedTypes ShapeType
		{
			get
			{
				return EBritetecShapeSupportedTypes.ImageShape;
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Overridden only to hide the border from the property browser; get and set pass straight
		/// to the base.
		/// </summary>
		[Browsable(false)]
		public override RectangleBorder2D Border
		{
			get
			{
				return base.Border;
			}
			set
			{
				base.Border = value;
			}
		}

		protected override void OnMouseDoubleClick(ShapeMouseEventArgs e)
		{
			if(e.Button == MouseButtons.Left)
			{
				// A left double-click is marked handled even when no correction is possible.
				e.Handled = true;


				// The utility takes arrays, so the shape is wrapped in a one-element array for
				// both the check and the start.
				if(ImageShapeUtility.CanCorrectImage<BritetecImageShape>(new BritetecImageShape[] { this }))
				{
					ImageShapeUtility.BeginImageCorrections<BritetecImageShape>(e.PageView, new BritetecImageShape[] { this });

					e.Handled = true;
				}

			}

			// The base handler runs for every button, including left clicks already marked
			// handled.
			base.OnMouseDoubleClick(e);
		}

		#endregion

		#region Methods

		public static BritetecImageShape CreateDefault(ShapePage objPage, in RectangleF rcBounds, EBritetecShapeCreateOptions intOptions)
		{
			UIManager objUIManager = UIManagerUtility.GetRequiredUIManager(objPage);

			BritetecImageShape objShape = new BritetecImageShape()
			{
				AllowDrag = true,
				AllowGroup = true,

				Bounds = rcBounds,


				LockAspectRatio = true
			};

			// The shape is initialized with the UI manager only after its bounds and flags are
			// set.
			UISiteManagerUtility.InitializeObject(objUIManager, objShape);

			return objShape;
		}

		/// <summary>
		/// All AddImages overloads create shapes through BritetecImageToolboxItem and load them with
		/// size adjustment turned on.
		/// </summary>
		public static void AddImages(ShapeCanvasControl objCanvasControl, EAddShapeOptions intOptions = EAddShapeOptions.DEFAULT)
		{
			AddImages<BritetecImageShape>(objCanvasControl,
				delegate (ShapePageView objPageView2, in RectangleF rcBounds2)
				{
					return BritetecImageToolboxItem.CreateShapeInstance(objPageView2, in rcBounds2);
				},
				delegate (ShapePageView objPageView2, IImageShape objShape2, Image objImage2)
				{
					BritetecImageToolboxItem.LoadShape(objPageView2, objShape2, objImage2, true);
				}, intOptions);
		}

		public static void AddImages(ShapePageView objPageView, PointF pntLocation, ScaleUnitSizeF objSize,
			IDropTargetElement objDropTarget, EAddShapeOptions intOptions = EAddShapeOptions.DEFAULT)
		{
			AddImages<BritetecImageShape>(objPageView, pntLocation, objSize, objDropTarget,
				delegate (ShapePageView objPageView2, in RectangleF rcBounds2)
				{
					return BritetecImageToolboxItem.CreateShapeInstance(objPageView2, in rcBounds2);
				},
				delegate (ShapePageView objPageView2, IImageShape objShape2, Image objImage2)
				{
					BritetecImageToolboxItem.LoadShape(objPageView2, objShape2, objImage2, true);
				}, intOptions);
		}

		public static void AddImages(ShapePageView objPageView, PointF pntLocation,
			IDropTargetElement objDropTarget, EAddShapeOptions intOptions = EAddShapeOptions.DEFAULT)
		{
			// Forwards to the overload above, with DefaultSize as the size of each added shape.
			AddImages(objPageView, pntLocation, DefaultSize, objDropTarget, intOptions);
		}

		public static void AddImages(ShapePageView objPageView, PointF pntLocation,
			IDropTargetElement objDropTarget, System.Collections.Generic.IList<Image> objImages,
			EAddShapeOptions intOptions = EAddShapeOptions.DEFAULT)
		{
			// Same delegates as the other overloads, but the images to add come from objImages.
			AddImages<BritetecImageShape>(objPageView, pntLocation, DefaultSize, objDropTarget, objImages,
				delegate (ShapePageView objPageView2, in RectangleF rcBounds2)
				{
					return BritetecImageToolboxItem.CreateShapeInstance(objPageView2, in rcBounds2);
				},
				delegate (ShapePageView objPageView2, IImageShape objShape2, Image objImage2)
				{
					BritetecImageToolboxItem.LoadShape(objPageView2, objShape2, objImage2, true);
				}, intOptions);
		}

		#endregion
	}
}
