/*
 * Turns dropped file streams into image shapes by overriding the hooks of a file-stream paste
 * handler. IsValidFile accepts a file by its image file name alone, TryGetData decodes the stream
 * into an Image, and PasteData hands that Image to ImageDataObjectFormatPasteHandler.AddImageShape
 * with the stored create and load callbacks. GetPageLayer asks the layer callback for the layer.
 * All three callbacks are fixed at construction; the two shorter constructors only choose the
 * format list.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Privivan.Drawing;
using Privivan.Ui.Forms;

namespace Privivan.Diagram.Shapes
{
	/// <summary>
	/// Turns dropped file streams with image file names into image shapes, using the caller's layer
	/// and shape callbacks.
	/// </summary>
	public sealed class ImageStreamDataObjectFormatPasteHandler : FileStreamDataObjectFormatPasteHandler
	{
		/// <summary>
		/// Asked for the layer of a page view; GetPageLayer returns its answer unchanged.
		/// </summary>
		private readonly ImageDataObjectFormatPasteHandler.GetLayerCallback m_objLayerCallback;

		/// <summary>
		/// Passed, with the load callback, to AddImageShape for each image pasted.
		/// </summary>
		private readonly ImageDataObjectFormatPasteHandler.AddCreateImageShapeCallback m_objCreateCallback;

		private readonly ImageDataObjectFormatPasteHandler.AddLoadImageShapeCallback m_objLoadCallback;

		public ImageStreamDataObjectFormatPasteHandler(IList<DataObjectFormat> objFormats, ImageDataObjectFormatPasteHandler.GetLayerCallback objLayerCallback, ImageDataObjectFormatPasteHandler.AddCreateImageShapeCallback objCreateCallback, ImageDataObjectFormatPasteHandler.AddLoadImageShapeCallback objLoadCallback)
			: base(objFormats)
		{
			m_objLayerCallback = objLayerCallback;
			m_objCreateCallback = objCreateCallback;
			m_objLoadCallback = objLoadCallback;
		}

		/// <summary>
		/// Wraps the one format in a one-element array and defers to the list constructor.
		/// </summary>
		public ImageStreamDataObjectFormatPasteHandler(DataObjectFormat objFormat, ImageDataObjectFormatPasteHandler.GetLayerCallback objLayerCallback, ImageDataObjectFormatPasteHandler.AddCreateImageShapeCallback objCreateCallback, ImageDataObjectFormatPasteHandler.AddLoadImageShapeCallback objLoadCallback)
			: this(new DataObjectFormat[1] { objFormat }, objLayerCallback, objCreateCallback, objLoadCallback)
		{
		}

		/// <summary>
		/// Uses DataObjectFormat.FileStreamFormats as the format list.
		/// </summary>
		public ImageStreamDataObjectFormatPasteHandler(ImageDataObjectFormatPasteHandler.GetLayerCallback objLayerCallback, ImageDataObjectFormatPasteHandler.AddCreateImageShapeCallback objCreateCallback, ImageDataObjectFormatPasteHandler.AddLoadImageShapeCallback objLoadCallback)
			: this(DataObjectFormat.FileStreamFormats, objLayerCallback, objCreateCallback, objLoadCallback)
		{
		}

		protected override ShapePageLayer GetPageLayer(ShapePageView objPageView)
		{
			return m_objLayerCallback(objPageView);
		}

		protected override bool IsValidFile(ICustomDataObject objDataObject, DataObjectFormat objFormat, IFileStreamDrop objFile, int intIndex)
		{
			// Only the name is checked, so a file with an image name but other content passes here
			// and fails in TryGetData.
			if (ImageSelectorUtility.IsImageFilename(objFile.Filename))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// A stream that cannot be decoded is rethrown as InvalidOperationException, keeping the
		/// original as the inner exception.
		/// </summary>
		protected override bool TryGetData(Control objControl, ICustomDataObject objDataObject, DataObjectFormat objFormat, IFileStreamDrop objFile, int intIndex, Stream objStream, out object objOutData)
		{
			try
			{
				// This method never returns false: it either yields the decoded image or throws.
				objOutData = ImageUtility.FromStream(objStream);
				return true;
			}
			catch (Exception innerException)
			{
				throw new InvalidOperationException("Invalid image stream!", ExceptionUtility.PreserveStackTrace(innerException));
			}
		}

		/// <summary>
		/// Data that is not an Image is not pasted and returns false; intIndex is the file's
		/// position in the drop.
		/// </summary>
		protected override bool PasteData(CanvasDataObjectFormatPasteArgs e, int intIndex)
		{
			if (e.Data is Image objImage)
			{
				// intIndex is passed on unchanged.
				return ImageDataObjectFormatPasteHandler.AddImageShape(e, objImage, intIndex, m_objCreateCallback, m_objLoadCallback);
			}
			return false;
		}
	}
}
