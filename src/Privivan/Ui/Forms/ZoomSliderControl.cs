using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using Privivan.Drawing;

namespace Privivan.Ui.Forms
{
	/// <summary>
	/// Zoom slider with a minus button, a track and a plus button. Values are percent (100 is a
	/// zoom factor of 1). The left half of the track runs from <see cref="Minimum"/> to
	/// <see cref="Middle"/> and the right half from <see cref="Middle"/> to <see cref="Maximum"/>,
	/// so the middle value always sits in the middle of the track.
	/// </summary>
	[Designer(typeof(ZoomSliderControlDesigner))]
	[DefaultProperty("Value")]
	[DefaultEvent("Scroll")]
	public class ZoomSliderControl : Control, ISupportInitialize, IZoomProviderControl
	{
		#region Constants

		/// <summary>Thickness of the control across its orientation when sized automatically.</summary>
		private const int DefaultThickness = 20;
		/// <summary>Length of the thumb along the track.</summary>
		private const int ThumbLength = 5;
		private const int WideThumbLength = 9;

		#endregion

		#region Fields

		private int m_intMinimum = 10;
		private int m_intMiddle = 100;
		private int m_intMaximum = 500;
		private int m_intValue = 100;
		private int m_intZoomInChange = 10;
		private int m_intZoomOutChange = -10;
		private Orientation m_intOrientation = Orientation.Horizontal;
		private EZoomSliderThumbStyle m_intThumbStyle = EZoomSliderThumbStyle.Wide;

		private int m_intInitializing;
		private int m_intUpdating;

		/// <summary>True while the thumb is dragged with the mouse.</summary>
		private bool m_bIsTracking;
		/// <summary>State of the running scroll, handed from its Begin event to its End event.</summary>
		private object m_objScrollState;

		#endregion

		#region Events

		/// <summary>Raised when <see cref="Value"/> changed.</summary>
		public event ZoomSliderControlValueChangedEventHandler ValueChanged;

		/// <summary>Raised when the user moves the value: Begin, one Scroll per step, End.</summary>
		public event ZoomSliderControlScrollEventHandler Scroll;

		#endregion

		public ZoomSliderControl()
		{
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint | ControlStyles.SupportsTransparentBackColor, true);
			base.AutoSize = true;
			Size = DefaultSize;
		}

		protected override Size DefaultSize
		{
			get
			{
				return new Size(100, DefaultThickness);
			}
		}

		#region Properties

