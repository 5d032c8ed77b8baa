using System;
using System.Diagnostics;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Globalization;
using System.Reflection;
using Privivan.ComponentModel;
using Privivan.Drawing;
using Privivan.Ui;
using Belribex.ImagePrint.Client.Data;

namespace Belribex.ImagePrint.Client.Data
{
   /// <summary>
   ///  Represents a pair of floating point horizontal and vertical tile margins.
   /// </summary>
   [Serializable()]
   [TypeConverter(typeof(ScaleUnitTileMarginsFConverter))]
   public struct	TileMarginsF	: IInstanceDescriptorProvider,
                                    IUIService
   {
      // Fields
      
      /// <summary>
      ///  Represents the shared, 0-value empty tile margins.
      /// </summary>
      public static readonly	TileMarginsF	Empty	= new TileMarginsF(0);

      
      
      
      // Constructors

      /// <summary>
      ///  Initializes a new instance of the TileMarginsF struct with the same values on each side.
      /// </summary>
      public TileMarginsF(
         float	fltAll) : this()
      {
         // The this() chain zero-fills the struct first; without it the compiler rejects setting
         // auto-properties in a struct constructor.
         this.Horizontal	= fltAll;
         this.Vertical	= fltAll;
      }

      /// <summary>
      ///  Initializes a new instance of the TileMarginsF struct with individual values for each side.
      /// </summary>
      public TileMarginsF(
         float	fltHorizontal,
         float	fltVertical) : this()
      {
         this.Vertical		= fltVertical;
         this.Horizontal	= fltHorizontal;
      }
      
      /// <summary>
      ///  Initializes a new instance of the TileMarginsF struct.
      /// </summary>
      public TileMarginsF(
         SizeF	szSize) : this(szSize.Width, szSize.Height)
      {
      }



      // Methods

      /// <summary>
      ///  Returns a new painting padding, which is solely based on these tile margins.
      /// </summary>
      public PaddingF ToPaintPaddingF()
      {
         // Negative margins are clamped to 0 here. The margins fill the last two arguments, while
         // hit testing uses the first two.
         return new PaddingF(0, 0, Math.Max(0, Horizontal), Math.Max(0, Vertical));
      }
      
      
      /// <summary>
      ///  Returns a new hit testing padding, which is solely based on these tile margins.
      /// </summary>
      public PaddingF ToHitTestPaddingF()
      {
         return new PaddingF(Math.Max(0, Horizontal), Math.Max(0, Vertical), 0, 0);
      }



      /// <summary>
      ///  Extracts an instance descriptor for this object.
      /// </summary>
      public bool TryGetInstanceDescriptor(
         out InstanceDescriptor	objOutInstanceDescriptor)
      {
         // Margins of 4 and 4 serialize as new TileMarginsF(4f), 0 and 0 as the Empty field, and 4
         // and 6 as new TileMarginsF(4f, 6f). All is never the -1 marker inside this branch.
         if (ShouldSerializeAll())
         {
            if (this.All == 0)
            {
               // The name "Empty" and the constructor signatures below must match the declared
               // members, or the lookup fails.
               objOutInstanceDescriptor = new InstanceDescriptor(	typeof(TileMarginsF).GetField("Empty", BindingFlags.Public | BindingFlags.Static),
                                                                  new object[0]);
            }
            else
            {
               objOutInstanceDescriptor = new InstanceDescriptor(	typeof(TileMarginsF).GetConstructor(new Type[]{typeof(float)}),
                                                                  new object[]{this.All});
            }
         }
         else
         {
               objOutInstanceDescriptor = new InstanceDescriptor(	typeof(TileMarginsF).GetConstructor(new Type[]{typeof(float), typeof(float)}),
                                                               new object[]{this.Horizontal, this.Vertical});
         }
         return true;
      }

      /// <summary>
      ///  Determines if all values of this margin are positive.
      /// </summary>
      [Browsable(false)]
      public bool IsPositive
      {
         get
         {
            // Zero counts as positive. NaN fails both comparisons, so it makes this false.
            return Horizontal >= 0 && Vertical >= 0;
         }
      }

      /// <summary>
      ///  Call this to get informed if the object contains invalid values
      /// </summary>
      [Conditional("DEBUG")]
      public void ValidateNoNegativeValues()
      {
         // Because of Conditional("DEBUG"), calls are removed from builds without DEBUG, so this
         // can only throw in debug builds.
         if (!IsPositive)
         {
            throw new ApplicationException(typeof(TileMarginsF).FullName + " contains negative values!");
         }
      }


      /// <summary>
      ///  Gets or sets an offset value, which will evaluate to -1, if not all values are equal to each other.
      /// </summary>
      [Browsable(false)]
      [RefreshProperties(RefreshProperties.All)]
      public float All
      {
         get
         {
            // -1 cannot tell unequal margins apart from equal margins of -1; use ValuesAreEqual
            // for that.
            return this.ValuesAreEqual ? Vertical : -1;
         }
         set
         {
            this.Horizontal		= value;
            this.Vertical		= value;
         }
      }

      /// <summary>
      ///  Gets a new bool value indicating if these margins have the same values for each side.
      /// </summary>
      [Browsable(false)]
      public bool ValuesAreEqual
      {
         get
         {
            // Exact float comparison; a NaN side makes this false, so such margins always
            // serialize both values.
            return Vertical == Horizontal;
         }
      }

      
      /// <summary>
      ///  Determines if the serialized output should contain the All value or not.
      ///  Used by designer serialization.
      /// </summary>
      public bool ShouldSerializeAll()
      {
         return this.ValuesAreEqual;
      }

      
      /// <summary>
      ///  Returns the horizontal margin of this TileMarginsF.
      /// </summary>
      [RefreshProperties(RefreshProperties.All)]
      public float Horizontal { get; set; }

      
      /// <summary>
      ///  Returns the vertical margin of this TileMarginsF.
      /// </summary>
      [RefreshProperties(RefreshProperties.All)]
      public float Vertical { get; set; }



      /// <summary>
      ///  Gets a new SizeF, which uses the values of this object as Horizontal = .Width; Vertical = .Height
      /// </summary>
      [Browsable(false)]
      public SizeF Size
      {
         get
         {
            return new SizeF(Horizontal, Vertical);
         }
      }



      /// <summary>
      ///  Returns a new TileMarginsF with the horizontal and vertical margins of this object swapped.
      /// </summary>
      public TileMarginsF TransposeF()
      {
         // Margins of 3 and 7 become 7 and 3.
         return new TileMarginsF(this.Vertical, this.Horizontal);
      }


      /// <summary>
      ///  Translates the TileMarginsF by the specified TileMarginsF
      /// </summary>
      public static TileMarginsF Add(
         TileMarginsF	p1,
         TileMarginsF	p2)
      {
         return p1 + p2;
      }


      /// <summary>
      ///  Translates the TileMarginsF by the inverse of the specified TileMarginsF
      /// </summary>
      public static TileMarginsF Subtract(
         TileMarginsF	p1,
         TileMarginsF	p2)
      {
         return p1 - p2;
      }



      /// <summary>
      ///  Overridden. Tests whether obj is a TileMarginsF with the same values as this TileMarginsF.
      /// </summary>
      public override bool Equals(
         Object other)
      {
         if (other is TileMarginsF)
         {
            TileMarginsF	p	= (TileMarginsF)other;
            return (p == this);
         }
         return false;
      }


      /// <summary>
      ///  Contains an implementation of the addition operator for TileMarginsF.
      /// </summary>
      public static TileMarginsF operator + (
         TileMarginsF	p1,
         TileMarginsF	p2)
      {
         // No clamping: subtraction can give negative margins, which ValidateNoNegativeValues
         // reports.
         return new TileMarginsF(p1.Horizontal + p2.Horizontal, p1.Vertical + p2.Vertical);
      }


      /// <summary>
      ///  Contains an implementation of the subtraction operator for TileMarginsF.
      /// </summary>
      public static TileMarginsF operator - (
         TileMarginsF	p1,
         TileMarginsF	p2)
      {
         return new TileMarginsF(p1.Horizontal - p2.Horizontal, p1.Vertical - p2.Vertical);
      }


      /// <summary>
      ///  Contains an implementation of the equality operator for TileMarginsF.
      /// </summary>
      public static bool operator == (
         TileMarginsF	p1,
         TileMarginsF	p2)
      {
         return (	p1.Horizontal	== p2.Horizontal	&& p1.Vertical == p2.Vertical);
      }


      /// <summary>
      ///  Contains an implementation of the inequality operator for TileMarginsF.
      /// </summary>
      public static bool operator != (
         TileMarginsF	p1,
         TileMarginsF	p2)
      {
         return !(p1 == p2);
      }


      /// <summary>
      ///  Overridden. Returns the hash code for this TileMarginsF.
      /// </summary>
      public override int GetHashCode()
      {
         // The casts drop fractions, so (2.3, 5) and (2.9, 5) share a hash. Equal margins always
         // hash alike, and Vertical is rotated by 13 bits so swapped pairs usually differ.
         return	((int)(uint)Horizontal)
                  ^ (((int)(uint)Vertical << 13) | ((int)((uint)Vertical >> 19)));
      }


      /// <summary>
      ///  Converts this TileMarginsF to a human-readable string.
      /// </summary>
      public override string ToString ()
      {
         CultureInfo	c	= CultureInfo.CurrentCulture;
         // Uses the current culture and raw stored values with no unit, which is not the format
         // ConvertFrom reads.
         return "{Horizontal=" + Horizontal.ToString(c) + ",Vertical=" + Vertical.ToString(c) + "}";
      }


      /// <summary>
      ///  Scale these tile margins by the specified amount in X and Y direction
      /// </summary>
      public void Scale(float dx, float dy)
      {
         // Mutates in place; called on a copy, such as one returned by a property, the change is
         // lost. Margins of 10 and 4 scaled by (2, 0.5) become 20 and 2.
         this.Vertical	*= dy;
         this.Horizontal	*= dx;
      }
   }
}
