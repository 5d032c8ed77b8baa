using System;
using System.ComponentModel;
using System.Drawing;
using System.Diagnostics;
using System.Globalization;
using System.Text;
using Privivan.Resource;

namespace Privivan.Drawing
{
	/// <summary>
	/// 带单位的矩形
	/// </summary>
	[DebuggerDisplay("{GetType().Name}, Unit = {Unit}, Rectangle = {ToString()}")]
	public class ScaleUnitRectangleF : IEquatable<ScaleUnitRectangleF>, IScaleUnitProvider
	{
		/// <summary>
		/// 构造函数
		/// </summary>
		/// <param name="fltX">矩形左上角的 x 坐标。</param>
		/// <param name="fltY">矩形左上角的 y 坐标。</param>
		/// <param name="fltWidth">矩形的宽度。</param>
		/// <param name="fltHeight">矩形的高度。</param>
		/// <param name="intUnit">单位</param>
		public ScaleUnitRectangleF(float fltX, float fltY, float fltWidth, float fltHeight, EScaleUnit intUnit)
		{
			Rectangle = new RectangleF(fltX, fltY, fltWidth, fltHeight);
			Unit = intUnit;
		}

		/// <summary>
		/// 构造函数
		/// </summary>
		/// <param name="rcValue">矩形。</param>
		/// <param name="intUnit">单位</param>
		public ScaleUnitRectangleF(in RectangleF rcValue, EScaleUnit intUnit)
		{
			// Unit only labels the numbers in Rectangle. Assigning Unit later relabels the values
			// without converting them.
			Rectangle = rcValue;
			Unit = intUnit;
		}

		/// <summary>
		/// 矩形
		/// </summary>
		public RectangleF Rectangle { get; set; }

		/// <summary>
		/// 矩形左上角的坐标
		/// </summary>
		[TypeConverter(typeof(PointFConverter))]
		public PointF Location
		{
			get
			{
				// Location, Size and the edge properties are read-only views of Rectangle in Unit.
				// To move or resize, assign a new Rectangle.
				return Rectangle.Location;
			}
		}
		
		/// <summary>
		/// 获取大小
		/// </summary>
		public ScaleUnitSizeF GetSize()
		{
			// Unlike Size, this keeps the unit attached to the width and height.
			return new ScaleUnitSizeF(Rectangle.Size, Unit);
		}

		/// <summary>
		/// 获取矩形的大小
		/// </summary>
		public SizeF Size
		{
			get
			{
				return Rectangle.Size;
			}
		}

		/// <summary>
		/// 矩形左上角的 x 坐标
		/// </summary>
		public float X
		{
			get
			{
				return Rectangle.X;
			}
		}

		/// <summary>
		/// 矩形左上角的 y 坐标
		/// </summary>
		public float Y
		{
			get
			{
				return Rectangle.Y;
			}
		}

		/// <summary>
		/// 矩形的宽度
		/// </summary>
		public float Width
		{
			get
			{
				return Rectangle.Width;
			}
		}

		/// <summary>
		/// 矩形的高度
		/// </summary>
		public float Height
		{
			get
			{
				return Rectangle.Height;
			}
		}

		/// <summary>
		/// 矩形左边缘的 x 坐标
		/// </summary>
		public float Left
		{
			get
			{
				return Rectangle.Left;
			}
		}

		/// <summary>
		/// 矩形上边缘的 y 坐标
		/// </summary>
		public float Top
		{
			get
			{
				return Rectangle.Top;
			}
		}

		/// <summary>
		/// 矩形右边缘的 x 坐标
		/// </summary>
		public float Right
		{
			get
			{
				return Rectangle.Right;
			}
		}

		/// <summary>
		/// 矩形底部边缘的 y 坐标
		/// </summary>
		public float Bottom
		{
			get
			{
				return Rectangle.Bottom;
			}
		}

		/// <summary>
		/// 单位
		/// </summary>
		public EScaleUnit Unit { get; set; }

		EScaleUnit IScaleUnitProvider.GetUnit()
		{
			return Unit;
		}

		/// <summary>
		/// 获取哈希值
		/// </summary>
		public override int GetHashCode()
		{
			// Converting into another unit multiplies each value by a positive ratio, so rectangles
			// that Equals finds equal share the signs of their values, and those make the hash.
			return (((X.CompareTo(0f) + 1) * 3 + Y.CompareTo(0f) + 1) * 3 + Width.CompareTo(0f) + 1) * 3 + Height.CompareTo(0f) + 1;
		}

