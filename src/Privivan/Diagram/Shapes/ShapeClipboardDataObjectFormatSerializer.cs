/*
 * Serializers that move dragged shapes through the clipboard. The base class accepts HGLOBAL, file
 * and IStream media. When asked for data not in its read form, it turns a ShapeDragData into that
 * form by a round trip through a memory stream: write, rewind, read, and replace the in/out data.
 * The XML subclass defines both forms, writing the shapes as an XmlUIObjectDocument stamped with
 * application and process details. It reads that document back and lets derived classes fill its
 * supported assemblies on both paths.
 */
using Privivan.Ui.Forms;
using Privivan.Ui.Serialization;
using System;
using System.Diagnostics;
using System.IO;
using ComTypes = System.Runtime.InteropServices.ComTypes;

namespace Privivan.Diagram.Shapes
{
	#region Base Implementations

	public abstract class ShapeClipboardDataObjectFormatSerializer : ShapeDragDataObjectFormatSerializer
	{
		public abstract override bool IsSupportedData(string strFormat, object objData, EDataObjectFormatSerializerMode intMode);

		public abstract override bool TryReadDataFromStream(DataObjectFormatSerializerStreamReadArgs e);

		public abstract override bool TryWriteDataToStream(DataObjectFormatSerializerStreamWriteArgs e);

		/// <summary>
		/// Sealed and fixed, unlike the HGLOBAL-only answer of the base drag serializer.
		/// </summary>
		public sealed override ComTypes.TYMED GetSupportedMediumTypes(DataStore objStore, string strFormat, int intIndex, EDataObjectFormatSerializerMode intMode)
		{
			return ComTypes.TYMED.TYMED_HGLOBAL | ComTypes.TYMED.TYMED_FILE | ComTypes.TYMED.TYMED_ISTREAM;
		}

		/// <remarks>
		/// Called only if the source data object cannot be converted into a stream by all registered serializers.
		/// So, it must convert the 'unknown' object type (e.g. a shape drag data) into a stream object!
		/// </remarks>
		public sealed override void InitializeTryGetData(CustomDataObject objDataObject, DataStore objStore, string strFormat, int intIndex, ref object objInOutData)
		{
			// Data already in read form is left untouched; anything else must be ShapeDragData or
			// an exception follows.
			if (!IsSupportedData(strFormat, objInOutData, EDataObjectFormatSerializerMode.Read))
			{
				if (objInOutData is ShapeDragData)
				{
					using (MemoryStream objMemoryStream = new MemoryStream())
					{
						using (DataObjectFormatSerializerStreamWriteArgs objWriteArgs = new DataObjectFormatSerializerStreamWriteArgs(objDataObject, objStore, strFormat, intIndex, objInOutData, false, objMemoryStream))
						{
							if (TryWriteDataToStream(objWriteArgs))
							{
								// Rewinds so reading starts at the beginning whatever position the
								// writer leaves.
								objMemoryStream.Position = 0;
								using (DataObjectFormatSerializerStreamReadArgs objReadArgs = new DataObjectFormatSerializerStreamReadArgs(objDataObject, objStore, strFormat, intIndex, objWriteArgs.Stream))
								{
									if (TryReadDataFromStream(objReadArgs))
									{
										// The caller receives the read result in place of the
										// original drag data.
										objInOutData = objReadArgs.Data;
										return;
									}
									else
									{
										throw new InvalidOperationException("Unable to read data from stream!");
									}
								}
							}
							else
							{
								throw new InvalidOperationException("Unable to write data to stream!");
							}
						}
					}
				}
				else
				{
					throw new InvalidOperationException("Unexpected data: " + objInOutData.GetType().FullName + "!");
				}
			}
		}

		/// <summary>
		/// Returns true for every instance of this class and its subclasses.
		/// </summary>
		public override bool ShouldPersistOnClipboardFlush => true;
	}

	#endregion

	#region XmlShapeClipboardDataObjectFormatSerializer

	public abstract class XmlShapeClipboardDataObjectFormatSerializer : ShapeClipboardDataObjectFormatSerializer
	{
		protected abstract void PopulateSupportedAssemblies(Privivan.Reflection.AssemblyCollection objSupportedAssemblies);

		public sealed override bool IsSupportedData(string strFormat, object objData, EDataObjectFormatSerializerMode intMode)
		{
			// In Read mode a ShapeDragData fails this test, which is what makes
			// InitializeTryGetData run its round trip.
			return intMode == EDataObjectFormatSerializerMode.Read ? objData is XmlUIObjectDocument : objData is ShapeDragData;
		}

		public sealed override bool TryReadDataFromStream(DataObjectFormatSerializerStreamReadArgs e)
		{
			// The assembly list is filled after deserializing, so it holds this process's entries
			// whatever the stream carried.
			XmlUIObjectDocument objUIObjects = Privivan.Runtime.Serialization.XmlSerializationUtility.DeserializeFromStream<XmlUIObjectDocument>(e.Stream);

			// Ensure serialization assemblies ...
			PopulateSupportedAssemblies(objUIObjects.SupportedAssemblies);

			e.Data = objUIObjects;
			return true;
		}

		public sealed override bool TryWriteDataToStream(DataObjectFormatSerializerStreamWriteArgs e)
		{
			ShapeDragData objDragData = e.Data as ShapeDragData;
			if (objDragData != null)
			{
				IShape[] objShapes = objDragData.Shapes;
				// An empty shape array falls through to return false, which the base round trip
				// turns into an exception.
				if (objShapes.Length > 0)
				{
					 objShapes[0].GetUIManager();
					// The first shape's page serves as the serialization context for all shapes.
					ShapePage objPage = objShapes[0].GetPage();

					XmlUIObjectDocument objUIObjects = new XmlUIObjectDocument();
					objUIObjects.ApplicationId = ApplicationUtility.ApplicationId;
					objUIObjects.ProductName = ApplicationUtility.Title;
					objUIObjects.Version = ApplicationUtility.ProductVersion;
					objUIObjects.ProcessId = Process.GetCurrentProcess().Id;

					PopulateSupportedAssemblies(objUIObjects.SupportedAssemblies);

					objUIObjects.Serialize(new Privivan.Ui.Serialization.UISerializationContext(objPage), objShapes);

					// The XML is indented for reading while a debugger is attached.
					Privivan.Runtime.Serialization.XmlSerializationUtility.SerializeToStream(e.Stream, objUIObjects, Debugger.IsAttached);
					// Leaves the stream at its start for the caller.
					e.Stream.Position = 0;

					return true;
				}
			}

			return false;
		}
	}

	#endregion
}
