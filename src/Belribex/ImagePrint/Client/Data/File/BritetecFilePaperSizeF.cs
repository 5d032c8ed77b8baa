/*
 * Stores a paper size as kind, raw kind, width, height and unit, plus a name for printer papers.
 * FromPaperSize captures a size in inches. The To... methods look the stored values up in a list
 * of available sizes through PrinterPaperSizeF.TryGetPaperSize, and ToStandardPaperSizeF falls
 * back to a custom size or to A4 when nothing matches. Kinds of 0 and the inch unit are defaults
 * and are left out of the XML.
 */
using System;
using System.Xml;
using System.Xml.Xsl;
using System.Xml.Serialization;
using System.Drawing;
using Privivan;
using Privivan.Drawing;
using Privivan.Drawing.Printing;
using System.Collections;
namespace Belribex.ImagePrint.Client.Data.File
{
	//******************************************************************
	/// <summary>Provides the file representation of a paper size.</summary>
	/// <date>09/13/2022</date>
	[Serializable()]
	[XmlRoot(ElementName = "paper", Namespace = BritetecFileObject.Namespace), XmlType(TypeName = "paper", Namespace = BritetecFileObject.Namespace)]
	public class BritetecFilePaperSizeF : BritetecFileObject
	{
		//******************************************************************
		public const EBritetecFileScaleUnit DefaultUnit = EBritetecFileScaleUnit.Inch;
		//
		public const int DefaultKind = 0; // 0 = Custom
		//
		public const int DefaultRawKind = 0; // 0 = Custom
		//******************************************************************
		[XmlElement(ElementName = "unit")]
		public EBritetecFileScaleUnit Unit { get; set; } = DefaultUnit;

		//******************************************************************
		public BritetecFilePaperSizeF()
		{
		}
		//******************************************************************
		[XmlAttribute(AttributeName = "name")]
		public string Name { get; set; } = null;

		[XmlIgnore()]
		public bool NameSpecified
		{
			get
			{
				return !String.IsNullOrEmpty(((string)Name));
			}
		}

		//
		[XmlElement(ElementName = "kind")]
		public int Kind { get; set; } = 0;

		[XmlIgnore()]
		public bool KindSpecified
		{
			get
			{
				return Kind != 0; // 0 = Custom
			}
		}

		//
		[XmlElement(ElementName = "rawKind")]
		public int RawKind { get; set; } = 0;

		[XmlIgnore()]
		public bool RawKindSpecified
		{
			get
			{
				return RawKind != 0; // 0 = Custom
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
				return !FloatUtility.IsZero(Height);
			}
		}

		//
		[XmlIgnore()]
		public bool UnitSpecified
		{
			get
			{
				// Only units other than inches are written.
				return (Unit != BritetecFilePaperSizeF.DefaultUnit);
			}
		}

		//
		[XmlIgnore()]
		public override bool ShouldWrite
		{
			get
			{
				return base.ShouldWrite ||
					NameSpecified ||
					KindSpecified ||
					RawKindSpecified ||
					WidthSpecified ||
					HeightSpecified ||
					UnitSpecified;
			}
		}
		//******************************************************************
		public static BritetecFilePaperSizeF FromPaperSize(PaperSizeF objPaperSize)
		{
			BritetecFilePaperSizeF objResult = new BritetecFilePaperSizeF()
			{
				Kind = (int)(objPaperSize.Kind),
				RawKind = (int)(objPaperSize.RawKind),
				// The size is stored in inches, the unit a file without a unit element is read in.
				Width = objPaperSize.ConvertTo(EScaleUnit.Inch).Width,
				Height = objPaperSize.ConvertTo(EScaleUnit.Inch).Height
			};
			//
			if (objPaperSize is PrinterPaperSizeF objPrinterPaperSize)
			{
				// Only printer paper sizes carry a name; for any other size Name stays null and is
				// not written.
				objResult.Name = objPrinterPaperSize.Name;
			}
			return (objResult);
		}
		//*
		public bool TryGetPaperSizeF<TPrinterPaperSizeF>(IList objPaperSizes, out TPrinterPaperSizeF objOutPaperSize) where TPrinterPaperSizeF : PrinterPaperSizeF
		{
			// The stored ints and unit are cast straight back to PaperKind and EScaleUnit, so the
			// numeric values of EBritetecFileScaleUnit must line up with those of EScaleUnit; the
			// matching itself is done by TryGetPaperSize.
			return PrinterPaperSizeF.TryGetPaperSize<TPrinterPaperSizeF>(objPaperSizes, Name, (System.Drawing.Printing.PaperKind)RawKind, (System.Drawing.Printing.PaperKind)Kind, null, new SizeF(Width,Height), (EScaleUnit)Unit, out objOutPaperSize);
		}
		//*
		public PrinterPaperSizeF ToPrinterPaperSizeF(Printer objPrinter)
		{
			// Returns null when none of the printer's paper sizes matches the stored values.
			if (TryGetPaperSizeF<PrinterPaperSizeF>(objPrinter.PaperSizes, out PrinterPaperSizeF objPrintPaperSize))
			{
				return (objPrintPaperSize);
			}
			return (null);
		}
		//*
		public StandardPaperSizeF ToStandardPaperSizeF(IList objPaperSizes, EScaleUnit intSystemUnit)
		{
			// Three cases, in order: a matching entry from the list, converted to the system unit;
			// otherwise, when both kinds are 0 and both sides are positive, a custom size in the
			// stored unit; otherwise A4. Example: Kind 0, RawKind 0 and 8.5 by 11 inches with no
			// match give a custom 8.5 by 11 size converted to intSystemUnit, while a non-zero kind
			// with no match gives A4.
			if (TryGetPaperSizeF<StandardPaperSizeF>(objPaperSizes, out StandardPaperSizeF objRegPaperSize))
			{
				return (objRegPaperSize.ChangeUnit(intSystemUnit,null));
			}
			else if((RawKind == 0) && (Kind == 0) && (Width > 0) && (Height > 0))
			{
				return (new CustomPaperSizeF(Name, Width, Height, (EScaleUnit)Unit).ChangeUnit(intSystemUnit, null));
			}
			else
			{
				return (StandardPaperSizeF.A4.ChangeUnit(intSystemUnit, null));
			}
		}
		//******************************************************************
	}
	//******************************************************************
}
