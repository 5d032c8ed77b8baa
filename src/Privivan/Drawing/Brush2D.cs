using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Threading;
using Privivan.ComponentModel;

namespace Privivan.Drawing
{
	/// <summary>
	/// Describes how an area is filled, independently of any GDI+ object: a derived class creates
	/// the GDI+ <see cref="Brush"/> on demand for the bounds being filled, with its own
	/// <see cref="Opacity"/> multiplied by the opacity of the thing drawn.
	/// </summary>
	[Serializable]
	public abstract class Brush2D : CloneableObject, IInstanceDescriptorProvider
	{
		#region Constants

		public const float DefaultOpacity = 1F;

		#endregion

		#region Fields

		private float m_fltOpacity = DefaultOpacity;

		[NonSerialized]
		private int m_intEnterCount;

		#endregion

		#region Brush2D()

		protected Brush2D()
		{
		}

		#endregion

		#region Properties

		/// <summary>
		/// The opacity of the fill, from 0 (invisible) to 1 (opaque). It cannot change while the
		/// brush is entered.
		/// </summary>
		[DefaultValue(DefaultOpacity)]
		public float Opacity
		{
			get { return m_fltOpacity; }
			set
			{
				if (IsEntered)
					throw new InvalidOperationException("The brush is in use and cannot be changed until Leave is called.");

				float fltValue = Math.Max(0F, Math.Min(1F, value));

				if (fltValue != m_fltOpacity)
				{
					m_fltOpacity = fltValue;
					UpdateBrush();
				}
			}
		}

		/// <summary>
		/// Whether the fill lets what lies below show through. The base answer is a reduced
		/// <see cref="Opacity"/> on a brush that supports it; derived classes add their colours.
		/// </summary>
		public virtual bool IsSemiTransparent
		{
			get { return SupportsOpacity && m_fltOpacity < 1F; }
		}

		/// <summary>
		/// Whether the brush applies <see cref="Opacity"/> at all (a texture, for instance, is
		/// drawn as stored).
		/// </summary>
		protected internal virtual bool SupportsOpacity
		{
			get { return true; }
		}

		/// <summary>
		/// True between <see cref="Enter"/> and the matching <see cref="Leave"/>.
		/// </summary>
		public virtual bool IsEntered
		{
			get { return Volatile.Read(ref m_intEnterCount) > 0; }
		}

		#endregion

		#region Enter() / Leave()

		/// <summary>
		/// Marks the brush as in use, so its settings stay as they are until <see cref="Leave"/>.
		/// Calls can nest; each needs its own Leave.
		/// </summary>
		public virtual void Enter()
		{
			Interlocked.Increment(ref m_intEnterCount);
		}

		public virtual void Leave()
		{
			if (Interlocked.Decrement(ref m_intEnterCount) < 0)
			{
				Interlocked.Increment(ref m_intEnterCount);
				throw new InvalidOperationException("Leave was called without a matching Enter.");
			}
		}

		#endregion

		#region GetBrush()

		/// <summary>
		/// The GDI+ brush filling the given bounds. bOutDisposeBrush tells whether the caller owns
		/// (and must dispose) the brush; a derived class may return null when there is nothing to
		/// fill.
		/// </summary>
		public Brush GetBrush(Graphics objGraphics, in RectangleF rcBounds, float fltOuterOpacity, out bool bOutDisposeBrush)
		{
			return GetBrushCore(objGraphics, rcBounds, fltOuterOpacity, out bOutDisposeBrush);
		}

		/// <summary>
		/// As the instance method, but a null fill gives a null brush that needs no disposing.
		/// </summary>
		public static Brush GetBrush(Brush2D objBrush, Graphics objGraphics, in RectangleF rcBounds, float fltOuterOpacity, out bool bOutDisposeBrush)
		{
			if (objBrush == null)
			{
				bOutDisposeBrush = false;
				return null;
			}

			return objBrush.GetBrushCore(objGraphics, rcBounds, fltOuterOpacity, out bOutDisposeBrush);
		}

