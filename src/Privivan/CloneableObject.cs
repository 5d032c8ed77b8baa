/*
 * Gives serializable objects a typed cloning chain: the explicit ICloneable.Clone calls the public
 * virtual Clone, which calls the protected CloneCore, so subclasses extend CloneCore to carry
 * their own state over. The base CloneCore only asks ObjectFactory.CreateInstance for a new object
 * of the runtime type and copies no state itself. A debug-only helper compares the public property
 * values of an item and its clone.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.Serialization;
using Privivan;
using Privivan.Reflection;
using System.Diagnostics;
using System.Xml.Serialization;

namespace Privivan
{
	[Serializable]
	[XmlType(IncludeInSchema = false)]
	public abstract class CloneableObject : PinneableObject, ICloneable
	{

		/// <summary>
		/// Instance members of any visibility; these flags are handed to
		/// ObjectFactory.CreateInstance when the clone's instance is made.
		/// </summary>
		public const BindingFlags DefaultBindingFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		protected CloneableObject()
			: base()
		{
		}

		/// <summary>
		/// The SerializationInfo is not read; this only runs the parameterless constructor chain.
		/// </summary>
		protected CloneableObject(SerializationInfo objInfo, StreamingContext objStreamingContext)
			: this()
		{
		}

		/// <summary>
		/// Explicit so that callers holding a CloneableObject see the typed Clone, while ICloneable
		/// users still reach the same chain.
		/// </summary>
		object ICloneable.Clone()
		{
			return Clone();
		}

		public virtual CloneableObject Clone()
		{
			return CloneCore();
		}

		protected virtual CloneableObject CloneCore()
		{
			// GetType() is the runtime type, so cloning a subclass instance yields a new subclass
			// instance.
			return (CloneableObject)ObjectFactory.CreateInstance(GetType(), DefaultBindingFlags);
		}

		[Conditional("DEBUG")]
		private static void ValidateClone(object objItem, object objClone)
		{
			PropertyDescriptorCollection colProps = TypeDescriptor.GetProperties(objItem);

			for (int i = 0; i < colProps.Count; i++)
			{
				PropertyDescriptor objPd = colProps[i];

				// Skip any [Xml(Ignore)] marked propeties
				if (objPd.Attributes[typeof(XmlIgnoreAttribute)] != null)
				{
					continue;
				}

				object objValue = objPd.GetValue(objItem);
				object objTargetValue = objPd.GetValue(objClone);

				// With either side null, a writable property passes only when both values are
				// null.
				if (objValue == null || objTargetValue == null)
				{
					if (objPd.IsReadOnly == false)
					{
						if (object.Equals(objValue, objTargetValue) == false)
						{
							throw new ApplicationException("Values are not equal!");
						}
					}
				}

				if (objValue != null)
				{
					Type objValueType = objValue.GetType();

					// Only value types, Guid and string are compared by value; other
					// reference-typed values are skipped.
					if (objValueType.IsValueType || typeof(Guid).Equals(objValueType) || typeof(string).Equals(objValueType))
					{
						if (object.Equals(objValue, objTargetValue) == false)
						{
							throw new ApplicationException("Values are not equal!");
						}
					}
				}
			}
		}
	}
}
