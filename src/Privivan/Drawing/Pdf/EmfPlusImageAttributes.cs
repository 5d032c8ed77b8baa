/*
 * Holds the wrap mode, clamp color and clamp type read from an EMF+ image attributes object and
 * turns them into a GDI+ ImageAttributes. Load fixes the field order. CreateImageAttributes can be
 * called any number of times.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;

namespace Privivan.Drawing.Pdf
{
	/// <summary>
	/// Encapsulates a EMF+ image attributes.
	/// </summary>
	public class EmfPlusImageAttributes : EmfPlusObject
	{
		#region Private Fields

		private WrapMode m_intWrapMode;
		private Color m_intClampColor = Color.Black;
		private EmfPlusObjectClampType m_intObjectClamp;

		#endregion

		/// <summary>
		/// Initializes a new <see cref="EmfPlusImageAttributes"/> class.
		/// </summary>
		public EmfPlusImageAttributes( WrapMode intWrapMode, Color intClampColor, EmfPlusObjectClampType intObjectClamp )
		{
			m_intWrapMode = intWrapMode;
			m_intClampColor = intClampColor;
			m_intObjectClamp = intObjectClamp;
		}

		/// <summary>
		/// Gets the image <see cref="WrapMode"/>.
		/// </summary>
		public WrapMode WrapMode
		{
			get { return m_intWrapMode; }
		}

		/// <summary>
		/// Gets the image <see cref="Color"/>.
		/// </summary>
		public Color ClampColor
		{
			get { return m_intClampColor; }
		}

		/// <summary>
		/// Gets the <see cref="EmfPlusObjectClampType"/>.
		/// </summary>
		public EmfPlusObjectClampType ObjectClamp
		{
			get { return m_intObjectClamp; }
		}

		#region Public Methods

		/// <summary>
		/// Each call returns a new ImageAttributes, which the caller must dispose. The clamp flag
		/// passed to SetWrapMode is true only for BitmapClamp.
		/// </summary>
		public ImageAttributes CreateImageAttributes()
		{
			ImageAttributes objImageAttributes = new ImageAttributes();
			objImageAttributes.SetWrapMode( WrapMode, ClampColor, ObjectClamp == EmfPlusObjectClampType.BitmapClamp );
			return objImageAttributes;
		}

		public static EmfPlusImageAttributes Load( BinaryReader objReader )
		{
			// Reads six 32-bit fields, 24 bytes in all, in record order. The length, version and
			// reserved fields are read only to move the stream past them.
			objReader.ReadUInt32();	// length
			objReader.ReadUInt32();	// VersionObjectData
			int intWrapModeInt = objReader.ReadInt32();
			int intClampColorArgb = objReader.ReadInt32();
			EmfPlusObjectClampType intObjectClamp = ( EmfPlusObjectClampType )objReader.ReadInt32();
			objReader.ReadUInt32();	// Reserved

			return new EmfPlusImageAttributes( ( WrapMode )intWrapModeInt, Color.FromArgb( intClampColorArgb ), intObjectClamp );
		}

		#endregion
	}
}
