/*
 * Extends the serialized rectangle with a rotation angle in degrees and converts to and from
 * ElementTransform2D. FromElementTransform2D copies location, size and rotation into the file
 * form, and ToElementTransform2D builds a new transform from the stored values. A rotation that
 * FloatUtility.IsZero treats as zero is left out of the XML and reads back as the default 0.
 */
using System;
using System.Xml;
using System.Xml.Xsl;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Drawing;
using System.Diagnostics;
using Privivan;
using Privivan.Drawing.Transform;
namespace Belribex.ImagePrint.Client.Data.File
{
	//******************************************************************
	/// <summary>Provides the file representation of a rotated element transform.</summary>
	/// <date>09/09/2022</date>
	[Serializable()]
	[XmlRoot(ElementName = "elementTransform2D", Namespace = BritetecFileObject.Namespace), XmlType(TypeName = "elementTransform2D", Namespace = BritetecFileObject.Namespace)]
	[DebuggerDisplay("{GetType().Name}, X = {X}, Y = {Y}, Width = {Width}, Height = {Height}, Rotation = {Rotation}")]
	public class BritetecFileElementTransform2D : BritetecFileRectangleF
	{
		//******************************************************************
		public BritetecFileElementTransform2D()
		{
		}
		//******************************************************************
		public BritetecFileElementTransform2D(float fltX, float fltY, float fltWidth, float fltHeight, float fltRotationInDegrees)
			: base(fltX, fltY, fltWidth, fltHeight)
		{
			// The angle is taken in degrees, as the parameter name states, and stored unchanged.
			this.Rotation = fltRotationInDegrees;
		}
		//******************************************************************
		public BritetecFileElementTransform2D(in PointF pntLocation, in SizeF szSize, float fltRotationInDegrees)
			: base(pntLocation, szSize)
		{
			this.Rotation = fltRotationInDegrees;
		}
		//******************************************************************
		public BritetecFileElementTransform2D(in RectangleF rcBounds, float fltRotationInDegrees)
			: base(rcBounds)
		{
			this.Rotation = fltRotationInDegrees;
		}
		//******************************************************************
		public BritetecFileElementTransform2D(ElementTransform2D objTransform)
		{
			// The parameterless base constructor runs, then each of the five values is copied from
			// the transform's Location, Size and Rotation.
			X = objTransform.Location.X;
			//
			Y = objTransform.Location.Y;
			//
			Width = objTransform.Size.Width;
			//
			Height = objTransform.Size.Height;
			//
			Rotation = objTransform.Rotation;
		}
		//******************************************************************
		[XmlElement(ElementName = "rotation")]
		public float Rotation { get; set; } = 0;

		[XmlIgnore()]
		public bool RotationSpecified
		{
			get
			{
				// Example: a transform at (10, 20), size 30 by 40, rotation 0 writes no rotation
				// element and reads back with Rotation 0, so the round trip is unchanged.
				return !FloatUtility.IsZero(Rotation);
			}
		}

		//
		[XmlIgnore()]
		public override bool ShouldWrite
		{
			get
			{
				// Written if either the rectangle part or the rotation has something to store.
				return base.ShouldWrite ||
					RotationSpecified;
			}
		}
		//******************************************************************
		public static BritetecFileElementTransform2D FromElementTransform2D(ElementTransform2D objTransform)
		{
			return (new BritetecFileElementTransform2D(objTransform));
		}
		//******************************************************************
		public ElementTransform2D ToElementTransform2D()
		{
			// Builds a new transform on each call, so later changes to this file object do not
			// reach a transform already returned.
			return (new ElementTransform2D(new PointF(X, Y), new SizeF(Width, Height), Rotation));
		}
		//******************************************************************
	}
	//******************************************************************
}
