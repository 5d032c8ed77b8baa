/*
 * Defines PaddingF, a four-sided padding of floats with per-side arithmetic, exact equality,
 * transposition and truncating conversion to the integer Padding, and PaddingFConverter, which
 * lets designers and property grids edit and persist it. The converter turns text into a value and
 * back using the culture's list separator, emits constructor or field descriptors for code
 * serialization, and rebuilds the value from edited sub-properties. All ties the two together: it
 * reads as -1 unless all four sides match, and it decides both which descriptor is emitted and how
 * an edit is applied.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Security;
using System.Security.Permissions;
using System.Windows.Forms;

namespace Privivan.Drawing {
	/// <summary>Like Padding but with floating point arithmetics.</summary>
	[Serializable]
	[TypeConverter(typeof(PaddingFConverter))]
	public struct PaddingF : IPaddingF {
	// !Ctor!
	public PaddingF(float fltAll) {
		this.Bottom = fltAll;
		this.Right = fltAll;
		this.Left = fltAll;
		this.Top = fltAll;
	}
	public PaddingF(float fltLeft, float fltTop, float fltRight, float fltBottom) {
		this.Top = fltTop;
		this.Left = fltLeft;
		this.Right = fltRight;
		this.Bottom = fltBottom;
	}
	/// <summary>
	/// Width goes to Left and Right, Height to Top and Bottom: SizeF(3,5) gives Left=3, Top=5,
	/// Right=3, Bottom=5.
	/// </summary>
	public PaddingF(SizeF szSize): this(szSize.Width, szSize.Height, szSize.Width, szSize.Height) {}
	public PaddingF(Padding objPadding): this((float)objPadding.Left, (float)objPadding.Top, (float)objPadding.Right, (float)objPadding.Bottom) {}
		// !Ctor!
		// !Prop! ValuesAreEqual @ Boolean{System.Boolean}
		[ Browsable( false ) ]
		public bool ValuesAreEqual {
			// Exact float comparison, so sides that differ only by rounding count as unequal and
			// All then reports -1.
			get { return (Top == Left	&& Top == Right	&& Top == Bottom); }
		} // ValuesAreEqual
		// !Prop! Size @ Readonly @ System.Drawing.SizeF
		[ Browsable( false ) ]
		public SizeF Size {
			get { return (new SizeF(Horizontal, Vertical));  }
		} // Size
		// !Prop! Horizontal @ Readonly @ System.Single
		[ Browsable( false ) ]
		public float Horizontal {
			get { return (Left + Right); }
		} // Horizontal
		// !Prop! Vertical @ Readonly @ System.Single
		[ Browsable( false ) ]
		public float Vertical {
			get { return (Top + Bottom); }
		} // Vertical
		// !Prop! Bottom @ System.Single @
		[ RefreshProperties( RefreshProperties.All ) ]
		public float Bottom {get;set;} // Bottom
		// !Prop! Right @ System.Single @
		[ RefreshProperties( RefreshProperties.All ) ]
		public float Right {get;set;} // Right
		// !Prop! Left @ System.Single @
		[ RefreshProperties( RefreshProperties.All ) ]
		public float Left {get;set;} // Left
		// !Prop! Top @ System.Single @
		[ RefreshProperties( RefreshProperties.All ) ]
		public float Top {get;set;} // Top
		// !Prop! All @ System.Single @
		[ RefreshProperties( RefreshProperties.All ) ]
		public float All {
			// -1 signals mixed sides, so it cannot be told apart from padding whose four sides
			// really are -1.
			get { return (ValuesAreEqual ? Top : (-1)); }
			set { Top = Left = Right = Bottom = value; }
		} // All
		/// <summary>
		/// Follows the designer ShouldSerialize naming pattern, so All is persisted only when the
		/// single-value form can represent the whole padding.
		/// </summary>
		public bool ShouldSerializeAll() {
			return (ValuesAreEqual); } // ShouldSerializeAll
		public static readonly PaddingF Empty = new PaddingF(0);
		#region IPaddingF Members
		[Browsable( false )]
		public bool IsPositive {
			// Zero counts as positive here; only a strictly negative side makes this false.
			get { return Left >= 0 && Top >= 0 && Right >= 0 && Bottom >= 0; }
		}
		/// <summary>
		/// Because of the Conditional attribute, calls to this method are removed from builds that
		/// do not define DEBUG, so release builds never throw here.
		/// </summary>
		[Conditional( "DEBUG" )]
		public void ValidateNoNegativeValues()
		{
			if ( ! IsPositive )
			{
				throw new ApplicationException( typeof(PaddingF).FullName + " contains negative values!" );
			}
		}
		#endregion
		/// <summary>Transposes padding</summary>
		public static void TransposeF(ref PaddingF objInOutPadding)
		{
			// Two temporaries are needed because Left and Top are overwritten before their old
			// values are stored. Tracing (1,2,3,4) as Left,Top,Right,Bottom gives (4,3,2,1).
			float fltTempSize = objInOutPadding.Left;
			float fltTempPos = objInOutPadding.Top;
			objInOutPadding.Left = objInOutPadding.Bottom;
			objInOutPadding.Top = objInOutPadding.Right;
			objInOutPadding.Right = fltTempPos;
			objInOutPadding.Bottom = fltTempSize;
		} // TransposeF
		/// <summary>Transposes padding</summary>
		public PaddingF TransposeF()
		{
			// Works on a copy of this struct, so the instance it is called on stays unchanged.
			PaddingF paddingF = this;
			TransposeF(ref paddingF);
			return paddingF;
		} // TransposeF
		public static PaddingF Add(PaddingF p1, PaddingF p2)
		{
			return p1 + p2;
		}
		public static PaddingF Subtract(PaddingF p1, PaddingF p2)
		{
			return p1 - p2;
		}
		public override bool Equals(object other)
		{
			// Only a boxed PaddingF can be equal. Other types, including Padding, always give
			// false.
			if (other is PaddingF) {
				PaddingF padding = (PaddingF)other;
				return (padding == this);
			}
			
			return false;
		}
		public static PaddingF operator +(PaddingF p1, PaddingF p2)
		{
			return new PaddingF(p1.Left + p2.Left, p1.Top + p2.Top, p1.Right + p2.Right, p1.Bottom + p2.Bottom);
		}
		public static PaddingF operator -(PaddingF p1, PaddingF p2)
		{
			return new PaddingF(p1.Left - p2.Left, p1.Top - p2.Top, p1.Right - p2.Right, p1.Bottom - p2.Bottom);
		}
		public static bool operator ==(PaddingF p1, PaddingF p2)
		{
			// Exact float comparison per side; a NaN side makes a padding unequal even to itself.
			return p1.Left == p2.Left && p1.Top == p2.Top && p1.Right == p2.Right && p1.Bottom == p2.Bottom;
		}
		public static bool operator !=(PaddingF p1, PaddingF p2)
		{
			return ! (p1 == p2);
		}
		public override int GetHashCode()
		{
			// Each side is cast to uint, which drops fractions (1.2 and 1.7 hash the same). Equal
			// paddings still hash equally. The rotations by 13, 26 and 7 bits keep equal sides
			// from cancelling out under XOR.
			return (int)(
				(uint)Left
				^ ((uint)Top << 13 | (uint)Top >> 19)
				^ ((uint)Right << 26 | (uint)Right >> 6)
				^ ((uint)Bottom << 7 | (uint)Bottom >> 25));
		}
		public override string ToString() {
			// Uses the current culture for display only; the converter, not this method, produces
			// the text form that can be parsed back.
			CultureInfo objCult = CultureInfo.CurrentCulture;
			return
				"{" +
				"Left=" + Left.ToString(objCult) +
				",Top=" + Top.ToString(objCult) +
				",Right=" + Right.ToString(objCult) +
				",Bottom=" + Bottom.ToString(objCult) +
				"}";
		}
		/// <summary>
		/// Scales in place: dx applies to the horizontal sides and dy to the vertical ones. Called
		/// on a copy, it leaves the original unchanged.
		/// </summary>
		public void Scale(float dx, float dy)
		{
			Top *= dy;
			Left *= dx;
			Right *= dx;
			Bottom *= dy;
		}
		public Padding ToPadding()
		{
			// The int casts truncate toward zero, so 2.9 becomes 2 and -1.5 becomes -1.
			return new Padding((int)Left, (int)Top, (int)Right, (int)Bottom);
		}
	} // PaddingF
	public class PaddingFConverter: TypeConverter {
	// !Ctor!
	public PaddingFConverter() {}
		// !Ctor!
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			if (sourceType == typeof(string)) { return true; }
			return base.CanConvertFrom(context, sourceType);
		} // CanConvertFrom
		public override object ConvertFrom(ITypeDescriptorContext objContext, CultureInfo objCulture, object value)
		{
			
			if (value is string)
			{
				string text = Privivan.Text.StringUtility.Trim((string)value);
				// Blank or whitespace-only text yields null rather than a PaddingF.
				if (0 == text.Length) { return null; }
				if (null == objCulture) { objCulture = CultureInfo.CurrentCulture; }
				string strSep = objCulture.TextInfo.ListSeparator;
				// Splits on the culture's list separator, which for en-US is a comma, matching the
				// separator ConvertTo writes.
				string[] strArray = text.Split(new string[] {strSep}, StringSplitOptions.None);
				float[] linearConstants = new float[strArray.Length];
				System.ComponentModel.TypeConverter objConv = TypeDescriptor.GetConverter(typeof(float));
				for (int nn = 0; nn < linearConstants.Length; nn++) {
					// Each part is parsed by the standard float converter with the same culture,
					// so a part that is not a number makes the whole conversion fail.
					linearConstants[nn] = (float)objConv.ConvertFromString(objContext, objCulture, strArray[nn]);
				}
				// Exactly four parts map to Left, Top, Right, Bottom. Any other count uses only
				// the first part for every side, so "5;7" under a semicolon separator gives all
				// sides 5.
				if (linearConstants.Length == 4) {
					return new PaddingF(linearConstants[0], linearConstants[1], linearConstants[2], linearConstants[3]);
				} else if (linearConstants.Length == 0) {
					return null;
				} else {
					return new PaddingF(linearConstants[0]);
				}
			} else {
				return base.ConvertFrom(objContext, objCulture, value);
			}
		} // ConvertFrom
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			if (destinationType == typeof(InstanceDescriptor)) { return true; }
			if (destinationType == typeof(string)) { return true; }
			return base.CanConvertTo(context, destinationType);
		} // CanConvertTo
		public override object ConvertTo(ITypeDescriptorContext objContext, CultureInfo objCulture, object value, Type destinationType)
		{
			if (value is PaddingF)
			{
				PaddingF paddingF = (PaddingF)value;
				if (destinationType == typeof(string))
				{
					if (null == objCulture) { objCulture = CultureInfo.CurrentCulture; }
					System.ComponentModel.TypeConverter floatConv = TypeDescriptor.GetConverter(typeof(float));
					// A space follows the separator for readability; ConvertFrom receives those
					// spaced parts as they are.
					string strSep = objCulture.TextInfo.ListSeparator + " ";
					System.Text.StringBuilder objSB = new System.Text.StringBuilder();
					objSB.Append(floatConv.ConvertToString(objContext, objCulture, paddingF.Left));
					objSB.Append(strSep);
					objSB.Append(floatConv.ConvertToString(objContext, objCulture, paddingF.Top));
					objSB.Append(strSep);
					objSB.Append(floatConv.ConvertToString(objContext, objCulture, paddingF.Right));
					objSB.Append(strSep);
					objSB.Append(floatConv.ConvertToString(objContext, objCulture, paddingF.Bottom));
					
					return objSB.ToString();
				}
				if (destinationType == typeof(InstanceDescriptor))
				{
					// Chooses the shortest construction for generated code: the Empty field when
					// all sides are zero, the one-float constructor when all sides match, and the
					// four-float constructor otherwise.
					if (paddingF.ShouldSerializeAll()) {
						// All is a float promoted to double here; the test only holds when every
						// side is exactly zero.
						if (paddingF.All == 0.0) {
							return new InstanceDescriptor(typeof(PaddingF).GetField("Empty", BindingFlags.Static | BindingFlags.Public), new object[0]);
						}
						return new InstanceDescriptor(typeof(PaddingF).GetConstructor(new Type[] {typeof(float)}), new object[] {paddingF.All});
					} else {
						return new InstanceDescriptor(typeof(PaddingF).GetConstructor(new Type[] {typeof(float), typeof(float), typeof(float), typeof(float)}), new object[] {paddingF.Left, paddingF.Top, paddingF.Right, paddingF.Bottom});
					}
				}
			}
			
			return base.ConvertTo(objContext, objCulture, value, destinationType);
		} // ConvertTo
		public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
		{
			// Reads the value currently stored on the edited object so it can tell whether All was
			// the property that changed.
			PaddingF paddingF = (PaddingF)context.PropertyDescriptor.GetValue(context.Instance);
			
			/*
			 * If the All property changed, 
			 * update all padding distances
			 * otherwise through RefreshProperties.All, the inidividual properties changes are ignored.
			 */
			float allValue = (float)propertyValues["All"];
			// If All differs from the current value, the edit to All wins and spreads to every
			// side; otherwise the individual side values from the grid are used.
			if (paddingF.All != allValue) {
				return new PaddingF(allValue);
			}
			return new PaddingF(
				(float)propertyValues["Left"],
				(float)propertyValues["Top"],
				(float)propertyValues["Right"],
				(float)propertyValues["Bottom"]);
		} // CreateInstance
		public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
		{
			// Tells the property grid that edited sub-properties must be passed to CreateInstance,
			// which builds the struct again.
			return true;
		}
		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
		{
			// Puts All first and then the sides in constructor order, instead of the default
			// alphabetical order.
			return TypeDescriptor.GetProperties(typeof(PaddingF), attributes).Sort(new string[]{"All", "Left", "Top", "Right", "Bottom"});
		} // GetProperties
		public override bool GetPropertiesSupported(ITypeDescriptorContext context)
		{
			return true;
		}
	} // PaddingFConverter
} // Privivan.Drawing