		[DefaultValue(true)]
		[Browsable(true)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public override bool AutoSize
		{
			get
			{
				return base.AutoSize;
			}
			set
			{
				base.AutoSize = value;
				if (value)
				{
					Size = Size;
				}
			}
		}

		[DefaultValue(Orientation.Horizontal)]
		public Orientation Orientation
		{
			get
			{
				return m_intOrientation;
			}
			set
			{
				if (value != m_intOrientation)
				{
					m_intOrientation = value;
					// Width and height trade places, so the slider keeps its length.
					Size = new Size(Height, Width);
					Invalidate();
				}
			}
		}

		[DefaultValue(EZoomSliderThumbStyle.Wide)]
		public EZoomSliderThumbStyle ThumbStyle
		{
			get
			{
				return m_intThumbStyle;
			}
			set
			{
				if (value != m_intThumbStyle)
				{
					m_intThumbStyle = value;
					Invalidate();
				}
			}
		}

		[DefaultValue(10)]
		public int Minimum
		{
			get
			{
				return m_intMinimum;
			}
			set
			{
				SetRange(value, Math.Max(value, m_intMiddle), Math.Max(value, m_intMaximum));
			}
		}

		[DefaultValue(100)]
		public int Middle
		{
			get
			{
				return m_intMiddle;
			}
			set
			{
				SetRange(Math.Min(value, m_intMinimum), value, Math.Max(value, m_intMaximum));
			}
		}

		[DefaultValue(500)]
		public int Maximum
		{
			get
			{
				return m_intMaximum;
			}
			set
			{
				SetRange(Math.Min(value, m_intMinimum), Math.Min(value, m_intMiddle), value);
			}
		}

		/// <summary>
		/// Gets or sets the value in percent. Outside initialization it is kept in the range.
		/// </summary>
		[DefaultValue(100)]
		public int Value
		{
			get
			{
				return m_intValue;
			}
			set
			{
				if (m_intInitializing == 0)
				{
					value = Clamp(value);
				}
				if (value != m_intValue)
				{
					m_intValue = value;
					InvalidateContent();
					OnValueChanged(new ZoomSliderControlValueChangedEventArgs(value));
				}
			}
		}

		/// <summary>
		/// Gets or sets the value as zoom factor: 1.0 is 100 percent.
		/// </summary>
		[DefaultValue(1.00F)]
		public float ValueF
		{
			get
			{
				return m_intValue / 100f;
			}
			set
			{
				Value = ToPercent(value);
			}
		}

		/// <summary>Gets or sets the step of the plus button.</summary>
		[DefaultValue(10)]
		public int ZoomInChange
		{
			get
			{
				return m_intZoomInChange;
			}
			set
			{
				m_intZoomInChange = value;
			}
		}

		/// <summary>Gets or sets the step of the minus button; negative.</summary>
		[DefaultValue(-10)]
		public int ZoomOutChange
		{
			get
			{
				return m_intZoomOutChange;
			}
			set
			{
				m_intZoomOutChange = value;
			}
		}

		#endregion

		#region Range

		/// <summary>
		/// Sets the range in percent; throws unless minimum &lt;= middle &lt;= maximum. The value is
		/// kept in the new range.
		/// </summary>
		public void SetRange(int intMinimum, int intMiddle, int intMaximum)
		{
			if (intMinimum > intMiddle || intMiddle > intMaximum)
			{
				throw new ArgumentException("The range must hold minimum <= middle <= maximum.");
			}
			m_intMinimum = intMinimum;
			m_intMiddle = intMiddle;
			m_intMaximum = intMaximum;
			if (m_intInitializing == 0)
			{
				Value = m_intValue;
			}
			InvalidateContent();
		}

		/// <summary>
		/// Sets the range as zoom factors; 0.1, 1 and 5 give 10, 100 and 500 percent.
		/// </summary>
		public void SetRangeF(float fltMinimum, float fltMiddle, float fltMaximum)
		{
			SetRange(ToPercent(fltMinimum), ToPercent(fltMiddle), ToPercent(fltMaximum));
		}

		private static int ToPercent(float fltFactor)
		{
			return (int)Math.Round(fltFactor * 100f, MidpointRounding.AwayFromZero);
		}

		private int Clamp(int intValue)
		{
			return Math.Max(m_intMinimum, Math.Min(m_intMaximum, intValue));
		}

		#endregion

		#region Zoom

		/// <summary>Steps the value by <see cref="ZoomInChange"/>, as the user would.</summary>
		public void ZoomIn()
		{
			Zoom(m_intZoomInChange);
		}

		/// <summary>Steps the value by <see cref="ZoomOutChange"/>, as the user would.</summary>
		public void ZoomOut()
		{
			Zoom(m_intZoomOutChange);
		}

		public void Zoom(EZoomDirection intDirection)
		{
			switch (intDirection)
			{
				case EZoomDirection.In:
					ZoomIn();
					break;
				case EZoomDirection.Out:
					ZoomOut();
					break;
				default:
					throw new ArgumentOutOfRangeException("intDirection", intDirection, null);
			}
		}

		/// <summary>
		/// Steps the value by <paramref name="intIncrement"/> percent within the range, raising a
		/// whole scroll (Begin, Scroll, End).
		/// </summary>
		public void Zoom(int intIncrement)
		{
			SetScrollValue(Clamp(m_intValue + intIncrement));
		}

		/// <summary>
		/// Sets the zoom factor; a change made by the user is raised as a scroll.
		/// </summary>
		public void Zoom(float fltZoomFactor, EZoomOptions intOptions)
		{
			if ((intOptions & EZoomOptions.ChangedByUser) == EZoomOptions.ChangedByUser)
			{
				SetScrollValueF(fltZoomFactor);
			}
			else
			{
				ValueF = fltZoomFactor;
			}
		}

		/// <summary>
		/// Sets the value as zoom factor as if the user had moved the thumb there, raising a whole
		/// scroll (Begin, Scroll, End).
		/// </summary>
		public void SetScrollValueF(float fltValue)
		{
			SetScrollValue(Clamp(ToPercent(fltValue)));
		}

		private void SetScrollValue(int intValue)
		{
			if (intValue == m_intValue)
			{
				return;
			}
			// Begin carries the value before the move, so a handler can tell at End whether the
			// scroll changed anything.
			BeginScroll();
			Value = intValue;
			RaiseScroll(EScrollValueReason.Scroll);
			EndScroll();
		}

		private void BeginScroll()
		{
			m_objScrollState = null;
			RaiseScroll(EScrollValueReason.Begin);
		}

		private void EndScroll()
		{
			RaiseScroll(EScrollValueReason.End);
			m_objScrollState = null;
		}

		private void RaiseScroll(EScrollValueReason intReason)
		{
			ZoomSliderControlScrollEventArgs e = new ZoomSliderControlScrollEventArgs(m_intValue, intReason, m_objScrollState);
			OnScroll(e);
			// Whatever a handler stored is handed on to the next event of the same scroll.
			m_objScrollState = e.State;
		}

		float IZoomProvider.ZoomFactor
		{
			get
			{
				return ValueF;
			}
		}

		#endregion

		#region Update and initialization

		/// <summary>Holds back painting until the matching <see cref="EndUpdate"/>.</summary>
		public void BeginUpdate()
		{
			m_intUpdating++;
		}

		public void EndUpdate()
		{
			if (m_intUpdating > 0)
			{
				m_intUpdating--;
				if (m_intUpdating == 0)
				{
					Invalidate();
				}
			}
		}

		/// <summary>Range and value may be set in any order until <see cref="EndInit"/>.</summary>
		public void BeginInit()
		{
			m_intInitializing++;
		}

		/// <summary>Ends the initialization and keeps the value in the range.</summary>
		public void EndInit()
		{
			if (m_intInitializing > 0)
			{
				m_intInitializing--;
				if (m_intInitializing == 0)
				{
					Value = m_intValue;
				}
			}
		}

		void IZoomProviderControl.ResumeLayout()
		{
			ResumeLayout();
		}

		void IZoomProviderControl.SuspendLayout()
		{
			SuspendLayout();
		}

		private void InvalidateContent()
		{
			if (m_intUpdating == 0)
			{
				Invalidate();
			}
		}

		#endregion

		#region Event raising

		protected virtual void OnValueChanged(ZoomSliderControlValueChangedEventArgs e)
		{
			if (ValueChanged != null)
			{
				ValueChanged(this, e);
			}
		}

		protected virtual void OnScroll(ZoomSliderControlScrollEventArgs e)
		{
			if (Scroll != null)
			{
				Scroll(this, e);
			}
		}

		#endregion

		#region Geometry

		private bool IsHorizontal
		{
			get
			{
				return m_intOrientation == Orientation.Horizontal;
			}
		}

		/// <summary>Length of the control along its orientation.</summary>
		private int Length
		{
			get
			{
				return IsHorizontal ? ClientSize.Width : ClientSize.Height;
			}
		}

		/// <summary>Thickness of the control across its orientation.</summary>
		private int Thickness
		{
			get
			{
				return IsHorizontal ? ClientSize.Height : ClientSize.Width;
			}
		}

		/// <summary>Start of the track along the orientation; the minus button lies before it.</summary>
		private int TrackStart
		{
			get
			{
				return Thickness;
			}
		}

		/// <summary>Length of the track; at least one pixel.</summary>
		private int TrackLength
		{
			get
			{
				return Math.Max(1, Length - 2 * Thickness);
			}
		}

		/// <summary>
		/// Position of a value on the track, from 0 to TrackLength; the middle value lies at half.
		/// </summary>
		public float ValueToPosition(int intValue)
		{
			intValue = Clamp(intValue);
			float fltHalf = TrackLength / 2f;
			if (intValue <= m_intMiddle)
			{
				int intSpan = m_intMiddle - m_intMinimum;
				return intSpan == 0 ? fltHalf : (intValue - m_intMinimum) * fltHalf / intSpan;
			}
			else
			{
				int intSpan = m_intMaximum - m_intMiddle;
				return intSpan == 0 ? fltHalf : fltHalf + (intValue - m_intMiddle) * fltHalf / intSpan;
			}
		}

		/// <summary>
		/// Value at a position on the track; the reverse of ValueToPosition.
		/// </summary>
		public int PositionToValue(float fltPosition)
		{
			float fltHalf = TrackLength / 2f;
			fltPosition = Math.Max(0f, Math.Min(TrackLength, fltPosition));
			float fltValue;
			if (fltPosition <= fltHalf)
			{
				fltValue = m_intMinimum + (m_intMiddle - m_intMinimum) * fltPosition / fltHalf;
			}
			else
			{
				fltValue = m_intMiddle + (m_intMaximum - m_intMiddle) * (fltPosition - fltHalf) / fltHalf;
			}
			return Clamp((int)Math.Round(fltValue, MidpointRounding.AwayFromZero));
		}

		/// <summary>Maps a point along/across the orientation to client coordinates.</summary>
		private Rectangle ToClient(int intAlong, int intAcross, int intLength, int intThickness)
		{
			return IsHorizontal
				? new Rectangle(intAlong, intAcross, intLength, intThickness)
				: new Rectangle(intAcross, intAlong, intThickness, intLength);
		}

		private Rectangle MinusButtonBounds
		{
			get
			{
				return ToClient(0, 0, Thickness, Thickness);
			}
		}

		private Rectangle PlusButtonBounds
		{
			get
			{
				return ToClient(Length - Thickness, 0, Thickness, Thickness);
			}
		}

		private Rectangle ThumbBounds
		{
			get
			{
				int intThumbLength = m_intThumbStyle == EZoomSliderThumbStyle.Wide ? WideThumbLength : ThumbLength;
				int intCenter = TrackStart + (int)Math.Round(ValueToPosition(m_intValue));
				int intAcross = Math.Max(4, Thickness * 3 / 5);
				return ToClient(intCenter - intThumbLength / 2, (Thickness - intAcross) / 2, intThumbLength, intAcross);
			}
		}

		private float AlongOf(Point ptClient)
		{
			return (IsHorizontal ? ptClient.X : ptClient.Y) - TrackStart;
		}

		#endregion

		#region Mouse

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			if (e.Button != MouseButtons.Left)
			{
				return;
			}
			if (MinusButtonBounds.Contains(e.Location))
			{
				ZoomOut();
			}
			else if (PlusButtonBounds.Contains(e.Location))
			{
				ZoomIn();
			}
			else
			{
				// A press on the track starts a scroll; the thumb jumps to the pointer and follows
				// it until the button is released.
				m_bIsTracking = true;
				Capture = true;
				BeginScroll();
				TrackTo(e.Location);
			}
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			if (m_bIsTracking)
			{
				TrackTo(e.Location);
			}
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			EndTracking();
		}

