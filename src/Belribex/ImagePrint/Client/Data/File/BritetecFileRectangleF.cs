/*
 * Holds a rectangle as four floats that XmlSerializer writes as x, y, width and height elements in
 * the BritetecFileObject namespace. Each value has a matching Specified property, which
 * XmlSerializer reads by name to decide whether to write that element. As a result, only values
 * that FloatUtility.IsZero does not count as zero reach the file. ShouldWrite folds these flags
 * into the base class's answer. The constructors, FromRectangleF and ToRectangleF copy the values
 * to and from System.Drawing types without changing them.
 */
using System;
using System.Xml;
using System.Xml.Xsl;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Drawing;
using System.Diagnostics;
using Privivan;
using Privivan.Drawing;
namespace Belribex.ImagePrint.Client.Data.File
{
	//******************************************************************
	/// <summary>Provides the file representation of a rectangle.</summary>
	/// <date>09/08/2022</date>
	[Serializable()]
	[XmlRoot(ElementName = "rectangle", Namespace = BritetecFileObject.Namespace), XmlType(TypeName = "rectangle", Namespace = BritetecFileObject.Namespace)]
	[XmlInclude(typeof(BritetecFileElementTransform2D))]
	[DebuggerDisplay("{GetType().Name}, X = {X}, Y = {Y}, Width = {Width}, Height = {Height}")]
	public class BritetecFileRectangleF : BritetecFileObject
	{
		//******************************************************************
		public BritetecFileRectangleF()
		{
		}
		//******************************************************************
		public BritetecFileRectangleF(float fltX, float fltY, float fltWidth, float fltHeight)
		{
			// Values are stored as given, so a negative width or height is kept.
			this.X = fltX;
			//
			this.Y = fltY;
			//
			this.Width = fltWidth;
			//
			this.Height = fltHeight;
		}
		//******************************************************************
		public BritetecFileRectangleF(in PointF pntLocation, in SizeF szSize)
		{
			// The location supplies X and Y, and the size supplies Width and Height.
			this.X = pntLocation.X;
			//
			this.Y = pntLocation.Y;
			//
			this.Width = szSize.Width;
			//
			this.Height = szSize.Height;
		}
		//******************************************************************
		public BritetecFileRectangleF(in RectangleF rcValue)
		{
			// Gives the same result as FromRectangleF.
			this.X = rcValue.X;
			//
			this.Y = rcValue.Y;
			//
			this.Width = rcValue.Width;
			//
			this.Height = rcValue.Height;
		}
		//******************************************************************
		[XmlElement(ElementName = "x")]
		public float X { get; set; } = 0;

		/// <summary>
		/// XmlIgnore keeps the flag itself out of the file, while the serializer still reads it to
		/// decide whether to write X.
		/// </summary>
		[XmlIgnore()]
		public bool XSpecified
		{
			get
			{
				// Zero coordinates are left out of the file; a missing element loads as 0, so the
				// round trip keeps the value.
				return !FloatUtility.IsZero(X);
			}
		}

		//
		[XmlElement(ElementName = "y")]
		public float Y { get; set; } = 0;

		[XmlIgnore()]
		public bool YSpecified
		{
			get
			{
				// Same rule as for X: a Y that IsZero accepts is not written and loads back as 0.
				return !FloatUtility.IsZero(Y);
			}
		}

		//
		[XmlElement(ElementName = "width")]
		public float Width { get; set; } = 0;

		[XmlIgnore()]
		public bool WidthSpecified
		{
			get
			{
				// A zero Width is dropped from the file the same way, so an empty rectangle at a
				// non-zero location writes only x and y.
				return !FloatUtility.IsZero(Width);
			}
		}

		//
		[XmlElement(ElementName = "height")]
		public float Height { get; set; } = 0;

		[XmlIgnore()]
		public bool HeightSpecified
		{
			get
			{
				// Height follows the same rule; for example (5, 0, 10, 0) writes only x and width.
				return !FloatUtility.IsZero(Height);
			}
		}

		//
		[XmlIgnore()]
		public override bool ShouldWrite
		{
			get
			{
				// A rectangle at the origin with zero size writes nothing of its own.
				return base.ShouldWrite ||
					XSpecified ||
					YSpecified ||
					WidthSpecified ||
					HeightSpecified;
			}
		}
		//******************************************************************
		public static BritetecFileRectangleF FromRectangleF(in RectangleF rcValue)
		{
			return (new BritetecFileRectangleF(rcValue.X, rcValue.Y, rcValue.Width, rcValue.Height));
		}
		//******************************************************************
		public RectangleF ToRectangleF()
		{
			// Width and Height are passed on unchanged; negative values are not normalised here.
			return (new RectangleF(X,Y,Width,Height));
		}
		//******************************************************************
	}
	//******************************************************************
}
