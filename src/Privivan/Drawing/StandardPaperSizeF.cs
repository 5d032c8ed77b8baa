using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Printing;
using System.Globalization;
using Privivan.Resource;

namespace Privivan.Drawing
{
	/// <summary>
	/// 标准纸张大小
	/// </summary>
	public class StandardPaperSizeF : PrinterPaperSizeF
	{
		#region 静态属性

		/// <summary>
		/// 纸张大小 148 毫米 × 210 毫米
		/// </summary>
		public static readonly StandardPaperSizeF A5 = new StandardPaperSizeF("A5", PaperSizeF.A5);
		/// <summary>
		/// 纸张大小 210 毫米 × 297 毫米
		/// </summary>
		public static readonly StandardPaperSizeF A4 = new StandardPaperSizeF("A4", PaperSizeF.A4);
		/// <summary>
		/// 纸张大小 297 毫米 × 420 毫米
		/// </summary>
		public static readonly StandardPaperSizeF A3 = new StandardPaperSizeF("A3", PaperSizeF.A3);
		/// <summary>
		/// 纸张大小 420 毫米 × 594 毫米
		/// </summary>
		public static readonly StandardPaperSizeF A2 = new StandardPaperSizeF("A2", PaperSizeF.A2);
		/// <summary>
		/// 纸张大小 594 毫米 × 841 毫米
		/// </summary>
		public static readonly StandardPaperSizeF A1 = new StandardPaperSizeF("A1", PaperSizeF.A1);
		/// <summary>
		/// 纸张大小 215.9 毫米 × 279.4 毫米
		/// </summary>
		public static readonly StandardPaperSizeF Letter = new StandardPaperSizeF("Letter", PaperSizeF.Letter);
		/// <summary>
		/// 纸张大小 279.4 毫米 × 431.8 毫米
		/// </summary>
		public static readonly StandardPaperSizeF Tabloid = new StandardPaperSizeF("Tabloid", PaperSizeF.Tabloid);
		/// <summary>
		/// 纸张大小 215.9 毫米 × 355.6 毫米
		/// </summary>
		public static readonly StandardPaperSizeF Legal = new StandardPaperSizeF("Legal", PaperSizeF.Legal);
		/// <summary>
		/// 纸张大小 431.8 毫米 × 279.4 毫米
		/// </summary>
		public static readonly StandardPaperSizeF Ledger = new StandardPaperSizeF("Ledger", PaperSizeF.Ledger);
		/// <summary>
		/// 纸张大小 184.15 毫米 × 266.7 毫米
		/// </summary>
		public static readonly StandardPaperSizeF Executive = new StandardPaperSizeF("Executive", PaperSizeF.Executive);
		/// <summary>
		/// 纸张大小 139.7 毫米 × 215.9 毫米
		/// </summary>
		public static readonly StandardPaperSizeF Statement = new StandardPaperSizeF("Statement", PaperSizeF.Statement);
		/// <summary>
		/// 纸张大小 250 毫米 × 353 毫米（日本纸张）
		/// </summary>
		public static readonly StandardPaperSizeF B4 = new StandardPaperSizeF("B4 (JIS)", PaperSizeF.B4);
		/// <summary>
		/// 纸张大小 182 毫米 × 257 毫米（日本纸张）
		/// </summary>
		public static readonly StandardPaperSizeF B5 = new StandardPaperSizeF("B5 (JIS)", PaperSizeF.B5);
		/// <summary>
		/// 纸张大小 101.6 毫米 × 152.4 毫米
		/// </summary>
		public static readonly StandardPaperSizeF Photo5R = new StandardPaperSizeF("Photo 5R", PaperSizeF.Photo5R);
		/// <summary>
		/// 纸张大小 “152.4 毫米 × 203.2 毫米
		/// </summary>
		public static readonly StandardPaperSizeF Photo6R = new StandardPaperSizeF("Photo 6R", PaperSizeF.Photo6R);
		/// <summary>
		/// 纸张大小 203.2 毫米 × 254 毫米
		/// </summary>
		public static readonly StandardPaperSizeF Photo8R = new StandardPaperSizeF("Photo 8R", PaperSizeF.Photo8R);
		/// <summary>
		/// 纸张大小 “203.2 毫米 × 304.8 毫米
		/// </summary>
		public static readonly StandardPaperSizeF PhotoS8R = new StandardPaperSizeF("Photo S8R", PaperSizeF.PhotoS8R);
		/// <summary>
		/// 纸张大小 “254 毫米 × 304.8 毫米
		/// </summary>
		public static readonly StandardPaperSizeF Photo10R = new StandardPaperSizeF("Photo 10R", PaperSizeF.Photo10R);
		/// <summary>
		/// 纸张大小 “254 毫米 × 381 毫米
		/// </summary>
		public static readonly StandardPaperSizeF PhotoS10R = new StandardPaperSizeF("Photo S10R", PaperSizeF.PhotoS10R);
		/// <summary>
		/// 纸张大小 “279.4 毫米 × 355.6 毫米
		/// </summary>
		public static readonly StandardPaperSizeF Photo11R = new StandardPaperSizeF("Photo 11R", PaperSizeF.Photo11R);
		/// <summary>
		/// 纸张大小 “279.4 毫米 × 431.8 毫米
		/// </summary>
		public static readonly StandardPaperSizeF PhotoS11R = new StandardPaperSizeF("Photo S11R", PaperSizeF.PhotoS11R);
		/// <summary>
		/// 纸张大小 “304.8 毫米 × 381 毫米
		/// </summary>
		public static readonly StandardPaperSizeF Photo12R = new StandardPaperSizeF("Photo 12R", PaperSizeF.Photo12R);
		/// <summary>
		/// 纸张大小 “304.8 毫米 × 457.2 毫米
		/// </summary>
		public static readonly StandardPaperSizeF PhotoS12R = new StandardPaperSizeF("Photo S12R", PaperSizeF.PhotoS12R);

