using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Privivan.ComponentModel;
using Privivan.Reflection;
using System.ComponentModel.Design;

namespace Privivan
{
	/// <summary>
	/// Provides mechanisms to clone objects that use common C# types.
	/// </summary>
	public static class CloneUtility
	{
		/// <summary>
		/// Returns true when a clone was produced. A null input yields a null clone and true.
		/// </summary>
		public static bool TryCloneValue(object objValue, out object objOutClone)
		{
			objOutClone = null;

			if (objValue == null)
			{
				return true;
			}

			Type objValueType = objValue.GetType();

			// A boxed value type is handed out as the same box reference, which has no effect
			// because the box is immutable.
			if (objValueType.IsValueType)
			{
				// Value types are passed on by value and we don't need to back up the source value when calling destination.
				objOutClone = objValue;
				return true;
			}
			else
			{
				ICloneable objCloneable = objValue as ICloneable;
				if (objCloneable != null)
				{
					objOutClone = objCloneable.Clone();
					return true;
				}
				else
				{
					// Check for an appropriate type converter.
					TypeConverter objConverter = TypeDescriptor.GetConverter(objValue);
					if (objConverter != null)
					{
						// Can we get an instance descriptor?

						InstanceDescriptor objDescriptor;
						// A complete InstanceDescriptor can rebuild the object by calling its
						// constructor or factory member.
						if (objConverter.TryConvertTo(CultureInfo.InvariantCulture, objValue, out objDescriptor) && objDescriptor != null && objDescriptor.IsComplete)
						{
							objOutClone = objDescriptor.Invoke();
							return true;
						}

						// Can we get an invariant string?
						string strValue;
						// Round-tripping through an invariant string rebuilds the value
						// independently of the current culture.
						if (objConverter.TryConvertTo(CultureInfo.InvariantCulture, objValue, out strValue))
						{
							objOutClone = objConverter.ConvertFromInvariantString(strValue);
							return true;
						}
					}

					if (objValueType.IsSerializable)
					{
						BinaryFormatter objFormatter = new BinaryFormatter();
						using (MemoryStream objStream = new MemoryStream())
						{
							objFormatter.Serialize(objStream, objValue);
							objStream.Position = 0;
							// The deserialized copy is stored and reported as the clone.
							objOutClone = objFormatter.Deserialize(objStream);
							return true;
						}
					}
				}
			}

			return false;

		}

		/// <summary>
		/// When cloning fails, the original reference is returned, so the caller may get a shared
		/// instance.
		/// </summary>
		public static object CloneValue(object objValue)
		{
			object objOutClone;

			if (TryCloneValue(objValue, out objOutClone))
			{
				return objOutClone;
			}

			return objValue;
		}


		public static T Clone<T>(this T objSource)
			where T : class, ICloneable
		{
			return (T)objSource.Clone();
		}
	}
}
