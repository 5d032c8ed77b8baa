using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace Privivan.Runtime.Serialization
{
	/// <summary>
	/// Writes an object to a stream as XML with the <see cref="XmlSerializer"/> and reads it
	/// back. The stream stays open; it is read and written from where it stands.
	/// </summary>
	public static class XmlSerializationUtility
	{
		#region Fields

		/// <summary>
		/// Making an XmlSerializer generates and loads code, so there is one for each type.
		/// </summary>
		private static readonly Dictionary<Type, XmlSerializer> s_objSerializers = new Dictionary<Type, XmlSerializer>();

		#endregion Fields
		#region Methods

		/// <summary>
		/// Writes objValue as UTF-8 XML to objStream; bIndent indents the elements (for
		/// reading), otherwise everything stands on one line.
		/// </summary>
		public static void SerializeToStream<T>(Stream objStream, T objValue, bool bIndent = false)
		{
			if (objStream == null)
				throw new ArgumentNullException(nameof(objStream));

			XmlWriterSettings objSettings = new XmlWriterSettings()
			{
				Encoding = new UTF8Encoding(false),
				Indent = bIndent,
				CloseOutput = false
			};

			using (XmlWriter objWriter = XmlWriter.Create(objStream, objSettings))
			{
				GetSerializer(typeof(T)).Serialize(objWriter, objValue);
			}
		}

		/// <summary>
		/// Reads an object of type T from the XML in objStream; throws InvalidOperationException
		/// when the XML does not hold one.
		/// </summary>
		public static T DeserializeFromStream<T>(Stream objStream)
		{
			if (objStream == null)
				throw new ArgumentNullException(nameof(objStream));

			XmlReaderSettings objSettings = new XmlReaderSettings()
			{
				CloseInput = false,
				DtdProcessing = DtdProcessing.Prohibit,
				XmlResolver = null
			};

			using (XmlReader objReader = XmlReader.Create(objStream, objSettings))
			{
				return (T)GetSerializer(typeof(T)).Deserialize(objReader);
			}
		}

		private static XmlSerializer GetSerializer(Type objType)
		{
			lock (s_objSerializers)
			{
				if (!s_objSerializers.TryGetValue(objType, out XmlSerializer objSerializer))
				{
					objSerializer = new XmlSerializer(objType);
					s_objSerializers.Add(objType, objSerializer);
				}
				return objSerializer;
			}
		}

		#endregion Methods
	}
}
