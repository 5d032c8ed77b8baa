using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using Privivan.ComponentModel;
using Privivan.Diagram;
using Privivan.Diagram.Design;
using Privivan.Drawing;
using Privivan.Globalization;
using Privivan.Reflection;

namespace Belribex.ImagePrint.Client.Data
{
   /// <summary>
   ///  <see cref="TypeConverter"/> for <see cref="TileMarginsF"/> objects, which respects the scale units of the current context.
   /// </summary>
   public class	ScaleUnitTileMarginsFConverter : TypeConverter
   {
      // Constructors

      /// <summary>
      ///  Initializes a new instance of the ScaleUnitTileMarginsFConverter class.
      /// </summary>
      public ScaleUnitTileMarginsFConverter(
         )
      {
      }



      /// <summary>
      ///  Overridden. Returns whether this converter can convert from a string to its type.
      /// </summary>
      public override bool CanConvertFrom(
         ITypeDescriptorContext	context,
         Type						sourceType)
      {
         // Only strings are added as a source type; every other source type goes to the base
         // converter.
         if (sourceType == typeof(string))
         {
            return true;
         }
         return base.CanConvertFrom(context, sourceType);
      }


      /// <summary>
      ///  Converts the given object to the converter's type.
      /// </summary>
      public override object ConvertFrom(
         ITypeDescriptorContext	objContext,
         CultureInfo			   objCulture,
         object					value)
      {
         string strValue = value as string;
         if (strValue != null)
         {
            // Whitespace-only text, or a context with no UI service provider, yields
            // TileMarginsF.Empty rather than an exception.
            strValue = strValue.Trim();
            IServiceProvider objServiceProvider;
            if (	!string.IsNullOrEmpty(strValue)
               &&	TypeDescriptorContextUtility.TryGetUIServiceProvider(objContext, out objServiceProvider))
            {
               CultureInfo							objRequiredCulture		= objServiceProvider.GetRequiredCulture(objCulture);
               IScaleUnitManager						objScaleUnitManager		= objServiceProvider.GetRequiredScaleUnitManager();
               string								strListSeparater		= objRequiredCulture.TextInfo.ListSeparator;
               // Empty entries are dropped, so with ";" as list separator both "5;;3" and "5;3;"
               // give two values.
               string[]								aStrCoordinates			= strValue.Split(new string[]{strListSeparater}, StringSplitOptions.RemoveEmptyEntries);
               float[]								aXFarValues				= new float[aStrCoordinates.Length];

               for (int intColIndex = 0; intColIndex < aXFarValues.Length; intColIndex ++)
               {
                  float						fltValue;
                  EScaleUnit					eScaleUnit;
                  float						fltConvertedValue;
                  EMeasurementType			eMeasurementType;

                  // An entry that fails to parse becomes 0, so one bad entry does not cost the
                  // other one.
                  if (	!ScaleUnitUtility.TryParse( objRequiredCulture,
                                                aStrCoordinates[intColIndex],
                                                objScaleUnitManager.DisplayUnit,
                                                out fltValue,
                                                out eScaleUnit,
                                                out eMeasurementType))
                  {
                     fltValue = 0;
                  }

                  objScaleUnitManager.EnsureValidUnit(ref eScaleUnit, objScaleUnitManager.DisplayUnit);
                  // Parsed values are stored in the system unit, while ConvertTo writes the
                  // display unit, so text and stored value differ by that unit conversion.
                  fltConvertedValue = ScaleUnitUtility.Convert(fltValue, eScaleUnit, objScaleUnitManager.SystemUnit, (IDpiProvider)null);
                  aXFarValues[intColIndex]	= fltConvertedValue;
               }
               // Entries past the second are ignored and a single entry sets both sides. Zero
               // entries, e.g. the text ";", fall through to Empty.
               if(aXFarValues.Length >= 2)
               {
                  return new TileMarginsF(aXFarValues[0],aXFarValues[1]);
               }
               else if( aXFarValues.Length == 1)
               {
                  return new TileMarginsF(aXFarValues[0],aXFarValues[0]);
               }
            }

            return TileMarginsF.Empty;
         }
         return base.ConvertFrom(objContext, objCulture, value);
      }

      /// <summary>
      ///  Overridden. Returns whether this converter can convert the object to the specified type, using the specified context.
      /// </summary>
      public override bool CanConvertTo(
         ITypeDescriptorContext	context,
         Type					destinationType)
      {
         // Returning an InstanceDescriptor is what lets designer serialization write the value as
         // code.
         if (destinationType == typeof(InstanceDescriptor))
         {
            return true;
         }
         return base.CanConvertTo(context, destinationType);
      }



