/*
 * Runs the ValidationAttribute instances found on component properties and gathers the failures
 * into result objects. ValidateList calls ValidateObject for each item, ValidateObject gets the
 * property descriptors and calls ValidateCurrentPropertyValue for each property, and that method
 * runs every validator and, when asked, recurses into the property's value through ValidateObject.
 * Only failing property and item results are kept, and GetExceptionValidationResults flattens any
 * result tree into one list. AdjustValueToRange separately clamps a value using the property's
 * RangeAttribute.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;

namespace Privivan.ComponentModel {
    /// <summary>
    /// Utilities to validate objects/components against current data.
    /// </summary>
    public static class ValidationUtility {

        /// <summary>
        /// Adjusts a value according to the current range policy.
        /// </summary>
        public static bool AdjustValueToRange<T>(ITypeDescriptorContext objContext, ref T objInOutValue) where T : struct {
            // The value is boxed for the object overload and unboxed only when that overload
            // reports success; T must match the type of the clamped value or the unboxing throws.
            object objValue = objInOutValue;
            if (AdjustValueToRange(objContext, ref objValue)) {
                objInOutValue = (T)objValue;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Adjusts a value according to the current range policy.
        /// </summary>
		public static bool AdjustValueToRange(ITypeDescriptorContext objContext, ref object objInOutValue) {
			if(objContext != null) {
				PropertyDescriptor objPropertyDescriptor = objContext.PropertyDescriptor;
				if(objPropertyDescriptor != null) {
					// The type indexer yields a single RangeAttribute from the descriptor's
					// attributes, and only that instance is applied.
					RangeAttribute objRangePolicy = (RangeAttribute)objPropertyDescriptor.Attributes[typeof(RangeAttribute)];
					// The Default instance carries no bounds and is skipped.
					if(objRangePolicy != null && objRangePolicy.IsDefaultAttribute()==false) {
						return objRangePolicy.AdjustValue(objContext, ref objInOutValue);
					}
				}
			}
			return true;
		}


        public static List<ValidationAttribute> GetValidators(AttributeCollection objAttributes) {
            // The capacity is the attribute count, an upper bound on how many validators are kept;
            // their order follows the collection.
            List<ValidationAttribute> objResults = new List<ValidationAttribute>(objAttributes.Count);
            for (int i = 0; i < objAttributes.Count; i++) {
				var objAttribute = objAttributes[i];
                if (objAttribute is ValidationAttribute) {
                    objResults.Add((ValidationAttribute)objAttribute);
                }
            }
            return objResults;
        }

        public static List<ValidationAttribute> GetValidators(PropertyDescriptor objProperty) {
			return GetValidators(objProperty.Attributes);
		}

		public static ObjectValidationResult ValidateObject(
            object objComponent,
            EValidationPropertyOptions intOptions,
            CultureInfo objCulture) {

			// The component's own TypeConverter takes precedence when it exposes properties, so
			// converter-defined properties are validated; otherwise TypeDescriptor's property list
			// is used.
			TypeConverter objTypeConverter = TypeDescriptor.GetConverter(objComponent);
			if((objTypeConverter != null) && objTypeConverter.GetPropertiesSupported()) {
				PropertyDescriptorCollection objProperties = objTypeConverter.GetProperties(objComponent);
				return ValidateObject(objComponent, intOptions, objProperties, objCulture);
			}
			else {
			    PropertyDescriptorCollection objProperties = TypeDescriptor.GetProperties(objComponent);
				return ValidateObject(objComponent, intOptions, objProperties, objCulture);
			}
		}

		public static ObjectValidationResult ValidateObject(
            object objComponent, 
            EValidationPropertyOptions intOptions,
            PropertyDescriptorCollection objProperties,
            CultureInfo objCulture) {

            var objBag = new ObjectValidationResult(objComponent);
			for(int i=0; i<objProperties.Count; i++) {
				PropertyDescriptor objProperty = objProperties[i];
				PropertyValidationResult objPropertyResult = ValidateCurrentPropertyValue(objComponent, intOptions, objProperty, objCulture);
				// Passing properties are dropped, so the returned result lists only failures.
				if(objPropertyResult.Failed) {
					objBag.Properties.Add(objPropertyResult);
				}
			}
			return objBag;
		}


        /// <summary>
        /// We're sequentially validating in order!
        /// </summary>
		public static PropertyValidationResult ValidateCurrentPropertyValue(
            object objComponent,
            EValidationPropertyOptions intOptions,
            PropertyDescriptor objProperty,
            CultureInfo objCulture) {

			var objExceptions = new PropertyValidationResult(objComponent, objProperty);
			// A property is checked under AllProperties, or under BrowsableProperties when it is
			// browsable; otherwise the returned result has no validator entries.
			if(((intOptions & EValidationPropertyOptions.AllProperties)==EValidationPropertyOptions.AllProperties) || 
				((intOptions & EValidationPropertyOptions.BrowsableProperties)==EValidationPropertyOptions.BrowsableProperties && objProperty.IsBrowsable)) {

				// One context per property is shared by all of its validators and by the nested
				// traversal.
				var objContext = new Privivan.Reflection.DynamicTypeDescriptorContext(objComponent, objProperty);
				var objValidatorCollection = GetValidators(objProperty);
				for(int i=0; i<objValidatorCollection.Count; i++) {
					ValidationAttribute objValidator = objValidatorCollection[i];
                    try
                    {
                        // Each validator runs in attribute order, even after an earlier one
                        // failed. Only ValidationException is caught, so any other exception
                        // escapes to the caller.
                        objValidator.ValidateCurrentValue(objContext, objCulture);
                    }
                    catch (ValidationException objException)
                    {
                        var objValidatorResult = new PropertyValidationValidatorResult(objComponent, objProperty, objValidator, objException);
                        objExceptions.ValidatorResults.Add(objValidatorResult);
                    }
				}

				// Nested objects are traversed only when TraverseObjects is set and the property's
				// own validators all passed.
				if(objExceptions.Succeeded && ((intOptions & EValidationPropertyOptions.TraverseObjects)==EValidationPropertyOptions.TraverseObjects)) {
					// validate inner objects
					TypeConverter objConverter = objProperty.Converter;
					if(objConverter != null) {
						object objPropValue = objProperty.GetValue(objComponent);
						// A null value, or a converter that exposes no properties, ends the
						// descent; nested properties come from the property's converter, not from
						// TypeDescriptor.
						if(objPropValue != null && objConverter.GetPropertiesSupported(objContext)) {
							var objProperties = objConverter.GetProperties(objContext, objPropValue);
							ObjectValidationResult objReturned = ValidateObject(objPropValue, intOptions, objProperties, objCulture);
							if(objReturned.Failed) {
								// Only a failing nested result is attached.
								objExceptions.ValueResult = objReturned;
							}
						}
					}
				}
			}
			return objExceptions;
		}

		public static PropertyValidationResult ValidateCurrentPropertyValue(
            object objComponent, 
            EValidationPropertyOptions intOptions,
            string strPropertyName,
            CultureInfo objCulture) {

            // The name is looked up through TypeDescriptor, without the component converter that
            // ValidateObject consults.
            var objProperty = TypeDescriptor.GetProperties(objComponent)[strPropertyName];
            return ValidateCurrentPropertyValue(objComponent, intOptions, objProperty, objCulture);
        }

		public static ListValidationResult ValidateList(IList objList,
			EValidationPropertyOptions intOptions,
			CultureInfo objCulture) {
			ListValidationResult objExceptionBag = new ListValidationResult(objList);
			for(int i=0; i<objList.Count; i++) {
				ObjectValidationResult objObject = ValidateObject(objList[i], intOptions, objCulture);
				if(objObject.Failed) {
					// The index records the item's position so results map back to the list; if
					// items 1 and 3 of five fail, Items holds two results with Index 1 and 3.
					objObject.Index = i;
					objExceptionBag.Items.Add(objObject);
				}
			}
			return objExceptionBag;
		}

		public static ExceptionValidationResultCollection GetExceptionValidationResults(this ValidationResult objResult) {
			var objCollection = new ExceptionValidationResultCollection();	
			// A successful result yields an empty collection; otherwise flattening starts at the
			// root with an empty path.
			if(objResult.Failed)  {
				objResult.AppendExceptions(objCollection, string.Empty);
			}
			return objCollection;
		}

	}
}
