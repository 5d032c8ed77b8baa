/*
 * Converts between GDI+ Metafile objects, bitmaps and native Win32 metafile handles and formats,
 * and writes metafiles to files or streams. Methods that need a native enhanced-metafile handle
 * take it from a clone, because GetHenhmetafile leaves the Metafile it is called on unusable, and
 * they delete the handle in a finally block. ToBitmap and FromBitmap dispose their new result if
 * drawing fails and rethrow through ExceptionUtility.PreserveStackTrace. AdjustDpi and Save take a
 * lock on the metafile they read, the same lock ImageResolutionList takes on it.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.IO;

using Privivan.Io;
using Privivan.Windows.Win32;
using NativeMethods = Privivan.Windows.Win32.NativeMethods;

namespace Privivan.Drawing
{
	/// <summary>メタファイル ユーティリティクラス</summary>
	public static class MetafileUtility
	{
		#region -- メタファイル --

		/// <summary>アプリケーションのDPIを指定したグラフィック オブジェクトのDPIに変更する</summary>
		public static void AdjustDpi(this Metafile objMetafile, Graphics objGraphics)
		{
			lock (objMetafile)
			{
				var objHeader = objMetafile.GetMetafileHeader();
				// PageScale is multiplied by the mean of the X and Y ratios. Example: a 96 DPI
				// header drawn on a 192 DPI Graphics halves PageScale.
				var rScaleX = objHeader.DpiX / objGraphics.DpiX;
				var rScaleY = objHeader.DpiY / objGraphics.DpiY;
				objGraphics.PageScale *= (rScaleX + rScaleY) / 2f;
			}
		}
		/// <summary>Metafileのクローンを生成する</summary>
		public static Metafile Clone(this Metafile objMetafile)
		{
			return (Metafile)ImageUtility.Clone(objMetafile);
		}

		/// <summary>Metafileをビットマップに変換する</summary>
		public static Bitmap ToBitmap(
			this Metafile objMetafile, Size szBitmap, Color intBackColor,
			PixelFormat intFormat = PixelFormat.Format32bppPArgb,
			SmoothingMode intSmoothingMode = SmoothingMode.AntiAlias,
			InterpolationMode intInterpolationMode = InterpolationMode.HighQualityBicubic,
			TextRenderingHint intTextRenderingHint = TextRenderingHint.AntiAlias)
		{
			var objOutput = new Bitmap(szBitmap.Width, szBitmap.Height, intFormat);
			try
			{
				using (var objGraphics = Graphics.FromImage(objOutput))
				{
					// The background is filled only when IsTransparent reports false. The metafile
					// is then stretched over the whole bitmap.
					if (!intBackColor.IsTransparent())
					{
						objGraphics.Clear(intBackColor);
					}
					objGraphics.SmoothingMode = intSmoothingMode;
					objGraphics.InterpolationMode = intInterpolationMode;
					objGraphics.TextRenderingHint = intTextRenderingHint;
					objGraphics.DrawImage(objMetafile, new Rectangle(Point.Empty, szBitmap));
				}
				return objOutput;
			}
			catch (Exception e)
			{
				if (objOutput != null)
				{
					objOutput.Dispose();
					objOutput = null;
				}
				throw ExceptionUtility.PreserveStackTrace(e);
			}
		}

		/// <summary>ビットマップからメタファイルに変換する</summary>
		public static Metafile FromBitmap(
			Bitmap objBitmap, InterpolationMode intInterpolationMode = InterpolationMode.HighQualityBicubic)
		{
			// The metafile is sized to the bitmap in pixels. EmfPlusDual records both EMF+ and
			// plain EMF records, and the bitmap is drawn unscaled at the origin after the DPI is
			// matched.
			var objMetafile = MetafileFactory.CreateMetafile(
				objBitmap.Size, EScaleUnit.Pixel,
				MetafileFrameUnit.Pixel, EmfType.EmfPlusDual);
			try
			{
				using (var objGraphics = Graphics.FromImage(objMetafile))
				{
					AdjustDpi(objMetafile, objGraphics);
					objGraphics.InterpolationMode = intInterpolationMode;
					objGraphics.DrawImageUnscaled(objBitmap, Point.Empty);
				}
				return objMetafile;
			}
			catch (Exception e)
			{
				if (objMetafile != null)
				{
					objMetafile.Dispose();
					objMetafile = null;
				}
				throw ExceptionUtility.PreserveStackTrace(e);
			}
		}

		/// <summary>Metafile変換 : メタファイルのハンドルからMETAFILEPITへ変換する</summary>
		public static IntPtr GetHMetafile(Metafile objMetafile)
		{
			// The clone, not the argument, gives up its handle. The enhanced handle is deleted
			// after conversion, and a zero handle yields IntPtr.Zero.
			using (var objClone = Clone(objMetafile))
			{
				var hEnhMetafile = objClone.GetHenhmetafile();
				if (hEnhMetafile != IntPtr.Zero)
				{
					try
					{
						return NativeMethods.ConvertEnhMetafileToMetafile(hEnhMetafile);
					}
					finally
					{
						if (hEnhMetafile != IntPtr.Zero)
						{
							NativeMethods.DeleteEnhMetaFile(hEnhMetafile);
							hEnhMetafile = IntPtr.Zero;
						}
					}
				}
			}
			return IntPtr.Zero;
		}

		/// <summary>METAFILEPICTからMetafileを取得する</summary>
		public static Metafile FromMETAFILEPICT(in NativeMethods.METAFILEPICT objMetafilePict)
		{
			// GetDC with a null window returns the screen DC, which is released in finally even if
			// conversion throws.
			var hDC = NativeMethods.GetDC(IntPtr.Zero);
			try
			{
				return FromMETAFILEPICT(hDC, objMetafilePict);
			}
			finally
			{
				if (hDC != IntPtr.Zero)
				{
					NativeMethods.ReleaseDC(IntPtr.Zero, hDC);
					hDC = IntPtr.Zero;
				}
			}
		}

		/// <summary>METAFILEPICTからMetafileを取得する</summary>
		public static Metafile FromMETAFILEPICT(IntPtr hDC, in NativeMethods.METAFILEPICT objMetafilePict)
		{
			// メタファイル ヘッダを作る
			byte[] bufHeader;
			// The enhanced-metafile handle from SetWinMetaFileBits goes to a Metafile with
			// deleteEmf true, so that Metafile owns and later deletes it. Null is returned when
			// the picture's bytes cannot be read.
			if (NativeMethods.TryGetMetafilePictBytes(objMetafilePict.hMF, out bufHeader))
			{
				return new Metafile(NativeMethods.SetWinMetaFileBits(
					bufHeader.Length, bufHeader, hDC, objMetafilePict), true);
			}
			return null;
		}

		/// <summary>Metafileを保存する</summary>
		public static bool Save(Metafile objMetafile, string strFilename, EMetafileType intType = EMetafileType.EnhMetafile)
		{
			// File.Create overwrites any existing file of that name.
			using (var objFileStream = File.Create(strFilename))
			{
				using (var objStream = new DebugStream(objFileStream, false))
				{
					return Save(objMetafile, objStream, intType);
				}
			}
		}

		/// <summary>Metafileを保存する</summary>
		public static bool Save(Metafile objMetafile, Stream objStream, EMetafileType intType)
		{
			lock (objMetafile)
			{
				// The metafile is saved from a clone so the caller's metafile stays usable. The
				// handle is deleted whether the write succeeds or throws.
				using (var objClone = Clone(objMetafile))
				{
					var hEnhMetafile = objClone.GetHenhmetafile();
					try
					{
						return Save(hEnhMetafile, objStream, intType);
					}
					finally
					{
						if (hEnhMetafile != IntPtr.Zero)
						{
							NativeMethods.DeleteEnhMetaFile(hEnhMetafile);
							hEnhMetafile = IntPtr.Zero;
						}
					}
				}
			}
		}

		/// <summary>Metafileを保存する</summary>
		public static bool Save(IntPtr hEnhMetafile, Stream objStream, EMetafileType intType)
		{
			// Each format is written in one call. An unsupported type or a failed byte fetch
			// returns false and leaves the stream untouched.
			switch (intType)
			{
				case EMetafileType.EnhMetafile:
					byte[] bufEnhHeader;
					if (NativeMethods.TryGetEnhMetafileBytes(hEnhMetafile, out bufEnhHeader))
					{
						objStream.Write(bufEnhHeader, 0, bufEnhHeader.Length);
						return true;
					}
					break;

				case EMetafileType.MetafilePict:
					byte[] bufHead;
					if (NativeMethods.TryGetMetafilePictBytesFromEnhMetafile(hEnhMetafile, out bufHead))
					{
						objStream.Write(bufHead, 0, bufHead.Length);
						return true;
					}
					break;
			}

			return false;
		}

		/// <summary>Metafileのチェックを行う</summary>
		[Conditional("DEBUG")]
		public static void Validate(this Metafile objMetafile)
		{
			// Conditional("DEBUG") removes every call to this method from builds without the DEBUG
			// symbol.
			try
			{
			}
			catch (Exception e)
			{
				throw ExceptionUtility.PreserveStackTrace(e);
			}
		}
		#endregion
	}
}