      /// <summary>
      ///  Converts the given value object to the specified type, using the specified context and culture information.
      /// </summary>
      public override object ConvertTo(
         ITypeDescriptorContext	objContext,
         CultureInfo		objCulture,
         object			value,
         Type			destinationType)
      {
         if (value is TileMarginsF)
         {
            TileMarginsF theTileMarginsF = (TileMarginsF)value;

            // With separator "," and margins of 2.5 and 3 in display units, the text is "2.5, 3".
            // The "0.##" format writes at most two decimals and drops trailing zeros.
            if (destinationType == typeof(string))
            {
               IServiceProvider			objServiceProvider;
               if (TypeDescriptorContextUtility.TryGetUIServiceProvider(objContext, out objServiceProvider))
               {
                  CultureInfo				objRequiredCulture	= objServiceProvider.GetRequiredCulture(objCulture);
                  IScaleUnitManager			objScaleUnitManager	= objServiceProvider.GetRequiredScaleUnitManager();
                  string					strListSeparater		= objRequiredCulture.TextInfo.ListSeparator;
                  string					strXFarValue			= ScaleUnitUtility.ToString(theTileMarginsF.Horizontal, objRequiredCulture, objScaleUnitManager.SystemUnit, objScaleUnitManager.DisplayUnit, "0.##", EMeasurementType.Normal);
                  string					strYFarValue			= ScaleUnitUtility.ToString(theTileMarginsF.Vertical, objRequiredCulture, objScaleUnitManager.SystemUnit, objScaleUnitManager.DisplayUnit, "0.##", EMeasurementType.Normal);
                  return strXFarValue + strListSeparater + " " + strYFarValue;
               }
               // An empty string is what ConvertFrom reads back as Empty.
               return string.Empty;
            }

            InstanceDescriptor			objInstanceDescriptor;
            if (	destinationType == typeof(InstanceDescriptor)
               &&	theTileMarginsF.TryGetInstanceDescriptor(out objInstanceDescriptor))
            {
               return objInstanceDescriptor;
            }
         }
         // Values that are not TileMarginsF, and unsupported destination types, go to the base
         // converter.
         return base.ConvertTo(objContext, objCulture, value, destinationType);
      }


      /// <summary>
      ///  Gets a value indicating whether this object supports properties.
      /// </summary>
      public override bool GetPropertiesSupported(
         ITypeDescriptorContext context)
      {
         return true;
      }


      /// <summary>
      ///  Gets a collection of properties for the type of array specified by the value parameter.
      /// </summary>
      public override PropertyDescriptorCollection GetProperties(
         ITypeDescriptorContext	objContext,
         object					value,
         Attribute[]				attributes)
      {
         IServiceProvider			objServiceProvider;
         if (TypeDescriptorContextUtility.TryGetUIServiceProvider(objContext, out objServiceProvider))
         {
            // Each property is wrapped in a ScaleUnitFloatPropertyDescriptor built with the
            // service provider. Without a provider, the base properties are returned unwrapped.
            PropertyDescriptorCollection	objPropertyDescriptorCollection	= TypeDescriptor.GetProperties(typeof(TileMarginsF), attributes);
            PropertyDescriptor[]			aPropertyDescriptors				= new PropertyDescriptor[objPropertyDescriptorCollection.Count];
            for (int intPropertyIndex = 0; intPropertyIndex < objPropertyDescriptorCollection.Count; intPropertyIndex ++)
            {
               PropertyDescriptor				propertyDescriptor					= objPropertyDescriptorCollection[intPropertyIndex];
               aPropertyDescriptors[intPropertyIndex]			= new ScaleUnitFloatPropertyDescriptor(propertyDescriptor, objServiceProvider);
            }
            // Fixes Horizontal before Vertical; any other properties follow sorted by name.
            return new PropertyDescriptorCollection(aPropertyDescriptors).Sort( new string[]{	"Horizontal", 
                                                      "Vertical"});

         }

         return base.GetProperties(objContext, value, attributes);
      }


      /// <summary>
      ///  Gets a value indicating whether changing a value on this object requires a call to CreateInstance to create a new value.
      /// </summary>
      public override bool GetCreateInstanceSupported(
         ITypeDescriptorContext context)
      {
         // The value is a struct, so the grid rebuilds it through CreateInstance after a
         // sub-property edit; otherwise the edit would only reach a copy.
         return true;
      }


      /// <summary>
      ///  Recreates an object having the specified property values.
      ///  Overridden so we can create the size with propertys which are not very well defined in the framwork.
      /// </summary>
      public override object CreateInstance(
         ITypeDescriptorContext	context,
         System.Collections.IDictionary	objPropertyValues)
      {
         // Using the contexts instance throws if we can't cast to our type or invalid values.
         return new TileMarginsF((float)objPropertyValues["Horizontal"],
                                   (float)objPropertyValues["Vertical"]);
      }
   }
}
