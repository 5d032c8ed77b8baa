/*
 * Walks the EMF+ records of a GDI+ metafile through Graphics.EnumerateMetafile and turns each one
 * into a typed call a subclass can override. The callback copies each record's unmanaged payload
 * into a byte array and dispatches on the record type to a ProcessRecord_ parser. That parser
 * decodes the flag bits and payload and calls a protected virtual On... hook, which is empty here.
 * Object records fill a 64-slot table of loaded paths, regions, images and image attributes, and
 * later clip and draw records look these up by the slot number in their flags; an object split
 * over several records is buffered until it is complete. Records with no parser are replayed on
 * the metafile, and all but the EMF header and EOF also raise HasUnsupportedRecords. The table
 * lives across Enumerate calls until Dispose releases it.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.IO;
using System.Runtime.InteropServices;
using Privivan.Collections;
using Privivan.Io;

namespace Privivan.Drawing.Pdf
{
	/// <summary>
	/// Subclasses supply behaviour by overriding the On... hooks and start the walk by calling
	/// Enumerate with a Graphics to enumerate against.
	/// </summary>
	public abstract class MetafileEnumerator : DisposableObject
	{
		/// <summary>
		/// Bounds the object table: IsObjectIndex accepts 0..63, and AddObject allocates exactly
		/// this many slots.
		/// </summary>
		private const int EmfPlusObjectTableSize = 64;
		/// <summary>
		/// Besides being enumerated, this instance is the lock target in Enumerate and
		/// ProcessRecordDefault, so both serialize on the same metafile.
		/// </summary>
		private Metafile m_objMetafile;
		/// <summary>
		/// Cleared at the start of each Enumerate and set by the default branch of
		/// ProcessRecordInternal.
		/// </summary>
		private bool m_bHasUnsupportedRecords;
		/// <summary>
		/// Null until the first AddObject; each slot keeps its object until a later Object record
		/// for the same slot replaces it or Dispose runs.
		/// </summary>
		private EmfPlusObject[] m_arrObjectTable;
		/// <summary>
		/// Non-null only while a continued object is still missing bytes; it collects the payloads
		/// of its parts in arrival order.
		/// </summary>
		private MemoryStream m_objContinuedObject;
		/// <summary>
		/// Total object size read from a part with bit 0x8000 set; completion is judged against it.
		/// </summary>
		private long m_lngContinuedObjectSize;

		/// ------------------------------------------------------------------------------------
		private void ProcessRecord_SetClipRect(int intFlags, BinaryReader objReader)
		{
			// The combine mode sits in bits 8..11 of the flags; for example flags 0x0100 give 1,
			// which is CombineMode.Intersect.
			var intCombineMode = (CombineMode)((intFlags >> 8) & 0xF);
			// Reads four floats, 16 bytes: x, y, width and height.
			RectangleF rcClipRect = objReader.ReadRectangleF();
			OnSetClipRect(intCombineMode, rcClipRect);
		}

		/// ------------------------------------------------------------------------------------
		protected virtual void OnSetClipRect(CombineMode intCombineMode, in RectangleF rcClipRect)
		{
		}

		/// ------------------------------------------------------------------------------------
		private void ProcessRecord_SetClipRegion(int intFlags, BinaryReader objReader)
		{
			var intCombineMode = (CombineMode)((intFlags >> 8) & 0xF);
			// The low byte names the slot of a region loaded earlier by an Object record;
			// GetObject throws if that slot holds no region.
			var dwRegionIndex = intFlags & 0xFF;
			var objRegion = GetObject<EmfPlusRegion>(dwRegionIndex);
			OnSetClipRegion(intCombineMode, objRegion);
		}

		/// ------------------------------------------------------------------------------------
		protected virtual void OnSetClipRegion(CombineMode intCombineMode, EmfPlusRegion objRegion)
		{
		}

		/// ------------------------------------------------------------------------------------
		private void ProcessRecord_SetClipPath(int intFlags, BinaryReader objReader)
		{
			var intCombineMode = (CombineMode)((intFlags >> 8) & 0xF);
			// Same layout as SetClipRegion, with the slot holding a path instead.
			var dwPathIndex = intFlags & 0xFF;
			var pathClip = GetObject<EmfPlusPath>(dwPathIndex);
			OnSetClipPath(intCombineMode, pathClip);
		}

		/// ------------------------------------------------------------------------------------
		protected virtual void OnSetClipPath(CombineMode intCombineMode, EmfPlusPath objPath)
		{
		}

		/// ------------------------------------------------------------------------------------
		private void ProcessRecord_OffsetClip(int intFlags, BinaryReader objReader)
		{
			// The payload is two floats, the horizontal and vertical offset.
			var fltX = objReader.ReadSingle();
			var fltY = objReader.ReadSingle();
			OnOffsetClip(new PointF(fltX, fltY));
		}

		/// ------------------------------------------------------------------------------------
		protected virtual void OnOffsetClip(PointF pntTranslate)
		{
		}

		/// ------------------------------------------------------------------------------------
		private void ProcessRecord_ResetClip(int intFlags, BinaryReader objReader)
		{
			// The payload, if any, is ignored.
			OnResetClip();
		}

		/// ------------------------------------------------------------------------------------
		protected virtual void OnResetClip()
		{
		}

		/// ------------------------------------------------------------------------------------
		private void ProcessRecord_Header(int intFlags, BinaryReader objReader)
		{
			// The version is read only to move the reader past it.
			objReader.ReadUInt32(); // Version
			// Only bit 0 of the second value is used.
			var bIsVideoDisplay = ((objReader.ReadUInt32() & 1) != 0);
			// Two Int32 values, horizontal then vertical logical DPI.
			var intWidthDpi = objReader.ReadInt32();
			var intHeightDpi = objReader.ReadInt32();
			OnHeader(bIsVideoDisplay, new Size(intWidthDpi, intHeightDpi));
		}

		/// ------------------------------------------------------------------------------------
		protected virtual void OnHeader(bool bIsVideoDisplay, in Size szLogicalDpi)
		{
		}

		/// ------------------------------------------------------------------------------------
		private void ProcessRecord_EndOfFile(int intFlags, BinaryReader objReader)
		{
			// The payload, if any, is ignored.
			OnEndOfFile();
		}

		/// ------------------------------------------------------------------------------------
		protected virtual void OnEndOfFile()
		{
		}

		/// ------------------------------------------------------------------------------------
		private void ProcessRecord_SetInterpolationMode(int intFlags, BinaryReader objReader)
		{
			// The mode is the low byte of the flags; the payload is not read.
			var intInterpolationMode = (InterpolationMode)(intFlags & 0xFF);
			OnSetInterpolationMode(intInterpolationMode);
		}

		/// ------------------------------------------------------------------------------------
		protected virtual void OnSetInterpolationMode(InterpolationMode intInterpolationMode)
		{
		}

		/// ------------------------------------------------------------------------------------
		private void ProcessRecord_SetAntiAliasMode(int intFlags, BinaryReader objReader)
		{
			// Bit 0 is the antialias switch and bits 1..8 the smoothing mode; for example flags
			// 0x09 give true and mode 4.
			var bShouldPerformAntiAliasing = ((intFlags & 0x01) != 0);
			var intSmoothingMode = (SmoothingMode)((intFlags >> 1) & 0xFF);
			OnSetAntiAliasMode(bShouldPerformAntiAliasing, intSmoothingMode);
		}

		/// ------------------------------------------------------------------------------------
		protected virtual void OnSetAntiAliasMode(bool bShouldPerformAntiAliasing, SmoothingMode intSmoothingMode)
		{
		}

		/// ------------------------------------------------------------------------------------
		private void ProcessRecord_SetTextRenderingHint(int intFlags, BinaryReader objReader)
		{
			// The hint is the low byte of the flags; the payload is not read.
			var intTextRenderingHint = (TextRenderingHint)(intFlags & 0xFF);
			OnSetTextRenderingHint(intTextRenderingHint);
		}

		/// ------------------------------------------------------------------------------------
		protected virtual void OnSetTextRenderingHint(TextRenderingHint intTextRenderingHint)
		{
		}

		/// ------------------------------------------------------------------------------------
		private void ProcessRecord_SetPixelOffsetMode(int intFlags, BinaryReader objReader)
		{
			// The mode is the low byte of the flags.
			var intPixelOffsetMode = (PixelOffsetMode)(intFlags & 0xFF);
			OnSetPixelOffsetMode(intPixelOffsetMode);
		}

		/// ------------------------------------------------------------------------------------
		protected virtual void OnSetPixelOffsetMode(PixelOffsetMode intPixelOffsetMode)
		{
		}

		/// ------------------------------------------------------------------------------------
		private void ProcessRecord_SetCompositingQuality(int intFlags, BinaryReader objReader)
		{
			// The quality is the low byte of the flags.
			var intCompositingQuality = (CompositingQuality)(intFlags & 0xFF);
			OnSetCompositingQuality(intCompositingQuality);
		}

		/// ------------------------------------------------------------------------------------
		protected virtual void OnSetCompositingQuality(CompositingQuality intCompositingQuality)
		{
		}

		/// ------------------------------------------------------------------------------------
		private void ProcessRecord_SetCompositingMode(int intFlags, BinaryReader objReader)
		{
			// The mode is the low byte of the flags.
			var intCompositingMode = (CompositingMode)(intFlags & 0xFF);
			OnSetCompositingMode(intCompositingMode);
		}

		/// ------------------------------------------------------------------------------------
		protected virtual void OnSetCompositingMode(CompositingMode intCompositingMode)
		{
		}

		/// ------------------------------------------------------------------------------------
		private void ProcessRecord_SetWorldTransform(int intFlags, BinaryReader objReader)
		{
			// Six floats, 24 bytes, handed to Matrix2D in the order they were read.
			var arrMatrixValues = objReader.ReadSingles(6);
			var mxTransform = new Matrix2D(arrMatrixValues);
			OnSetWorldTransform(in mxTransform);
		}

		/// ------------------------------------------------------------------------------------
		protected virtual void OnSetWorldTransform(in Matrix2D mxTransform)
		{
		}

		/// ------------------------------------------------------------------------------------
		private void ProcessRecord_ScaleWorldTransform(int intFlags, BinaryReader objReader)
		{
			// Bit 0x2000 set selects Append, clear selects Prepend; the rotate, translate and
			// multiply parsers apply the same test.
			var intMatrixOrder = ((intFlags & 0x2000) == 0x2000) ? MatrixOrder.Append : MatrixOrder.Prepend;
			var fltSizeX = objReader.ReadSingle();
			var fltSizeY = objReader.ReadSingle();
			// Scale factors are two floats, horizontal then vertical.
			OnScaleWorldTransform(new SizeF(fltSizeX, fltSizeY), intMatrixOrder);
		}

		/// ------------------------------------------------------------------------------------
		protected virtual void OnScaleWorldTransform(in SizeF szScale, MatrixOrder intMatrixOrder)
		{
		}

		/// ------------------------------------------------------------------------------------
		private void ProcessRecord_RotateWorldTransform(int intFlags, BinaryReader objReader)
		{
			var intMatrixOrder = ((intFlags & 0x2000) == 0x2000) ? MatrixOrder.Append : MatrixOrder.Prepend;
			// One float giving the angle in degrees.
			var fltAngleDegrees = objReader.ReadSingle();
			OnRotateWorldTransform(fltAngleDegrees, intMatrixOrder);
		}

		/// ------------------------------------------------------------------------------------
		protected virtual void OnRotateWorldTransform(float fltAngleInDegrees, MatrixOrder intMatrixOrder)
		{
		}

		/// ------------------------------------------------------------------------------------
		private void ProcessRecord_TranslateWorldTransform(int intFlags, BinaryReader objReader)
		{
			var intMatrixOrder = ((intFlags & 0x2000) == 0x2000) ? MatrixOrder.Append : MatrixOrder.Prepend;
			// Two floats giving the horizontal and vertical offset.
			var fltTranslateX = objReader.ReadSingle();
			var fltTranslateY = objReader.ReadSingle();
			OnTranslateWorldTransform(new PointF(fltTranslateX, fltTranslateY), intMatrixOrder);
		}

		/// ------------------------------------------------------------------------------------
		protected virtual void OnTranslateWorldTransform(in PointF pntTranslate, MatrixOrder intMatrixOrder)
		{
		}

		/// ------------------------------------------------------------------------------------
		private void ProcessRecord_MultiplyWorldTransform(int intFlags, BinaryReader objReader)
		{
			var intMatrixOrder = ((intFlags & 0x2000) == 0x2000) ? MatrixOrder.Append : MatrixOrder.Prepend;
			// Six floats read exactly as in SetWorldTransform.
			var arrMatrixValues = objReader.ReadSingles(6);
			var mxOther = new Matrix2D(arrMatrixValues);
			OnMultiplyWorldTransform(in mxOther, intMatrixOrder);
		}

		/// ------------------------------------------------------------------------------------
		protected virtual void OnMultiplyWorldTransform(in Matrix2D mxOther, MatrixOrder intMatrixOrder)
		{
		}

		/// ------------------------------------------------------------------------------------
		private void ProcessRecord_ResetWorldTransform(int intFlags, BinaryReader objReader)
		{
			// The payload, if any, is ignored.
			OnResetWorldTransform();
		}

		/// ------------------------------------------------------------------------------------
		protected virtual void OnResetWorldTransform()
		{
		}

		/// ------------------------------------------------------------------------------------
		private void ProcessRecord_SetPageTransform(int intFlags, BinaryReader objReader)
		{
			// The unit is the low byte of the flags and the scale is one float in the payload.
			var intPageUnit = (GraphicsUnit)(intFlags & 0xFF);
			var fltPageScale = objReader.ReadSingle();
			OnSetPageTransform(intPageUnit, fltPageScale);
		}

		/// ------------------------------------------------------------------------------------
		protected virtual void OnSetPageTransform(GraphicsUnit intPageUnit, float fltPageScale)
		{
		}

		/// ------------------------------------------------------------------------------------
		private void ProcessRecord_DrawImagePoints(int intFlags, BinaryReader objReader)
		{
			// The image comes from the slot in the low byte; for example flags 0x4003 take slot 3
			// and read Int16 points.
			var inttImageIndex = intFlags & 0xFF;
			var objImage = GetObject<EmfPlusImage>(inttImageIndex);
			// Bit 0x4000 selects Int16 points and bit 0x0800 selects relative points. Relative
			// wins when both are set.
			var bIsCompressed = ((intFlags & 0x00004000) != 0);
			var bIsRelative = ((intFlags & 0x00000800) != 0);
			// Any value outside 0..63 leaves the attributes null instead of being looked up.
			var intImageAttributes = objReader.ReadInt32();
			EmfPlusImageAttributes objImageAttributes = null;
			if (IsObjectIndex(intImageAttributes))
				objImageAttributes = GetObject<EmfPlusImageAttributes>(intImageAttributes);
			// Read only to keep the reader aligned; its value is not passed on.
			var intSourceUnit = objReader.ReadInt32(); // Enum UnitType
			var rcSrcRect = objReader.ReadRectangleF();
			var intPointCount = objReader.ReadUInt32(); // Needs to be 3: destRect + 2
			// The point type chosen here fixes how many bytes ReadPoints takes per point.
			var intPointType = MetafileEnumeratorUtility.GetPointType(bIsRelative, bIsCompressed);
			var arrDestPoints = objReader.ReadPoints(intPointCount, intPointType);
			OnDrawImagePoints(objImage, arrDestPoints, in rcSrcRect, objImageAttributes);
		}

		/// ------------------------------------------------------------------------------------
		protected virtual void OnDrawImagePoints(EmfPlusImage objImage, PointF[] arrDestPoints, in RectangleF rcSrcRect,
			EmfPlusImageAttributes objImageAttributes)
		{
		}

		/// ------------------------------------------------------------------------------------
		private void ProcessRecord_DrawImage(int intFlags, BinaryReader objReader)
		{
			// Image slot and compression bit use the same layout as in DrawImagePoints.
			var inttImageIndex = intFlags & 0xFF;
			var objImage = GetObject<EmfPlusImage>(inttImageIndex);
			var bIsCompressed = ((intFlags & 0x00004000) != 0);
			// Handled as in DrawImagePoints: values outside 0..63 mean no attributes.
			var intImageAttributes = objReader.ReadInt32();
			EmfPlusImageAttributes objImageAttributes = null;
			if (IsObjectIndex(intImageAttributes))
				objImageAttributes = GetObject<EmfPlusImageAttributes>(intImageAttributes);
			// Read only to advance past it.
			var intSourceUnit = objReader.ReadInt32(); // Enum UnitType
			var rcSrcRect = objReader.ReadRectangleF();
			RectangleF rcDestRect = RectangleF.Empty;
			// Compressed rectangles are four Int16 values (8 bytes) and uncompressed ones are four
			// floats (16 bytes).
			if (bIsCompressed)
				rcDestRect = new RectangleF(objReader.ReadInt16(), objReader.ReadInt16(), objReader.ReadInt16(), objReader.ReadInt16());
			else
				rcDestRect = objReader.ReadRectangleF();
			// Int16 destinations reach the hook as RectangleF, so a subclass sees one type in both
			// cases.
			OnDrawImage(objImage, in rcDestRect, in rcSrcRect, objImageAttributes);
		}

		/// ------------------------------------------------------------------------------------
		protected virtual void OnDrawImage(EmfPlusImage objImage, in RectangleF rcDestRect, in RectangleF rcSrcRect,
			EmfPlusImageAttributes objImageAttributes)
		{
		}

		/// ------------------------------------------------------------------------------------
		protected MetafileEnumerator(Metafile objMetafile)
		{
			// Only the metafile is stored; the object table is created on demand by AddObject.
			m_objMetafile = objMetafile;
		}

		/// ------------------------------------------------------------------------------------
		protected Metafile Metafile => m_objMetafile;

		/// ------------------------------------------------------------------------------------
		protected void AddObject(int intIndex, EmfPlusObject objItem)
		{
			// Allocated lazily, so a metafile without Object records never creates the table.
			if (m_arrObjectTable == null)
				m_arrObjectTable = new EmfPlusObject[EmfPlusObjectTableSize];
			// Taking a reference to the slot lets the old occupant be disposed and the new item
			// written without indexing twice.
			ref var objOldItem = ref m_arrObjectTable[intIndex];
			if (objOldItem != null)
				objOldItem.Dispose();
			// The item may be null, for pens, brushes and fonts, which leaves the slot empty after
			// its old object is disposed.
			objOldItem = objItem;
		}

		/// ------------------------------------------------------------------------------------
		protected bool IsObjectIndex(int intIndex)
		{
			// Callers use this to tell a real slot from other values found in image-attribute
			// fields.
			return (intIndex >= 0) && (intIndex < EmfPlusObjectTableSize);
		}

		/// ------------------------------------------------------------------------------------
		protected TObject GetObject<TObject>(int intIndex) where TObject : EmfPlusObject
		{
			// A table that was never created means no Object record has arrived yet.
			if (m_arrObjectTable != null)
			{
				// An empty slot fails this type test too, so it throws the "unexpected type" error
				// rather than "does not exist".
				if (m_arrObjectTable[intIndex] is TObject objValue)
					return objValue;
				throw new ArgumentException($@"Unexpected object type at index '{intIndex}!");
			}

			throw new ArgumentException($@"Object at index '{intIndex}' does not exist!", nameof(intIndex));
		}

		/// ------------------------------------------------------------------------------------
		protected bool HasUnsupportedRecords => m_bHasUnsupportedRecords;

		/// ------------------------------------------------------------------------------------
		protected void Enumerate(Graphics objGraphics)
		{
			// Holding the metafile's lock for the whole walk keeps other enumerations and replays
			// of the same metafile from interleaving; Monitor locks are re-entrant, so
			// ProcessRecordDefault can take the same lock inside the callback.
			lock (m_objMetafile)
			{
				// The destination rectangle starts at the origin with the metafile's own size.
				var szMetafile = m_objMetafile.Size;
				m_bHasUnsupportedRecords = false;
				// GDI+ calls MetafileCallbackInternal once per record, in file order, before this
				// call returns.
				objGraphics.EnumerateMetafile(m_objMetafile, new Rectangle(Point.Empty, szMetafile), MetafileCallbackInternal);
			}
		}

		/// ------------------------------------------------------------------------------------
		private bool MetafileCallbackInternal(EmfPlusRecordType intRecordType, int intFlags, int intDataSize, IntPtr hData,
			PlayRecordCallback objCallbackData)
		{
			#region Get data from pointer

			// The payload is copied into managed memory so the parsers can read it through a
			// BinaryReader.
			byte[] arrRaw;
			var bHanded = false;

			if ((intDataSize > 0) && (hData != IntPtr.Zero))
			{
				arrRaw = new byte[intDataSize];
				Marshal.Copy(hData, arrRaw, 0, intDataSize);

				using (var objStream = new MemoryStream(arrRaw))
				using (var objReader = new BinaryReader(objStream))
				{
					// The reader is disposed as soon as the record is processed, so hooks must not
					// keep it; an exception from a parser propagates out of the callback.
					ProcessRecordInternal(intRecordType, intFlags, objReader);
					// Reaching this line means the record was processed without an exception.
					bHanded = true;
				}
			}
			else
			{
				// A record without payload reaches the parsers with a null reader;
				// ProcessRecordDefault replays it with an empty array.
				ProcessRecordInternal(intRecordType, intFlags, null);
				// Returning true lets GDI+ continue with the next record.
				return true;
			}

			#endregion

			return bHanded;
		}

		/// ------------------------------------------------------------------------------------
		private void ProcessRecordInternal(EmfPlusRecordType intRecordType, int intFlags, BinaryReader objReader)
		{
			switch (intRecordType)
			{
				// EMF header and EOF records are replayed but not counted as unsupported.
				case EmfPlusRecordType.EmfHeader:
					ProcessRecordDefault(intRecordType, intFlags, objReader);
					break;
				case EmfPlusRecordType.EmfEof:
					ProcessRecordDefault(intRecordType, intFlags, objReader);
					break;
				case EmfPlusRecordType.Header:
					ProcessRecord_Header(intFlags, objReader);
					break;
				case EmfPlusRecordType.SetPageTransform:
					ProcessRecord_SetPageTransform(intFlags, objReader);
					break;
				case EmfPlusRecordType.SetWorldTransform:
					ProcessRecord_SetWorldTransform(intFlags, objReader);
					break;
				case EmfPlusRecordType.ScaleWorldTransform:
					ProcessRecord_ScaleWorldTransform(intFlags, objReader);
					break;
				case EmfPlusRecordType.MultiplyWorldTransform:
					ProcessRecord_MultiplyWorldTransform(intFlags, objReader);
					break;
				case EmfPlusRecordType.RotateWorldTransform:
					ProcessRecord_RotateWorldTransform(intFlags, objReader);
					break;
				case EmfPlusRecordType.TranslateWorldTransform:
					ProcessRecord_TranslateWorldTransform(intFlags, objReader);
					break;
				case EmfPlusRecordType.ResetWorldTransform:
					ProcessRecord_ResetWorldTransform(intFlags, objReader);
					break;
				// Object records do not call a hook; they only fill the table used by later
				// records.
				case EmfPlusRecordType.Object:
					ProcessRecord_Object(intFlags, objReader);
					break;
				case EmfPlusRecordType.SetPixelOffsetMode:
					ProcessRecord_SetPixelOffsetMode(intFlags, objReader);
					break;
				case EmfPlusRecordType.SetInterpolationMode:
					ProcessRecord_SetInterpolationMode(intFlags, objReader);
					break;
				case EmfPlusRecordType.SetAntiAliasMode:
					ProcessRecord_SetAntiAliasMode(intFlags, objReader);
					break;
				case EmfPlusRecordType.SetTextRenderingHint:
					ProcessRecord_SetTextRenderingHint(intFlags, objReader);
					break;
				case EmfPlusRecordType.SetCompositingQuality:
					ProcessRecord_SetCompositingQuality(intFlags, objReader);
					break;
				case EmfPlusRecordType.SetCompositingMode:
					ProcessRecord_SetCompositingMode(intFlags, objReader);
					break;
				case EmfPlusRecordType.SetClipRect:
					ProcessRecord_SetClipRect(intFlags, objReader);
					break;
				case EmfPlusRecordType.SetClipRegion:
					ProcessRecord_SetClipRegion(intFlags, objReader);
					break;
				case EmfPlusRecordType.SetClipPath:
					ProcessRecord_SetClipPath(intFlags, objReader);
					break;
				case EmfPlusRecordType.OffsetClip:
					ProcessRecord_OffsetClip(intFlags, objReader);
					break;
				case EmfPlusRecordType.ResetClip:
					ProcessRecord_ResetClip(intFlags, objReader);
					break;
				case EmfPlusRecordType.DrawImage:
					ProcessRecord_DrawImage(intFlags, objReader);
					break;
				case EmfPlusRecordType.DrawImagePoints:
					ProcessRecord_DrawImagePoints(intFlags, objReader);
					break;
				case EmfPlusRecordType.EndOfFile:
					ProcessRecord_EndOfFile(intFlags, objReader);
					break;
				default:
					// Set before the replay, so the flag stays raised even if PlayRecord throws.
					m_bHasUnsupportedRecords = true;
					ProcessRecordDefault(intRecordType, intFlags, objReader);
					break;
			}
		}

		/// ------------------------------------------------------------------------------------
		protected void ProcessRecordDefault(EmfPlusRecordType intRecordType, int intFlags, BinaryReader objReader)
		{
			// From ProcessRecordInternal the reader is still at its start, so the payload length
			// and the bytes passed to PlayRecord match.
			lock (m_objMetafile)
			{
				if (objReader != null)
					m_objMetafile.PlayRecord(intRecordType, intFlags, (int)objReader.GetLength(), objReader.ReadToEnd());
				else
					m_objMetafile.PlayRecord(intRecordType, intFlags, 0, new byte[0]);
			}
		}

		/// ------------------------------------------------------------------------------------
		private void ProcessRecord_Object(int intFlags, BinaryReader objReader)
		{
			// Bit 15 marks an object, such as a large image, that goes on in the next Object
			// record; a record with it set starts with the object's total size. The parts are
			// joined, and the object is loaded once all of its bytes are there.
			if (((intFlags & 0x8000) != 0) || (m_objContinuedObject != null))
			{
				// The first part of a continued object creates the buffer.
				if (m_objContinuedObject == null)
					m_objContinuedObject = new MemoryStream();
				// Only parts with bit 0x8000 carry the total size, which is read before the part's
				// data is copied.
				if ((intFlags & 0x8000) != 0)
					m_lngContinuedObjectSize = objReader.ReadUInt32();
				// Copies the rest of this record's payload, after the size field if one was read.
				objReader.BaseStream.CopyTo(m_objContinuedObject);
				// For example a 100000-byte object sent in 32768-byte parts returns here three
				// times and loads on the fourth part, once the buffer holds at least 100000 bytes.
				if (m_objContinuedObject.Length < m_lngContinuedObjectSize)
					return;
				// The buffer is rewound and wrapped in a new reader, and the field is cleared so
				// the next Object record starts fresh; type and slot come from the flags of this
				// final part.
				m_objContinuedObject.Position = 0;
				objReader = new BinaryReader(m_objContinuedObject);
				m_objContinuedObject = null;
			}

			// The object type is taken from bits 8..14 and the slot from bits 0..7. For example,
			// flags 0x0203 give type 2 in slot 3.
			var intObjectType = (EmfPlusObjectType)(byte)((intFlags >> 8) & 0x7F);
			// The slot number, 0..255 by the mask; AddObject indexes the 64-slot table with it.
			var intObjectIndex = intFlags & 0xFF;
			EmfPlusObject objItem = null;

			switch (intObjectType)
			{
				// Pens, brushes and fonts are not loaded, so objItem stays null and AddObject only
				// clears the slot.
				case EmfPlusObjectType.Pen:
				case EmfPlusObjectType.Brush:
				case EmfPlusObjectType.Font:
					break;
				case EmfPlusObjectType.Path:
					objItem = EmfPlusPath.Load(objReader);
					break;
				case EmfPlusObjectType.Region:
					objItem = EmfPlusRegion.Load(objReader);
					break;
				case EmfPlusObjectType.Image:
					objItem = EmfPlusImage.Load(objReader);
					break;
				case EmfPlusObjectType.ImageAttributes:
					objItem = EmfPlusImageAttributes.Load(objReader);
					break;
				default:
					// Object types outside those listed above throw, and the exception leaves the
					// enumeration.
					throw new ArgumentException($@"Invalid object type '{intObjectType}'!", nameof(intFlags));
			}

			AddObject(intObjectIndex, objItem);
		}

		/// ------------------------------------------------------------------------------------
		protected override void Dispose(bool bIsDisposing)
		{
			// The guard makes repeated Dispose calls harmless here.
			if (!IsDisposed)
			{
				// Dispose managed objects
				if (bIsDisposing)
				{
					// Dispose all objects in table
					if (m_arrObjectTable != null)
					{
						// Every loaded object in the table is disposed before the table is
						// dropped.
						m_arrObjectTable.DisposeItems();
						m_arrObjectTable = null;
					}

					// Dispose for this class
					m_objMetafile = null;
				}
			}

			// The base class runs its own cleanup on every call, disposed or not.
			base.Dispose(bIsDisposing);
		}
	}
}