		protected abstract Brush GetBrushCore(Graphics objGraphics, in RectangleF rcBounds, float fltOuterOpacity, out bool bOutDisposeBrush);

		/// <summary>
		/// Called when a setting changes, so a derived class can drop what it built from the old
		/// settings.
		/// </summary>
		protected virtual void UpdateBrush()
		{
		}

		#endregion

		#region Fill

		public virtual void FillPath(Graphics objGraphics, GraphicsPath objPath)
		{
			Brush objBrush = GetBrush(objGraphics, objPath.GetBounds(), 1F, out bool bDispose);

			if (objBrush != null)
			{
				try
				{
					objGraphics.FillPath(objBrush, objPath);
				}
				finally
				{
					if (bDispose)
						objBrush.Dispose();
				}
			}
		}

		public virtual void FillPath(Graphics objGraphics, Path2D objPath)
		{
			Brush objBrush = GetBrush(objGraphics, objPath.GetBounds(), 1F, out bool bDispose);

			if (objBrush != null)
			{
				try
				{
					objGraphics.FillPath(objBrush, objPath);
				}
				finally
				{
					if (bDispose)
						objBrush.Dispose();
				}
			}
		}

		public void FillPolygon(Graphics objGraphics, PointF[] arrPoints)
		{
			FillPolygon(objGraphics, arrPoints, FillMode.Alternate);
		}

		public virtual void FillPolygon(Graphics objGraphics, PointF[] arrPoints, FillMode intFillMode)
		{
			Brush objBrush = GetBrush(objGraphics, arrPoints.GetNormalizedBoundsF(), 1F, out bool bDispose);

			if (objBrush != null)
			{
				try
				{
					objGraphics.FillPolygon(objBrush, arrPoints, intFillMode);
				}
				finally
				{
					if (bDispose)
						objBrush.Dispose();
				}
			}
		}

		public virtual void FillRectangle(Graphics objGraphics, in RectangleF rcRectangle)
		{
			RectangleF rcBounds = RectangleUtility.NormalizeRectangleF(rcRectangle);
			Brush objBrush = GetBrush(objGraphics, rcBounds, 1F, out bool bDispose);

			if (objBrush != null)
			{
				try
				{
					objGraphics.FillRectangle(objBrush, rcBounds);
				}
				finally
				{
					if (bDispose)
						objBrush.Dispose();
				}
			}
		}

		public virtual void FillEllipse(Graphics objGraphics, in RectangleF rcEllipse)
		{
			RectangleF rcBounds = RectangleUtility.NormalizeRectangleF(rcEllipse);
			Brush objBrush = GetBrush(objGraphics, rcBounds, 1F, out bool bDispose);

			if (objBrush != null)
			{
				try
				{
					objGraphics.FillEllipse(objBrush, rcBounds);
				}
				finally
				{
					if (bDispose)
						objBrush.Dispose();
				}
			}
		}

		#endregion

		#region IInstanceDescriptorProvider

		bool IInstanceDescriptorProvider.TryGetInstanceDescriptor(out InstanceDescriptor objOutInstanceDescriptor)
		{
			return TryGetInstanceDescriptor(out objOutInstanceDescriptor);
		}

		/// <summary>
		/// A derived class that can be rebuilt from constructor arguments describes them here; by
		/// default there is no descriptor.
		/// </summary>
		protected virtual bool TryGetInstanceDescriptor(out InstanceDescriptor objOutInstanceDescriptor)
		{
			objOutInstanceDescriptor = null;
			return false;
		}

		#endregion

		#region CloneableObject

		protected override CloneableObject CloneCore()
		{
			Brush2D objClone = (Brush2D)base.CloneCore();
			objClone.m_fltOpacity = m_fltOpacity;
			return objClone;
		}

		#endregion
	}
}
