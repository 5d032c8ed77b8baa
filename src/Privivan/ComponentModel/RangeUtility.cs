/*
 * Compares and clamps a comparable value against optional bounds on behalf of RangeAttribute.
 * Flags in ECompareClampOptions say which bounds apply, and CompareUtility performs the less-than
 * and larger-than tests.
 */
using System;


using Privivan.Collections;


namespace Privivan.ComponentModel {
    public static class RangeUtility {
        /// <summary>
        /// The Conditional attribute removes calls to this method from builds without the DEBUG
        /// symbol.
        /// </summary>
        [System.Diagnostics.Conditional("DEBUG")]
        private static void ValidateInternal(System.IComparable objMinimum, System.IComparable objMaximum,
            System.Type objValueType, ECompareClampOptions intOptions) {
		}


		/// <summary>
		/// Validates objInOutValue against all range policies defined.
		/// </summary>
		/// <returns>True if it got clamped, else False</returns>
		public static bool Clamp<T>(
			ref T objInOutValue, 
			T objMinimum, 
			T objMaximum, 
			ECompareClampOptions intOptions) where T : struct, System.IComparable {
			// The struct is boxed into IComparable, clamped by the non-generic overload, and
			// unboxed back only when it changed.
			System.IComparable objValue = (System.IComparable)objInOutValue;
			bool bChanged = Clamp(ref objValue, objMinimum, objMaximum, typeof(T), intOptions);
			if(bChanged) {
				objInOutValue = (T)objValue;
			}
			return bChanged;
		}

		/// <returns>True If value was put in OutValue, else False</returns>
		public static bool Clamp(
			ref System.IComparable objInOutValue,
			System.IComparable objMinimum,
			System.IComparable objMaximum,
			System.Type objValueType,
			ECompareClampOptions intOptions) {

			if(objInOutValue != null) {
				if((intOptions & ECompareClampOptions.MinimumSpecified)==ECompareClampOptions.MinimumSpecified) {
					// The minimum is tested first and a clamp returns immediately, so a value
					// raised to the minimum skips the maximum check.
					if(CompareUtility.IsLessThan(objInOutValue, objMinimum)) {
						objInOutValue = objMinimum;
						return true;
					}
				}
				if((intOptions & ECompareClampOptions.MaximumSpecified)==ECompareClampOptions.MaximumSpecified) {
					if(CompareUtility.IsLargerThan(objInOutValue, objMaximum)) {
						objInOutValue = objMaximum;
						return true;
					}
				}
			}
			else {
				// A null value is replaced by the minimum when one is specified. Without a minimum
				// the call throws ArgumentOutOfRangeException, even if a maximum is set.
				if((intOptions & ECompareClampOptions.MinimumSpecified)==ECompareClampOptions.MinimumSpecified) {
					objInOutValue = objMinimum;
					return true;
				}
				else {
					throw new ArgumentOutOfRangeException("objMinimum");
				}
			}
			// False means the value already lay inside every specified bound.
			return false;
		}

        public static bool IsValid(
            System.IComparable objInOutValue,
            System.IComparable objMinimum,
            System.IComparable objMaximum,
            System.Type objValueType,
            ECompareClampOptions intOptions
            ) {

            // Unlike Clamp, this treats a null value as always valid, whatever bounds are set.
            if (objInOutValue != null) {
                if ((intOptions & ECompareClampOptions.MinimumSpecified) == ECompareClampOptions.MinimumSpecified) {
                    if (CompareUtility.IsLessThan(objInOutValue, objMinimum)) {
                        return false;
                    }
                }
                if ((intOptions & ECompareClampOptions.MaximumSpecified) == ECompareClampOptions.MaximumSpecified) {
                    if (CompareUtility.IsLargerThan(objInOutValue, objMaximum)) {
                        return false;
                    }
                }
            }
            return true;
        }
	}
}
