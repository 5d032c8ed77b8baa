/*
 * Stores a four-sided padding and converts it to and from PaddingF. Each side is written only when
 * FloatUtility.IsZero does not treat it as zero, and a missing side reads back as 0. All reads the
 * four sides as one value when they match and writes one value to every side.
 */
using System;
using System.Xml;
using System.Xml.Xsl;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Diagnostics;
using Privivan;
using Privivan.Drawing;
namespace Belribex.ImagePrint.Client.Data.File
{
	//******************************************************************
	/// <summary>Provides the file representation of a padding.</summary>
	/// <date>09/13/2022</date>
	[Serializable()]
	[XmlRoot(ElementName = "padding", Namespace = BritetecFileObject.Namespace), XmlType(TypeName = "padding", Namespace = BritetecFileObject.Namespace)]
	[DebuggerDisplay("{GetType().Name}, Left = {Left}, Top = {Top}, Right = {Right}, Bottom = {Bottom}")]
	public class BritetecFilePaddingF : BritetecFileObject
	{
		//******************************************************************
		public BritetecFilePaddingF()
		{
		}
		//******************************************************************
		public BritetecFilePaddingF(float fltLeft, float fltTop, float fltRight, float fltBottom)
		{
			this.Left = fltLeft;
			//
			this.Top = fltTop;
			//
			this.Right = fltRight;
			//
			this.Bottom = fltBottom;
		}
		//******************************************************************
		[XmlElement(ElementName = "left")]
		public float Left { get; set; } = 0;

		[XmlIgnore()]
		public bool LeftSpecified
		{
			get
			{
				return !FloatUtility.IsZero(Left);
			}
		}

		//
		[XmlElement(ElementName = "top")]
		public float Top { get; set; } = 0;

		[XmlIgnore()]
		public bool TopSpecified
		{
			get
			{
				return !FloatUtility.IsZero(Top);
			}
		}

		//
		[XmlElement(ElementName = "right")]
		public float Right { get; set; } = 0;

		[XmlIgnore()]
		public bool RightSpecified
		{
			get
			{
				return !FloatUtility.IsZero(Right);
			}
		}

		//
		[XmlElement(ElementName = "bottom")]
		public float Bottom { get; set; } = 0;

		[XmlIgnore()]
		public bool BottomSpecified
		{
			get
			{
				return !FloatUtility.IsZero(Bottom);
			}
		}

		//
		public bool ValuesAreEqual
		{
			get
			{
				// Uses exact float equality, not the tolerance of FloatUtility. The property is
				// read-only, so XmlSerializer does not write it.
				return ((Top == Left) && (Top == Right) && (Top == Bottom));
			}
		}

		[XmlIgnore()]
		public float All
		{
			get
			{
				// Example: sides 5, 5, 5, 5 give 5; sides 5, 5, 5, 0 give -1, which marks unequal
				// sides rather than a real padding.
				if (ValuesAreEqual)
				{
					return (Top);
				}
				return (-1);
			}
			set
			{
				// Setting assigns the same value to each side, after which ValuesAreEqual is true.
				Bottom = value;
				Right = value;
				Left = value;
				Top = value;
			}
		}

		//
		[XmlIgnore()]
		public override bool ShouldWrite
		{
			get
			{
				return base.ShouldWrite ||
					LeftSpecified ||
					TopSpecified ||
					RightSpecified ||
					BottomSpecified;
			}
		}
		//******************************************************************
		public static BritetecFilePaddingF FromPaddingF(in PaddingF rcValue)
		{
			return (new BritetecFilePaddingF(rcValue.Left, rcValue.Top, rcValue.Right, rcValue.Bottom));
		}
		//******************************************************************
		public PaddingF ToPaddingF()
		{
			// Arguments are passed in Left, Top, Right, Bottom order, the same order in which
			// FromPaddingF reads them.
			return (new PaddingF(Left,Top,Right,Bottom));
		}
		//******************************************************************
	}
	//******************************************************************
}
