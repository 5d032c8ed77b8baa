using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using Privivan.ComponentModel;

namespace Privivan.Drawing
{
	/// <summary>
	/// Describes how a line is drawn: colour, width, dash style, join and caps, plus custom caps
	/// drawn at the ends of a path. The GDI+ <see cref="Pen"/> is built once and kept; callers
	/// enter the pen before using it (see <see cref="Enter"/>), and a change of a setting drops it.
	/// </summary>
	[Serializable]
	public class Pen2D : CloneableObject, IInstanceDescriptorProvider
	{
		#region Constants

		public const float DefaultWidth = 1F;
		public const DashStyle DefaultDashStyle = DashStyle.Solid;
		public const LineJoin DefaultLineJoin = LineJoin.Miter;
		public const LineCap DefaultLineCap = LineCap.Flat;

		#endregion

		#region Fields

		private Color m_intColor = Color.Black;
		private float m_fltWidth = DefaultWidth;
		private DashStyle m_intDashStyle = DefaultDashStyle;
		private LineJoin m_intLineJoin = DefaultLineJoin;
		private LineCap m_intStartCap = DefaultLineCap;
		private LineCap m_intEndCap = DefaultLineCap;
		private CustomLineCap2D m_objCustomStartCap;
		private CustomLineCap2D m_objCustomEndCap;

		[NonSerialized]
		private Pen m_objPen;

		#endregion

		#region Pen2D()

		public Pen2D(Color intColor, float fltWidth = DefaultWidth)
		{
			m_intColor = intColor;
			m_fltWidth = fltWidth;
		}

		#endregion

		#region Properties

		public Color Color
		{
			get { return m_intColor; }
			set { if (value != m_intColor) { m_intColor = value; UpdatePen(); } }
		}

		[DefaultValue(DefaultWidth)]
		public float Width
		{
			get { return m_fltWidth; }
			set { if (value != m_fltWidth) { m_fltWidth = value; UpdatePen(); } }
		}

		[DefaultValue(DefaultDashStyle)]
		public DashStyle DashStyle
		{
			get { return m_intDashStyle; }
			set { if (value != m_intDashStyle) { m_intDashStyle = value; UpdatePen(); } }
		}

		[DefaultValue(DefaultLineJoin)]
		public LineJoin LineJoin
		{
			get { return m_intLineJoin; }
			set { if (value != m_intLineJoin) { m_intLineJoin = value; UpdatePen(); } }
		}

		[DefaultValue(DefaultLineCap)]
		public LineCap StartCap
		{
			get { return m_intStartCap; }
			set { if (value != m_intStartCap) { m_intStartCap = value; UpdatePen(); } }
		}

		[DefaultValue(DefaultLineCap)]
		public LineCap EndCap
		{
			get { return m_intEndCap; }
			set { if (value != m_intEndCap) { m_intEndCap = value; UpdatePen(); } }
		}

		/// <summary>
		/// A shape drawn at the start of each open path (see <see cref="DrawCustomLineCaps"/>).
		/// </summary>
		[DefaultValue(null)]
		public CustomLineCap2D CustomStartCap
		{
			get { return m_objCustomStartCap; }
			set { m_objCustomStartCap = value; }
		}

		/// <summary>
		/// A shape drawn at the end of each open path (see <see cref="DrawCustomLineCaps"/>).
		/// </summary>
		[DefaultValue(null)]
		public CustomLineCap2D CustomEndCap
		{
			get { return m_objCustomEndCap; }
			set { m_objCustomEndCap = value; }
		}

		#endregion

		#region Enter() / Leave()

		/// <summary>
		/// Locks the pen for the calling thread, so the pen from <see cref="GetPen"/> is not
		/// rebuilt or disposed by another thread while it is used. Pair every call with
		/// <see cref="Leave"/> on the same thread.
		/// </summary>
		public void Enter()
		{
			System.Threading.Monitor.Enter(this);
		}

		public void Leave()
		{
			System.Threading.Monitor.Exit(this);
		}

		#endregion

		#region GetPen()

