/*
 * Converts a .NET array of any rank into a serializable record and back. Serialize registers the
 * array type and stores each dimension length as an int constructor argument. Elements are written
 * as one flat byte buffer when the element type is byte, and as one serialized value per element
 * in Items otherwise. Deserialize lets the base class create the array from those arguments, then
 * fills it from Data when present or else from the deserialized Items.
 */
using System;
using System.Diagnostics;
using Privivan.Collections;
using Privivan.Ui.Serialization;
using System.Xml.Serialization;

namespace Privivan.Ui.Serialization
{
	[Serializable ()]
	[XmlRoot (ElementName = "arr")]
	[XmlType (TypeName = "arr")]
	[DebuggerDisplay ("{GetType().Name}, DataTypeIndex = {DataTypeIndex}, Properties.Count={Properties.Count}, Constructor={Constructor}, Items.Count={Items.Count}")]
	public sealed class XmlArrayObject : XmlListObject
	{
		public XmlArrayObject ()
		{
		}

		[XmlElement (ElementName = "d")]
		public byte[] Data
		{
			get;
			set;
		}

		/// <summary>
		/// Data counts as present only when it holds at least one byte. An empty byte array
		/// therefore serializes with neither Data nor Items.
		/// </summary>
		[XmlIgnore()]
		public bool DataSpecified
		{
			get { return this.Data != null && this.Data.Length > 0; }
		}

		[XmlIgnore()]
		public override bool ShouldWrite
		{
			get { return base.ShouldWrite || DataSpecified; }
		}

		public static XmlArrayObject Serialize (XmlUIObjectDocument objDocument, IUISerializationContext objContext, Array objArray)
		{
			Type objArrayType = objArray.GetType ();

			XmlArrayObject objResult = new XmlArrayObject ();

			objResult.DataTypeIndex = objDocument.EnsureTypeExists (objArrayType);

			XmlConstructorInfo objMethod = new XmlConstructorInfo ();

			// There is one int argument per dimension, in rank order: a 2×3 array yields arguments
			// 2 and 3.
			for (int intIndex = 0; intIndex < objArray.Rank; intIndex++)
			{
				objMethod.Arguments.Add (new XmlArgumentInfo ()
				{
					ParameterTypeIndex = objDocument.EnsureTypeExists (typeof (int)),
					Value = objDocument.SerializeValue (objContext, null, EUISerializationVisibility.Visible, objArray.GetLength (intIndex))
				});
			}

			objResult.Constructor = objMethod;

			// special handling for byte array
			if (objArrayType.GetElementType () == typeof (byte))
			{
				// The buffer holds every element, since Length is the product of all dimensions (6
				// for a 2×3 array). It is filled at the position the indexer reports as Index.
				byte[] objBufferedArray = new byte[objArray.Length];

				ArrayIndexer objIndexer = new ArrayIndexer (objArray);

				while (objIndexer.MoveNext ())
				{
					objBufferedArray[objIndexer.Index] = (byte)objIndexer.Current;
				}

				objResult.Data = objBufferedArray;
			}
			else
			{
				foreach (object objItem in new ArrayIndexer (objArray))
				{
					objResult.Items.Add (objDocument.SerializeValue (objContext, null, EUISerializationVisibility.Visible, objItem));
				}
			}

			return objResult;
		}

		public override object Deserialize (XmlUIObjectDocument objDocument, IUISerializationContext objContext, EUISerializationAssignment intMode)
		{
			Array objArray = (Array)this.CreateInstance (objDocument, objContext);

			this.SourceObject = objArray;

			// Optimization: Check for byte array -> important for bitmap/images
			if (this.DataSpecified)
			{
				ArrayUtility.CopyToAnyRank (Data, objArray);
			}
			else
			{
				// Items are first read into a one-dimensional buffer, which CopyToAnyRank then
				// spreads over all dimensions of the target array.
				Array objBufferedArray = Array.CreateInstance (objArray.GetType ().GetElementType (), this.Items.Count);

				for (int intIndex = 0; intIndex < this.Items.Count; intIndex++)
				{
					object objValue = Items[intIndex].Deserialize (objDocument, objContext, EUISerializationAssignment.ByValue);

					objBufferedArray.SetValue (objValue, intIndex);

				}

				ArrayUtility.CopyToAnyRank (objBufferedArray, objArray);
			}

			return objArray;
		}
	}
}