		/// <summary>
		/// 标准打印机纸张大小
		/// </summary>
		public static readonly StandardPaperSizeF[] StandardPrinterPaperSizes = new StandardPaperSizeF[]
		{
			A1, A2, A3, A4, A5, B4, B5,
			Letter, Legal, Ledger, Tabloid, Executive, Statement,
			Photo5R, Photo6R, Photo8R, PhotoS8R, Photo10R, PhotoS10R, Photo11R, PhotoS11R, Photo12R, PhotoS12R
		};

		#endregion

		/// <summary>
		/// 构造函数
		/// </summary>
		/// <param name="strPaperName">纸张名称</param>
		/// <param name="fltWidth">纸张宽度</param>
		/// <param name="fltHeight">纸张高度</param>
		/// <param name="intUnit">单位</param>
		/// <param name="intPaperKind">纸张类型</param>
		public StandardPaperSizeF(string strPaperName, float fltWidth, float fltHeight, EScaleUnit intUnit, PaperKind intPaperKind)
			: base(strPaperName, fltWidth, fltHeight, intUnit, intPaperKind)
		{
		}

		/// <summary>
		/// 构造函数
		/// </summary>
		/// <param name="strPaperName">纸张名称</param>
		/// <param name="szSize">纸张尺寸</param>
		/// <param name="intUnit">单位</param>
		/// <param name="intPaperKind">纸张类型</param>
		public StandardPaperSizeF(string strPaperName, in SizeF szSize, EScaleUnit intUnit, PaperKind intPaperKind)
			: base(strPaperName, in szSize, intUnit, intPaperKind)
		{
		}

		/// <summary>
		/// 构造函数
		/// </summary>
		/// <param name="strPaperName">纸张名称</param>
		/// <param name="objPaperSize">纸张大小</param>
		public StandardPaperSizeF(string strPaperName, PaperSizeF objPaperSize)
			: base(strPaperName, objPaperSize)
		{
		}

		/// <summary>
		/// 构造函数
		/// </summary>
		/// <param name="strPaperName">纸张名称</param>
		/// <param name="objSize">纸张大小</param>
		/// <param name="intPaperKind">纸张类型</param>
		public StandardPaperSizeF(string strPaperName, ScaleUnitSizeF objSize, PaperKind intPaperKind)
			: base(strPaperName, objSize, intPaperKind)
		{
		}

		/// <summary>
		/// 获取纸张名称
		/// </summary>
		/// <param name="objCulture">区域信息</param>
		public override string GetName(CultureInfo objCulture)
		{
			// A non-empty Name such as "A4" or "B4 (JIS)" is returned unchanged for every culture.
			// Only a null or empty name falls back to the base lookup, which receives objCulture.
			if (!string.IsNullOrEmpty(Name))
			{
				return Name;
			}

			return base.GetName(objCulture);
		}

		/// <summary>
		/// 纸张横向
		/// </summary>
		public override PaperSizeF Landscape
		{
			get
			{
				// Swaps width and height but keeps name, unit and kind, so A4 at 210 × 297 mm
				// yields 297 × 210 mm, still named "A4". A new object is built on every read and
				// this instance is left unaltered, so reading Landscape twice gives two distinct
				// objects.
				return new StandardPaperSizeF(Name, Size.Height, Size.Width, Unit, RawKind);
			}
		}

		/// <summary>
		/// 更改单位
		/// </summary>
		/// <param name="intNewUnit">新单位</param>
		/// <param name="objDpiProvider">DPI信息提供者</param>
		protected override PaperSizeF ChangeUnitCore(EScaleUnit intNewUnit, IDpiProvider objDpiProvider)
		{
			// Builds the derived type so the paper name survives a unit change and ChangeUnit
			// below can cast the result.
			return new StandardPaperSizeF(Name, ConvertTo(intNewUnit, objDpiProvider), intNewUnit, RawKind);
		}

		/// <summary>
		/// 更改单位
		/// </summary>
		/// <param name="intNewUnit">新单位</param>
		/// <param name="objDpiProvider">DPI信息提供者</param>
		public new StandardPaperSizeF ChangeUnit(EScaleUnit intNewUnit, IDpiProvider objDpiProvider = null)
		{
			// The cast succeeds only while base.ChangeUnit hands back a StandardPaperSizeF; any
			// other type throws InvalidCastException. This method hides the base method rather
			// than overriding it, so a call through a PaperSizeF reference skips it and returns
			// the base type. A null objDpiProvider is passed on as is.
			return (StandardPaperSizeF) base.ChangeUnit(intNewUnit, objDpiProvider);
		}
	}
}
