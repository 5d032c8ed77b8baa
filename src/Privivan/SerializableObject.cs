/*
 * Base that routes serialization hooks to protected virtual methods. ISerializable.GetObjectData
 * calls OnSerializeCore and the deserialization constructor calls OnDeserializeCore, so a subclass
 * writes and reads its own values there. The attribute-marked private callbacks forward to the
 * Before and After methods. IDeserializationCallback forwards to OnDeserializeCompleteCore once
 * the whole graph is done. All defaults do nothing.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Xml.Serialization;

namespace Privivan
{
	/// <summary>
	/// Warning, lack of methods override = improper data
	/// to be serialized/deserialized. Respect the basics.
	/// </summary>
	[Serializable]
	[ComVisible(true)]
	[XmlType(IncludeInSchema = false)]
	public abstract class SerializableObject : CloneableObject, ISerializable, IDeserializationCallback
	{
		protected SerializableObject()
		{
		}

		/// <summary>
		/// The formatter calls this constructor signature on the concrete type, so each subclass
		/// needs one that chains here. The CloneableObject constructor runs before
		/// OnDeserializeCore.
		/// </summary>
		protected SerializableObject(SerializationInfo objInfo, StreamingContext objStreamingContext) :
			base(objInfo, objStreamingContext)
		{
			this.OnDeserializeCore(objInfo, objStreamingContext);
		}		

		[SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
		void ISerializable.GetObjectData(SerializationInfo objInfo, StreamingContext objStreamingContext)
		{
			this.OnSerializeCore(objInfo, objStreamingContext);
		}

		[SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
		void IDeserializationCallback.OnDeserialization(object sender)
		{
			// Runs after the whole object graph is deserialized and references to other objects
			// are set, unlike OnDeserializeCore, which runs during construction.
			this.OnDeserializeCompleteCore();
		}

		[OnSerializing]
		[SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
		private void OnBeforeSerialize(StreamingContext objStreamingContext)
		{
			this.OnBeforeSerializeCore(objStreamingContext);
		}

		protected virtual void OnBeforeSerializeCore(StreamingContext objStreamingContext)
		{
		}

		protected virtual void OnSerializeCore(SerializationInfo objInfo, StreamingContext objStreamingContext)
		{
		}

		[OnSerialized]
		[SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
		private void OnAfterSerialize(StreamingContext objStreamingContext)
		{
			this.OnAfterSerializeCore(objStreamingContext);
		}

		protected virtual void OnAfterSerializeCore(StreamingContext objStreamingContext)
		{
		}

		[OnDeserializing]
		[SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
		private void OnBeforeDeserialize(StreamingContext objStreamingContext)
		{
			this.OnBeforeDeserializeCore(objStreamingContext);
		}

		protected virtual void OnBeforeDeserializeCore(StreamingContext objStreamingContext)
		{
		}

		protected virtual void OnDeserializeCore(SerializationInfo objInfo, StreamingContext objStreamingContext)
		{
		}

		[OnDeserialized]
		[SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
		private void OnAfterDeserialize(StreamingContext objStreamingContext)
		{
			this.OnAfterDeserializeCore(objStreamingContext);
		}

		protected virtual void OnAfterDeserializeCore(StreamingContext objStreamingContext)
		{
		}

		protected virtual void OnDeserializeCompleteCore()
		{
		}
	}
}
