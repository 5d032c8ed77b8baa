/*
 * Draws a custom line-end cap made from an optional fill path and an optional stroke path. Each
 * Path2D is turned into a GraphicsPath on first use and kept until disposal. Draw puts the cap at
 * a point derived from the line end and BaseInset, rotates it to the line's direction and centers
 * each shape on that point. The cap can be cloned and described for designer serialization through
 * its four-argument constructor, and static factories build fill-only caps from an anchor style
 * and size.
 */
using Privivan.ComponentModel;
using Privivan.Ui;
using System.Drawing;
using System.Drawing.Design;
using System.Runtime.InteropServices;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System;
using System.Reflection;
using System.ComponentModel.Design.Serialization;

namespace Privivan.Drawing
{
	public class CustomLineCap2D : CloneableObject, IInstanceDescriptorProvider, IUIService
	{
		public const LineJoin DefaultStrokeJoin = LineJoin.Miter;
		public const float DefaultBaseInset = 0F;
		#region IInstanceDescriptorProvider
		bool IInstanceDescriptorProvider.TryGetInstanceDescriptor(out InstanceDescriptor objOutInstanceDescriptor)
		{
			return TryGetInstanceDescriptor(out objOutInstanceDescriptor);
		}
		protected virtual bool TryGetInstanceDescriptor(out InstanceDescriptor objOutInstanceDescriptor)
		{
			// The descriptor names the four-argument constructor with the current values and is
			// marked complete, so these four values alone recreate the cap.
			objOutInstanceDescriptor = new InstanceDescriptor(typeof(CustomLineCap2D).GetConstructor(new Type[] {typeof(Path2D),typeof(Path2D),typeof(LineJoin),typeof(float)}),
			                                                  new object[] {this.FillPath,this.StrokePath,this.StrokeJoin, this.BaseInset},true);
			return true;
		}
		#endregion
		#region CloneableObject
		protected override CloneableObject CloneCore()
		{
			// The clone receives the same Path2D references but no caches, so it builds its own
			// GraphicsPath objects on its first draw.
			return new CustomLineCap2D(this.FillPath, this.StrokePath, this.StrokeJoin, this.BaseInset);
		}
		public new CustomLineCap2D Clone()
		{
			return (CustomLineCap2D)base.Clone();
		}
		#endregion	
		
		Path2D m_objFillPath;
		Path2D m_objStrokePath;
		LineJoin m_intStrokeJoin;
		float m_fltBaseInset;
		/// <summary>
		/// These caches are built lazily from the Path2D fields and owned by this instance; they
		/// are released in Dispose. They need no invalidation because the source paths cannot be
		/// replaced after construction.
		/// </summary>
		GraphicsPath m_objCachedFillPath;
		GraphicsPath m_objCachedStrokePath;
		
		public CustomLineCap2D(Path2D objFillPath, Path2D objStrokePath, LineJoin intStrokeJoin = DefaultStrokeJoin, float fltBaseInset = DefaultBaseInset)
		{
			this.m_objFillPath = objFillPath;
			this.m_objStrokePath = objStrokePath;
			this.m_intStrokeJoin = intStrokeJoin;
			this.m_fltBaseInset = fltBaseInset;
		}
		public CustomLineCap2D(Path2D objFillPath, Path2D objStrokePath, float fltBaseInset):this(objFillPath, objStrokePath, LineJoin.Miter, fltBaseInset)
		{}
		
		public Path2D FillPath
		{
			get{return this.m_objFillPath;}
		}
		GraphicsPath CachedFillPathInternal
		{
			get
			{
				// The cache stays null when there is no fill path, which makes Draw skip the fill
				// step.
				if(this.m_objCachedFillPath == null && this.m_objFillPath != null)
				{
					this.m_objCachedFillPath = this.m_objFillPath.ToGraphicsPath();
				}
				return this.m_objCachedFillPath;
			}
		}
		public Path2D StrokePath
		{
			get{return this.m_objStrokePath;}
		}
		GraphicsPath CachedStrokePathInternal
		{
			get
			{
				if(this.m_objCachedStrokePath == null && this.m_objStrokePath != null)
				{
					this.m_objCachedStrokePath = this.m_objStrokePath.ToGraphicsPath();
				}
				return this.m_objCachedStrokePath;
			}
		}
		[DefaultValue(DefaultStrokeJoin)]
		public LineJoin StrokeJoin
		{
			get{return this.m_intStrokeJoin;}
			set{this.m_intStrokeJoin = value;}
		}
		