		/// <summary>
		/// The GDI+ pen of the current settings. It stays owned by this instance: the caller must
		/// not dispose it, and should hold the pen entered while using it.
		/// </summary>
		public Pen GetPen()
		{
			lock (this)
			{
				if (m_objPen == null)
				{
					Pen objPen = new Pen(m_intColor, m_fltWidth);
					objPen.DashStyle = m_intDashStyle;
					objPen.LineJoin = m_intLineJoin;
					objPen.StartCap = m_intStartCap;
					objPen.EndCap = m_intEndCap;
					m_objPen = objPen;
				}

				return m_objPen;
			}
		}

		/// <summary>
		/// Drops the built pen, so the next <see cref="GetPen"/> builds one from the new settings.
		/// </summary>
		private void UpdatePen()
		{
			lock (this)
			{
				if (m_objPen != null)
				{
					m_objPen.Dispose();
					m_objPen = null;
				}
			}
		}

		#endregion

		#region Draw

		public void DrawPath(Graphics objGraphics, GraphicsPath objPath)
		{
			try
			{
				objGraphics.DrawPath(GetPen(), objPath);
			}
			catch (ExternalException) { }
			catch (OverflowException) { }
		}

		public void DrawPath(Graphics objGraphics, Path2D objPath)
		{
			objGraphics.DrawPath(GetPen(), objPath);
		}

		public void DrawRectangle(Graphics objGraphics, in RectangleF rcRectangle)
		{
			RectangleF rcBounds = RectangleUtility.NormalizeRectangleF(rcRectangle);

			try
			{
				objGraphics.DrawRectangle(GetPen(), rcBounds.X, rcBounds.Y, rcBounds.Width, rcBounds.Height);
			}
			catch (ExternalException) { }
			catch (OverflowException) { }
		}

		/// <summary>
		/// Draws <see cref="CustomStartCap"/> and <see cref="CustomEndCap"/> at the two ends of each
		/// open figure of the path, turned along its first and last segment. Closed figures have
		/// no ends and get no caps.
		/// </summary>
		public void DrawCustomLineCaps(Graphics objGraphics, GraphicsPath objPath)
		{
			CustomLineCap2D objStartCap = m_objCustomStartCap;
			CustomLineCap2D objEndCap = m_objCustomEndCap;

			if ((objStartCap == null && objEndCap == null) || objPath.PointCount < 2)
				return;

			PointF[] arrPoints = objPath.PathPoints;
			byte[] arrTypes = objPath.PathTypes;
			int intFigureStart = 0;

			for (int intI = 0; intI < arrPoints.Length; intI++)
			{
				bool bIsFigureEnd = intI == arrPoints.Length - 1 || (arrTypes[intI + 1] & (byte)EPathPointType.PathTypeMask) == (byte)EPathPointType.Start;

				if (bIsFigureEnd)
				{
					bool bIsClosed = (arrTypes[intI] & (byte)EPathPointType.CloseSubpath) == (byte)EPathPointType.CloseSubpath;

					if (bIsClosed == false && intI > intFigureStart)
					{
						// Each cap points away from the line, along the segment that reaches it.
						if (objStartCap != null)
							objStartCap.Draw(objGraphics, this, arrPoints[intFigureStart + 1], arrPoints[intFigureStart]);

						if (objEndCap != null)
							objEndCap.Draw(objGraphics, this, arrPoints[intI - 1], arrPoints[intI]);
					}

					intFigureStart = intI + 1;
				}
			}
		}

		#endregion

		#region CreateLineCap()

