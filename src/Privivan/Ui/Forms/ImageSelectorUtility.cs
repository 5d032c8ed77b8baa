/*
 * Builds Windows Forms file-dialog filter strings from the image codecs GDI+ reports, and uses
 * them to let the user pick images to open or a place and format to save one. Decoder extensions
 * also fill a lowercase lookup that says whether a filename or extension names a readable image.
 * The lookup and both filters are built on first use and cached in thread-static fields, so each
 * thread builds its own copy once without locking. Saving depends on the save filter listing
 * encoders one-for-one in GetImageEncoders order.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Security.Permissions;
using System.Windows.Forms;
using Privivan.Collections;
using Privivan.Resource;
using Privivan.Text;

namespace Privivan.Ui.Forms
{
	public static class ImageSelectorUtility
	{
		#region ThreadStatic Variables

		/// <summary>
		/// Per-thread set of extensions such as ".jpg"; null means it has not been built yet on
		/// this thread.
		/// </summary>
		[ThreadStatic]
		private static LookupTable<string> s_objImageFileExtensions;
		[ThreadStatic]
		private static string s_strOpenImageFilter;
		[ThreadStatic]
		private static string s_strSaveImageFilter;

		#endregion

		/// <summary>
		/// Expects a non-null extension with its leading dot; it is trimmed and lowercased with the
		/// invariant culture, so " .JPG" matches the stored ".jpg".
		/// </summary>
		public static bool IsImageFileExtension(string strExtension)
		{
			// Note:  image decoders and encoders are all found in the decoders (since they are sets)
			if (s_objImageFileExtensions == null)
			{
				ImageCodecInfo[] arrImageDecoders = ImageCodecInfo.GetImageDecoders();
				if (arrImageDecoders != null)
				{
					s_objImageFileExtensions = new LookupTable<string>(arrImageDecoders.Length);

					for (int i = 0; i < arrImageDecoders.Length; i++)
					{
						string strFilenameExtensions = arrImageDecoders[i].FilenameExtension;
						if (!string.IsNullOrEmpty(strFilenameExtensions))
						{
							string[] arrRawFilenameExtensions = strFilenameExtensions.Split(
								(new char[] { ';' }),
								StringSplitOptions.RemoveEmptyEntries
							);
							if (arrRawFilenameExtensions != null)
							{
								for (int j = 0; j < arrRawFilenameExtensions.Length; j++)
								{
									string strRawFilenameExtension = arrRawFilenameExtensions[j];
									if (!string.IsNullOrEmpty(strRawFilenameExtension))
									{
										// Each entry is a pattern such as "*.JPG", which
										// Path.GetExtension reduces to ".JPG" before it is
										// lowercased.
										string strFilenameExtension = Path.GetExtension(strRawFilenameExtension);
										if (!string.IsNullOrEmpty(strFilenameExtension))
										{
											s_objImageFileExtensions.TryAdd(strFilenameExtension.Trim().ToLower(CultureInfo.InvariantCulture));
										}
									}
								}
							}
						}
					}
				}
				else
				{
					s_objImageFileExtensions = new LookupTable<string>();
				}
			}
			return s_objImageFileExtensions.Contains(strExtension.Trim().ToLower(CultureInfo.InvariantCulture));
		}

		public static bool IsImageFilename(string strFilename)
		{
			string strExtension = Path.GetExtension(strFilename);
			// Path.GetExtension yields an empty string for a name without a dot, which is rejected
			// before the lookup.
			return !string.IsNullOrEmpty(strExtension) && IsImageFileExtension(strExtension);
		}

		/// <summary>
		/// Appends one "label|pattern" entry per codec in array order, so entry position matches
		/// codec position; with bIncludeAllImagesFormat a combined entry goes first and shifts the
		/// rest by one. An empty array adds nothing.
		/// </summary>
		private static void PopulateImageCodecFilters(ImageCodecInfo[] arrImageCodecs, StringList objFilters, bool bIncludeAllImagesFormat)
		{
			ResourceManager objResourceManager = UIResourceManager.Current[typeof(ImageSelectorUtility)];

			if (arrImageCodecs.Length > 0)
			{
				StringList objImageFileExtensions = new StringList(arrImageCodecs.Length);

				for (int i = 0; i < arrImageCodecs.Length; i++)
				{
					ImageCodecInfo objImageCodecInfo = arrImageCodecs[i];

					string strImageExtensions = objImageCodecInfo.FilenameExtension;
					string strName = string.Format(
						"{0} {1}",
						objImageCodecInfo.FormatDescription,
						objResourceManager.GetString("Files")
					);

					// The codec's pattern list is both shown and used, e.g. description "JPEG"
					// with "*.JPG;*.JPEG" gives "JPEG Files (*.JPG;*.JPEG)|*.JPG;*.JPEG" when the
					// resource string is "Files".
					string strFilter = string.Format(
						"{0} ({1})|{1}",
						strName,
						strImageExtensions
					);

					objFilters.Add(strFilter);
					objImageFileExtensions.Add(strImageExtensions);
				}

				// Add the all-in-one, "allow me to open any image" filter.
				if (bIncludeAllImagesFormat)
				{
					// Joining each codec's ';' list with ';' gives one pattern for any decodable
					// file, e.g. "*.BMP;*.DIB" and "*.GIF" become "*.BMP;*.DIB;*.GIF".
					objFilters.Insert(
						0,
						string.Format(
							"{0} |{1}",
							objResourceManager.GetString("AllImageFiles"),
							StringUtility.Join(objImageFileExtensions, ";", StringSplitOptions.None)
						)
					);
				}
			}
		}

		public static bool OpenImages(IWin32Window objOwner, out string[] arrOutFilenames)
		{
			return OpenImagesInternal(objOwner, true, out arrOutFilenames);
		}

		/// <summary>
		/// On cancel or an empty selection this returns false and sets arrOutFilenames to null.
		/// </summary>
		private static bool OpenImagesInternal(IWin32Window objOwner, bool bMultiSelect, out string[] arrOutFilenames)
		{
			using (OpenFileDialog objOpenFileDialog = new OpenFileDialog())
			{
				objOpenFileDialog.Title = "Insert image";
				objOpenFileDialog.Filter = OpenImageFilter;
				objOpenFileDialog.FilterIndex = 0;
				objOpenFileDialog.Multiselect = bMultiSelect;
				const Environment.SpecialFolder enuPreferredFolder = Environment.SpecialFolder.MyPictures;
				objOpenFileDialog.InitialDirectory =
					(
						Environment.GetFolderPath(enuPreferredFolder)
							??
						Environment.GetFolderPath(Environment.SpecialFolder.Personal)
							??
						Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory)
					);

				if (objOpenFileDialog.ShowDialog(objOwner) == DialogResult.OK)
				{
					arrOutFilenames = objOpenFileDialog.FileNames;
					if (arrOutFilenames != null && arrOutFilenames.Length > 0)
					{
						return true;
					}
				}
			}
			arrOutFilenames = null;
			return false;
		}

		public static bool OpenSingleImage(IWin32Window objOwner, out string strOutFilename)
		{
			string[] arrOutFilenames;
			if (OpenImagesInternal(objOwner, false, out arrOutFilenames) && arrOutFilenames != null && arrOutFilenames.Length > 0)
			{
				strOutFilename = arrOutFilenames[0];
				return true;
			}
			strOutFilename = null;
			return false;
		}

		public static string OpenImageFilter
		{
			get
			{
				// Decoder entries come first with the combined entry at the front, then a "*.*"
				// entry last; joining "label|pattern" entries with '|' gives the alternating list
				// the dialog expects.
				if (s_strOpenImageFilter == null)
				{
					StringList objFilters = new StringList();
					ResourceManager objResourceManager = UIResourceManager.Current[typeof(ImageSelectorUtility)];

					ImageCodecInfo[] arrImageDecoders = ImageCodecInfo.GetImageDecoders();
					if (arrImageDecoders != null)
					{
						PopulateImageCodecFilters(arrImageDecoders, objFilters, true);
					}

					objFilters.Add(string.Format("{0} (*.*)|*.*", objResourceManager.GetString("AllFiles")));

					s_strOpenImageFilter = StringUtility.Join(objFilters, "|", StringSplitOptions.None);
				}
				return s_strOpenImageFilter;
			}
		}

		public static bool SaveImage(IWin32Window objOwner, Image objImage)
		{
			using (SaveFileDialog objSaveImageFilter = new SaveFileDialog())
			{
				objSaveImageFilter.Title = "Save Image File";
				objSaveImageFilter.Filter = SaveImageFilter;
				objSaveImageFilter.FilterIndex = 0;

				if (objSaveImageFilter.ShowDialog(objOwner) == DialogResult.OK)
				{
					// FilterIndex is one-based, so picking the third format selects
					// arrImageEncoders[2]; this holds only because SaveImageFilter has no combined
					// entry and lists encoders in this same order.
					int intEncoder = objSaveImageFilter.FilterIndex - 1;
					ImageCodecInfo[] arrImageEncoders = ImageCodecInfo.GetImageEncoders();

					if (arrImageEncoders != null && intEncoder >= 0 && intEncoder < arrImageEncoders.Length)
					{
						// The image is written with the chosen encoder and no encoder parameters,
						// and the stream is disposed when the block ends.
						using (Stream myStream = objSaveImageFilter.OpenFile())
						{
							ImageCodecInfo objImageEncoder = arrImageEncoders[intEncoder];
							if (objImageEncoder != null)
							{
								objImage.Save(myStream, objImageEncoder, null);
								return true;
							}
						}
					}
				}
			}
			// Reached on cancel or an out-of-range filter index; nothing is written then.
			return false;
		}

		public static string SaveImageFilter
		{
			get
			{
				if (s_strSaveImageFilter == null)
				{
					StringList objFilters = new StringList();
					ResourceManager objResourceManager = UIResourceManager.Current[typeof(ImageSelectorUtility)];

					ImageCodecInfo[] arrImageEncoders = ImageCodecInfo.GetImageEncoders();
					if (arrImageEncoders != null)
					{
						PopulateImageCodecFilters(arrImageEncoders, objFilters, false);
					}

					s_strSaveImageFilter = StringUtility.Join(objFilters, "|", StringSplitOptions.None);
				}
				return s_strSaveImageFilter;
			}
		}


	}

}