		/// <summary>
		/// 检测相等性
		/// </summary>
		/// <param name="obj">需要检测的对象</param>
		public sealed override bool Equals(object obj)
		{
			// Sealed so derived types customise equality through the typed, virtual Equals below.
			return (obj is ScaleUnitRectangleF objValue) && Equals(objValue);
		}

		/// <summary>
		/// 检测相等性
		/// </summary>
		/// <param name="objOther">需要检测的对象</param>
		public virtual bool Equals(ScaleUnitRectangleF objOther)
		{
			if (ReferenceEquals(this, objOther))
			{
				return true;
			}

			if (objOther is null)
			{
				return false;
			}

			if (Unit == objOther.Unit)
			{
				return (X == objOther.X)
					&& (Y == objOther.Y)
					&& (Width == objOther.Width)
					&& (Height == objOther.Height);
			}
			else
			{
				// The other rectangle is converted into this unit without a DPI provider, and the
				// four values are compared exactly. So 25.4 mm and 1 inch are equal only if the
				// converted floats match exactly.
				RectangleF objOther2 = objOther.ConvertTo(Unit);
				return (X == objOther2.X) && (Y == objOther2.Y) && (Width == objOther2.Width) && (Height == objOther2.Height);
			}
		}

		/// <summary>
		/// 检测两个实例相等
		/// </summary>
		public static bool operator ==(ScaleUnitRectangleF objValue1, ScaleUnitRectangleF objValue2)
		{
			// Also covers both operands being null, which counts as equal.
			if (ReferenceEquals(objValue1, objValue2))
			{
				return true;
			}

			// A null left side with a non-null right side is unequal. Otherwise the virtual Equals
			// decides, including the unit conversion.
			if (objValue1 is null)
			{
				return false;
			}

			return objValue1.Equals(objValue2);
		}

		/// <summary>
		/// 检测两个实例不相等
		/// </summary>
		public static bool operator !=(ScaleUnitRectangleF objValue1, ScaleUnitRectangleF objValue2)
		{
			return !(objValue1 == objValue2);
		}

		/// <summary>
		/// 转换为另外一个单位的矩形
		/// </summary>
		/// <param name="intUnit">单位</param>
		/// <param name="objDpiProvider">DPI信息提供者</param>
		public RectangleF ConvertTo(EScaleUnit intUnit, IDpiProvider objDpiProvider = null)
		{
			// The result is a plain RectangleF in intUnit with no unit attached, so the caller
			// must keep track of it.
			return ScaleUnitUtility.Convert(Rectangle, Unit, intUnit, objDpiProvider);
		}

		/// <summary>
		/// 更改单位
		/// </summary>
		/// <param name="intNewUnit">新单位</param>
		/// <param name="objDpiProvider">DPI信息提供者</param>
		public virtual ScaleUnitRectangleF ChangeUnit(EScaleUnit intNewUnit, IDpiProvider objDpiProvider = null)
		{
			return new ScaleUnitRectangleF(ConvertTo(intNewUnit, objDpiProvider), intNewUnit);
		}

		/// <summary>
		/// 获取矩形的字符串表示
		/// </summary>
		/// <param name="objCulture">区域信息</param>
		/// <param name="intDisplayUnit">显示单位</param>
		/// <param name="objDpiProvider">DPI信息提供者</param>
		public string GetRectangleString(CultureInfo objCulture, EScaleUnit intDisplayUnit, IDpiProvider objDpiProvider = null)
		{
			RectangleF value = ConvertTo(intDisplayUnit, objDpiProvider);
			string strUnitString = ScaleUnitUtility.ToString(intDisplayUnit, objCulture, EStringResourceOptions.None, EMeasurementType.Normal);

			// "0.##" keeps at most two decimals and uses objCulture's decimal separator, e.g.
			// 12.3456 gives "12.35" and 12 gives "12". The labels X, Y, Width and Height are fixed
			// text.
			return string.Format(
				"X={0} {1}, Y={2} {3}, Width={4} {5}, Height={6} {7}",
				value.X.ToString("0.##", objCulture),
				strUnitString,
				value.Y.ToString("0.##", objCulture),
				strUnitString,
				value.Width.ToString("0.##", objCulture),
				strUnitString,
				value.Height.ToString("0.##", objCulture),
				strUnitString
			);
		}

		/// <summary>
		/// 获取矩形的字符串表示
		/// </summary>
		public override string ToString()
		{
			// Uses the current culture and the rectangle's own unit. The DebuggerDisplay attribute
			// calls this too.
			return GetRectangleString(CultureInfo.CurrentCulture, Unit);
		}
	}
}