		/// <summary>
		/// The outline of a line end shape of the given size, pointing along the positive Y axis
		/// with its tip at the origin side farthest along Y. The plain shapes end at the line's end
		/// point, so their base inset is half their height; the "Anchor" shapes are centred on the
		/// end point and have no inset. <see cref="ELineAnchor.None"/> gives null.
		/// </summary>
		public static Path2D CreateLineCap(ELineAnchor intLineCap, SizeF szCapSize, out float fltOutBaseInset)
		{
			float fltWidth = szCapSize.Width;
			float fltHeight = szCapSize.Height;
			Path2D objPath;

			switch (intLineCap)
			{
				case ELineAnchor.Arrow:
				case ELineAnchor.ArrowAnchor:
					objPath = new Path2D();
					objPath.AddPolygon(new PointF[] { new PointF(-fltWidth / 2, 0), new PointF(fltWidth / 2, 0), new PointF(0, fltHeight) }, 0, 3);
					break;

				case ELineAnchor.Diamond:
				case ELineAnchor.DiamondAnchor:
					objPath = new Path2D();
					objPath.AddPolygon(new PointF[] { new PointF(0, 0), new PointF(fltWidth / 2, fltHeight / 2), new PointF(0, fltHeight), new PointF(-fltWidth / 2, fltHeight / 2) }, 0, 4);
					break;

				case ELineAnchor.Round:
				case ELineAnchor.RoundAnchor:
					objPath = new Path2D();
					objPath.AddEllipse(new RectangleF(-fltWidth / 2, 0, fltWidth, fltHeight));
					break;

				case ELineAnchor.Rectangle:
				case ELineAnchor.RectangleAnchor:
					objPath = new Path2D();
					objPath.AddRectangle(new RectangleF(-fltWidth / 2, 0, fltWidth, fltHeight));
					break;

				case ELineAnchor.RoundedRectangle:
				case ELineAnchor.RoundedRectangleAnchor:
					objPath = new Path2D();
					float fltCorner = Math.Min(fltWidth, fltHeight) / 2;
					objPath.AddRoundedRectangle(new RectangleF(-fltWidth / 2, 0, fltWidth, fltHeight), new SizeF(fltCorner, fltCorner));
					break;

				default:
					fltOutBaseInset = 0F;
					return null;
			}

			switch (intLineCap)
			{
				case ELineAnchor.ArrowAnchor:
				case ELineAnchor.DiamondAnchor:
				case ELineAnchor.RoundAnchor:
				case ELineAnchor.RectangleAnchor:
				case ELineAnchor.RoundedRectangleAnchor:
					fltOutBaseInset = 0F;
					break;
				default:
					fltOutBaseInset = fltHeight / 2;
					break;
			}

			return objPath;
		}

		#endregion

		#region Clone()

		public new Pen2D Clone()
		{
			return (Pen2D)base.Clone();
		}

		protected override CloneableObject CloneCore()
		{
			return new Pen2D(m_intColor, m_fltWidth)
			{
				m_intDashStyle = m_intDashStyle,
				m_intLineJoin = m_intLineJoin,
				m_intStartCap = m_intStartCap,
				m_intEndCap = m_intEndCap,
				m_objCustomStartCap = m_objCustomStartCap != null ? m_objCustomStartCap.Clone() : null,
				m_objCustomEndCap = m_objCustomEndCap != null ? m_objCustomEndCap.Clone() : null
			};
		}

		#endregion

		#region IInstanceDescriptorProvider

		bool IInstanceDescriptorProvider.TryGetInstanceDescriptor(out InstanceDescriptor objOutInstanceDescriptor)
		{
			// Only a pen that differs from the constructor's defaults in colour and width alone can
			// be rebuilt from the constructor.
			if (m_intDashStyle == DefaultDashStyle && m_intLineJoin == DefaultLineJoin && m_intStartCap == DefaultLineCap &&
				m_intEndCap == DefaultLineCap && m_objCustomStartCap == null && m_objCustomEndCap == null)
			{
				objOutInstanceDescriptor = new InstanceDescriptor(typeof(Pen2D).GetConstructor(new Type[] { typeof(Color), typeof(float) }),
					new object[] { m_intColor, m_fltWidth }, true);
				return true;
			}

			objOutInstanceDescriptor = null;
			return false;
		}

		#endregion

		#region Dispose()

		protected override void Dispose(bool bIsDisposing)
		{
			if (!IsDisposed && bIsDisposing)
			{
				UpdatePen();
			}

			base.Dispose(bIsDisposing);
		}

		#endregion
	}
}
