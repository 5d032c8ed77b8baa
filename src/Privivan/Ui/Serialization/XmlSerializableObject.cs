/*
 * Stores an object implementing ISerializable as the name/value pairs its GetObjectData produces,
 * with each value serialized through the document. It rebuilds the object by filling a
 * SerializationInfo with the deserialized values and invoking the type's (SerializationInfo,
 * StreamingContext) constructor. The same streaming context flags are used in both directions.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Privivan.Ui.Serialization
{
	[Serializable()]
	[XmlRoot (ElementName = "z")]
	[XmlType (TypeName = "z")]
	[DebuggerDisplay("{GetType().Name}, DataTypeIndex = {DataTypeIndex}, Properties.Count={Properties.Count}, Constructor={Constructor}, Items.Count={Items.Count}")]
	public sealed class XmlSerializableObject : XmlObject
	{
		#region Construction

		public XmlSerializableObject()
		{
		}

		#endregion

		#region Serialization

		public static XmlSerializableObject Serialize(
			XmlUIObjectDocument objDocument,
			IUISerializationContext objContext,
			ISerializable objSerializable)
		{
			Type objSerializableType = objSerializable.GetType ();
			// Called only for its check: a type without that constructor is rejected with
			// ArgumentException before anything is recorded in the document.
			GetConstructorInternal (objSerializableType);

			XmlSerializableObject xmlSerializableObject = new XmlSerializableObject ()
			{
				DataTypeIndex = objDocument.EnsureTypeExists (objSerializableType),
			};

			FormatterConverter objFormatterConverter = new FormatterConverter ();
			SerializationInfo objSerializationInfo = new SerializationInfo (objSerializableType, objFormatterConverter, false);
			StreamingContext objStreamingContext = new StreamingContext (
				StreamingContextStates.CrossProcess |
				StreamingContextStates.File |
				StreamingContextStates.Persistence |
				StreamingContextStates.Clone);

			// GetObjectData runs while holding a lock on the object itself, so other code that
			// locks the same instance cannot change it during the read.
			lock (objSerializable)
			{
				objSerializable.GetObjectData (objSerializationInfo, objStreamingContext);
			}

			SerializationInfoEnumerator objSerializationInfoEnumerator = objSerializationInfo.GetEnumerator ();
			while (objSerializationInfoEnumerator.MoveNext ())
			{
				SerializationEntry objSerializationEntry = objSerializationInfoEnumerator.Current;
				// Each entry becomes a property named after it, in the order SerializationInfo
				// enumerates them.
				xmlSerializableObject.Properties.Add (new XmlObjectProperty ()
				{
					PropertyName = objSerializationEntry.Name,
					Value = objDocument.SerializeValue (objContext, null, EUISerializationVisibility.Visible, objSerializationEntry.Value),
				});
			}
			return xmlSerializableObject;
		}

		private static ConstructorInfo GetConstructorInternal (Type objSerializableType)
		{
			// Public and non-public instance constructors are both searched, so a protected or
			// private deserialization constructor is found.
			ConstructorInfo objConstructorInfo = objSerializableType.GetConstructor (
				BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null,
				new Type [] { typeof (SerializationInfo), typeof (StreamingContext) }, null);
			if (objConstructorInfo == null)
			{
				throw new ArgumentException (
					"Serializable object is missing standard constructor with arguments " +
					typeof (SerializationInfo).FullName + " and " +
					typeof (StreamingContext).FullName + "!");
			}
			return objConstructorInfo;
		}

		#endregion

		#region Deserialization

		public override object Deserialize(
			XmlUIObjectDocument objDocument,
			IUISerializationContext objContext,
			EUISerializationAssignment intMode)
		{
			Type objSerializableType = objDocument.GetTypeFromAssembly (this.DataTypeIndex);
			ConstructorInfo objConstructorInfo = GetConstructorInternal (objSerializableType);
			FormatterConverter objFormatterConverter = new FormatterConverter ();
			SerializationInfo objSerializationInfo = new SerializationInfo (objSerializableType, objFormatterConverter, false);
			// Every property is deserialized by value. A null is added typed as object, and a
			// non-null value under its own runtime type, so a GetValue asking for another type
			// relies on the FormatterConverter to convert it.
			for (int i = 0; i < Properties.Count; i ++)
			{
				XmlObjectProperty objObjectProperty = Properties [i];
				object objPropertyValue = objObjectProperty.Value?.Deserialize (objDocument, objContext, EUISerializationAssignment.ByValue);
				if (objPropertyValue != null)
				{
					objSerializationInfo.AddValue (objObjectProperty.PropertyName, objPropertyValue, objPropertyValue.GetType ());
				}
				else
				{
					objSerializationInfo.AddValue (objObjectProperty.PropertyName, null, typeof (object));
				}
			}
			StreamingContext objStreamingContext = new StreamingContext (
				StreamingContextStates.CrossProcess |
				StreamingContextStates.File |
				StreamingContextStates.Persistence |
				StreamingContextStates.Clone);
			// The constructor runs through reflection, so an exception it throws arrives wrapped
			// in TargetInvocationException. SourceObject is set afterwards so later references
			// reuse this instance.
			object objInstance = objConstructorInfo.Invoke (new object [] { objSerializationInfo, objStreamingContext });
			SourceObject = objInstance;
			return objInstance;
		}

		#endregion
	}
}