		protected override void OnMouseCaptureChanged(EventArgs e)
		{
			base.OnMouseCaptureChanged(e);
			EndTracking();
		}

		private void TrackTo(Point ptClient)
		{
			int intValue = PositionToValue(AlongOf(ptClient));
			if (intValue != m_intValue)
			{
				Value = intValue;
				RaiseScroll(EScrollValueReason.Scroll);
			}
		}

		private void EndTracking()
		{
			if (m_bIsTracking)
			{
				m_bIsTracking = false;
				Capture = false;
				EndScroll();
			}
		}

		#endregion

		#region Layout and painting

		public override Size GetPreferredSize(Size szProposed)
		{
			return IsHorizontal ? new Size(Width, DefaultThickness) : new Size(DefaultThickness, Height);
		}

		protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
		{
			// Sized automatically, the slider keeps its thickness and only its length follows.
			if (AutoSize)
			{
				if (IsHorizontal)
				{
					height = DefaultThickness;
				}
				else
				{
					width = DefaultThickness;
				}
			}
			base.SetBoundsCore(x, y, width, height, specified);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			if (m_intUpdating > 0 || ClientSize.Width <= 0 || ClientSize.Height <= 0)
			{
				return;
			}
			Graphics objGraphics = e.Graphics;
			SmoothingMode intOldSmoothingMode = objGraphics.SmoothingMode;
			objGraphics.SmoothingMode = SmoothingMode.AntiAlias;
			try
			{
				Color crFore = Enabled ? ForeColor : SystemColors.GrayText;
				using (Pen objPen = new Pen(crFore))
				{
					PaintButton(objGraphics, objPen, MinusButtonBounds, false);
					PaintButton(objGraphics, objPen, PlusButtonBounds, true);

					// Track line across the middle of the control, with a tick at the middle value.
					int intAcrossCenter = Thickness / 2;
					Rectangle rcTrack = ToClient(TrackStart, intAcrossCenter, TrackLength, 0);
					objGraphics.DrawLine(objPen, rcTrack.Left, rcTrack.Top, rcTrack.Right, rcTrack.Bottom);
					int intMiddle = TrackStart + (int)Math.Round(TrackLength / 2f);
					Rectangle rcTick = ToClient(intMiddle, intAcrossCenter - Thickness / 4, 0, Thickness / 2);
					objGraphics.DrawLine(objPen, rcTick.Left, rcTick.Top, rcTick.Right, rcTick.Bottom);
				}
				PaintThumb(objGraphics, ThumbBounds, Enabled ? SystemColors.ControlDark : SystemColors.GrayText);
			}
			finally
			{
				objGraphics.SmoothingMode = intOldSmoothingMode;
			}
		}