		[DefaultValue(DefaultBaseInset)]
		public float BaseInset
		{
			get{return this.m_fltBaseInset;}
			set{this.m_fltBaseInset = value;}
		}
		
		public void Draw(Graphics objGraphics, Pen2D objPen, PointF pntStart, PointF pntEnd)
		{
			// BaseInset moves the cap origin along the line relative to pntEnd; the cap is drawn
			// around that origin.
			float fltLineAngle = PointUtility.AngleBetweenF(pntStart,pntEnd);
			PointF pntOrigin = Line2DUtility.GetPointAlongLine(new Line2D(pntStart,pntEnd),pntEnd,BaseInset);
			
			using(Matrix mxOld = objGraphics.Transform)
			{
				
				// Both calls prepend, so for the path's own points the rotation applies before the
				// translation. The cap is first turned by the line angle less 90 degrees, which
				// puts its y axis on the line direction, and is then moved to the origin.
				GraphicsExtension.TranslateTransform(objGraphics,pntOrigin,MatrixOrder.Prepend);
				objGraphics.RotateTransform(fltLineAngle - 90F,MatrixOrder.Prepend);
				
				GraphicsPath objFillPath = this.CachedFillPathInternal;
				if(objFillPath != null)
				{
					RectangleF objBounds = objFillPath.GetBounds();
					// Prepending the negative bounds center makes it apply first, so the centre of
					// the fill path's bounding box lands on the origin.
					objGraphics.TranslateTransform(-objBounds.GetCenterX(),-objBounds.GetCenterY(),MatrixOrder.Prepend);
					using(Brush objBrush = new SolidBrush(objPen.Color))
					{
						// GDI+ failures and overflow from extreme coordinates are swallowed, so
						// the stroke part of the cap can still draw.
						try
						{
							objGraphics.FillPath(objBrush,objFillPath);
						}
						catch(ExternalException){}
						catch(OverflowException){}
					}
					// This undoes the centering so that the stroke path below can be centered on
					// its own bounds.
					objGraphics.TranslateTransform(objBounds.GetCenterX(),objBounds.GetCenterY(),MatrixOrder.Prepend);
				}
				GraphicsPath objStrokePath = this.CachedStrokePathInternal;
				if(objStrokePath != null)
				{
					// The stroke reuses the line pen's color and width, and StrokeJoin sets how
					// its corners are joined.
					using(Pen objBrush = new Pen(objPen.Color,objPen.Width))
					{
						objBrush.LineJoin = this.StrokeJoin;
						RectangleF objBounds = objStrokePath.GetBounds();
						objGraphics.TranslateTransform(-objBounds.GetCenterX(),-objBounds.GetCenterY(),MatrixOrder.Prepend);
						try
						{
							objGraphics.DrawPath(objBrush,objStrokePath);
						}
						catch(ExternalException){}
						catch(OverflowException){}
						objGraphics.TranslateTransform(objBounds.GetCenterX(),objBounds.GetCenterY(),MatrixOrder.Prepend);
					}
				}
				// This restores the caller's transform; mxOld is a copy and the using block
				// disposes it after the reassignment.
				objGraphics.Transform = mxOld;
			}
		}
		protected override void Dispose(bool bIsDisposing)
		{
			if(!this.IsDisposed)
			{
				if(bIsDisposing)
				{
					// Only the cached GraphicsPath objects are disposed. The Path2D references are
					// just dropped, because a clone may share them.
					if(this.m_objCachedFillPath != null)
					{
						this.m_objCachedFillPath.Dispose();
						this.m_objCachedFillPath = null;
					}
					if(this.m_objCachedStrokePath != null)
					{
						this.m_objCachedStrokePath.Dispose();
						this.m_objCachedStrokePath = null;
					}
					this.m_objFillPath = null;
					this.m_objStrokePath = null;
				}
			}
			base.Dispose(bIsDisposing);
		}
		
		public static CustomLineCap2D CreateLineCap(ELineAnchor intLineCap, float fltCapSize)
		{
			// A single size gives a square cap; for example, 8 becomes 8 by 8.
			return CustomLineCap2D.CreateLineCap(intLineCap,new SizeF(fltCapSize,fltCapSize));
		}
		public static CustomLineCap2D CreateLineCap(ELineAnchor intLineCap, SizeF szCapSize)
		{
			float fltBaseInset;
			// The resulting cap is fill-only, with a miter join and zero inset.
			Path2D objFillPath = Pen2D.CreateLineCap(intLineCap,szCapSize,out fltBaseInset);
			return new CustomLineCap2D(objFillPath,null,LineJoin.Miter,0F);
		}
	}
}