		private static void PaintButton(Graphics objGraphics, Pen objPen, Rectangle rcButton, bool bIsPlus)
		{
			int intCenterX = rcButton.Left + rcButton.Width / 2;
			int intCenterY = rcButton.Top + rcButton.Height / 2;
			int intArm = Math.Max(2, Math.Min(rcButton.Width, rcButton.Height) / 4);
			objGraphics.DrawLine(objPen, intCenterX - intArm, intCenterY, intCenterX + intArm, intCenterY);
			if (bIsPlus)
			{
				objGraphics.DrawLine(objPen, intCenterX, intCenterY - intArm, intCenterX, intCenterY + intArm);
			}
		}

		private void PaintThumb(Graphics objGraphics, Rectangle rcThumb, Color crThumb)
		{
			using (Brush objBrush = new SolidBrush(crThumb))
			{
				switch (m_intThumbStyle)
				{
					case EZoomSliderThumbStyle.TopLeft:
						objGraphics.FillPolygon(objBrush, new Point[] {
							new Point(rcThumb.Left, rcThumb.Top + rcThumb.Width),
							new Point(rcThumb.Right, rcThumb.Top),
							new Point(rcThumb.Right, rcThumb.Bottom),
							new Point(rcThumb.Left, rcThumb.Bottom) });
						break;
					case EZoomSliderThumbStyle.BottomRight:
						objGraphics.FillPolygon(objBrush, new Point[] {
							new Point(rcThumb.Left, rcThumb.Top),
							new Point(rcThumb.Right, rcThumb.Top),
							new Point(rcThumb.Right, rcThumb.Bottom - rcThumb.Width),
							new Point(rcThumb.Left, rcThumb.Bottom) });
						break;
					case EZoomSliderThumbStyle.Rectangle:
						objGraphics.FillRectangle(objBrush, rcThumb);
						break;
					default:
						using (GraphicsPath objPath = new GraphicsPath())
						{
							int intRadius = Math.Max(1, Math.Min(rcThumb.Width, rcThumb.Height) / 2);
							objPath.AddArc(rcThumb.Left, rcThumb.Top, intRadius, intRadius, 180, 90);
							objPath.AddArc(rcThumb.Right - intRadius, rcThumb.Top, intRadius, intRadius, 270, 90);
							objPath.AddArc(rcThumb.Right - intRadius, rcThumb.Bottom - intRadius, intRadius, intRadius, 0, 90);
							objPath.AddArc(rcThumb.Left, rcThumb.Bottom - intRadius, intRadius, intRadius, 90, 90);
							objPath.CloseFigure();
							objGraphics.FillPath(objBrush, objPath);
						}
						break;
				}
			}
		}

		protected override void OnEnabledChanged(EventArgs e)
		{
			base.OnEnabledChanged(e);
			Invalidate();
		}

		#endregion
	}
}
